/*
 * Activates a product key at the entitlement server, and rebuilds the static LicenseDetails from
 * what the licensing library reports. ActivateStandaloneLicenseAsync sends this machine's locking
 * code with the key, installs the licence key that comes back through an ApplicationContext set to
 * "no-net", and then saves the activation and product key IDs. ReinitLicDataAndVerify resets
 * LicenseDetails and queries the full feature and the "-Trial" feature through GetFeature. It then
 * takes the type, expiry and commuter days from the feature that LicenseUtilities reports as
 * valid. Both methods write the shared static LicenseDetails.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using com.sntl.licensing;
using LicensingShared;
using LicensingUI;
using LicensingUtilities;
using Attribute = com.sntl.licensing.Attribute;
using ApplicationContext = com.sntl.licensing.ApplicationContext;

namespace LicensingOperations
{
    public static class LicenseOperations
    {
        /// <summary>
        /// MAC Address + CPU Info String + UUID, the first locking code of the request file.
        /// </summary>
        private const uint ActivationLockSelector = 12304;

        /// <summary>
        /// Starts with a space so it can follow the sentence of every activation error message
        /// directly.
        /// </summary>
        private const string SupportLink = " For assistance, please visit our >>online support center|https://support.vendor.example?utm_source=licclient&utm_medium=licdialog&utm_campaign=support&utm_content=actsupport>>.";

        /// <summary>
        /// Activates the product key at the EMS off the UI thread and installs the licence it
        /// returns, then keeps and saves the licence IDs. A refusal or an empty reply throws LicEx
        /// with a message for the activation dialog.
        /// </summary>
        public static Task ActivateStandaloneLicenseAsync(string productKey)
        {
            // The whole body runs on a thread-pool thread, so LicEx and any other exception show
            // up when the returned task is awaited, not when this method is called.
            return Task.Run(() =>
            {
                // 12304 is 0x3010, which is the bits 0x2000, 0x1000 and 0x0010. The same selector
                // is sent beside the code computed from it, so the request names the criteria its
                // code covers.
                string request = string.Format(SharedUtils.activationXMLformatString, productKey, ActivationLockSelector,
                    LicenseUtilities.GetLockingCode(ActivationLockSelector), Environment.MachineName);
                // A new EmsContact gives a new builder, so setting Path below leaves the base
                // address unchanged for other callers.
                UriBuilder url = new EmsContact().baseUrl;
                url.Path = "/ems/api/v5/activations";
                XDocument reply;
                try
                {
                    // Only HttpEx is turned into a LicEx here; any other exception leaves the task
                    // unchanged.
                    reply = new EMSsite().HttpPost(url, productKey, request);
                }
                catch (EMSsite.HttpEx ex)
                {
                    throw new LicEx("Activation was refused by the license server. " + ex.Message + SupportLink, LicenseError.ExceptionCode.ServerError);
                }
                if (reply == null)
                    throw new LicEx("The license server returned no license." + SupportLink, LicenseError.ExceptionCode.ServerError);

                // Picks the key for the feature name and version joined by one space, matching how
                // the feature is named in the reply.
                string license = SharedUtils.GetLicenseKeyFeatureFirst(SharedXmlHelpers.GetAllLicenseKeys(reply),
                    ApplicationDetails.FeatureName + " " + ApplicationDetails.FeatureVersion);
                using (var att = new Attribute())
                {
                    LicenseUtilities.SetDefaultApplicationContextAttributes(att);
                    // Uses "no-net", the same value SelectServerDialog treats as "no server",
                    // instead of the saved server that ReinitLicDataAndVerify uses.
                    att.set("appcontext_contact_server", "no-net");
                    using (var appContext = new ApplicationContext(att))
                    {
                        // A LicensingException from install is not caught, so it fails the task
                        // and the IDs below are neither set nor saved.
                        appContext.install(license);
                    }
                }
                // Takes the first aId element at any depth. If there is none, the string cast of a
                // null XElement gives null, so Aid becomes null.
                LicenseDetails.Aid = (string)reply.Descendants("aId").FirstOrDefault();
                LicenseDetails.PkId = productKey;
                // Runs after both IDs are set, so the file holds the pair from this activation.
                PersistenceDataHelpers.SaveLicenseIdsToFile();
            });
        }

        /// <summary>
        /// Reloads the licence IDs, the features of the application and the details of its valid
        /// feature. With no valid feature it throws LicEx (NoLicenseFound) and LicenseDetails
        /// describes no licence.
        /// </summary>
        public static void ReinitLicDataAndVerify()
        {
            // Migration runs only when there is no settings file yet, and before the IDs are
            // loaded from it.
            if (!File.Exists(LicenseInterface.LicenseSettingsPath))
                PersistenceDataHelpers.DoMigration();
            PersistenceDataHelpers.LoadLicenseIdsFromFile();

            // These resets come before any query, so a throw below leaves LicenseDetails
            // describing no licence instead of stale data. Clearing featureList keeps repeated
            // calls from adding duplicates.
            LicenseDetails.Type = LicenseType.Trial;
            LicenseDetails.ExpirationDate = default(DateTime);
            LicenseDetails.MaxVer = int.MaxValue;
            LicenseDetails.featureList.Clear();
            using (var attr = new Attribute())
            {
                LicenseUtilities.SetDefaultApplicationContextAttributes(attr);
                // Unlike activation, this context contacts the server saved in the settings.
                attr.set("appcontext_contact_server", LicenseUtilities.GetServer());
                using (var appContext = new ApplicationContext(attr))
                {
                    // Both features are always added, even when not found, so featureList holds
                    // exactly two entries here: the full feature first, then the trial.
                    LicenseDetails.featureList.Add(GetFeature(appContext, ApplicationDetails.FeatureName));
                    LicenseDetails.featureList.Add(GetFeature(appContext, ApplicationDetails.FeatureName + "-Trial"));
                }
            }

            LicenseFeature validFeature = LicenseUtilities.GetValidLicenseFeatureOrNull();
            if (validFeature == null)
                throw new LicEx("No valid license was found for " + ApplicationDetails.FeatureName, LicenseError.ExceptionCode.NoLicenseFound);

            // Only the exact feature name counts as Normal; the "-Trial" feature gives Trial.
            LicenseDetails.Type = validFeature.featureName == ApplicationDetails.FeatureName ? LicenseType.Normal : LicenseType.Trial;
            int deathTime = validFeature.featureInfo.DeathTime;
            // DeathTime counts seconds from the Unix epoch, and 0 means it never expires. For
            // example, 86400 gives 1970-01-02 00:00 UTC, which is then shown in local time.
            LicenseDetails.ExpirationDate = deathTime == 0 ? DateTime.MaxValue
                : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(deathTime).ToLocalTime();
            LicenseDetails.MaxCommuteDays = validFeature.featureInfo.CommuterMaxCheckoutDays;
            LicenseUtilities.SaveVendorSecrets(validFeature.featureInfo);
        }

        /// <summary>
        /// Queries one feature at ApplicationDetails.FeatureVersion. Library failures become
        /// retrievalStatus, with featureInfo left null, instead of being thrown.
        /// </summary>
        private static LicenseFeature GetFeature(ApplicationContext appContext, string featureName)
        {
            var feature = new LicenseFeature { featureName = featureName };
            // For example:
            // <sentinelScope><featureName>N</featureName><featureVersion>V</featureVersion></sentinelScope>.
            string scope = new XElement("sentinelScope", new XElement("featureName", featureName),
                new XElement("featureVersion", ApplicationDetails.FeatureVersion)).ToString();
            try
            {
                feature.featureInfo = new FeatureInfo(XElement.Parse(appContext.getInfo(scope, LicensingConstants.SNTL_QUERY_FEATURE_INFO_LATEST)));
                feature.retrievalStatus = LicensingConstants.StatusCodes.SUCCESS;
            }
            catch (LicensingException ex)
            {
                // Only LicensingException is caught. A parse error in the reply still propagates
                // to the caller.
                feature.retrievalStatus = (LicensingConstants.StatusCodes)ex.getStatusCode();
            }
            return feature;
        }
    }
}
