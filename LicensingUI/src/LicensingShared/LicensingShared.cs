using com.sntl.licensing;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Attribute = com.sntl.licensing.Attribute;

namespace LicensingShared
{
    /// <summary>
    /// These must match what EMS expects. Be coordinated with servlet definition.ExecutionStatus.java, Status.java, and PortalLicenseServlet.java
    /// </summary>
    public class SharedUtils
    {
        /// <summary>
        /// Names mirror the server's state strings with underscores; StringToActivationState maps
        /// unknown values to None.
        /// </summary>
        public enum ActivationState { Activated, Expired, Renew_Available, Renewed, Revocation_In_Progress, Revoke_Confirmation_Pending, Revoke_Confirmed, Rehosted, None };
        #region helper structs
        private struct InternetSite
        {
            public string Url { get; private set; }
            public string Id { get; private set; }
            public InternetSite(string url, string id) { Url = url; Id = id; }
        }
        public struct InternetStatus
        {
            public bool Status;
            public string Message;
            public InternetStatus(bool stat, string message) { Status = stat; Message = message; }
        }
        #endregion

        /// <summary>
        /// The format strings use {0}..{3} placeholders for string.Format. Values are inserted
        /// unescaped, so any XML special characters in them would alter the document.
        /// </summary>
        public static readonly string
            featureVersion = "A",   // Hard-coded to version "A"
            // The first internal Activation, that uses the locking code to lock the license
            activationXMLformatString = @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <bulkActivation>
                    <activationProductKeys>
                        <activationProductKey>
                            <activationQuantity>1</activationQuantity>
                            <pkId>{0}</pkId>
                        </activationProductKey>
                    </activationProductKeys>
                    <activationAttributes>
                        <activationAttribute>
                            <name>CLIENT_1_CRITERIA</name>
                            <value>{1}</value>
                            <associatedAttribute>
                                <name>CLIENT_1_INFO</name>
                                <value>{2}</value>
                                <readOnly>false</readOnly>
                                <mandatory>true</mandatory>
                            </associatedAttribute>
                        </activationAttribute>
                        <activationAttribute>
                            <name>PRIMARY_1_CRITERIA</name>
                            <value>{1}</value>
                            <associatedAttribute>
                                <name>PRIMARY_1_INFO</name>
                                <value>{2}</value>
                                <readOnly>false</readOnly>
                            </associatedAttribute>
                        </activationAttribute>
                    </activationAttributes>
                    <customAttributes>
                        <customAttribute>
                            <name>PC Hostname</name>
                            <value>{3}</value>
                        </customAttribute>
                    </customAttributes>
                </bulkActivation>
                ",
            // Called by HaspDocument.SubmitActivationRevocations()
            submitRevokeProofsXMLformatString = @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <revocation>
                  <revokeProofs>
                    <revokeProof>{0}</revokeProof>
                  </revokeProofs>
                </revocation>
                 ",
            // The second internal Activation, that uses the activationID to update product versions in HASP doc
            updateProductVersionXML = @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <activation>
                    <customAttributes>
                        <customAttribute>
                            <name>Product Version</name>
                            <value>{0}</value>
                        </customAttribute>
                    </customAttributes>
                    <activationComments>{1}</activationComments>
                </activation>
                ";

        /// <summary>
        /// Matching is exact and case-sensitive. Null, blank or unrecognised text gives None.
        /// </summary>
        public static ActivationState StringToActivationState(string state)
        {
            if (string.IsNullOrWhiteSpace(state)) return ActivationState.None;
            else if (state == "ACTIVATED") return ActivationState.Activated;
            else if (state == "EXPIRED") return ActivationState.Expired;
            else if (state == "RENEW_AVAILABLE") return ActivationState.Renew_Available;
            else if (state == "RENEWED") return ActivationState.Renewed;
            else if (state == "REVOCATION_IN_PROGRESS") return ActivationState.Revocation_In_Progress;
            else if (state == "REVOKE_CONFIRMATION_PENDING") return ActivationState.Revoke_Confirmation_Pending;
            else if (state == "REVOKE_CONFIRMED") return ActivationState.Revoke_Confirmed;
            else if (state == "REHOSTED") return ActivationState.Rehosted;
            else return ActivationState.None;
        }

