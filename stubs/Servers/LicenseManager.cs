// Stand-in for a network licence manager (licence server). It answers on UDP at 127.0.0.1 a
// "DISCOVER" probe with its name and a "VERSION" query with the version it was started with;
// it stands for a licence server, so every licence request is refused.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
    public static class LicenseManager
    {
        public static UdpClient Start(string version, int port)
        {
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            new Thread(() => Serve(udp, version)) { IsBackground = true }.Start();
            return udp;
        }

        private static void Serve(UdpClient udp, string version)
        {
            while (true)
            {
                IPEndPoint client = null;
                string request;
                try
                {
                    request = Encoding.ASCII.GetString(udp.Receive(ref client));
                }
                catch
                {
                    return;     // the socket was closed
                }
                string reply = request == "DISCOVER" ? "SERVER " + Environment.MachineName
                    : request == "VERSION" ? "VERSION " + version
                    : "REFUSED this license manager stand-in grants no licenses";
                byte[] data = Encoding.ASCII.GetBytes(reply);
                udp.Send(data, data.Length, client);
            }
        }
    }
}
