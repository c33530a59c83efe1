// Stand-in for Unity's WWW and WWWForm: the request is made at once, synchronously, in the constructor, and is
// done from the next frame on, so a coroutine that yields it resumes a frame later, as with a real download.
// file:// URLs and plain paths are read from disk; http(s) goes only to loopback hosts and to the hosts that
// WWW_HOST_MAP maps onto this machine ("config.example=127.0.0.1:8080;other.host=127.0.0.1:9000");
// any other host fails with "Cannot resolve destination host" and nothing is sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Redirects are not followed and requests give up after ten seconds, whereas Unity's WWW
        /// follows redirects and has no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false })
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get; private set; }
        readonly int frame = Time.frameCount;

        public WWW(string url)
            : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form)
            : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            bytes = new byte[0];
            try
            {
                Fetch(url ?? "", postData, headers);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (error != null && bytes.Length == 0)
            {
                text = "";
                return;
            }
            using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
            {
                text = reader.ReadToEnd();
            }
        }

        public bool isDone
        {
            get { return Time.frameCount > frame; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        // A new texture of the downloaded image each time; an 8x8 one when the data is not an image.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                LoadImageIntoTexture(t);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (!tex.LoadImage(bytes))
            {
                tex.LoadImage(new Texture2D(8, 8).EncodeToPNG());
            }
        }

        /// <summary>
        /// Does nothing here because the request has already finished in the constructor, whereas
        /// Unity's Dispose aborts a running download and frees it.
        /// </summary>
        public void Dispose()
        {
        }

        // Unity's escaping: UTF-8, space as '+', other unsafe bytes as lowercase %xx.
        public static string EscapeURL(string s)
        {
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
            {
                if (b == ' ')
                {
                    sb.Append('+');
                }
                else if (b < 0x20 || b > 0x7E || forbidden.IndexOf((char)b) >= 0)
                {
                    sb.Append('%').Append(b.ToString("x2"));
                }
                else
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }

        void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Uri uri;
            bool web = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            if (!web)
            {
                string path = url;
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.LocalPath : url.Substring(7);
                }
                if (!File.Exists(path))
                {
                    error = "Couldn't open file " + path;
                    return;
                }
                bytes = File.ReadAllBytes(path);
                return;
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                error = "Malformed URL";
                return;
            }
            Uri target = Destination(uri);
            if (target == null)
            {
                error = "Cannot resolve destination host";
                return;
            }
            using (HttpResponseMessage response = Send(uri, target, postData, headers))
            {
                if (response == null)
                {
                    return;
                }
                int status = (int)response.StatusCode;
                MemoryStream body = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(body);
                bytes = body.ToArray();
                if (status >= 400)
                {
                    error = status + " " + response.ReasonPhrase;
                }
            }
        }

        HttpResponseMessage Send(Uri uri, Uri target, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
            request.Headers.Host = uri.IsDefaultPort ? uri.Host : uri.Authority;
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            try
            {
                return client.Send(request);
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                error = "Request timeout";
            }
            catch (HttpRequestException)
            {
                error = "Cannot connect to destination host";
            }
            return null;
        }

        // Where a request for uri may go: itself for a loopback host, the mapped loopback address for a host
        // in WWW_HOST_MAP (as plain http), else null.
        static Uri Destination(Uri uri)
        {
            string host = uri.Host.Trim('[', ']');
            if (IsLoopback(host))
            {
                return uri;
            }
            string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "";
            foreach (string entry in map.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0 || !string.Equals(entry.Substring(0, eq).Trim(), host, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Uri mapped;
                if (!Uri.TryCreate("http://" + entry.Substring(eq + 1).Trim(), UriKind.Absolute, out mapped) || !IsLoopback(mapped.Host.Trim('[', ']')))
                {
                    return null;
                }
                UriBuilder builder = new UriBuilder(uri);
                builder.Scheme = "http";
                builder.Host = mapped.Host;
                builder.Port = mapped.Port;
                return builder.Uri;
            }
            return null;
        }

        static bool IsLoopback(string host)
        {
            IPAddress address;
            return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
                || (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
        }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
            {
                fields.Append('&');
            }
            fields.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(fields.ToString()); }
        }

        // A new dictionary each time, as in Unity.
        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }
    }
}

// src/ only names this namespace in using directives; a type in it makes it exist for them.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}
