/*
 * Covers the license log and what writes to it: trimming past a size limit, error logging per
 * exception kind, link-label markup, the support ZIP and host-name resolution. Tests that build
 * forms run them through OnUiThread and answer modal dialogs with AnswerModals.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using com.sntl.licensing;
using LicensingUtilities;
using Xunit;

namespace LicensingUI.Tests
{
    public class LoggingTests : LicensingTest
    {
        [Fact]
        public void TheLogKeepsItsNewerHalfPastTheLimit()
        {
            // Each line holds over 1000 characters, so 260 of them make more than 256000 bytes,
            // which is past the 250 KB the log may keep.
            string line = new string('x', 1000);
            for (int i = 0; i < 260; i++)
                LicenseUtilities.LogMessage(i + " " + line);
            string[] kept = File.ReadAllLines(LicenseInterface.LicenseLogPath);
            // Each log line has a prefix, then ": ", then the loop index, so a line such as "…:
            // 130 xxx…" reads back as 130.
            int first = int.Parse(kept[0].Split(new[] { ": " }, StringSplitOptions.None)[1].Split(' ')[0]);
            // Trimming keeps about the newer half, so the oldest kept index must lie between 100
            // and 140.
            Assert.InRange(first, 100, 140);
            // The kept lines run unbroken to the last one written, so for a first index of 130
            // there must be 260 − 130 = 130 lines.
            Assert.Equal(260 - first, kept.Length);
            Assert.Contains(": 259 x", kept.Last());
            Assert.True(new FileInfo(LicenseInterface.LicenseLogPath).Length < 250 * 1024);
        }

        [Fact]
        public void ErrorsAreLoggedWithTheirCodes()
        {
            // Each of the three exception kinds is logged with its own prefix: license errors with
            // their code name, RMS errors with the numeric status, and other exceptions with empty
            // parentheses.
            LicenseError.HandleException(new LicEx("no license", LicenseError.ExceptionCode.NoLicenseFound));
            // The status code is cast from a plain number so that it shows as 210011 both in the
            // prefix and in the exception's own message.
            Exception refused = new LicensingException((LicensingConstants.StatusCodes)210011, "bad format");
            LicenseError.HandleException(refused);
            LicenseError.HandleException(new InvalidOperationException("broken"));
            string log = File.ReadAllText(LicenseInterface.LicenseLogPath);
            Assert.Contains("License Exception (NoLicenseFound): no license", log);
            Assert.Contains("RMS Exception: Error code 210011: Error [210011]: bad format", log);
            Assert.Contains("System Exception (): broken", log);
        }

        [Fact]
        public void LinkLabelsCarryTheLinksOfTheirMessage()
        {
            OnUiThread(() =>
            {
                using (var label = new LinkLabel())
                {
                    // A ">>text|url>>" span shows only its text and becomes one link over exactly
                    // that text, with the url as its LinkData.
                    LicenseUtilities.SetupLinkLabel(label, "Please visit our >>support center|https://support.test.example>> today.");
                    Assert.Equal("Please visit our support center today.", label.Text);
                    LinkLabel.Link link = label.Links.Cast<LinkLabel.Link>().Single();
                    Assert.Equal("support center", label.Text.Substring(link.Start, link.Length));
                    Assert.Equal("https://support.test.example", link.LinkData);

                    // A span with no "|" part still loses its markers, leaving plain text.
                    LicenseUtilities.SetupLinkLabel(label, "Plain >>no link here>> text");
                    Assert.Equal("Plain no link here text", label.Text);
                }
            });
        }

        [Fact]
        public void TheSupportFileZipsTheLicensingFolder()
        {
            OnUiThread(() =>
            {
                string target = Path.Combine(Folder, "support");
                Directory.CreateDirectory(target);
                LicenseUtilities.LogMessage("before support");
                string message = null;
                // The first modal is the folder dialog, answered with the target folder. The
                // second is the message box, whose text is kept before it closes.
                AnswerModals(Choose(target), box => { message = MessageText(box); box.Close(); });
                LicenseUtilities.CreateSupportFile();
                Assert.Contains("email the licensing support ZIP file to support@test.example", message);
                // The ZIP and the log inside it are named after the application name that the base
                // class sets.
                using (var zip = ZipFile.OpenRead(Path.Combine(target, "Test App Licensing Support Bundle.zip")))
                    Assert.Contains("Test App licensing.log", zip.Entries.Select(e => e.Name));
            });
        }

        [Fact]
        public void AnUnresolvableHostNameIsReturnedAsGiven()
        {
            // A name that cannot be resolved comes back unchanged instead of raising an error.
            Assert.Equal("no-such-host.invalid", LicenseUtilities.TryResolveHostName("no-such-host.invalid"));
        }
    }
}
