// Stand-in for UnityEngine.WWW / WWWForm: real HTTP through HttpClient.
// One setting points the code's host names at this machine: IXRERIA_SERVER holds a base address
// (e.g. http://127.0.0.1:5080); https://host/path is then asked as {IXRERIA_SERVER}/host/path.
// Without it no request leaves the process: the WWW ends with an error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// This returns a new empty dictionary on each read, while Unity's WWWForm reports the
        /// form's Content-Type.
        /// </summary>
        public Dictionary<string, string> headers => new Dictionary<string, string>();
        public void AddField(string k, string v) => fields.Add(new KeyValuePair<string, string>(k, v));
        public void AddField(string k, int v) => AddField(k, v.ToString());
        internal HttpContent Content() => new FormUrlEncodedContent(fields);
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static int pending;
        public static int Pending => pending;
        public readonly string url;
        volatile bool done;
        public bool isDone => done;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// Only 0 or 1, with no fraction in between as Unity's WWW gives.
        /// </summary>
        public float progress => done ? 1 : 0;
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public Texture2D texture { get { var t = new Texture2D(8, 8); t.LoadImage(bytes); return t; } }

        public WWW(string url) : this(url, (HttpContent)null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content(), null) { }
        public WWW(string url, byte[] body) : this(url, new ByteArrayContent(body ?? new byte[0]), null) { }
        public WWW(string url, byte[] body, Dictionary<string, string> headers) : this(url, new ByteArrayContent(body ?? new byte[0]), headers) { }
        WWW(string url, HttpContent body, Dictionary<string, string> headers)
        {
            this.url = url;
            System.Threading.Interlocked.Increment(ref pending);
            Task.Run(() => Fetch(body, headers));
        }

        /// <summary>Maps https://host/path to the stand-in server named by IXRERIA_SERVER.</summary>
        public static string Local(string url)
        {
            var server = Environment.GetEnvironmentVariable("IXRERIA_SERVER");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out var u)) return null;
            return server.TrimEnd('/') + "/" + u.Host + u.PathAndQuery;
        }

        async Task Fetch(HttpContent body, Dictionary<string, string> headers)
        {
            try
            {
                var target = Local(url);
                if (target == null) { error = "no server set (IXRERIA_SERVER) for " + url; return; }
                var req = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, target) { Content = body };
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && body != null) body.Headers.TryAddWithoutValidation(h.Key, h.Value);
                var res = await client.SendAsync(req);
                bytes = await res.Content.ReadAsByteArrayAsync();
                // Only the response's own headers are copied. Content headers such as Content-Type
                // are left out here.
                foreach (var h in res.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
            finally { done = true; System.Threading.Interlocked.Decrement(ref pending); }
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");
        public void Dispose() { }
    }
}
