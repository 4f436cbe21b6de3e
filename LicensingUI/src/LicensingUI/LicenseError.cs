using System;
using com.sntl.licensing;
using LicensingUtilities;

namespace LicensingUI
{
    /// <summary>
    /// Provides a common point for reporting errors for both UI and non-ui Licensing components    
    /// </summary>
    public class LicenseError
    {
        /// <summary>
        /// Sorts incoming exceptions by type and displays appropriately.
        /// </summary>
        /// <param name="ex">Exception that was caught somewhere in the Licensing System.</param>
        public static void HandleException(Exception ex)
        {
            // Only LicensingException is re-dispatched. Any other type, including a LicEx passed
            // in as Exception, is logged as a system exception. The typed local makes the compiler
            // pick the LicensingException overload; passing ex itself would call this method again
            // forever.
            LicensingException lex = ex as LicensingException;
            if (lex != null)
                HandleException(lex);
            else
                LicenseUtilities.LogMessage(string.Format("System Exception ({0}): {1}\r\n   Stack: {2}", ex.InnerException, ex.Message, ex.StackTrace));
        }

        /// <summary>
        /// Error codes that can be used to seek documentation on errors that may arise during the course of the lifetime of a licensing activity.
        /// </summary>
        public enum ExceptionCode
        {
            /// <summary>
            /// Codes are numbered from 0 in declaration order, so inserting a member renumbers
            /// every code after it.
            /// </summary>
            LicenseNotValidToContinue = 0,
            LicenseNeedsActivation,
            NoLockingCodeGenerated,
            NoLicenseFound,
            Revoked,
            CommuterExpired,
			General,
			ServerError,
			TimeTamper,
			MainLicenseNotValidTrialValid,
		}

        /// <summary>
        /// Sorts incoming exceptions by ExceptionCode.
        /// </summary>
        /// <param name="ex">Licensing exception containing an ExceptionCode.</param>
        public static void HandleException(LicEx ex)
        {
            LicenseUtilities.LogMessage(string.Format("License Exception ({0}): {1}\r\n   Stack: {2}", ex.ExceptionCode, ex.Message, ex.StackTrace));
        }
        
        public static void HandleException(LicensingException ex)
        {
            // Logs the numeric RMS status code together with its message text.
            LicenseUtilities.LogMessage(string.Format("RMS Exception: Error code {0}: {1}\r\n   Stack: {2}", ex.getStatusCode(), LicenseUtilities.GetStatusMessage(ex), ex.StackTrace));
        }
    }
}
