// The stand-in web server as a program: WebServer.exe PORT DATADIR (see StandInServer.cs and README.md).
// PORT 0 takes any free port. It prints the proxy address to give the game as http_proxy, then one line a request.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace WebServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("usage: mono WebServer.exe PORT DATADIR   (PORT 0 = any free port)");
                return 2;
            }

            StandInServer server = new StandInServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site"), args[1]);
            server.Log = Console.Out;
            server.Start(port);

            Console.WriteLine("http://127.0.0.1:{0}", server.Port);

            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
