/*
 * Checks that the info dialog renders the values set in LicenseDetails and the saved server
 * option. It also checks that the update button opens an offline update dialog prefilled with the
 * current product key. Closing that dialog without validating renews nothing.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace LicensingUI.Tests
{
    public class InfoDialogTests : LicensingTest
    {
        [Fact]
        public void ShowsTheLicenceDetailsAndAnUnvalidatedUpdateRenewsNothing()
        {
            OnUiThread(() =>
            {
                LicenseDetails.Type = LicenseType.Normal;
                LicenseDetails.Edition = LicenseEdition.SoftwareSubscription;
                // A past expiration date makes the status line report the subscription as expired,
                // with the date written as day, month name and year.
                LicenseDetails.ExpirationDate = new DateTime(2020, 1, 2);
                LicenseDetails.PkId = "a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6";
                LicenseDetails.Aid = "f6e5d4c3-a1b2-c3d4-a1b2-a1b2c3d4e5f6";
                LicenseDetails.AcctEmail = "user@test.example";
                // The license server line in the details comes from this saved option, not from
                // LicenseDetails.
                LicenseOptions.SaveOptionToFile(LicenseOptions.OptionType.Server, "lm.test.example");
                string updateTitle = null, updateKey = null;
                bool keyAccepted = false;
                using (var dialog = new InfoDialog())
                {
                    dialog.Show();
                    Assert.Equal("Your software subscription expired on 02 January 2020", Find<Label>(dialog, "licenseInfo").Text);
                    Assert.Equal("Edition: Software Subscription" + Environment.NewLine
                        + "Product key: a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6" + Environment.NewLine
                        + "Activation ID: f6e5d4c3-a1b2-c3d4-a1b2-a1b2c3d4e5f6" + Environment.NewLine
                        + "Account email: user@test.example" + Environment.NewLine
                        + "License server: lm.test.example", Find<Label>(dialog, "details").Text);

                    // The update dialog is inspected and closed from this handler, which is
                    // registered before PerformClick opens it.
                    AnswerModals(update =>
                    {
                        updateTitle = update.Text;
                        updateKey = Find<TextBox>(update, "productKeyField").Text;
                        keyAccepted = Find<PictureBox>(update, "phase1step1check").Visible;
                        update.Close();
                    });
                    Find<Button>(dialog, "button_update").PerformClick();
                    // Closing the update dialog unvalidated leaves LicenseRenewed false.
                    Assert.False(dialog.LicenseRenewed);
                }
                Assert.Equal("Test App Offline License Update", updateTitle);
                Assert.Equal(LicenseDetails.PkId, updateKey);
                // The prefilled key is accepted, so the update dialog's first step already shows
                // checked.
                Assert.True(keyAccepted);
            });
        }
    }
}
