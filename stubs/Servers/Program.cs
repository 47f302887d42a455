// Stand-in for the servers the app talks to (see ServerHost.cs): the program that starts them on 127.0.0.1.
using System;
using Microsoft.Extensions.Hosting;

namespace Servers
{
    public static class Program
    {
        // dotnet run --project stubs/Servers [-- port]; listens on 127.0.0.1 only.
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var app = ServerHost.Start(port);
            Console.WriteLine("Servers listening on " + ServerHost.BaseUrl(app));
            app.WaitForShutdown();
        }
    }
}
