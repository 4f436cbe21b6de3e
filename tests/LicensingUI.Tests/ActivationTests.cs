/*
 * Exercises activation end to end: online activation of a standalone licence, the key check in the
 * activation dialog, the offline request file, and importing licence files. Online activation is
 * expected to fail with the EMS server's 403 reply. Each dialog test runs inside OnUiThread, and
 * the modal handlers are passed to AnswerModals before the click that raises those dialogs. The
 * online and import tests finish by checking that LicenseDetails recorded no product key or
 * activation ID.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using LicensingOperations;
using Xunit;

namespace LicensingUI.Tests
{
    public class ActivationTests : LicensingTest
    {
        /// <summary>
        /// Lower-case hyphenated key. The offline test types it upper-case with spaces and still
        /// expects this exact form to be saved, while the request file shows only its first group
        /// as typed.
        /// </summary>
        private const string ProductKey = "a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6";

        [Fact]
        public async Task OnlineActivationEndsInTheLicenceServersRefusal()
        {
            // The EMS server's 403 for /ems/ paths arrives as a LicEx with ServerError, and its
            // message carries the status name in parentheses plus the reply body text.
            var refusal = await Assert.ThrowsAsync<LicEx>(() => LicenseOperations.ActivateStandaloneLicenseAsync(ProductKey));
            Assert.Equal(LicenseError.ExceptionCode.ServerError, refusal.ExceptionCode);
            Assert.Contains("(Forbidden)", refusal.Message);
            Assert.Contains("refuses every request", refusal.Message);
            // After the refusal, no product key ID is recorded.
            Assert.Equal("", LicenseDetails.PkId);
        }

        [Fact]
        public void ActivationDialogChecksTheKeyAsTypedAndOffersOfflineActivationWithoutInternet()
        {
            OnUiThread(() =>
            {
                using (var dialog = new ActivationDialog())
                {
                    dialog.Show();
                    var key = Find<TextBox>(dialog, "activationKeyField");
                    var good = Find<PictureBox>(dialog, "pkStateGood");
                    var error = Find<PictureBox>(dialog, "pkStateError");
                    var activate = Find<Button>(dialog, "activateLicenseButton");
                    // Before any key is typed, the dialog shows the invalid-licence message and
                    // offers offline activation, and the activate button is hidden.
                    Assert.True(Find<Button>(dialog, "offlineActivationButton").Visible);
                    Assert.False(activate.Visible);
                    Assert.Equal(Properties.Resources.message_license_invalid, Find<Label>(dialog, "licenseInfo").Text);

                    // Surrounding spaces, upper case and missing hyphens still count as a
                    // well-formed key; the state icons and the button's Enabled follow each change
                    // of Text directly.
                    key.Text = " A1B2C3D4A1B2C3D4A1B2A1B2C3D4E5F6 ";
                    Assert.True(good.Visible);
                    Assert.False(error.Visible);
                    Assert.True(activate.Enabled);

                    // A truncated key flips both icons and disables activation again.
                    key.Text = "a1b2c3d4-a1b2";
                    Assert.False(good.Visible);
                    Assert.True(error.Visible);
                    Assert.False(activate.Enabled);
                }
            });
        }

        [Fact]
        public void OfflineRequestFileCarriesKeyPrefixHostNameAndLockingCodes()
        {
            OnUiThread(() =>
            {
                string message = null;
                using (var dialog = new OfflineActivationDialog())
                {
                    dialog.Show();
                    Find<TextBox>(dialog, "productKeyField").Text = " A1B2C3D4-A1B2-C3D4-A1B2-A1B2C3D4E5F6 ";
                    // The folder picker is answered with the test folder, and the confirmation
                    // box's text is captured before the box is closed.
                    AnswerModals(Choose(Folder), box => { message = MessageText(box); box.Close(); });
                    Click(dialog, "createActivationRequestFile", Find<LinkLabel>(dialog, "phase1step2link"));
                    // Waits until the step's check mark is visible before the file is read.
                    Pump(() => Find<PictureBox>(dialog, "phase1step2check").Visible);
                }

                // Name of the request file the dialog writes into the chosen folder.
                string requestFile = Path.Combine(Folder, "DrameLia Test App Offline Activation Request.txt");
                Assert.Equal("The activation request file has been created at " + requestFile + Environment.NewLine + Environment.NewLine + "Please email this file to support@dramelia.com", message);
                string request = File.ReadAllText(requestFile);
                Assert.Contains("Product key: A1B2C3D4" + Environment.NewLine, request);
                Assert.Contains("PC hostname: " + Environment.MachineName, request);
                // Both locking codes are 16 upper-case hex digits after their prefix, so only
                // their shape is checked, not values that differ per machine.
                Assert.Matches(@"3010: [0-9A-F]{16} \(MAC Address \+ CPU Info String \+ UUID\)", request);
                Assert.Matches(@"Single code: 0010: [0-9A-F]{16} \(MAC Address\)", request);
                Assert.Contains("Type: Standalone", request);
                // The request records the failed internet check.
                Assert.Contains("Internet check: GS:Fail(", request);
                // The full key is stored lower-case and hyphenated under pkid_off, matching
                // ProductKey exactly.
                Assert.Equal(ProductKey, PersistenceDataHelpers.GetElementValueFromFile("pkid_off"));
            });
        }

        /// <summary>
        /// The first line names the application's feature but carries a signature that does not
        /// verify. The second names another feature and is rejected as wrongly formatted.
        /// </summary>
        [Theory]
        [InlineData("TestApp A 1 0x0 *SIGNED* AID=a9b8c7d6-a1b2-c3d4-a1b2-a1b2c3d4e5f6", "Unable to add license due to error: \nError [210040]: The license signature cannot be verified")]
        [InlineData("OtherApp A 1 0x0 *SIGNED*", "The format of the license file is incorrect.")]
        public void ImportedLicenceFilesAreRefusedAndValidationWaitsForAnImport(string licenseText, string expectedMessage)
        {
            OnUiThread(() =>
            {
                string licenseFile = Path.Combine(Folder, "license.txt");
                File.WriteAllText(licenseFile, licenseText);
                string importMessage = null, validateMessage = null;
                using (var dialog = new OfflineActivationDialog())
                {
                    dialog.Show();
                    AnswerModals(Choose(licenseFile), box => { importMessage = MessageText(box); box.Close(); });
                    Click(dialog, "ImportLicenseFile", Find<LinkLabel>(dialog, "phase2step1link"));
                    // A refused import leaves the step unchecked.
                    Assert.False(Find<PictureBox>(dialog, "phase2step1check").Visible);

                    // Validating before a successful import only reports that the previous step is
                    // incomplete, and ActStatus stays None.
                    AnswerModals(box => { validateMessage = MessageText(box); box.Close(); });
                    Click(dialog, "validateLicense", Find<LinkLabel>(dialog, "phase2step2link"));
                    Assert.Equal(OfflineActivationDialog.ActivationStatus.None, dialog.ActStatus);
                }
                // Line breaks are normalised to \n to match the literal, and StartsWith allows
                // text after the expected message.
                Assert.StartsWith(expectedMessage, importMessage.Replace(Environment.NewLine, "\n"));
                Assert.Equal("Please complete the previous step.", validateMessage);
                Assert.Equal("", LicenseDetails.Aid);
            });
        }
    }
}