        /// <summary>
        /// Reorders the license lines so the first line containing firstFeatureAndVersion leads and
        /// all others follow, joined by "\r\r\n". Returns "" if no line matches.
        /// </summary>
        public static string GetLicenseKeyFeatureFirst(string licenseKey, string firstFeatureAndVersion)
        {
            string result = "";
            // Split treats each of '\r' and '\n' as a separator and drops empties, so any mix of
            // line endings gives the same lines.
            string[] lines = licenseKey.Split("\r\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);  // Why one line has one extra new-line character is beyond me.
            foreach (var line in lines)
            {
                if (line.Contains(firstFeatureAndVersion))
                {
                    result += line;
                    break;
                }
            }

            if (string.IsNullOrWhiteSpace(result))
                return "";  // The first Feature in Licensing.SelectedFeatureString (from GetFtns) was not found in the Licence returned by the call to RedeemActivation.
                            // This should never happen.

            // Add the remaining feature software lines to the license after the featureFirst feature/sw.
            foreach (var line in lines)
            {
                // Every line containing the text is skipped here, so duplicate matches after the
                // first are dropped from the result.
                if (!line.Contains(firstFeatureAndVersion))
                {
                    result += "\r\r\n" + line;
                }
            }

            return result;
        }

        /// <summary>
        /// Was returning LicenseServerDownOrNoInternet, but probably that could be set in the calling fn. The pk isnull
        /// when called from Update ActivationID.
        /// </summary>
        public static InternetStatus DoInternetCheck(UriBuilder emsUri, string pk = "")
        {/// <summary>
        /// Create an object to hold which Internet connections are failing
        /// </summary>
            InternetSite[] sites = new[] {new InternetSite("https://www.vendor.example/", "GS"),
                                          new InternetSite(emsUri.ToString(), "EMS") };
            // Shared by the check tasks and the return values, so the message builds up in the
            // order sites are tried.
            System.Text.StringBuilder logMessage =  new StringBuilder("Internet check: ");

            // HttpClient timeout can only throw exception at the top-level
            foreach (var site in sites)
            {
                // Sites are tried in order and the first failure returns at once, so later sites
                // and the key check are skipped.
                using (var httpClient = new HttpClient()) {
                    httpClient.Timeout = TimeSpan.FromSeconds(5);
                    try {
                        var check = System.Threading.Tasks.Task.Run(() => {
                            // ResponseHeadersRead completes once headers arrive, so the body is
                            // never downloaded.
                            using (var response = httpClient.GetAsync(site.Url, HttpCompletionOption.ResponseHeadersRead).Result) {
                                if (response.IsSuccessStatusCode) { logMessage.Append(site.Id + ":Pass "); }
                                else {
                                    logMessage.Append($"{site.Id}:{(int)response.StatusCode}({response.ReasonPhrase}) ");
                                    // Non-success status is reported as a failure of the check;
                                    // the status is already in logMessage.
                                    throw new EMSsite.HttpEx();
                                }
                            }
                        });
                        // GetAwaiter().GetResult() rethrows the task's exception itself, so the
                        // inner .Result failure reaches the catch below as an AggregateException.
                        check.GetAwaiter().GetResult();

                    } catch (EMSsite.HttpEx) {
                        return new InternetStatus(false, logMessage.ToString());  // No Internet or can't reach hosts or reached only by slow proxy server
                    } catch (AggregateException e) {
                        logMessage.Append(site.Id + ":Fail(");
                        foreach (Exception ie in e.InnerExceptions) {
                            logMessage.Append(ie.Message + ";");
                        }
                        logMessage.Append(") ");
                        return new InternetStatus(false, logMessage.ToString());  // No Internet or can't reach hosts or reached only by slow proxy server
                    }
                }
            }

            // If successfully connects, check user's product key
            if (!string.IsNullOrWhiteSpace(pk))
            {
                EMSsite ems = new EMSsite();
                // url refers to the caller's builder, so setting Path also changes emsUri for the
                // caller.
                UriBuilder url = emsUri;
                url.Path = $"/ems/api/v5/productKeys/{pk}";
                try
                {
                    // Only reachability matters; the returned document is unused.
                    var responseDoc = ems.HttpGet(url, pk); // Blocking call on non-UI thread, just to check EMS/internet
                    logMessage.Append("PK:Pass");
                }
                catch (EMSsite.HttpEx emsex)
                {
                    // HttpGet reports a rejected key as HttpEx; the numeric and named status both
                    // go into the log.
                    logMessage.Append($"PK:{(int)emsex.ExceptionCode}({emsex.ExceptionCode})");
                    return new InternetStatus(false, logMessage.ToString());
                }
                catch (AggregateException e)
                {
                    logMessage.Append("PK:Fail(");
                    foreach (Exception ie in e.InnerExceptions) {
                        logMessage.Append(ie.Message + ";");
                    }
                    logMessage.Append(") ");
                    return new InternetStatus(false, logMessage.ToString());  // No Internet or can't reach hosts or reached only by slow proxy server
                }
            }

            return new InternetStatus(true, logMessage.ToString());
        }

        /// <summary>
        /// If contains 32 legal PK characters, this removes leading and trailing whitespace and converts to standard format PK with hyphens.
        /// If not correct parse, returns original value
        /// </summary>
        public static string AttemptGetCleanPK(string pkid)
        {
            // Strips every non-alphanumeric character. For example, " 1234-5678... " with 32
            // characters left becomes 8-4-4-4-12 groups.
            string candidate = Regex.Replace(pkid, "[^a-zA-Z0-9]", "");
            if (candidate.Length == 32)
                return candidate.Insert(20, "-").Insert(16, "-").Insert(12, "-").Insert(8, "-");
            return pkid;
        }

        #region Moved from C_SHARP_Code, wish these could all be within SharedUtils class. Or at least with InternetCheck
        /// <summary>
        /// This use case comes from User_Documentation.pdf, and should match the LockOnly.cs example from the C_CPP_SDK. There
        /// is one difference, the ApplicationContext Attribute, but that has no discernible difference. Maybe it becomes
        /// appropriate when there are Keys to check?
        /// </summary>
        public static string GetLockingCode(uint lockSelectors, Action<Attribute> SetAppContext)
        {
            // Both the attribute and the context are disposed before returning; SetAppContext may
            // be null.
            using (Attribute applicationInfo = new Attribute()) {
                SetAppContext?.Invoke(applicationInfo);

                using (ApplicationContext initialContext = new ApplicationContext(applicationInfo)) {
                    // The selector is cast to int, so values above int.MaxValue would appear
                    // negative in the query.
                    string queryStr = "<sentinelScope><lockSelector>" + ((int)lockSelectors).ToString() + "</lockSelector></sentinelScope>";

                    XElement lockInfo = XElement.Parse(initialContext.getInfo(queryStr,
                        LicensingConstants.SNTL_QUERY_LOCK_CODE_INFO_LATEST));

                    // First throws if the reply has no value element.
                    return (string)lockInfo.Descendants("value").First();
                }
            }
        }

        /// <summary>
        /// Builds one "Single code:" line per selected bit, in this fixed order. Unselected bits
        /// return null, which += treats as an empty string.
        /// </summary>
        public static string GetLockingCodeMakeup(uint lockSelectors, Action<Attribute> SetAppContext)
        {
            string lockSelectorCodes = "";         // Makeup of the codes.
            
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x2000, "UUID", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x1000, "CPU Info string", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x0400, "CustomEx", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x0100, "Custom", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x0080, "CID Key", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x0010, "MAC Address", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x0008, "Hostname", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x0004, "Disk Id", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x0002, "IP Address", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x0001, "IDProm", SetAppContext);
            lockSelectorCodes += GetSingleLockingCode(lockSelectors, 0x00000800, "Harddisk serial", SetAppContext);

            return lockSelectorCodes;
        }

