// Starts one stand-in server on 127.0.0.1 and runs until it is stopped:
//   Servers.exe ems PORT            the EMS stand-in
//   Servers.exe lm VERSION [PORT]   the licence manager stand-in (port 5093 by default)
using System;
using System.Threading;

namespace Servers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length >= 2 && args[0] == "ems")
                EmsServer.Start(int.Parse(args[1]));
            else if (args.Length >= 2 && args[0] == "lm")
                LicenseManager.Start(args[1], args.Length > 2 ? int.Parse(args[2]) : 5093);
            else
            {
                Console.Error.WriteLine("usage: Servers.exe ems PORT | lm VERSION [PORT]");
                return 2;
            }
            Console.WriteLine($"{args[0]} stand-in listening on 127.0.0.1");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
