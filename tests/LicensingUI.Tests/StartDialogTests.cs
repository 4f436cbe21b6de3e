/*
 * Checks the start dialog's status text and buttons for each license state, and the action it
 * reports to the host when it closes.
 */
using System.Windows.Forms;
using Xunit;

namespace LicensingUI.Tests
{
    public class StartDialogTests : LicensingTest
    {
        /// <summary>
        /// The rows cover these states. A trial with 5 days shows 4, one less than given. A revoked
        /// trial shows as expired. A normal license with 3 days is in grace. A MaxVer of 2 is below
        /// the application version of 3 that the base class sets. Days of −1 mean fully expired.
        /// Continuing is disabled only in the two expired cases.
        /// </summary>
        [Theory]
        [InlineData(LicenseType.Trial, 5, int.MaxValue, "Your trial expires in 4 days", " Continue Trial", true)]
        [InlineData(LicenseType.Revoked, 5, int.MaxValue, "Your trial has expired", " Trial Expired", false)]
        [InlineData(LicenseType.Normal, 3, int.MaxValue, "Your license has expired. You have 3 days of grace remaining.", " Continue with Grace", true)]
        [InlineData(LicenseType.Normal, 3, 2, "Your license is only valid for versions up to Test App 2.", " Continue Trial", true)]
        [InlineData(LicenseType.Normal, -1, int.MaxValue, "Your license has expired.", " Expired", false)]
        public void ShowsTheLicenceStateAndLetsContinueOnlyWhereAllowed(LicenseType type, int days, int maxVer, string status, string continueText, bool canContinue)
        {
            OnUiThread(() =>
            {
                LicenseDetails.Type = type;
                LicenseDetails.MaxVer = maxVer;
                using (var dialog = new StartDialog(days))
                {
                    dialog.Show();
                    Assert.Equal(status, Find<Label>(dialog, "daysRemainingText").Text);
                    var continueButton = Find<Button>(dialog, "button_continue");
                    Assert.Equal(continueText, continueButton.Text);
                    Assert.Equal(canContinue, continueButton.Enabled);
                    // A normal license offers renewal and license info. Every other type offers
                    // buying and entering a product key.
                    bool grace = type == LicenseType.Normal;
                    Assert.Equal(grace ? " Renew Now" : " Buy Now", Find<Button>(dialog, "button_buy_now").Text);
                    Assert.Equal(!grace, Find<Button>(dialog, "button_enter_product_key").Visible);
                    Assert.Equal(grace, Find<Button>(dialog, "button_view_license_info").Visible);
                }
            });
        }

        [Fact]
        public void TheHostIsToldToContinueOnlyWhileTrialDaysRemain()
        {
            OnUiThread(() =>
            {
                // With zero days, opening the product-key entry and closing it without activating
                // still leaves nothing for the host to do.
                using (var expired = new StartDialog(0))
                {
                    expired.Show();
                    AnswerModals(activation => activation.Close());
                    Find<Button>(expired, "button_enter_product_key").PerformClick();
                    expired.Close();
                    Assert.Equal(StartDialog.DialogAction.DoNothing, expired.ChosenAction);
                }
                using (var running = new StartDialog(5))
                {
                    running.Show();
                    running.Close();
                    // A dialog made with 5 days reports ContinueToApp when it is closed with no
                    // button pressed.
                    Assert.Equal(StartDialog.DialogAction.ContinueToApp, running.ChosenAction);
                }
            });
        }
    }
}
