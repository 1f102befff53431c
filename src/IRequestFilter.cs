/// <summary>
/// Contract for a filter applied to a RequestContext, carrying a numeric Priority.
/// </summary>
public interface IRequestFilter {

	//数字越大优先级越高
	int Priority {get;}
	void Filter(RequestContext context);
}