        /// <summary>
        /// This repeats a lot of what is in GetSingleLockingCode
        /// </summary>
        public static string GetFormattedLockingCode(uint lockSelectors, uint lockSelector, string commonName, Action<Attribute> SetAppContext)
        {
            // Only bits set in lockSelectors produce output; otherwise "" is returned.
            if ((lockSelectors & lockSelector) != 0) {
                string code = "unable to get code";
                // Any failure is swallowed and the placeholder text is reported instead.
                try { code = GetLockingCode(lockSelector, SetAppContext); } catch { }
                // X4 gives at least four hex digits, for example 0x0010 becomes "0010".
                return $"{lockSelector:X4}: {code} ({commonName})";
            }
            return "";
        }

        private static string GetSingleLockingCode(uint lockSelectors, uint lockSelector, string commonName, Action<Attribute> SetAppContext)
        {
            string oneSingle = GetFormattedLockingCode(lockSelectors, lockSelector, commonName, SetAppContext);
            if (!string.IsNullOrWhiteSpace(oneSingle)) {
                return "Single code: " + oneSingle + Environment.NewLine;
            }
            return null;
        }
        #endregion

    }   // ~SharedUtils class

    /// <summary>
    /// XElement extension class. Prior to .Net Framework 4.7 the classes XElement and
    /// XAttribute were desinged not to allow for these situations and would return
    /// a null reference exception by default. 4.7 they decided just to return null
    /// </summary>
    public class SharedXmlHelpers
    {
        /// <summary>
        /// Same code as in LicensingUI.ViewLicenseForm.HandleLicenseResponse, trimmed down for speed.
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns> string </returns>
        public static string GetLockingCriteria(XDocument xmlDoc)
        {
            // First try GCO 9 activationAttributes approach
            var activationAttributes = xmlDoc.Descendants("commonLicenseAttribute");
            // Takes the first attribute named either criteria, whichever comes first in document
            // order. Returns null when none is found.
            var criteriaActivationAttribute = activationAttributes?.Where(cla => (string)cla.Element("name") == "CLIENT_1_CRITERIA"
                                                                                 || (string)cla.Element("name") == "PRIMARY_1_CRITERIA").FirstOrDefault();
            return criteriaActivationAttribute?.Element("value")?.Value;
        }

