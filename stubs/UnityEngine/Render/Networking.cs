// Stand-in for UnityEngine.Networking (UnityWebRequest and handlers) and WWWForm (Unity engine): real HTTP through System.Net.Http.HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        internal byte[] data => Encoding.UTF8.GetBytes(body.ToString());
    }
}

namespace UnityEngine.Networking
{
    public partial class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public partial class DownloadHandlerBuffer : DownloadHandler { }

    public partial class UploadHandlerRaw
    {
        internal readonly byte[] data;
        internal string contentType;
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest webRequest;
        public override bool isDone => webRequest.isDone;
        /// <summary>
        /// Progress jumps straight from 0 to 1, where Unity reports partial progress during the
        /// transfer.
        /// </summary>
        public override float progress => isDone ? 1f : 0f;
    }

    public partial class UnityWebRequest
    {
        /// <summary>
        /// Every request shares one HttpClient, so its default 100-second timeout applies to all of
        /// them, while a UnityWebRequest has no timeout unless its timeout property is set.
        /// </summary>
        static readonly HttpClient http = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        volatile bool done;

        readonly string url, method;
        internal UploadHandlerRaw uploadHandler;
        public DownloadHandler downloadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public bool isDone => done;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST")
        {
            downloadHandler = new DownloadHandlerBuffer(),
            uploadHandler = new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" },
        };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>
        /// Each call sends the request again with no check, while Unity throws
        /// InvalidOperationException when a request is sent a second time.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(async () =>
            {
                try
                {
                    var msg = new HttpRequestMessage(new HttpMethod(method), url);
                    if (uploadHandler != null)
                    {
                        msg.Content = new ByteArrayContent(uploadHandler.data);
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (var h in headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                        {
                            msg.Content.Headers.Remove(h.Key);
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using var resp = await http.SendAsync(msg);
                    responseCode = (long)resp.StatusCode;
                    var bytes = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                    if (downloadHandler != null) downloadHandler.data = bytes;
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.InnerException?.Message ?? e.Message;
                }
                done = true;
            });
            return op;
        }

    }
}
