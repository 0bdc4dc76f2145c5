// Stand-in for the Unity engine: UnityWebRequest, WWW and WWWForm over real HTTP (.NET HttpClient, honouring http_proxy).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    internal sealed class HttpResult
    {
        public long Code;
        public byte[] Data;
        public string Error;
        public Dictionary<string, string> Headers;
    }

    internal static class Http
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler
        {
            Proxy = new CurrentProxy(),
            UseProxy = true,
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            UseCookies = false,
        }) { Timeout = Timeout.InfiniteTimeSpan };

        // the process's proxy setting (http_proxy) as it is at each request
        sealed class CurrentProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) => HttpClient.DefaultProxy.GetProxy(destination);
            public bool IsBypassed(Uri host) => HttpClient.DefaultProxy.IsBypassed(host);
        }

        static readonly List<KeyValuePair<Task<HttpResult>, Action<HttpResult>>> s_Running = new List<KeyValuePair<Task<HttpResult>, Action<HttpResult>>>();

        // Requests still waiting for their answer (answered ones are handed over at the next frame).
        internal static int Running { get { lock (s_Running) return s_Running.FindAll(r => !r.Key.IsCompleted).Count; } }

        internal static void Start(string method, string url, byte[] body, Dictionary<string, string> headers, int timeoutSeconds, Action<HttpResult> done)
        {
            Task<HttpResult> task = Task.Run(() => Send(method, url, body, headers, timeoutSeconds));
            lock (s_Running) s_Running.Add(new KeyValuePair<Task<HttpResult>, Action<HttpResult>>(task, done));
        }

        static async Task<HttpResult> Send(string method, string url, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
        {
            HttpResult r = new HttpResult();
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                if (path.StartsWith("//")) path = path.Substring(1);
                try { r.Data = System.IO.File.ReadAllBytes(path); r.Code = 200; }
                catch (Exception e) { r.Error = "Couldn't open file " + path + ": " + e.Message; }
                return r;
            }
            using (CancellationTokenSource cts = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource())
            {
                try
                {
                    HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url);
                    string contentType = null;
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (h.Key.Equals("content-type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
                        req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage resp = await s_Client.SendAsync(req, cts.Token).ConfigureAwait(false))
                    {
                        r.Code = (long)resp.StatusCode;
                        r.Data = await resp.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                        r.Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) r.Headers[h.Key] = string.Join(", ", h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) r.Headers[h.Key] = string.Join(", ", h.Value);
                        if (r.Code >= 400) r.Error = "HTTP/1.1 " + r.Code + " " + resp.ReasonPhrase;
                    }
                }
                catch (OperationCanceledException) { r.Error = "Request timeout"; r.Code = 0; }
                catch (HttpRequestException e)
                {
                    System.Net.Sockets.SocketException se = e.InnerException as System.Net.Sockets.SocketException;
                    r.Error = se != null && (se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound || se.SocketErrorCode == System.Net.Sockets.SocketError.TryAgain)
                        ? "Cannot resolve destination host" : "Cannot connect to destination host";
                    r.Code = 0;
                }
                catch (Exception e) { r.Error = e.Message; r.Code = 0; }
            }
            return r;
        }

        // Finished requests are handed over on the main thread, at the start of a frame.
        internal static void Poll()
        {
            List<KeyValuePair<Task<HttpResult>, Action<HttpResult>>> done = new List<KeyValuePair<Task<HttpResult>, Action<HttpResult>>>();
            lock (s_Running)
            {
                for (int i = 0; i < s_Running.Count; i++)
                    if (s_Running[i].Key.IsCompleted) { done.Add(s_Running[i]); s_Running.RemoveAt(i); i--; }
            }
            foreach (KeyValuePair<Task<HttpResult>, Action<HttpResult>> d in done)
            {
                HttpResult r = d.Key.IsFaulted ? new HttpResult { Error = d.Key.Exception?.GetBaseException().Message } : d.Key.Result;
                try { d.Value(r); }
                catch (Exception e) { Life.ReportException(e); }
            }
        }

        internal static void Reset() { lock (s_Running) s_Running.Clear(); }

        // Unity's WWWTranscoder.DataEncode: form escaping with '+' for spaces and %XX for the rest.
        internal static string DataEncode(string s)
        {
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == (byte)' ') sb.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("X2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? "" : Encoding.UTF8.GetString(m_Data);
        public bool isDone { get; internal set; }
        /// <summary>
        /// Dispose does nothing here, while Unity's download and upload handlers free their native
        /// buffers when disposed.
        /// </summary>
        public void Dispose() { }
    }


    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation m_Op;
        bool m_Sent;

        UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandler(), null);

        // As Unity does, the string is form-escaped before it is sent.
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandler(), null);
            byte[] payload = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(Http.DataEncode(postData));
            r.uploadHandler = new UploadHandlerRaw(payload) { contentType = "application/x-www-form-urlencoded" };
            return r;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandler(), null);
            r.uploadHandler = new UploadHandlerRaw(formData != null ? formData.data : null) { contentType = "application/x-www-form-urlencoded" };
            return r;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm f = new WWWForm();
            if (formFields != null) foreach (KeyValuePair<string, string> kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }


        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            m_Sent = true;
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            Dictionary<string, string> headers = new Dictionary<string, string>(m_Headers, StringComparer.OrdinalIgnoreCase);
            if (uploadHandler?.contentType != null && !headers.ContainsKey("Content-Type"))
                headers["Content-Type"] = uploadHandler.contentType;
            Http.Start(method, url, uploadHandler?.data, headers, timeout, Complete);
            return m_Op;
        }


        void Complete(HttpResult r)
        {
            responseCode = r.Code;
            if (downloadHandler != null) { downloadHandler.m_Data = r.Data; downloadHandler.isDone = true; }
            isNetworkError = r.Code == 0;
            error = r.Error;
            isDone = true;
            m_Op.Finish();
        }

        /// <summary>
        /// Dispose does nothing here, while Unity's UnityWebRequest aborts the transfer, frees its
        /// native resources and, by default, disposes its handlers.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        /// <summary>
        /// Here the bytes become a base64 text field of a url-encoded form, while Unity switches
        /// the whole form to multipart/form-data and sends the bytes raw.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents) => AddField(fieldName, Convert.ToBase64String(contents));

        /// <summary>
        /// This is always url-encoded here, while Unity's header becomes multipart/form-data with a
        /// boundary once binary data has been added.
        /// </summary>
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Http.DataEncode(f.Key)).Append('=').Append(Http.DataEncode(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] m_Bytes;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Http.Start(postData != null ? "POST" : "GET", url, postData, headers ?? new Dictionary<string, string>(), 0, Complete);
        }

        void Complete(HttpResult r)
        {
            m_Bytes = r.Data ?? new byte[0];
            error = r.Error != null && r.Error.StartsWith("HTTP/1.1 ") ? r.Error.Substring(9) : r.Error;
            isDone = true;
        }

        public string url { get; }
        public bool isDone { get; private set; }
        /// <summary>
        /// This is only 0 or 1 here, while Unity's WWW reports the fraction downloaded as the
        /// transfer runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error { get; private set; }
        public byte[] bytes => m_Bytes ?? new byte[0];
        public string text => m_Bytes == null ? "" : Encoding.UTF8.GetString(m_Bytes);
        /// <summary>
        /// This is always null in this stub, while Unity's WWW builds an AssetBundle from the
        /// downloaded bytes.
        /// </summary>
        public AssetBundle assetBundle => null;
        public override bool keepWaiting => !isDone;

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (m_Bytes != null) m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }

        public void Dispose() { }
    }
}
