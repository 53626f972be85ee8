// Stand-in for the Unity engine (WWW, WWWForm and the UnityEngine.Networking namespace): real, synchronous HTTP with server addresses mapped by SUDOKU_SERVER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    // The request is made in the constructor (timeout 10 s), so a run is repeatable; a coroutine that
    // yields it resumes on the next frame.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Every request shares this one client with the proxy turned off; the engine's WWW goes
        /// through its own networking layer instead.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        byte[] m_Bytes = Array.Empty<byte>();

        public WWW(string url) { Send(url, HttpMethod.Get, null); }
        public WWW(string url, WWWForm form) { Send(url, HttpMethod.Post, Content(form.data, "application/x-www-form-urlencoded")); }
        public WWW(string url, byte[] postData) { Send(url, HttpMethod.Post, Content(postData ?? Array.Empty<byte>(), "application/octet-stream")); }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes => m_Bytes;
        public string text => TextAsset.Decode(m_Bytes);
        public override bool keepWaiting => !isDone;
        public void Dispose() { }

        static ByteArrayContent Content(byte[] body, string type)
        {
            var content = new ByteArrayContent(body);
            content.Headers.ContentType = new MediaTypeHeaderValue(type);
            return content;
        }

        void Send(string requestUrl, HttpMethod method, HttpContent content)
        {
            try
            {
                // The URL is rewritten by ServerAddress.MapUrl before sending, which Unity's WWW
                // never does. With SUDOKU_SERVER unset it is sent unchanged.
                using var request = new HttpRequestMessage(method, ServerAddress.MapUrl(requestUrl)) { Content = content };
                using var response = s_Client.Send(request);
                using var stream = response.Content.ReadAsStream();
                var buffer = new MemoryStream();
                stream.CopyTo(buffer);
                m_Bytes = buffer.ToArray();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
            isDone = true;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public WWWForm() { }
        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    // The one setting behind the code's server addresses: SUDOKU_SERVER = "host[:httpPort[:socketPort]]",
    // read at each use. Unset: connect where the code says.
    internal static class ServerAddress
    {
        const string PlaceholderHost = "203.0.113.10";
        const string WeChatApi = "https://api.weixin.qq.com";

        internal static string MapUrl(string url)
        {
            string setting = Environment.GetEnvironmentVariable("SUDOKU_SERVER");
            if (string.IsNullOrEmpty(setting) || url == null) return url;
            string[] parts = setting.Split(':');
            string host = parts[0];
            string httpPort = parts.Length > 1 && parts[1].Length > 0 ? parts[1] : "8080";
            if (url.StartsWith(WeChatApi, StringComparison.OrdinalIgnoreCase))
                return "http://" + host + ":" + httpPort + url.Substring(WeChatApi.Length);
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.Host != PlaceholderHost) return url;
            var b = new UriBuilder(uri) { Host = host };
            if (uri.Port == 8080) b.Port = int.Parse(httpPort);
            return b.Uri.AbsoluteUri;
        }
    }
}

namespace UnityEngine.Networking
{
    // Only so that `using UnityEngine.Networking;` compiles; the game uses nothing from it.
    public sealed class StandInNetworkingNamespaceMarker { }
}
