// Stand-in for the licensing library's managed API (com.sntl.licensing), which no package
// registry serves. It computes locking codes from this machine's own data and answers its own
// version, but it holds no licence: the feature query finds none, and install refuses every
// licence, since it can verify no vendor's signature.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace com.sntl.licensing
{
    /// <summary>
    /// Named settings (appcontext_...) handed to an ApplicationContext.
    /// </summary>
    public class Attribute : IDisposable
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public void set(string name, string value)
        {
            Values[name] = value;
        }

        public void Dispose()
        {
        }
    }

    public class LicensingConstants
    {
        public const string SNTL_QUERY_LOCK_CODE_INFO_LATEST = "lockCodeInfo";
        public const string SNTL_QUERY_LIBRARY_INFO_LATEST = "libraryInfo";
        public const string SNTL_QUERY_FEATURE_INFO_LATEST = "featureInfo";

        public enum StatusCodes
        {
            SUCCESS = 0,
            INCORRECT_FORMAT = 210011,
            FEATURE_NOT_FOUND = 210020,
            LOCK_CRITERION_NOT_AVAILABLE = 210030,
            LICENSE_NOT_VERIFIED = 210040,
        }
    }

    /// <summary>
    /// getMessage() gives the status as XML with statusCode and statusMessage elements.
    /// </summary>
    public class LicensingException : Exception
    {
        private readonly int statusCode;

        public LicensingException(LicensingConstants.StatusCodes code, string message) : base(message)
        {
            statusCode = (int)code;
        }

        public int getStatusCode()
        {
            return statusCode;
        }

        public string getMessage()
        {
            return new XElement("sentinelInfo", new XElement("statusCode", statusCode), new XElement("statusMessage", Message)).ToString();
        }
    }

    public class ApplicationContext : IDisposable
    {
        private readonly Dictionary<string, string> settings;

        public ApplicationContext(Attribute attribute)
        {
            settings = new Dictionary<string, string>(attribute.Values);
        }

        /// <summary>
        /// Answers the lock code of the scope's lockSelector, this library's version, or, for a
        /// feature scope, throws FEATURE_NOT_FOUND, since no licence is ever installed.
        /// </summary>
        public string getInfo(string scope, string query)
        {
            XElement scopeXml = XElement.Parse(scope);
            switch (query)
            {
                case LicensingConstants.SNTL_QUERY_LOCK_CODE_INFO_LATEST:
                    uint lockSelector = (uint)(int)scopeXml.Element("lockSelector");
                    return new XElement("lockCodeInfo", new XElement("lockSelector", lockSelector), new XElement("value", GetLockCode(lockSelector))).ToString();
                case LicensingConstants.SNTL_QUERY_LIBRARY_INFO_LATEST:
                    Version version = typeof(ApplicationContext).Assembly.GetName().Version;
                    return new XElement("libraryInfo", new XElement("majorVersion", version.Major), new XElement("minorVersion", version.Minor),
                        new XElement("pointId", version.Build), new XElement("buildId", version.Revision)).ToString();
                case LicensingConstants.SNTL_QUERY_FEATURE_INFO_LATEST:
                    string server = settings.TryGetValue("appcontext_contact_server", out string contact) ? contact : "no-net";
                    throw new LicensingException(LicensingConstants.StatusCodes.FEATURE_NOT_FOUND,
                        $"No license for feature {(string)scopeXml.Element("featureName")} is installed ({server})");
                default:
                    throw new ArgumentException("Unknown query: " + query);
            }
        }

        /// <summary>
        /// Refuses every licence: an empty text is not in a licence format, and any other text
        /// carries a signature that this library has no vendor key to verify.
        /// </summary>
        public void install(string licenseText)
        {
            if (string.IsNullOrWhiteSpace(licenseText))
                throw new LicensingException(LicensingConstants.StatusCodes.INCORRECT_FORMAT, "The license text is empty or has no line for the feature");
            throw new LicensingException(LicensingConstants.StatusCodes.LICENSE_NOT_VERIFIED,
                "The license signature cannot be verified: this library holds no vendor keys, so it refuses every license");
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// A code made from this machine's data for each bit of the selector; a bit whose data the
        /// machine lacks throws LOCK_CRITERION_NOT_AVAILABLE.
        /// </summary>
        private static string GetLockCode(uint lockSelector)
        {
            var data = new StringBuilder();
            for (int i = 0; i < 32; i++)
            {
                uint bit = 1u << i;
                if ((lockSelector & bit) == 0)
                    continue;
                string value = ReadMachineData(bit);
                if (string.IsNullOrWhiteSpace(value))
                    throw new LicensingException(LicensingConstants.StatusCodes.LOCK_CRITERION_NOT_AVAILABLE, $"Locking criterion {bit:X4} is not available on this machine");
                data.Append(bit).Append('=').Append(value.Trim()).Append(';');
            }
            if (data.Length == 0)
                throw new LicensingException(LicensingConstants.StatusCodes.LOCK_CRITERION_NOT_AVAILABLE, "No locking criterion was selected");
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(data.ToString())), 0, 8).Replace("-", "");
        }

        private static string ReadMachineData(uint bit)
        {
            switch (bit)
            {
                case 0x2000:    // UUID
                    return ReadFile("/sys/class/dmi/id/product_uuid") ?? ReadFile("/etc/machine-id");
                case 0x1000:    // CPU information
                    return ReadFile("/proc/cpuinfo")?.Split('\n').FirstOrDefault(l => l.StartsWith("model name"))?.Split(':').Last();
                case 0x0010:    // MAC address
                    return UpInterfaces().Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(a => a.Trim('0') != "");
                case 0x0008:    // Host name
                    return Environment.MachineName;
                case 0x0002:    // IP address
                    return UpInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses)
                        .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork)?.Address.ToString();
                default:        // Disk ID, IDProm, CID key, custom criteria and disk serial: not read here
                    return null;
            }
        }

        private static IEnumerable<NetworkInterface> UpInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up);
        }

        private static string ReadFile(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
