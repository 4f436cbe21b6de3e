using System;
using System.Collections.Generic;
using com.sntl.licensing;

namespace LicensingUI
{
    public enum LicenseType
    {
        Trial,
        Normal,
        Revoked
    }

    public enum LicenseEdition
    {
        None,
        SoftwareMaintenance,
        SoftwareSubscription,
        Student
    }

    /// <summary>
    /// One feature as the licensing library returned it; featureInfo is null unless it was found.
    /// </summary>
    public class LicenseFeature
    {
        public string featureName;
        public LicensingConstants.StatusCodes retrievalStatus;
        public FeatureInfo featureInfo;
    }

    /// <summary>
    /// The licence state that LicenseOperations.ReinitLicDataAndVerify fills. Until a licence is
    /// loaded it describes none: a trial with no days left and no expiration date, so nothing
    /// may continue.
    /// </summary>
    public static class LicenseDetails
    {
        public static List<LicenseFeature> featureList { get; } = new List<LicenseFeature>();
        public static string Aid { get; set; } = "";
        public static string PkId { get; set; } = "";
        public static string AcctEmail { get; set; }
        public static string SupportCode { get; set; }
        public static string UserSegment { get; set; }
        public static string EditionString { get; set; }
        public static LicenseEdition Edition { get; set; }
        public static LicenseType Type { get; set; } = LicenseType.Trial;
        public static DateTime ExpirationDate { get; set; }
        public static DateTime MaintExpiration { get; set; }
        public static int GracePeriod { get; set; }

        /// <summary>
        /// The last application version the licence allows; no limit until a licence says one.
        /// </summary>
        public static int MaxVer { get; set; } = int.MaxValue;
        public static int MaxCommuteDays { get; set; }
    }
}
