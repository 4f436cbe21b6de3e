/*
 * Checks that the commuting-days prompt rejects a day count above LicenseDetails.MaxCommuteDays
 * with a warning and a reset to 1, and that a count within the maximum closes with OK.
 */
using System.Windows.Forms;
using Xunit;

namespace LicensingUI.Tests
{
    public class PromptCommutingDaysTests : LicensingTest
    {
        [Fact]
        public void DaysWithinTheMaximumCloseWithOkAndOthersAreResetToOne()
        {
            OnUiThread(() =>
            {
                LicenseDetails.MaxCommuteDays = 7;
                using (var dialog = new PromptCommutingDays())
                {
                    dialog.Show();
                    var days = Find<NumericUpDown>(dialog, "numericUpDown_numDays");
                    string warning = null;
                    // The warning box opens as soon as the value changes, so the answer must be
                    // queued before the value is set.
                    AnswerModals(box => { warning = MessageText(box); box.Close(); });
                    // Nine is above the maximum of seven set above, so the prompt warns and sets
                    // the count back to 1.
                    days.Value = 9;
                    Assert.Contains("must be between 1 and 7", warning);
                    Assert.Equal(1, dialog.NumCommuteDays);

                    days.Value = 7;
                    Find<Button>(dialog, "button_ok").PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
            });
        }
    }
}
