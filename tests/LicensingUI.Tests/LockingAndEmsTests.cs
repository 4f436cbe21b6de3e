using System;
using System.Net;
using LicensingShared;
using LicensingUtilities;
using Xunit;

namespace LicensingUI.Tests
{
    public class LockingAndEmsTests : LicensingTest
    {
        [Fact]
        public void LockingCodesAreMadeForTheCriteriaThisMachineHas()
        {
            // The mask 0x101C splits into the bits 0x1000, 0x0010, 0x0008 and 0x0004, so four
            // lines are expected, one per criterion, highest bit first.
            string makeup = SharedUtils.GetLockingCodeMakeup(0x101C, LicenseUtilities.SetDefaultApplicationContextAttributes);
            string[] lines = makeup.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, lines.Length);
            Assert.Matches(@"^Single code: 1000: [0-9A-F]{16} \(CPU Info string\)$", lines[0]);
            Assert.Matches(@"^Single code: 0010: [0-9A-F]{16} \(MAC Address\)$", lines[1]);
            Assert.Equal("Single code: 0008: " + LicenseUtilities.GetLockingCode(0x0008) + " (Hostname)", lines[2]);
            // No disk id can be read on the test machine, so this criterion gets the fixed text in
            // place of a code.
            Assert.Equal("Single code: 0004: unable to get code (Disk Id)", lines[3]);
            // When the first two arguments differ, as 0x0008 and 0x0010 do here, the formatted
            // code is expected to be an empty string.
            Assert.Equal("", LicenseUtilities.GetFormattedLockingCode(0x0008, 0x0010, "MAC Address"));

            // Logging the makeup for the hostname bit alone must write the same line the makeup
            // text gave for that bit.
            LicenseUtilities.LogLockingCodeMakeup(0x0008);
            Assert.Contains(lines[2], System.IO.File.ReadAllText(LicenseInterface.LicenseLogPath));
        }

        [Fact]
        public void TheLicensingLibraryVersionIsRead()
        {
            Assert.Equal(typeof(com.sntl.licensing.ApplicationContext).Assembly.GetName().Version, LicenseUtilities.GetRMSversion());
        }

        [Fact]
        public void TheEmsClientReadsEmptyRepliesAsNullAndRefusalsAsHttpEx()
        {
            var ems = new EMSsite();
            Assert.Null(ems.HttpGet(new UriBuilder(StandIns.EmsUrl), ""));

            var url = new UriBuilder(StandIns.EmsUrl) { Path = "/ems/api/v5/productKeys/a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6" };
            var postRefusal = Assert.Throws<EMSsite.HttpEx>(() => ems.HttpPost(url, "a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6", "<activation/>"));
            Assert.Equal(HttpStatusCode.Forbidden, postRefusal.ExceptionCode);
            Assert.StartsWith("Unable to POST to license server due to (Forbidden): Forbidden, This EMS stand-in refuses", postRefusal.Message);
            Assert.Equal(HttpStatusCode.Forbidden, Assert.Throws<EMSsite.HttpEx>(() => ems.HttpGet(url, "")).ExceptionCode);
            // The same refusal also reaches GET and PATCH, and each message names its own verb.
            Assert.StartsWith("Unable to PATCH", Assert.Throws<EMSsite.HttpEx>(() => ems.HttpPatch(url, "", "<activation/>")).Message);
        }

        [Fact]
        public void TheInternetCheckStopsAtTheFirstSiteThatFails()
        {
            // The check tries the GS site first. Its failure ends the check, so the message never
            // gets an EMS part.
            SharedUtils.InternetStatus status = SharedUtils.DoInternetCheck(new UriBuilder(StandIns.EmsUrl), "a1b2c3d4-a1b2-c3d4-a1b2-a1b2c3d4e5f6");
            Assert.False(status.Status);
            Assert.StartsWith("Internet check: GS:Fail(", status.Message);
            Assert.DoesNotContain("EMS:", status.Message);
        }
    }
}
