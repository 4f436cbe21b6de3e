// The example host: it plays the part of the application that uses the licensing library. It sets
// ApplicationDetails, loads the licence data, shows the start dialog and prints what was chosen.
// The EMS address may be given as the first argument.
using System;
using System.Windows.Forms;
using LicensingOperations;
using LicensingShared;
using LicensingUI;
using LicensingUtilities;

namespace Start
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            ApplicationDetails.ApplicationName = "Example Application";
            ApplicationDetails.TitleName = "Example Application";
            ApplicationDetails.FeatureName = "ExampleApplication";
            ApplicationDetails.FeatureVersion = SharedUtils.featureVersion;
            ApplicationDetails.ApplicationVersion = 3;
            ApplicationDetails.RegistryKey = @"HKEY_CURRENT_USER\Software\Northwind Apps\Example Application";
            ApplicationDetails.SupportEmail = "support@northwind.example";
            if (args.Length > 0)
                ApplicationDetails.EmsUrl = args[0];

            try
            {
                LicenseOperations.ReinitLicDataAndVerify();
            }
            catch (LicEx ex)
            {
                LicenseError.HandleException(ex);
            }

            Application.EnableVisualStyles();
            using (var dialog = new StartDialog(LicenseUtilities.GetValidLicenseFeatureOrNull()?.featureInfo?.TrialDaysLeft ?? 0))
            {
                dialog.ShowDialog();
                Console.WriteLine("ChosenAction: " + dialog.ChosenAction);
            }
        }
    }
}
