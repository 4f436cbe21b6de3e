/*
 * Checks how a license server is chosen. TraditionalSupport builds its server list from the host
 * variable and asks each server for its version. SelectServerDialog saves an answering server but
 * stays open without a license, and it switches to "no-net" when the manager is too old.
 * IncompatibleLicenseManager shows the server, the required version and a support link.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LicensingUtilities;
using SentinelRMSCore;
using Xunit;

namespace LicensingUI.Tests
{
    public class ServerSelectionTests : LicensingTest
    {
        [Fact]
        public void TheNetworkClientFindsTheLicenceManagerAndReadsItsVersion()
        {
            // Nothing listens on a free port, so this address never answers.
            string silent = "127.0.0.1:" + StandIns.FreePort();
            // The host variable holds a comma-separated list: one manager that answers and one
            // that stays silent.
            Environment.SetEnvironmentVariable(RMSDKCore.ServerHostsVariable, StandIns.CurrentLicenseManager + "," + silent);
            TraditionalSupport.Initialize();
            // Only the manager that answered ends up in the server list.
            Assert.Equal(StandIns.CurrentLicenseManager, TraditionalSupport.GetServerList().ToString());
            Assert.Equal(LicenseUtilities.GetRMSversion(), TraditionalSupport.GetLicManagerVersion(StandIns.CurrentLicenseManager));
            // A server that gives no answer reports InvalidVersion instead of throwing.
            Assert.Equal(LicenseUtilities.InvalidVersion, TraditionalSupport.GetLicManagerVersion(silent));

            // After CleanUp, even the answering manager reports InvalidVersion and the server list
            // is empty, so Initialize must run again before any further queries.
            TraditionalSupport.CleanUp();
            Assert.Equal(LicenseUtilities.InvalidVersion, TraditionalSupport.GetLicManagerVersion(StandIns.CurrentLicenseManager));
            Assert.Equal("", TraditionalSupport.GetServerList().ToString());
        }

        [Fact]
        public void SelectServerDialogSavesTheServerWarnsOfAnOldManagerAndNeedsALicenceForOk()
        {
            OnUiThread(() =>
            {
                Environment.SetEnvironmentVariable(RMSDKCore.ServerHostsVariable, StandIns.CurrentLicenseManager + "," + StandIns.OldLicenseManager);
                using (var dialog = new SelectServerDialog())
                {
                    dialog.Show();
                    var servers = Find<ComboBox>(dialog, "serverList");
                    var ok = Find<Button>(dialog, "button_ok");
                    Assert.Equal(new[] { StandIns.CurrentLicenseManager, StandIns.OldLicenseManager }, servers.Items.Cast<string>());
                    // With no server saved yet, the box starts at "no-net".
                    Assert.Equal("no-net", servers.Text);

                    servers.Text = "";
                    ok.PerformClick();
                    // An empty entry is not checked against any server, so no error text appears.
                    Assert.Equal("", Find<Label>(dialog, "errorLabel").Text);

                    servers.Text = StandIns.CurrentLicenseManager;
                    ok.PerformClick();
                    // The server is saved even though it holds no license. The dialog then stays
                    // open and shows why.
                    Assert.Equal(StandIns.CurrentLicenseManager, LicenseUtilities.GetServer());
                    Assert.StartsWith("No valid license could be loaded from the license server " + StandIns.CurrentLicenseManager, Find<Label>(dialog, "errorLabel").Text);
                    Assert.NotEqual(DialogResult.OK, dialog.DialogResult);

                    Form warning = null;
                    // Answers the warning that an old manager raises, keeping the form so its type
                    // can be checked.
                    AnswerModals(shown => { warning = shown; shown.Close(); });
                    servers.Text = StandIns.OldLicenseManager;
                    ok.PerformClick();
                    Assert.IsType<IncompatibleLicenseManager>(warning);
                    // Picking the old manager leaves the saved server as "no-net", not as that
                    // manager.
                    Assert.Equal("no-net", LicenseUtilities.GetServer());
                    Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
                }
            });
        }

        [Fact]
        public void IncompatibleLicenceManagerNamesTheServerAndVersionAndSwitchesToNoNet()
        {
            OnUiThread(() =>
            {
                // A server is saved first, so the switch to "no-net" can be seen afterwards.
                LicenseOptions.SaveOptionToFile(LicenseOptions.OptionType.Server, "lm.test.example");
                using (var dialog = new IncompatibleLicenseManager("lm.test.example", new Version(9, 7, 0, 0), new Version(10, 2, 0, 1)))
                {
                    var info = Find<LinkLabel>(dialog, "infoLabelLink");
                    Assert.Contains("from connecting to the license server, lm.test.example.", info.Text);
                    Assert.Contains("license manager version 10.2 or higher.", info.Text);
                    LinkLabel.Link link = info.Links.Cast<LinkLabel.Link>().Single();
                    Assert.StartsWith("https://support.example/", (string)link.LinkData);
                    // The link covers exactly the URL as it appears in the label text.
                    Assert.Equal(link.LinkData, info.Text.Substring(link.Start, link.Length));
                }
                // By the time the dialog is disposed, the saved server has become "no-net".
                Assert.Equal("no-net", LicenseUtilities.GetServer());
            });
        }
    }
}
