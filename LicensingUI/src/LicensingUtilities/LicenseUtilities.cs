/*
 * Static helpers for a licensing UI built on com.sntl.licensing: they set up application contexts
 * with shared default attributes, parse vendor secrets from a feature into the static
 * LicenseDetails state, pick features from LicenseDetails.featureList, build edition and
 * expiration text, log to a size-capped file and package a support ZIP. SaveVendorSecrets writes
 * the LicenseDetails fields that DisplayMaintExpiration and LicenseExpirationStatus later read, so
 * it has to run first for their text to reflect the current license. LogMessage and
 * CreateSupportFile share LogFileLock, so within this process the log is not appended to or
 * trimmed while it is being copied into the ZIP. The locking-code helpers forward to SharedUtils
 * and pass SetDefaultApplicationContextAttributes as the attribute setup.
 */
using com.sntl.licensing;
using LicensingShared;
using LicensingUI;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Attribute = com.sntl.licensing.Attribute;
using ApplicationContext = com.sntl.licensing.ApplicationContext;

namespace LicensingUtilities
{
    public static class LicenseUtilities
    {
        /// <summary>
        /// Serialises log writes and trims across threads of this process; CreateSupportFile also
        /// takes it for each file it copies.
        /// </summary>
        private static readonly object LogFileLock = new object();
        /// <summary>
        /// Kilobytes; LogMessage multiplies this by 1024, so trimming starts once the file exceeds
        /// 256,000 bytes.
        /// </summary>
        private static readonly long MaxLogSizeInKB = 250;
        /// <summary>
        /// Compared with retrievalStatus cast to int in GetExpiredMainLicenseOrNull.
        /// </summary>
        private const int ExpiredLicenseStatusCode = 214109;

        /// <summary>
        /// Returned by GetRMSversion on any failure, so callers compare against this value instead
        /// of catching exceptions.
        /// </summary>
        public static readonly Version InvalidVersion = new Version("0.0.0");
        /// <summary>
        /// Length of the dashed 8-4-4-4-12 key form: 32 hex digits plus 4 dashes.
        /// </summary>
        public static readonly int KeyLength = 36;

        public class Status
        {
            public bool Success { get; }
            public string Message { get; }

            public Status(bool stat, string err)
            {
                Success = stat;
                Message = err;
            }
        }

        /// <summary>
        /// Used before the ApplicationContext in GetRMSversion is built, and passed as a delegate
        /// to the SharedUtils locking-code helpers so their contexts get the same settings.
        /// </summary>
        public static void SetDefaultApplicationContextAttributes(Attribute attr)
        {
            attr.set("appcontext_broadcast_interval", "0");
            attr.set("appcontext_network_timeout", "5");
            attr.set("appcontext_minimum_signing_key_index", "0");
            attr.set("appcontext_control_remote_session", "allow-terminal-allow-rdp");
        }

        public static Version GetRMSversion()
        {
            try
            {
                using (var attr = new Attribute())
                {
                    SetDefaultApplicationContextAttributes(attr);
                    using (ApplicationContext appCnt = new ApplicationContext(attr))
                    {
                        // The query scope is empty, and the reply is XML that is read below.
                        string queryStr = "<sentinelScope></sentinelScope>";
                        XElement root = XElement.Parse(appCnt.getInfo(queryStr, LicensingConstants.SNTL_QUERY_LIBRARY_INFO_LATEST));
                        // Each of the four elements must exist and convert to int, or First or the
                        // cast throws and the catch returns InvalidVersion; majorVersion 9,
                        // minorVersion 1, pointId 0 and buildId 12 give 9.1.0.12.
                        return new Version((int)root.Descendants("majorVersion").First(),
                                           (int)root.Descendants("minorVersion").First(),
                                           (int)root.Descendants("pointId").First(),
                                           (int)root.Descendants("buildId").First());
                    }
                }
            }
            catch
            {
                // Reached on any failure: building the context, the query, XML parsing or a
                // missing element.
                return InvalidVersion;
            }
        }

        public static string GetServer()
        {
            string server = LicenseOptions.GetOptionFromFile(LicenseOptions.OptionType.Server);
            // A missing or empty server option becomes "no-net".
            return string.IsNullOrEmpty(server) ? "no-net" : server;
        }

