// Console start of the stand-in network (see WebServer): dotnet run --project stubs/Web -- <data folder> [port]
using System;
using System.Threading;

namespace Stubs.Web
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/Web -- <data folder> [port]");
                return 2;
            }
            var server = new WebServer();
            int port = server.Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
            Console.WriteLine("listening on 127.0.0.1:{0}; start the phone with http_proxy=http://127.0.0.1:{0}", port);
            Console.WriteLine("log file: {0}", server.LogFile);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
