/*
 * Checks that RMSDKInit records each initialisation once, refuses a repeat with code 8 and a
 * message naming the call, and refuses a standalone call with an empty first argument with code 1.
 */
using System;
using System.IO;
using SentinelRMSInit;
using SentinelRMSInit.RMSException;
using Xunit;

namespace LicensingUI.Tests
{
    public class RMSDKInitTests : LicensingTest
    {
        [Fact]
        public void InitialisationsAreRecordedOnceAndRefusedWhenRepeatedOrIncomplete()
        {
            // The record file is placed in this test's own folder, so every test starts with no
            // initialisations recorded.
            Environment.SetEnvironmentVariable("LSINIT_RECORD_FILE", Path.Combine(Folder, "records"));
            var init = new RMSDKInit();
            Assert.Equal(0u, init.sntlInitStandaloneSystem("guid-1", "TestApp", "A"));
            var repeated = Assert.Throws<RMSLicenseInitializationException>(() => init.sntlInitStandaloneSystem("guid-1", "TestApp", "A"));
            Assert.Equal(8u, repeated.getErrorCode());
            Assert.Equal(":sntlInitStandaloneSystem", repeated.getErrorMessage());
            // An empty first argument is refused with code 1 before any repeat check can apply.
            Assert.Equal(1u, Assert.Throws<RMSLicenseInitializationException>(() => init.sntlInitStandaloneSystem("", "TestApp", "A")).getErrorCode());

            Assert.Equal(0u, init.sntlInitNetworkSystem());
            var repeatedNetwork = Assert.Throws<RMSLicenseInitializationException>(() => init.sntlInitNetworkSystem());
            Assert.Equal(8u, repeatedNetwork.getErrorCode());
            Assert.Equal(":sntlInitNetworkSystem", repeatedNetwork.getErrorMessage());
        }
    }
}
