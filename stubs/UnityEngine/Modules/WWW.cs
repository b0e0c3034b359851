// Stand-in for Unity's WWW and WWWForm: real HTTP through System.Net.Http (file:// URLs read from disk) on a worker task; done on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// One request: a GET, or a POST when post data is given. isDone turns true on the main thread (next player-loop frame)
    /// once the reply has arrived, so `yield return www` waits for it. responseHeaders has the reply headers (upper-case keys)
    /// plus "STATUS" = the status line; error is null on 2xx, else the status code and reason (or the failure's message).
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private volatile float downloaded;
        private byte[] data = new byte[0];
        private string failure;
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        private Texture2D madeTexture;
        private AssetBundle bundle;
        private readonly int? bundleVersion;

        public WWW(string url) : this(url, null, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }

        private WWW(string url, byte[] postData, Dictionary<string, string> requestHeaders, int? bundleVersion)
        {
            this.url = url;
            this.bundleVersion = bundleVersion;
            Task.Run(() => Fetch(postData, requestHeaders));
        }

        /// <summary>Downloads a bundle (then kept in the cache), or takes it from the cache when that version was downloaded before; the log tells which.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, null, null, version);

        public string url { get; }
        public bool isDone => done;
        public float progress => done ? 1f : downloaded;
        public override bool keepWaiting => !done;

        public string error => done ? failure : null;
        public byte[] bytes => done ? data : new byte[0];
        public Dictionary<string, string> responseHeaders => done ? headers : new Dictionary<string, string>();

        public string text
        {
            get
            {
                if (!done) return string.Empty;
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        /// <summary>A blank texture of the downloaded image's size (no pixels are decoded).</summary>
        public Texture2D texture
        {
            get
            {
                if (madeTexture == null)
                {
                    madeTexture = new Texture2D(2, 2);
                    if (done) madeTexture.LoadImage(data);
                }
                return madeTexture;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!done || failure != null) return null;
                return bundle ?? (bundle = AssetBundle.FromDownload(url, data));
            }
        }

        public void Dispose() => cancel.Cancel();

        private async Task Fetch(byte[] postData, Dictionary<string, string> requestHeaders)
        {
            byte[] body = new byte[0];
            string err = null;
            Dictionary<string, string> replyHeaders = new Dictionary<string, string>();
            string cacheNote = null;
            try
            {
                Uri uri = new Uri(url);
                if (bundleVersion.HasValue && Caching.IsVersionCached(url, bundleVersion.Value))
                {
                    replyHeaders["STATUS"] = "HTTP/1.1 200 OK";
                    cacheNote = " from the cache";
                }
                else if (uri.IsFile)
                {
                    body = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
                }
                else
                {
                    HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                    if (postData != null) request.Content = new ByteArrayContent(postData);
                    if (requestHeaders != null)
                        foreach (KeyValuePair<string, string> h in requestHeaders)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value ?? string.Empty)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value ?? string.Empty);
                    if (postData != null && request.Content.Headers.ContentType == null)
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        replyHeaders["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) replyHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) replyHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        long? total = response.Content.Headers.ContentLength;
                        using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                        using (MemoryStream ms = new MemoryStream())
                        {
                            byte[] buffer = new byte[16384];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                            {
                                ms.Write(buffer, 0, n);
                                if (total > 0) downloaded = Mathf.Clamp01((float)ms.Length / total.Value) * 0.99f;
                            }
                            body = ms.ToArray();
                        }
                        int code = (int)response.StatusCode;
                        if (code < 200 || code > 299) err = code + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                err = "aborted";
            }
            catch (Exception e)
            {
                err = e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + url : e.Message;
            }
            if (bundleVersion.HasValue && err == null && cacheNote == null)
            {
                Caching.Remember(url, bundleVersion.Value, body);
                cacheNote = " downloaded";
            }
            data = body;
            failure = err;
            headers = replyHeaders;
            PlayerLoop.Post(() =>
            {
                if (cacheNote != null) Debug.Log("[cache] " + Caching.Key(url, bundleVersion.Value) + cacheNote);
                done = true;
            });
        }
    }

    /// <summary>Form fields for a POST: url-encoded, or multipart when binary data is added.</summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly List<(string field, byte[] contents, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();
        private readonly string boundary = "----form" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
            => files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = files.Count > 0 ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded",
        };

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    List<string> parts = new List<string>();
                    foreach (KeyValuePair<string, string> f in fields) parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    void Write(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                    foreach (KeyValuePair<string, string> f in fields)
                        Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                    foreach (var f in files)
                    {
                        Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.field + "\"; filename=\"" + f.fileName
                              + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
                        ms.Write(f.contents, 0, f.contents.Length);
                        Write("\r\n");
                    }
                    Write("--" + boundary + "--\r\n");
                    return ms.ToArray();
                }
            }
        }
    }
}
