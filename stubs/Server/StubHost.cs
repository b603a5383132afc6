// Stand-in for the shop's, figure and calculation servers (one local HTTP listener, answers computed from requests and data files).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace StubServer
{
    public static class StubHost
    {
        static HttpListener listener;
        static string dir;
        static JsonObject figures;
        static readonly List<JsonObject> subUsers = new List<JsonObject>();

        public static int Start(string dataDir)
        {
            dir = Path.GetFullPath(dataDir);
            subUsers.Clear();
            figures = ReadJson(Path.Combine(dir, "figures.json")) as JsonObject ?? new JsonObject();
            string persisted = Environment.GetEnvironmentVariable("STUB_FIGURES_FILE");
            if (!string.IsNullOrEmpty(persisted) && ReadJson(persisted) is JsonObject saved)
                foreach (var kv in saved) figures[kv.Key] = kv.Value?.DeepClone();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var l = listener;
            new Thread(() => Serve(l)) { IsBackground = true, Name = "StubServer" }.Start();
            return port;
        }

        public static void Stop()
        {
            var l = listener;
            listener = null;
            try { l?.Close(); } catch { }
        }

        static void Serve(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); } catch { return; }
                try { Handle(ctx); }
                catch (Exception e)
                {
                    Console.WriteLine("server: error " + ctx.Request.RawUrl + ": " + e.Message);
                    try { Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch { }
                }
            }
        }

        static JsonNode ReadJson(string path) => File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) : null;

        static void Handle(HttpListenerContext ctx)
        {
            string raw = ctx.Request.RawUrl ?? "/";
            int q = raw.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) raw = raw.Substring(0, q);
            string[] s = raw.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            string body;
            using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            string answer = Route(s, body, ctx.Request.Headers["Host"]);
            if (answer != null) { Reply(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer)); return; }
            string file = Path.GetFullPath(Path.Combine(dir, string.Join("/", s)));
            if (!File.Exists(file)) { Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("Not Found")); return; }
            Reply(ctx, 200, ContentType(file), File.ReadAllBytes(file));
        }

        static bool Is(string[] s, params string[] head) => s.Length >= head.Length && head.Select((h, i) => h == s[i]).All(b => b);

        static string Route(string[] s, string body, string host)
        {
            if (Is(s, "u", "getFigureData", "v1.0") && s.Length == 4)
            {
                var f = figures[s[3]];
                return new JsonObject { ["code"] = "200", ["data"] = f?.DeepClone() ?? new JsonObject() }.ToJsonString();
            }
            if (Is(s, "u", "saveFigureData", "v1.0") && s.Length == 8)
            {
                var f = new JsonObject();
                string[] names = { "height", "chest", "waist", "hip" };
                for (int i = 0; i < 4; i++)
                    f[names[i]] = double.TryParse(s[4 + i], NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? JsonValue.Create(v) : JsonValue.Create(s[4 + i]);
                figures[s[3]] = f;
                string persisted = Environment.GetEnvironmentVariable("STUB_FIGURES_FILE");
                if (!string.IsNullOrEmpty(persisted)) File.WriteAllText(persisted, figures.ToJsonString());
                return "{\"code\":\"200\"}";
            }
            if (Is(s, "scene", "config") && s.Length == 2)
                return new JsonObject { ["code"] = "200", ["path"] = "http://" + host + "/SceneConfig.json" }.ToJsonString();
            if (Is(s, "u", "saveTried", "v1.0") && s.Length == 5)
            {
                Console.WriteLine("server: tried " + s[3] + " " + s[4]);
                return "{\"code\":\"200\"}";
            }
            if (!Is(s, "ufashion", "ws")) return null;
            if (Is(s, "ufashion", "ws", "goods", "detailsby3d") && s.Length == 7)
                return Details(s[4].Trim('\''), s[5]);
            if (Is(s, "ufashion", "ws", "subUser", "add") && s.Length == 4)
            {
                var u = JsonNode.Parse(body) as JsonObject ?? new JsonObject();
                string id = "sub" + (subUsers.Count + 1);
                u["ID"] = id;
                subUsers.Add(u);
                return new JsonObject { ["RESULT"] = "OK", ["ID"] = id }.ToJsonString();
            }
            if (Is(s, "ufashion", "ws", "subUser", "update") && s.Length == 5)
            {
                var u = JsonNode.Parse(body) as JsonObject ?? new JsonObject();
                var old = subUsers.FirstOrDefault(x => (string)x["ID"] == s[4]);
                if (old == null) subUsers.Add(old = new JsonObject { ["ID"] = s[4] });
                foreach (var kv in u.ToList()) old[kv.Key] = kv.Value?.DeepClone();
                return "{\"RESULT\":\"OK\"}";
            }
            if (Is(s, "ufashion", "ws", "subUser", "list") && s.Length == 5)
                return new JsonArray(subUsers.Select(x => (JsonNode)x.DeepClone()).ToArray()).ToJsonString();
            if (Is(s, "ufashion", "ws", "algorithm", "calculate") && s.Length == 4)
                return Calculate(body);
            return null;
        }

        static string Details(string ids, string colorIds)
        {
            var goods = ReadJson(Path.Combine(dir, "goods.json")) as JsonArray ?? new JsonArray();
            string[] g = ids.Split(','), c = colorIds.Split(',');
            var result = new JsonArray();
            for (int i = 0; i < g.Length; i++)
            {
                var item = goods.FirstOrDefault(x => (string)x["id"] == g[i].Trim());
                var colors = item?["colors"] as JsonArray;
                if (colors == null || colors.Count == 0) continue;
                string cid = i < c.Length ? c[i].Trim() : "none";
                var color = cid == "none" ? colors[0] : colors.FirstOrDefault(x => (string)x["colorId"] == cid);
                if (color == null) continue;
                result.Add(new JsonObject { ["ASSETBUNLDE_FILE"] = (string)color["ASSETBUNLDE_FILE"] ?? "", ["COLOR_TEXTURE"] = (string)color["COLOR_TEXTURE"] ?? "" });
            }
            return result.ToJsonString();
        }

        static string Calculate(string body)
        {
            var posted = JsonNode.Parse(body)["pos"].AsArray();
            var refv = (ReadJson(Path.Combine(dir, "refbody.json")) ?? new JsonObject())["vertices"] as JsonArray ?? new JsonArray();
            var sb = new StringBuilder("{");
            for (int i = 0; i < posted.Count && i < refv.Count; i++)
            {
                double[] p = { (double)posted[i]["x"], (double)posted[i]["y"], (double)posted[i]["z"] };
                double[] r = { (double)refv[i][0], (double)refv[i][1], (double)refv[i][2] };
                if (Math.Abs(r[0] - p[0]) <= 1e-5 && Math.Abs(r[1] - p[1]) <= 1e-5 && Math.Abs(r[2] - p[2]) <= 1e-5) continue;
                if (sb.Length > 1) sb.Append(',');
                sb.Append('"').Append(i).Append("\":{\"x\":").Append(Num(r[0] - p[0])).Append(",\"y\":").Append(Num(r[1] - p[1])).Append(",\"z\":").Append(Num(r[2] - p[2])).Append('}');
            }
            return sb.Append('}').ToString();
        }

        static string Num(double v) => ((float)v).ToString("0.#########", CultureInfo.InvariantCulture);

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json": return "application/json; charset=utf-8";
                case ".txt": return "text/plain; charset=utf-8";
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                default: return "application/octet-stream";
            }
        }

        static void Reply(HttpListenerContext ctx, int status, string type, byte[] data)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }
    }
}
