// Stand-in for the network client of the licensing library (SentinelRMSCore), which no package
// registry serves. It talks over UDP to licence managers such as the stand-in in stubs/Servers:
// "DISCOVER" and "VERSION" requests. A failure throws RMSLicenseCoreException.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SentinelRMSCore.RMSException;
using SentinelRMSCore.Structs;

namespace SentinelRMSCore
{
    public class RMSDKCore
    {
        /// <summary>
        /// Lists the licence managers to ask when no contact server is set, as "host" or
        /// "host:port" separated by commas; unset means this machine.
        /// </summary>
        public const string ServerHostsVariable = "LICENSE_SERVER_HOSTS";
        public const int DefaultPort = 5093;

        private string contactServer = "";
        private int timeoutSeconds = 2;

        /// <summary>
        /// This client shows no error dialogs, so there is nothing to switch.
        /// </summary>
        public void VLSerrorHandle(int flag)
        {
        }

        /// <summary>
        /// Remote sessions are not detected by this client, so there is nothing to control.
        /// </summary>
        public void VLScontrolRemoteSession(int flag)
        {
        }

        public void VLSsetContactServer(string server)
        {
            contactServer = server ?? "";
        }

        /// <summary>
        /// This client asks the listed managers directly and never broadcasts.
        /// </summary>
        public void VLSsetBroadcastInterval(int seconds)
        {
        }

        public void VLSsetTimeoutInterval(int seconds)
        {
            timeoutSeconds = seconds;
        }

        /// <summary>
        /// Writes the comma-separated names of the licence managers that answered into
        /// serverList, as many as fit within bufferSize characters.
        /// </summary>
        public void VLSdiscover(string featureName, string version, int bufferSize, StringBuilder serverList, int flags, string broadcastAddress)
        {
            string hosts = !string.IsNullOrEmpty(contactServer) ? contactServer : Environment.GetEnvironmentVariable(ServerHostsVariable);
            if (string.IsNullOrWhiteSpace(hosts))
                hosts = "localhost";
            foreach (string host in hosts.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = host.Trim();
                if (Ask(name, "DISCOVER") == null)
                    continue;
                string entry = serverList.Length == 0 ? name : "," + name;
                if (serverList.Length + entry.Length < bufferSize)
                    serverList.Append(entry);
            }
        }

        public void VLSgetServInfo(string server, ref VLSservInfo servInfo)
        {
            string reply = Ask(server, "VERSION");
            if (reply == null || !reply.StartsWith("VERSION "))
                throw new RMSLicenseCoreException($"No license manager answered at {server} within {timeoutSeconds} s");
            Version version = new Version(reply.Substring("VERSION ".Length));
            servInfo.major_no = version.Major;
            servInfo.minor_no = version.Minor;
            servInfo.revision_no = Math.Max(version.Build, 0);
            servInfo.build_no = Math.Max(version.Revision, 0);
        }

        public void VLScleanup()
        {
            contactServer = "";
        }

        /// <summary>
        /// Sends one request to "host" or "host:port" and returns the reply, or null when none
        /// came within the timeout.
        /// </summary>
        private string Ask(string server, string request)
        {
            string host = server;
            int port = DefaultPort;
            int colon = server.LastIndexOf(':');
            if (colon > 0 && int.TryParse(server.Substring(colon + 1), out int givenPort))
            {
                host = server.Substring(0, colon);
                port = givenPort;
            }
            using (var udp = new UdpClient())
            {
                udp.Client.ReceiveTimeout = Math.Max(timeoutSeconds, 1) * 1000;
                byte[] data = Encoding.ASCII.GetBytes(request);
                try
                {
                    udp.Send(data, data.Length, host, port);
                    IPEndPoint from = null;
                    return Encoding.ASCII.GetString(udp.Receive(ref from));
                }
                catch (SocketException)
                {
                    return null;
                }
            }
        }
    }
}

namespace SentinelRMSCore.Structs
{
    public struct VLSservInfo
    {
        public int structSz;
        public int major_no;
        public int minor_no;
        public int revision_no;
        public int build_no;
    }
}

namespace SentinelRMSCore.RMSException
{
    public class RMSLicenseCoreException : Exception
    {
        private readonly string errorMessage;

        public RMSLicenseCoreException(string message) : base(message)
        {
            errorMessage = message;
        }

        public string getErrorMessage()
        {
            return errorMessage;
        }
    }
}
