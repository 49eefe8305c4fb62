// Stand-in for the game's servers: entry points (in-process ServerHost for host/ and tests, and the program's Main).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    /// <summary>
    /// Start: the HTTP API (httpBase, ending with '/'; data files under httpBase + "data/") and the
    /// realtime endpoint (rtPort), both on 127.0.0.1. State is in State.
    /// </summary>
    public class ServerHost
    {
        public static ServerHost Current { get; private set; }
        public Store State { get; private set; }
        public string HttpBase { get; private set; }
        public int RtPort { get { return realtime.Port; } }
        internal WebApplication app;
        Realtime realtime;

        public static ServerHost Start(out string httpBase, out int rtPort)
        {
            var host = Start("http://127.0.0.1:0", 0);
            httpBase = host.HttpBase;
            rtPort = host.RtPort;
            return host;
        }

        public static ServerHost Start(string url, int rtPort)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var host = new ServerHost { State = new Store(Path.Combine(AppContext.BaseDirectory, "gamedata.json")) };
            host.app = builder.Build();
            host.app.Use(Http.CollapseSlashes);
            host.app.UseRouting();
            PlayerApi.Map(host.app, host.State);
            ClanApi.Map(host.app, host.State);
            ShopApi.Map(host.app, host.State);
            host.app.StartAsync().GetAwaiter().GetResult();
            var address = host.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            host.HttpBase = address.TrimEnd('/') + "/";
            host.realtime = new Realtime(rtPort);
            Current = host;
            return host;
        }
    }

    public static class Program
    {
        /// <summary>dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5000 --rt-port 5010</summary>
        public static void Main(string[] args)
        {
            string url = "http://127.0.0.1:5000";
            int rt = 5010;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls") url = args[i + 1];
                if (args[i] == "--rt-port") rt = int.Parse(args[i + 1]);
            }
            var host = ServerHost.Start(url, rt);
            Console.WriteLine("HTTP " + host.HttpBase + "  realtime 127.0.0.1:" + host.RtPort);
            host.app.WaitForShutdown();
        }
    }
}
