using System;
using LicensingUI;

namespace LicensingOperations
{
    /// <summary>
    /// The EMS (entitlement server) address, ApplicationDetails.EmsUrl. Each instance has its own
    /// builder, since callers set its Path.
    /// </summary>
    public class EmsContact
    {
        public UriBuilder baseUrl = new UriBuilder(ApplicationDetails.EmsUrl);
    }
}
