// Stand-in for the game's server: request reading and route registration shared by the HTTP areas.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Req
    {
        public HttpContext Ctx;
        public JObject Body;
        public string Q(string key) { return Ctx.Request.Query[key].ToString(); }
        public int I(string key) { int i; return int.TryParse(Q(key), out i) ? i : -1; }
    }

    /// <summary>An HTML reply (the checkout page); every other reply is JSON.</summary>
    public class Html { public string Text; }

    public static class Http
    {
        /// <summary>Maps a path for every method; the handler runs under the store's lock and its result is written as JSON.</summary>
        public static void R(this WebApplication app, Store s, string path, Func<Req, object> handler)
        {
            app.Map(path, async ctx =>
            {
                var req = new Req { Ctx = ctx };
                string text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                try { req.Body = text.Trim().StartsWith("{") ? JObject.Parse(text) : new JObject(); }
                catch (JsonException) { req.Body = new JObject(); }
                object result;
                lock (s.Gate) result = handler(req);
                var html = result as Html;
                ctx.Response.ContentType = html != null ? "text/html; charset=utf-8" : "application/json; charset=utf-8";
                await ctx.Response.WriteAsync(html != null ? html.Text : JsonConvert.SerializeObject(result));
            });
        }

        public static JObject Pair(object item1, object item2)
        {
            return new JObject { ["Item1"] = item1 == null ? JValue.CreateNull() : JToken.FromObject(item1), ["Item2"] = item2 == null ? JValue.CreateNull() : JToken.FromObject(item2) };
        }

        /// <summary>Collapses "//" in paths (the client writes HostName + "/Api/...", HostName ending with '/').</summary>
        public static Task CollapseSlashes(HttpContext ctx, Func<Task> next)
        {
            var path = ctx.Request.Path.Value ?? "";
            while (path.Contains("//")) path = path.Replace("//", "/");
            ctx.Request.Path = path;
            return next();
        }
    }
}
