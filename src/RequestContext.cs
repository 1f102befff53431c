/// <summary>
/// Pairs a request with its response as it passes through the request filters and HttpClient.
/// </summary>
public class RequestContext
{
	#region Public Properties
	
	public HttpRequest Request { get; set; }

	public GameResponse Response { get; set; }
	
	#endregion
}
