using System;
using System.Linq;
using System.Xml.Linq;

namespace LicensingUI
{
    using com.sntl.licensing;

    /// <summary>
    /// Reads values from feature XML on every access, with no caching. Each property takes the
    /// first element with its name, found at any depth in document order. A missing element makes
    /// First() throw InvalidOperationException. Non-numeric text in an int field makes the cast
    /// throw FormatException.
    /// </summary>
    public class FeatureInfo
    {
        private XElement _featureInfoXML;

        /// <summary>
        /// DistributionType is an enum type and describes Network, Standalone, and Repository  behavior of a license.
        /// </summary>
        public enum DistributionType
        {
            Network = 0,
            Standalone,
            Repository,
        }

        /// <summary>
        /// LicType is an enum type and describes Normal or Trial characteristic of a license.
        /// </summary>
        public enum LicType
        {
            Normal = 0,
            Trial,
        }

        /// <summary>
        /// TrialStatus is an enum type and describes if a Temporary trial license is unused or if any days are left on the license.
        /// </summary>
        public enum TrialCurrentStatus
        {
            NotYetBegun = 0,
            RequestedButTimeLeft,
            Exhausted,
		}

		/// <summary>
		/// Null is accepted here. The check happens on each property read instead.
		/// </summary>
		public FeatureInfo(XElement featureInfoXML)
		{
			_featureInfoXML = featureInfoXML;
		}

		/// <summary>
		/// Version of the License feature - May be used to watch for updates to license information
		/// </summary>
		public int LicenseVersion
        {
            get
			{
				ThrowIfNotInitialized();

				return (int)_featureInfoXML.Descendants("licenseVersion").First();
            }
        }

        /// <summary>
        /// Vendor Defined information for the FeatureInfo entity
        /// </summary>
        public string VendorInfo
        {
            get
            {
				ThrowIfNotInitialized();

				return (string)_featureInfoXML.Descendants("vendorInfo").First();
            }
        }

        public string PlainVendorInfo
        {
            get
			{
				ThrowIfNotInitialized();

				return (string)_featureInfoXML.Descendants("plainVendorInfo").First();
			}
        }

        /// <summary>
        /// Describes if this license is a trial license
        /// </summary>
        public LicType LicenseType
        {
            get
			{
				ThrowIfNotInitialized();

				// Casting an int to an enum does not validate it. For example, 5 becomes an
				// undefined LicType value rather than an error.
				return (LicType)(int)_featureInfoXML.Descendants("licType").First();
            }
        }

        /// <summary>
        /// Describes whether a trial license has been used
        /// </summary>
        public TrialCurrentStatus TrialStatus
        {
            get
			{
				ThrowIfNotInitialized();

				return (TrialCurrentStatus)(int)_featureInfoXML.Descendants("trialCurrentStatus").First();
			}
        }

        /// <summary>
        /// If the license is a trial license, how many days are left before this license expires?
        /// </summary>
        public int TrialDaysLeft
        {
            get
			{
				ThrowIfNotInitialized();

				return (int)_featureInfoXML.Descendants("trialDaysLeft").First();
			}
        }

        public bool IsStandalone
        {
            get
			{
				ThrowIfNotInitialized();

				// IsStandalone and IsNetwork both read isStandalone. A value such as 2 makes both
				// false.
				return (int)_featureInfoXML.Descendants("isStandalone").First() == 1;
			}
        }

        public bool IsNetwork
        {
            get
			{
				ThrowIfNotInitialized();

				return (int)_featureInfoXML.Descendants("isStandalone").First() == 0;
			}
        }

        public string ClientLockInfo
        {
            get
			{
				ThrowIfNotInitialized();

				return (string)_featureInfoXML.Descendants("clLockInfo").First();
			}
        }

        public string ServerLockInfo
        {
            get
			{
				ThrowIfNotInitialized();

				return (string)_featureInfoXML.Descendants("serverLockingInfo").First();
			}
        }

        public bool isCommutingAllowed
        {
            get
			{
				ThrowIfNotInitialized();

				return (int)_featureInfoXML.Descendants("isCommuter").First() == 1;
			}
        }

        public int CommuterMaxCheckoutDays
        {
            get
            {
				ThrowIfNotInitialized();

				return (int)_featureInfoXML.Descendants("commuterMaxCheckoutDays").First();
            }
        }

        public string CommutedFromServer
        {
            get
			{
				ThrowIfNotInitialized();

				return (string)_featureInfoXML.Descendants("commutedFromServer").First();
            }
        }

        public int BirthTime
        {
            get
			{
				ThrowIfNotInitialized();

				return (int)_featureInfoXML.Descendants("birthTime").First();
            }
        }

        public int DeathTime
        {
            get
			{
				ThrowIfNotInitialized();

				return (int)_featureInfoXML.Descendants("deathTime").First();
            }
        }

		private void ThrowIfNotInitialized()
		{
			// IsEmpty is true only for an element with no content, such as <x/>. An element that
			// has children, even the wrong ones, passes.
			if (_featureInfoXML == null || _featureInfoXML.IsEmpty)
				throw new LicEx("featureinfo not initialized");
		}
	}
}
