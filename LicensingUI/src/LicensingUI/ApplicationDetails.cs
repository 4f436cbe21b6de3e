namespace LicensingUI
{
    /// <summary>
    /// What the host application sets before it uses the licensing dialogs.
    /// </summary>
    public static class ApplicationDetails
    {
        public static string ApplicationName { get; set; }
        public static string TitleName { get; set; }
        public static string FeatureName { get; set; }
        public static string FeatureVersion { get; set; }

        /// <summary>
        /// Compared with LicenseDetails.MaxVer, the last version the licence allows.
        /// </summary>
        public static int ApplicationVersion { get; set; }

        /// <summary>
        /// The full registry key path, such as HKEY_CURRENT_USER\Software\Vendor\Application.
        /// </summary>
        public static string RegistryKey { get; set; }
        public static string SupportEmail { get; set; }

        /// <summary>
        /// The address of the EMS (entitlement server) that activation talks to.
        /// </summary>
        public static string EmsUrl { get; set; } = "https://ems.vendor.example/";
    }
}
