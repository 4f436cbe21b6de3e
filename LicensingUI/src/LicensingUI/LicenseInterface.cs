using System;
using System.IO;

namespace LicensingUI
{
    /// <summary>
    /// Where the licensing files of the application live.
    /// </summary>
    public static class LicenseInterface
    {
        private static string sharedAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Northwind Apps");

        /// <summary>
        /// Created when missing. The host or a test may point it elsewhere.
        /// </summary>
        public static string SharedAppDataFolder
        {
            get
            {
                Directory.CreateDirectory(sharedAppDataFolder);
                return sharedAppDataFolder;
            }
            set { sharedAppDataFolder = value; }
        }

        public static string LicenseSettingsPath => Path.Combine(SharedAppDataFolder, ApplicationDetails.ApplicationName + " license settings.xml");

        public static string LicenseLogPath => Path.Combine(SharedAppDataFolder, ApplicationDetails.ApplicationName + " licensing.log");
    }
}
