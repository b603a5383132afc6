// Stand-in for Unity's WWW, WWWForm and Caching: file://, jar:file:// and http:// (hosts mapped by env WWW_HOSTS), completed on creation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using LitJson;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
        byte[] data;
        AssetBundle bundle;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone => true;
        public float progress => 1;
        public override bool keepWaiting => false;
        public byte[] bytes => data ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        /// <summary>
        /// The texture comes from the URL's file name rather than the downloaded bytes, whereas
        /// Unity decodes the received PNG or JPG data.
        /// </summary>
        public Texture2D texture => Layout.Texture(Path.GetFileNameWithoutExtension(url.Split('?')[0]), 2, 2);
        /// <summary>
        /// The downloaded text is parsed as JSON to build the bundle, whereas Unity reads its
        /// binary asset bundle format.
        /// </summary>
        public AssetBundle assetBundle => error != null ? null : bundle ??= new AssetBundle(JsonMapper.ToObject(text));

        public WWW(string url) => Fetch(url, null, null);
        public WWW(string url, WWWForm form) => Fetch(url, form.data, form.headers);
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) => Fetch(url, postData, headers);
        /// <summary>
        /// The version is ignored and nothing is cached here; Unity uses the version to decide
        /// whether a cached copy can be reused.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public void Dispose() { }

        void Fetch(string u, byte[] post, Dictionary<string, string> headers)
        {
            url = u;
            try
            {
                var low = u.ToLowerInvariant();
                if (low.StartsWith("http://") || low.StartsWith("https://")) Http(u, post, headers);
                else if (low.StartsWith("jar:file://")) { int i = u.IndexOf("!/"); data = File.ReadAllBytes(Path.Combine(u.Substring(11, i - 11), u.Substring(i + 2))); }
                else data = File.ReadAllBytes(low.StartsWith("file://") ? u.Substring(7) : u);
            }
            catch (Exception e) { error = (e as AggregateException)?.InnerException?.Message ?? e.Message; }
        }

        void Http(string u, byte[] post, Dictionary<string, string> headers)
        {
            var b = new UriBuilder(u);
            var map = (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Split('=')).ToDictionary(e => e[0].Contains(':') ? e[0].Trim() : e[0].Trim() + ":80", e => e[1].Trim());
            if (map.TryGetValue(b.Host + ":" + b.Port, out var to)) { var p = to.Split(':'); b.Host = p[0]; b.Port = int.Parse(p[1]); }
            else if (b.Host != "127.0.0.1" && b.Host != "localhost") throw new Exception("Cannot resolve destination host");
            var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, b.Uri);
            if (post != null) req.Content = new ByteArrayContent(post);
            if (headers != null) foreach (var h in headers) if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            using var res = client.Send(req);
            using var ms = new MemoryStream();
            res.Content.ReadAsStream().CopyTo(ms);
            data = ms.ToArray();
            if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
        }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
    }
}
