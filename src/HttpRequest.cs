/*
 * Describes one HTTP call, made up of a base URL, query parameters, a form body, a callback and
 * flags, which request filters may read or change before HttpClient sends it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HttpRequest
{
	/// <summary>
	/// Shared by all requests: the first construction seeds Unity's random generator from the clock
	/// and sets this to a random value from 1000 to 9999, and every construction then adds one.
	/// </summary>
	private static int mRequestSequence;

	#region Public Properties

	public Action<GameResponse> Callback { get; set; }

	public bool FilterError { get; set; }
	
	public WWWForm Form { get; set; }
	
	public string FullUrl {
		get { return makeUrl(); }
	}
	
	public bool IsCanceled { get; set; }
	
	public bool IsInBackground { get; set; }
	
	public Dictionary<string, string> QueryString { get; private set; }
	
	public string Url { get; private set; }

	#endregion

	#region Constructors

	public HttpRequest (string url)
	{
		if (url == null) {
			throw new ArgumentNullException ("url");
		}
		
		this.Url = url;
	
		if (mRequestSequence == 0) {
			UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
			mRequestSequence = UnityEngine.Random.Range (1000, 10000);
		}
		
		this.QueryString = new Dictionary<string, string>();
		
		// Increase request sequence went the request is initialized.
		mRequestSequence++;
	}
	
	#endregion
	
	#region Private Methods
	
	private string encode (string param)
	{
        return Uri.EscapeDataString(param);
	}

	private string makeUrl ()
	{
		if (this.QueryString.Count == 0) {
			return this.Url;
		}

        var sb = new StringBuilder(this.Url);
        // Example: Url "a/b?x=1" with p = "c d" gives "a/b?x=1&p=c%20d"; only values are escaped,
        // and a null value makes EscapeDataString throw.
        sb.Append(this.Url.Contains("?") ? "&" : "?");
					
		foreach (var item in this.QueryString) {
            sb.AppendFormat("{0}={1}&", item.Key, encode(item.Value));
		}
		
		return sb.ToString().TrimEnd(new char[] { '&' });
	}
	#endregion
}