        /// <summary>
        /// Returns "" for a blank feature or attribute, but null when nothing matches. Only
        /// features at version featureVersion are searched.
        /// </summary>
        public static string GetAttributeForFeature(XDocument xmlDoc, string feature, string attribute)
        {
            if (string.IsNullOrWhiteSpace(feature) || string.IsNullOrWhiteSpace(attribute))
                return "";

            var itemProducts = xmlDoc.Descendants("nameVersion").Where(nv => (string)nv.Element("name") == feature 
                && (string)nv.Element("version") == SharedUtils.featureVersion);
            var itemProductAncestor = itemProducts.Ancestors("itemProductFeature");
            var attributes = itemProductAncestor.Descendants("attribute");
            // When several ancestors match, the first matching attribute across all of them wins.
            var valueElement = attributes.Where(a => (string)a.Element("name") == attribute).FirstOrDefault()?.Element("value");
            return valueElement?.Value;
        }

        /// <summary>
        /// Each non-blank key ends with "\r\n", with "##PKID=" plus pkid added before it when pkid
        /// is given. No keys gives "".
        /// </summary>
        public static string GetAllLicenseKeys(XDocument xmlDoc, string pkid = "")
        {
            var xlicenseKeys = xmlDoc.Descendants("licenseKey");
            string packedKeys = "";
            foreach (var xlk in xlicenseKeys)
            {
                string lk = xlk.Element("key")?.Value;
                if (!string.IsNullOrWhiteSpace(lk))
                {
                    packedKeys += lk;
                    if (!string.IsNullOrWhiteSpace(pkid))
                        packedKeys += "##PKID=" + pkid;
                    packedKeys += "\r\n";
                }
            }
            return packedKeys;
        }
    }   // ~SharedXmlHelpers class
}
