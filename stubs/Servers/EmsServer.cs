// Stand-in for the EMS (entitlement management server) that activation posts to. It stands for a
// licence server, so it always refuses: every request under /ems/ gets 403 with a short reason.
// Its root answers 200 with an empty body, so a reachability check can pass.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Servers
{
    public static class EmsServer
    {
        public static HttpListener Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch
                {
                    return;     // the listener was stopped
                }
                try
                {
                    context.Request.InputStream.CopyTo(Stream.Null);
                    if (context.Request.Url.AbsolutePath.StartsWith("/ems/"))
                    {
                        context.Response.StatusCode = 403;
                        byte[] reason = Encoding.UTF8.GetBytes("This EMS stand-in refuses every request: it issues no licenses.");
                        context.Response.OutputStream.Write(reason, 0, reason.Length);
                    }
                    context.Response.Close();
                }
                catch (ObjectDisposedException)
                {
                    // the listener already answered a malformed request itself
                }
            }
        }
    }
}
