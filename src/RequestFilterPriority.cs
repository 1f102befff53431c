/// <summary>
/// Named request filter priority levels, from Lowest (0) to Highest (3).
/// </summary>
public enum RequestFilterPriority {

	//最低最低优先级等于0
	Lowest = 0,

	//其次是等于1
	NetMock = 1,

	Loading = 2,

	Highest = 3,
}