        /// <summary>
        /// The result is 23:59:59 of the current local day, and LicenseExpirationStatus treats any
        /// date before it, earlier times today included, as expired.
        /// </summary>
        public static DateTime GetEndOfTodayTime()
        {
            DateTime endOfDay = DateTime.Today;
            endOfDay = endOfDay.AddHours(23);
            endOfDay = endOfDay.AddMinutes(59);
            return endOfDay.AddSeconds(59);
        }

        /// <summary>
        /// Returns true only when a time is stored under the application registry key and fewer
        /// than the given hours have passed since then; with nothing stored the result is false.
        /// For example, stored 09:00, now 11:30 and hours 3 give 2.5 h &lt; 3 h, so true.
        /// </summary>
        public static bool CheckIfHoursHaveNotElapsed(int hours)
        {
            DateTime? lastTime = PersistenceDataHelpers.GetTimeFromRegistry(ApplicationDetails.RegistryKey);
            if (lastTime.HasValue)
            {
                TimeSpan interval = new TimeSpan(hours, 0, 0);
                if ((DateTime.Now - lastTime.Value) < interval)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies values from one feature into LicenseDetails: account values come from VendorInfo
        /// and feature values from PlainVendorInfo. A field whose secret is missing keeps its
        /// earlier value, except Edition, which is reset first. int.Parse throws on a non-numeric
        /// grace or maxver, and nothing here catches it.
        /// </summary>
        public static void SaveVendorSecrets(FeatureInfo featInfo, bool verbose = true)
        {
            if (featInfo == null)
            {
                LogMessage("Feature info not initialized for saving vendor details");
                return;
            }

            // these calls are not directly related to information on the license (they are not features)
            LicenseDetails.AcctEmail = GetVendorSecret(featInfo.VendorInfo, "email");
            string gracePeriod = GetVendorSecret(featInfo.VendorInfo, "grace", verbose);
            if (!string.IsNullOrEmpty(gracePeriod))
            {
                LicenseDetails.GracePeriod = int.Parse(gracePeriod);
            }
            string supportCode = GetVendorSecret(featInfo.VendorInfo, "supportCode", verbose);
            if (!string.IsNullOrEmpty(supportCode))
            {
                LicenseDetails.SupportCode = supportCode;
            }
            string segment = GetVendorSecret(featInfo.VendorInfo, "segment", verbose);
            // Whitespace-only segments are ignored here, while the other fields test only for
            // empty.
            if (!string.IsNullOrWhiteSpace(segment))
            {
                LicenseDetails.UserSegment = segment;
            }

            // these calls are directly related to the feature license (features have "edition", "maxver", etc.)
            string maxver = GetVendorSecret(featInfo.PlainVendorInfo, "maxver", verbose);
            if (!string.IsNullOrEmpty(maxver))
            {
                LicenseDetails.MaxVer = int.Parse(maxver);
            }
            // Reset so that a missing or unrecognised edition leaves None; EditionString is not
            // reset and keeps its old text when eds is empty.
            LicenseDetails.Edition = LicenseEdition.None;
            string eds = GetVendorSecret(featInfo.PlainVendorInfo, "edition", verbose);
            if (!string.IsNullOrEmpty(eds))
            {
                LicenseDetails.EditionString = eds;
                // Matches ignore case, and EditionString keeps the raw text even when the value
                // ends in the log branch.
                if (eds.Equals("sw_maintn", StringComparison.OrdinalIgnoreCase))
                {
                    LicenseDetails.Edition = LicenseEdition.SoftwareMaintenance;
                }
                else if (eds.Equals("sw_subscr", StringComparison.OrdinalIgnoreCase))
                {
                    LicenseDetails.Edition = LicenseEdition.SoftwareSubscription;
                }
                else if (eds.Equals("sw_studnt", StringComparison.OrdinalIgnoreCase))
                {
                    LicenseDetails.Edition = LicenseEdition.Student;
                }
                else
                {
                    LogMessage("The license edition '" + eds + "' is not handled in this version");
                }
            }
        }

        /// <summary>
        /// Gets a vendor secret from the license
        /// Server-side secrets look like:  "NAME=(:ENC1:MUW+KuK1Dg==);"
        /// Plain-side secrets look like:  "NAME=VALUE;"
        /// </summary>
        /// <param name="vendorInfoString">The complete vendor secrets string, with secrets delimited by ';'</param>
        /// <param name="vendorSecret">The name of the secret to search for</param>
        /// <param name="verbose">Whether or not to log a failure to retrieve the secret (such as because it was optional)</param>
        /// <returns>The value of the secret, or an empty string if it was not found</returns>
        public static string GetVendorSecret(string vendorInfoString, string vendorSecret, bool verbose = true)
        {
            string vendorInfo = "";
            if (!string.IsNullOrEmpty(vendorInfoString))
            {
                // The secret name is put into the pattern as both literal text and the group name,
                // so it has to be a valid group name. The lazy match takes text up to the first
                // ';', so a value without a trailing ';' is not found. For example,
                // "grace=30;edition=sw_maintn;" with "edition" yields "sw_maintn".
                Match match = Regex.Match(vendorInfoString, string.Format("{0}=(?<{0}>.*?);", vendorSecret), RegexOptions.IgnoreCase);
                vendorInfo = match.Groups[vendorSecret].Value;
            }

            // An empty result covers missing input, no match, and a secret that is present but
            // empty.
            if (vendorInfo == "" &&
                verbose)
            {
                LogMessage("Unable to get [" + vendorSecret + "] from vendor secrets: " + vendorInfoString);
            }

            return vendorInfo;
        }

        /// <summary>
        /// Prefers the main feature with SUCCESS status and tries the "-Trial" feature of the same
        /// name only when none is found; returns null when neither matches.
        /// </summary>
        public static LicenseFeature GetValidLicenseFeatureOrNull()
        {
            var validFeature = LicenseDetails.featureList.Find(
                feat => (feat.featureName == ApplicationDetails.FeatureName) &&
                         (feat.retrievalStatus == LicensingConstants.StatusCodes.SUCCESS));
            if (validFeature == null)
                validFeature = LicenseDetails.featureList.Find(
                                feat => (feat.featureName == ApplicationDetails.FeatureName + "-Trial") &&
                                         (feat.retrievalStatus == LicensingConstants.StatusCodes.SUCCESS));

            return validFeature;
        }

        /// <summary>
        /// Only the main feature name is checked; trial features are never returned.
        /// </summary>
        public static LicenseFeature GetExpiredMainLicenseOrNull()
        {
            return LicenseDetails.featureList.Find(
                feat => (feat.featureName == ApplicationDetails.FeatureName) &&
                         ((int)feat.retrievalStatus == ExpiredLicenseStatusCode));
        }

        public static LicenseFeature GetActiveMainLicenseOrNull()
        {
            return LicenseDetails.featureList.Find(
                feat => (feat.featureName == ApplicationDetails.FeatureName) &&
                         (feat.retrievalStatus == LicensingConstants.StatusCodes.SUCCESS));
        }

        /// <summary>
        /// Any dash makes a name non-main, so "App-Trial" gives false; a null name throws.
        /// </summary>
        public static bool IsMainFeature(string featureName)
        {
            return !featureName.Contains("-");
        }

        public static void LogLockingCodeMakeup(uint lockSelectors)
        {
            LogMessage(SharedUtils.GetLockingCodeMakeup(lockSelectors, SetDefaultApplicationContextAttributes));
        }

        public static string GetFormattedLockingCode(uint lockSelectors, uint lockSelector, string commonName)
        {
            return SharedUtils.GetFormattedLockingCode(lockSelectors, lockSelector, commonName, SetDefaultApplicationContextAttributes);
        }

        public static string GetLockingCode(uint lockSelectors)
        {
            return SharedUtils.GetLockingCode(lockSelectors, SetDefaultApplicationContextAttributes);
        }

        /// <summary>
        /// ToLower lets upper-case keys pass. The length test matters because '$' also matches
        /// before a final newline, so a valid key followed by '\n' passes the regex but is 37
        /// characters long and gets rejected.
        /// </summary>
        public static bool IsProductKeyFormatCorrect(string pkid)
        {
            Regex rx = new Regex(@"^[a-f0-9]{8}-[a-f0-9]{4}-[a-f0-9]{4}-[a-f0-9]{4}-[a-f0-9]{12}$");
            return rx.IsMatch(pkid.ToLower()) && pkid.Length == KeyLength;
        }

        /// <summary>
        /// Case-sensitive, so "preview" or "beta" in lower case does not count.
        /// </summary>
        public static bool IsPreviewOrBetaBuild(string appName)
        {
            return appName.Contains("Preview") || appName.Contains("Beta");
        }

        /// <summary>
        /// Does nothing when no log path is set. Each line holds the general date/time, then
        /// process id|managed thread id, then the user name, then the message.
        /// </summary>
        public static void LogMessage(string message)
        {
            if (string.IsNullOrEmpty(LicenseInterface.LicenseLogPath))
                return;

            string logFilePath = LicenseInterface.LicenseLogPath;
            lock (LogFileLock)
            {
                using (var output = File.AppendText(logFilePath))
                {
                    output.WriteLine(string.Format("{0:G} ({1}|{2}) {3}: {4}", System.DateTime.Now, Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId, Environment.UserName, message));
                }

                // Trim the log file if it exceeds the maximum allowed size
                long fileLength = new FileInfo(logFilePath).Length;
                if (fileLength > MaxLogSizeInKB * 1024)
                {
                    var lines = File.ReadAllLines(logFilePath);
                    // Keeps the later half of the lines: with 3001 lines, Skip(1500) leaves the
                    // last 1501. They are written to a .tmp file that then replaces the log.
                    var remainingLines = lines.Skip(lines.Count() / 2);
                    File.WriteAllLines(logFilePath + ".tmp", remainingLines);
                    File.Delete(logFilePath);
                    File.Move(logFilePath + ".tmp", logFilePath);
                }
            }
        }

        public static string GetStatusMessage(LicensingException ex)
        {
            // Parse throws if the message is not XML; it is not caught here, so callers must
            // expect exceptions.
            XElement root = XElement.Parse(ex.getMessage());
            if (root != null)
            {
                var msg = "";

                // A statusCode of 7 with statusMessage "Feature not found" gives "Error [7]:
                // Feature not found"; with neither element present, the raw exception message is
                // returned.
                string statusCode = (string)root.Descendants("statusCode").FirstOrDefault();
                if (!string.IsNullOrEmpty(statusCode))
                    msg = "Error [" + statusCode + "]: ";

                string statusMsg = (string)root.Descendants("statusMessage").FirstOrDefault();
                if (!string.IsNullOrEmpty(statusMsg))
                    msg += statusMsg;

                if (!string.IsNullOrEmpty(msg))
                    return msg;
            }

            return ex.getMessage();
        }


        /// <summary>
        /// Maintenance and subscription editions read as renewals; Student and any other edition
        /// read as expirations.
        /// </summary>
        public static string GetEditionDatePrefix(LicenseEdition edition)
        {
            switch (edition)
            {
                case LicenseEdition.SoftwareMaintenance:
                case LicenseEdition.SoftwareSubscription:
                    return "The next renewal is ";

                case LicenseEdition.Student:
                default:
                    return "It expires on ";
            }
        }

        /// <summary>
        /// Lowercases the capitalized name, e.g. "software maintenance", for use inside the
        /// sentence built by LicenseExpirationStatus.
        /// </summary>
        public static string GetEditionNameLowercase(LicenseEdition edition)
        {
            return GetEditionNameCapitalized(edition).ToLowerInvariant();
        }

        public static string GetEditionNameCapitalized(LicenseEdition edition)
        {
            switch (edition)
            {
                case LicenseEdition.SoftwareMaintenance:
                    return "Software Maintenance";
                case LicenseEdition.SoftwareSubscription:
                    return "Software Subscription";
                case LicenseEdition.Student:
                    return "Student License";
                default:
                    return "License";
            }
        }

        /// <summary>
        /// True only when a real maintenance date is set (neither default nor MaxValue), the
        /// license itself never expires (ExpirationDate is MaxValue), and the HideExpiration option
        /// is off.
        /// </summary>
        public static bool DisplayMaintExpiration()
        {
            return (LicenseDetails.MaintExpiration != default(DateTime) &&
                    LicenseDetails.MaintExpiration != DateTime.MaxValue &&
                    LicenseDetails.ExpirationDate == DateTime.MaxValue &&
                    !LicenseOptions.GetOptionFromFileAsBool(LicenseOptions.OptionType.HideExpiration));
        }

        public static string LicenseExpirationStatus(bool displayMaint)
        {
            // Dates are shown as a two-digit day, the full month name and a four-digit year.
            DateTime dateToUse = displayMaint ? LicenseDetails.MaintExpiration : LicenseDetails.ExpirationDate;
            string datetext = string.Format("{0:dd MMMM yyyy}", dateToUse);
            // Three outcomes: a date before the end of today gives "expired on", MaxValue gives
            // "is active.", and any other date gives "is active." followed by the edition's prefix
            // and the date. The earlier check wins, so MaxValue is reached only after the expiry
            // test fails.
            return string.Format("Your {0}{1}",
                                    LicenseUtilities.GetEditionNameLowercase(LicenseDetails.Edition),
                                    dateToUse < GetEndOfTodayTime() ? " expired on " + datetext
                                        : dateToUse == DateTime.MaxValue ? " is active."
                                            : " is active.  " + LicenseUtilities.GetEditionDatePrefix(LicenseDetails.Edition) + datetext);
        }

        /// <summary>
        /// Blocks until DNS answers or fails; any exception returns the input unchanged, so the
        /// result is either a host name or the original text.
        /// </summary>
        public static string TryResolveHostName(string ipAddress)
        {
            try
            {
                IPHostEntry entry = Dns.GetHostEntry(ipAddress);
                return entry.HostName;
            }
            catch { }

            return ipAddress;
        }

        /// <summary>
        /// Shows dialogs, so it must run on a UI thread. Cancelling the folder dialog stops here,
        /// and an existing bundle with the same name is deleted and rebuilt.
        /// </summary>
        public static void CreateSupportFile()
        {
            LogMessage("Creating support file");

            var folderDialog = new FolderBrowserDialog();
            folderDialog.Description = "Choose a location to save the support ZIP";
            if (folderDialog.ShowDialog() != DialogResult.OK)
                return;

            string zipPath = Path.Combine(folderDialog.SelectedPath, ApplicationDetails.ApplicationName + " Licensing Support Bundle.zip");
            if (File.Exists(zipPath))
                File.Delete(zipPath);
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                var licensingDir = new DirectoryInfo(LicenseInterface.SharedAppDataFolder);
                // Only top-level files of the shared folder are added. The lock is taken per file
                // so LogMessage waits while each file is copied, and a copy failure is not caught
                // here.
                foreach (var file in licensingDir.GetFiles())
                    lock (LogFileLock)
                        archive.CreateEntryFromFile(file.FullName, file.Name);

                var tempDir = new DirectoryInfo(Path.GetTempPath());
                // Matches installer logs in the temp folder whose names start with the feature
                // name and contain ApplicationVersion.ToString(); with feature "App" the pattern
                // begins "App*".
                foreach (var file in tempDir.GetFiles(ApplicationDetails.FeatureName + "*" + ApplicationDetails.ApplicationVersion.ToString() + "*installer_log.txt"))
                    lock (LogFileLock)
                        archive.CreateEntryFromFile(file.FullName, file.Name);
            }

            MessageBox.Show("The file you saved has important information that the Contoso support team can use to help solve errors or problems you encounter with your licensing." + Environment.NewLine + Environment.NewLine
                + "Please email the licensing support ZIP file to " + ApplicationDetails.SupportEmail + ".  Be sure to include a detailed description of the problem you encountered." + Environment.NewLine + Environment.NewLine
                + "Including screenshots is always helpful as well.",
                ApplicationDetails.ApplicationName + " Licensing");
        }

        /// <summary>
        /// Builds the label from "&gt;&gt;"-delimited markup in which odd-indexed pieces are links
        /// of the form "text|target". For example, "See &gt;&gt;help|target&gt;&gt; now" splits
        /// into "See ", "help|target" and " now", which gives the text "See help now" and one link
        /// at start 4, length 4, with LinkData "target". Text and links are cleared first, so empty
        /// input leaves a blank label.
        /// </summary>
        public static void SetupLinkLabel(LinkLabel linkLabel, string message)
        {
            linkLabel.Text = "";
            linkLabel.Links.Clear();

            if (string.IsNullOrWhiteSpace(message))
                return;

            var components = message.Split(new string[] { ">>" }, StringSplitOptions.None);

            if (components.Length > 1) // It contains a link
            {
                for (int i = 0; i < components.Length; ++i)
                {
                    if (i % 2 == 0) // Normal text
                    {
                        linkLabel.Text += components[i];
                    }
                    else  // Link
                    {
                        var linkParts = components[i].Split(new char[] { '|' });
                        if (linkParts.Length == 2)
                        {
                            linkLabel.Text += linkParts[0];
                            // The start is computed after appending, so Text.Length minus the
                            // part's length points at the text just added.
                            linkLabel.Links.Add(new LinkLabel.Link(linkLabel.Text.Length - linkParts[0].Length, linkParts[0].Length, linkParts[1]));
                        }
                        else
                        {
                            // A link piece without exactly one '|' is kept as plain text.
                            linkLabel.Text += components[i];
                        }
                    }
                }
            }
            else
            {
                // Without ">>" the whole message is plain text.
                linkLabel.Text = message;
            }
        }
    }    
}
