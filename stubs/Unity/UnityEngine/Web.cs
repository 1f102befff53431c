// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through System.Net.Http. A form posts
// application/x-www-form-urlencoded; response header keys are upper case; error is set on a
// failed connection or an HTTP error status.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data
        {
            get
            {
                return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f =>
                    Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
            }
        }

        public Hashtable headers
        {
            get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : IDisposable
    {
        static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient(new HttpClientHandler { UseCookies = false });
        static int pending;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;

        /// <summary>How many requests have no answer yet.</summary>
        public static int Pending { get { return pending; } }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value.ToString())) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            // Unity's WWW does not look at internetReachability. Here NotReachable fails the
            // request at once without sending it, so isDone is already true when the constructor
            // returns.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                error = "Could not resolve host: no network";
                done = true;
                return;
            }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            Interlocked.Increment(ref pending);
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await http.SendAsync(request, cancel.Token))
                {
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    foreach (var h in response.Headers.Concat(response.Content.Headers))
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    responseHeaders = headers;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref pending);
            }
        }

        public void Dispose() { cancel.Cancel(); }
    }
}
