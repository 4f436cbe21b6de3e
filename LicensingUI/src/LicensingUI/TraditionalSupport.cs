/*
 * Wraps one shared RMSDKCore instance in static methods that log or swallow failures instead of
 * throwing. Initialize must run first, because the other methods check the flag it sets.
 * GetServerList returns an empty builder when not initialized, and GetLicManagerVersion returns
 * InvalidVersion in that case.
 */
using System;
using SentinelRMSCore;
using SentinelRMSCore.Structs;
using System.Text;
using System.Runtime.InteropServices;
using LicensingUtilities;

namespace LicensingUI
{
    public static class TraditionalSupport
    {
        private static RMSDKCore rmsCore { get; set; }
        private static bool isInitialized {get; set;}

        public static void Initialize()
        {
            // The flag is cleared before the try so a failed re-initialization leaves it false,
            // and it is set true only after all three calls succeed.
            isInitialized = false;
            try
            {
                rmsCore = new RMSDKCore();
                rmsCore.VLSerrorHandle(0);
                rmsCore.VLScontrolRemoteSession(0);
                isInitialized = true;
            }
            catch(SentinelRMSCore.RMSException.RMSLicenseCoreException e)
            {
                LicenseUtilities.LogMessage("Error initializing traditional api: " + e.getErrorMessage());
            }
        }

        public static void CleanUp()
        {
            if (isInitialized)
            {
                try
                {
                    rmsCore.VLScleanup();
                    // The flag is cleared only on success, so after a failed cleanup a later
                    // CleanUp call tries again.
                    isInitialized = false;
                }
                catch(SentinelRMSCore.RMSException.RMSLicenseCoreException e)
                {
                    LicenseUtilities.LogMessage("Error cleaning up traditional api: " + e.getErrorMessage());
                }
            }
        }

        public static StringBuilder GetServerList()
        {
            // The capacity matches the 1024 buffer size passed to VLSdiscover.
            var serverList = new StringBuilder(1024);
            try
            {
                if (isInitialized)
                {
                    rmsCore.VLSsetContactServer("");
                    rmsCore.VLSdiscover(null,null,1024,serverList,0,null);
                }
            }
            catch(SentinelRMSCore.RMSException.RMSLicenseCoreException e)
            {
                LicenseUtilities.LogMessage("Error getting server list: " + e.getErrorMessage());
            }

            return serverList;
        }

        public static Version GetLicManagerVersion(string server)
        {
            if (!isInitialized)
                return LicenseUtilities.InvalidVersion;

            try
            {
                VLSservInfo vlsServInfo;
                vlsServInfo = new VLSservInfo();
                vlsServInfo.structSz = Marshal.SizeOf(vlsServInfo);
                rmsCore.VLSsetBroadcastInterval(0);
                // Ensure we get a very fast response time from the license server
                rmsCore.VLSsetTimeoutInterval(1);
                rmsCore.VLSgetServInfo(server, ref vlsServInfo);
                // System.Version takes major, minor, build, revision, so revision_no becomes Build
                // and build_no becomes Revision.
                return new Version(vlsServInfo.major_no,vlsServInfo.minor_no,
                    vlsServInfo.revision_no,vlsServInfo.build_no);
            }
            catch
            {
                // Any exception lands here, including one from the Version constructor if a
                // component is negative.
                return LicenseUtilities.InvalidVersion;
            }
        }
    }
}
