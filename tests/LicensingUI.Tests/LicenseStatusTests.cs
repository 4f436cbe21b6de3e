/*
 * Covers how licence status is derived: vendor secrets parsed from feature XML into
 * LicenseDetails, the expiration text chosen by edition and dates, and which entry of
 * LicenseDetails.featureList counts as the valid feature, the expired main licence or the active
 * main licence.
 */
using System;
using System.Xml.Linq;
using com.sntl.licensing;
using LicensingUtilities;
using Xunit;

namespace LicensingUI.Tests
{
    public class LicenseStatusTests : LicensingTest
    {
        [Fact]
        public void VendorSecretsFillTheLicenceDetails()
        {
            // GetVendorSecret returns the raw text between key= and the next semicolon, leaving an
            // encoded value untouched. It returns an empty string for a missing key.
            Assert.Equal("(:ENC1:MUW+KuK1Dg==)", LicenseUtilities.GetVendorSecret("email=(:ENC1:MUW+KuK1Dg==);grace=14;", "email"));
            Assert.Equal("", LicenseUtilities.GetVendorSecret("email=a@b;", "grace"));

            // An upper-case EMAIL key still fills AcctEmail. The maxver and edition values are
            // read from plainVendorInfo, since they appear only there.
            var info = new FeatureInfo(XElement.Parse(@"<feature><vendorInfo>EMAIL=user@test.example;grace=14;supportCode=S1;segment=edu;</vendorInfo>
                <plainVendorInfo>maxver=5;edition=SW_SUBSCR;</plainVendorInfo></feature>"));
            LicenseUtilities.SaveVendorSecrets(info);
            Assert.Equal("user@test.example", LicenseDetails.AcctEmail);
            Assert.Equal(14, LicenseDetails.GracePeriod);
            Assert.Equal("S1", LicenseDetails.SupportCode);
            Assert.Equal("edu", LicenseDetails.UserSegment);
            Assert.Equal(5, LicenseDetails.MaxVer);
            Assert.Equal(LicenseEdition.SoftwareSubscription, LicenseDetails.Edition);

            // An unknown edition resets Edition to None and writes a line to the licence log
            // instead of throwing.
            LicenseUtilities.SaveVendorSecrets(new FeatureInfo(XElement.Parse("<feature><vendorInfo/><plainVendorInfo>edition=sw_other;</plainVendorInfo></feature>")));
            Assert.Equal(LicenseEdition.None, LicenseDetails.Edition);
            Assert.Contains("The license edition 'sw_other' is not handled", System.IO.File.ReadAllText(LicenseInterface.LicenseLogPath));
        }

        [Fact]
        public void TheExpirationStatusNamesTheEditionAndDate()
        {
            LicenseDetails.Edition = LicenseEdition.SoftwareMaintenance;
            // With ExpirationDate at MaxValue, the maintenance date drives the text. Passing true
            // appends the renewal date, 01 January 2099, after two spaces.
            LicenseDetails.ExpirationDate = DateTime.MaxValue;
            LicenseDetails.MaintExpiration = new DateTime(2099, 1, 1);
            Assert.True(LicenseUtilities.DisplayMaintExpiration());
            Assert.Equal("Your software maintenance is active.  The next renewal is 01 January 2099", LicenseUtilities.LicenseExpirationStatus(true));
            Assert.Equal("Your software maintenance is active.", LicenseUtilities.LicenseExpirationStatus(false));

            LicenseDetails.Edition = LicenseEdition.Student;
            // For the student edition a past maintenance date gives the expired wording; the
            // edition's prefix for a coming date is 'It expires on '.
            LicenseDetails.MaintExpiration = new DateTime(2020, 1, 2);
            Assert.Equal("Your student license expired on 02 January 2020", LicenseUtilities.LicenseExpirationStatus(true));
            Assert.Equal("It expires on ", LicenseUtilities.GetEditionDatePrefix(LicenseDetails.Edition));

            // Saving HideExpiration as true turns DisplayMaintExpiration off, although it returned
            // true earlier in the same test.
            LicenseOptions.SaveOptionToFile(LicenseOptions.OptionType.HideExpiration, "true");
            Assert.False(LicenseUtilities.DisplayMaintExpiration());
        }

        [Fact]
        public void TheMainFeatureIsPreferredOverTheTrial()
        {
            // The main feature gets retrieval status 214109. GetExpiredMainLicenseOrNull reports
            // it as the expired main licence, while the successful trial is returned as the valid
            // feature.
            var trial = new LicenseFeature { featureName = "TestApp-Trial", retrievalStatus = LicensingConstants.StatusCodes.SUCCESS };
            var expiredMain = new LicenseFeature { featureName = "TestApp", retrievalStatus = (LicensingConstants.StatusCodes)214109 };
            LicenseDetails.featureList.AddRange(new[] { expiredMain, trial });
            Assert.Same(trial, LicenseUtilities.GetValidLicenseFeatureOrNull());
            Assert.Same(expiredMain, LicenseUtilities.GetExpiredMainLicenseOrNull());
            Assert.Null(LicenseUtilities.GetActiveMainLicenseOrNull());

            // Once a successful main feature is present, it is preferred over the trial even
            // though the trial comes earlier in the list.
            var main = new LicenseFeature { featureName = "TestApp", retrievalStatus = LicensingConstants.StatusCodes.SUCCESS };
            LicenseDetails.featureList.Add(main);
            Assert.Same(main, LicenseUtilities.GetValidLicenseFeatureOrNull());
            // The -Trial suffix makes a feature name not the main one.
            Assert.False(LicenseUtilities.IsMainFeature(trial.featureName));
        }
    }
}
