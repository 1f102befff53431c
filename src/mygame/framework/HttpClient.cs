/*
 * Sends HTTP requests through Unity's WWW and turns JSON replies into GameResponse objects. json
 * and JsonAct wrap their arguments in an HttpRequest, and Request(HttpRequest) passes it through
 * the registered filters in priority order, any of which may cancel it. The low-level Request then
 * builds a GET or POST carrying the host's stored cookie and starts a coroutine. That coroutine
 * waits for the reply or a timeout, decompresses gzip bodies, stores the cookie and updates
 * isConnectServer before the parsed response reaches the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

using LitJson;

namespace mygame.framework
{
	/// <summary>
	/// http 请求客户端
	/// </summary>
	public class HttpClient : Singleton<HttpClient>
	{

        /// <summary>
        /// Shared connectivity flag: set to true on any successful reply, and to false on a timeout
        /// or on a failure with no network or no response headers.
        /// </summary>
        public bool isConnectServer = true;

        public static string _HTTPROOT = "http://203.0.113.10:8080/api/do.aspx?act=";
		#region Static Methods
		
		/// <summary>
		/// 采用Json协议来和服务器通信
		/// </summary>
		public static void json (string fullurl, WWWForm form, Action<GameResponse> callback,bool filterNoReturn=true,
            bool isInBackground=false)
		{
            HttpRequest request = new HttpRequest(fullurl);
			request.Callback = callback;
			request.Form = form;
            request.FilterError = filterNoReturn;
            request.IsInBackground = isInBackground;
			HttpClient.Instance.Request (request);
		}
        //解析地址加上action
        public static void JsonAct(string acturl, WWWForm form, Action<GameResponse> callback, bool filterNoReturn = true,
            bool isInBackground = false)
        {
            // Appends acturl directly after the root, whose query ends with the act parameter.
            json(_HTTPROOT + acturl, form, callback, filterNoReturn, isInBackground);
        }
		
		#endregion

		#region Constructors

		public HttpClient ()
		{
			this.mCookies = new Dictionary<string, Dictionary<string, string>> ();
		}

		#endregion

		#region Public Methods

		public void RegisterFilter (IRequestFilter filter)
		{
			if (filter == null) {
				throw new ArgumentNullException ("filter");
			}
						
			if (this.mRequestFilters.Contains (filter)) {
				return;
			}
			
			// Keeps the list in descending priority: a new filter goes before the first one whose
			// priority is less than or equal to its own. With priorities [5, 3], adding 3 gives
			// [5, 3new, 3old], adding 7 puts it first, and adding 1 puts it last.
			int index = this.mRequestFilters.FindIndex (
			    (IRequestFilter filterInList) => filterInList.Priority <= filter.Priority);
			
			if (index < 0) {
				index = this.mRequestFilters.Count;
			}
			
			this.mRequestFilters.Insert (index, filter);
		}

		/// <summary>
		/// Request the specified fullUrl, form and callback.
		/// </summary>
		/// <param name='fullUrl'>
		/// Full URL.
		/// </param>
		/// <param name='form'>
		/// Form.
		/// </param>
		/// <param name='callback'>
		/// Callback.
		/// </param>
		public void Request (string fullUrl, WWWForm form, HttpResponseHandler callback)
		{
			WWW www;

			// No form data means a GET; otherwise WWW posts the form body.
			if (form == null || form.data.Length == 0) {
				if (this.mCookies != null && this.mCookies.ContainsKey (getHostFromUrl (fullUrl))) {
                    www = new WWW(fullUrl, null, this.mCookies[getHostFromUrl(fullUrl)]);
				} else {
					www = new WWW (fullUrl);    
				}
			} else {
                if (this.mCookies != null && this.mCookies.ContainsKey(getHostFromUrl(fullUrl)))
                {
                    // The form headers are written into the stored per-host dictionary itself, so
                    // they stay there next to the cookie for later requests to that host.
                    Dictionary<string, string> headers = this.mCookies[getHostFromUrl(fullUrl)];
                    Hashtable table = form.headers;

                    foreach (object key in table.Keys)
                    {
                        headers[key.ToString()] = table[key].ToString();
                    }

                    www = new WWW(fullUrl, form.data, headers);
                }
                else
                {
                    www = new WWW(fullUrl, form);
                }
			}

			StartCoroutine (waitForHttpResponse (www, delegate(string result, string error) {
				if (callback == null) {
					return;
				}
									
				callback.Invoke (result, error);
			}));
		}

		public void Request (HttpRequest request)
		{
			if (request == null) {
				throw new ArgumentNullException ("request");
			}

			RequestContext context = new RequestContext { Request = request };
            // Iterates over a copy, so a running filter may register or unregister filters.
            var requestFilters = new List<IRequestFilter>(Singleton<HttpClient>.Instance.mRequestFilters);
            foreach (IRequestFilter filter in requestFilters)
            {
				filter.Filter (context);
				
				if (context.Request.IsCanceled) {
					// A cancelled request never reaches the network; its callback gets whatever
					// Response a filter put into the context, which may be null.
					performCanceledRequest (context);
					return;
				}
			}
			
			this.Request (context.Request.FullUrl, context.Request.Form, delegate(string text, string error) {
				GameResponse response;
				
				if (error == null) {
					try {
						response = JsonMapper.ToObject<GameResponse> (text);

						// Fix the bad response from server
						if (response == null && text.IndexOf("{", StringComparison.Ordinal) > 0) {
							Debug.LogError("HTTP response error: " + text );
							// Retries after dropping any text before the first "{", so "xx{...}"
							// is parsed as "{...}"; when "{" is at position 0 this step is
							// skipped.
							text = text.Substring(text.IndexOf("{", StringComparison.Ordinal));
							response = JsonMapper.ToObject<GameResponse> (text);
						}
					} catch (JsonException) {
						Debug.LogError("Invalid json -> " + text);
						// Text that cannot be parsed yields an empty response whose status 0 makes
						// IsError true.
						response = new GameResponse();
					}
				} else {
					// Transport failures also arrive as an error response that carries only the
					// message.
					response = new GameResponse { msg = error };
				}
				
				context.Response = response;
				
				if (context.Request.Callback != null) {
					context.Request.Callback (response);
				}
			});
		}

		public void Unregister (IRequestFilter filter)
		{
			this.mRequestFilters.Remove (filter);
		}

		#endregion

		#region Private and Internal Methods

		private static string getHostFromUrl (string url)
		{
			string hostFromUrl = url.ToLower ().Replace ("https://", string.Empty).Replace ("http://", string.Empty);
			
			hostFromUrl = hostFromUrl.Split (new char[] { '/' })[0];
			
			return hostFromUrl;
		}

		private static void performCanceledRequest (RequestContext context)
		{
			if (context.Request.Callback == null) {
				return;
			}
						
			context.Request.Callback (context.Response);
		}
		
		private static string readText (WWW www)
		{
			string contentEncoding;

			// Only a gzip Content-Encoding triggers decompression; anything else returns WWW's own
			// text.
			if (!www.responseHeaders.TryGetValue ("CONTENT-ENCODING", out contentEncoding) || !contentEncoding.ToLower ().Equals ("gzip")) {
				return www.text;   
			}
			
			GZipInputStream stream = new GZipInputStream (new MemoryStream (www.bytes));
			
			// Disposing the reader also closes the gzip stream it wraps.
			using (StreamReader reader = new StreamReader (stream)) {
				return reader.ReadToEnd ();
			}
		}
		
		private void performCookies (WWW www)
		{
			string setCookie;
			
			if (!www.responseHeaders.TryGetValue ("SET-COOKIE", out setCookie)) {
				return;
			}

			Dictionary<string, string> headers;
			
			if (this.mCookies.ContainsKey (getHostFromUrl (www.url))) {
				headers = this.mCookies [getHostFromUrl (www.url)];
			} else {
				headers = new Dictionary<string, string> ();
				this.mCookies.Add (getHostFromUrl (www.url), headers);
			}

			if (headers.ContainsKey ("Cookie")) {
				// Keeps only the first name=value pair, so "sid=ab; Path=/" is stored as "sid=ab",
				// replacing any earlier cookie for that host.
				headers ["Cookie"] = setCookie.Split (new char[] { ';' })[0];
			} else {
				headers.Add ("Cookie", setCookie.Split (new char[] { ';' })[0]);
			}
		}

		private IEnumerator waitForHttpResponse (WWW www, HttpResponseHandler callback)
		{
			float startTime = Time.time;
			while(!www.isDone) {
				// Time.time is scaled game time, so the 15-second limit follows Time.timeScale.
				if(Time.time - startTime > mTimeoutSeconds) {
                    www.Dispose();
					if(callback != null) {
						callback(string.Empty, "网络未连接" );
                        // On a timeout the flag is cleared only when a callback was given.
                        isConnectServer = false;
					}
					yield break;
				}
				
				yield return null;
			}
			
			string text = null;
			string error = null;
			
			if(www.error == null) {
                text = readText(www);
				performCookies (www);
                isConnectServer = true;
			} else {
                // Marks the client disconnected only when the device has no network or the reply
                // had no headers; an error reply that carries headers leaves the flag as it was.
                // In both cases the callback gets null text and an error message.
                Debug.LogError(www.error);
                // No network, or no answer from the server at all: not connected.
                if(UnityEngine.Application.internetReachability == NetworkReachability.NotReachable || www.responseHeaders.Count == 0)
                {
                    isConnectServer = false;
                }
				error = "网络未连接";
			}
			www.Dispose();

			if (callback != null) {
				callback (text, error);
			}
		}

		#endregion

		#region Fields
		
        private readonly List<IRequestFilter> mRequestFilters = new List<IRequestFilter>();
		/// <summary>
		/// Holds cookie header dictionaries keyed by the host string from getHostFromUrl.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, string>> mCookies;
		// 设置http超时 暂时设置为15秒
        private float mTimeoutSeconds = 15f;
		
		#endregion
	}
}
