// Stand-in for the servers the app talks to: the server list, the TechnicianToolMobile API and the
// SalesForce REST API. One ASP.NET Core program on 127.0.0.1 only, its data in memory, seeded from data.json.
using System.IO;
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Servers
{
    public static class ServerHost
    {
        /// <summary>Starts the servers on http://127.0.0.1:{port} (0 takes a free port) and returns them running.</summary>
        public static WebApplication Start(int port, string dataFile = null)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();

            var data = new ServerData(dataFile ?? Path.Combine(System.AppContext.BaseDirectory, "data.json"));
            app.Lifetime.ApplicationStarted.Register(() => data.SetBaseUrl(BaseUrl(app)));

            SalesForceApi.Map(app, data);
            app.MapGet("/Environments/serverslist.json", () => Results.Text(data.Root["serverList"].ToJsonString(), "application/json"));
            MobileApi.Map(app, data);

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static string BaseUrl(WebApplication app)
        {
            foreach (var url in app.Urls)
            {
                return url.Replace("localhost", "127.0.0.1").TrimEnd('/');
            }
            return null;
        }
    }

    /// <summary>The servers' records: data.json read once, with "{self}" standing for this server's address.</summary>
    public sealed class ServerData
    {
        private readonly string _text;

        public object Lock { get; } = new object();
        public JsonNode Root { get; private set; }

        public ServerData(string file)
        {
            _text = File.ReadAllText(file);
            Root = JsonNode.Parse(_text);
        }

        internal void SetBaseUrl(string baseUrl)
        {
            lock (Lock)
            {
                Root = JsonNode.Parse(_text.Replace("{self}", baseUrl));
            }
        }
    }
}
