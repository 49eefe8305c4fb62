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
        /// <summary>Maps a path for every method; the handler runs and its result is written as JSON, both under the store's lock.</summary>
        public static void R(this WebApplication app, Store s, string path, Func<Req, object> handler)
        {
            app.Map(path, async ctx =>
            {
                var req = new Req { Ctx = ctx };
                string text = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                try { req.Body = text.Trim().StartsWith("{") ? JObject.Parse(text) : new JObject(); }
                catch (JsonException) { req.Body = new JObject(); }
                object result;
                string reply;
                lock (s.Gate) { result = handler(req); reply = result is Html ? ((Html)result).Text : JsonConvert.SerializeObject(result); }
                ctx.Response.ContentType = result is Html ? "text/html; charset=utf-8" : "application/json; charset=utf-8";
                await ctx.Response.WriteAsync(reply);
            });
        }

        /// <summary>A Tuple as the client reads it.</summary>
        public static JObject Pair(JToken item1, JToken item2) { return new JObject { ["Item1"] = item1, ["Item2"] = item2 }; }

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
