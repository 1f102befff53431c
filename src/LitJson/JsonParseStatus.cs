/*
 * Parser states that mark the start of JSON text, an object or an array.
 */
namespace LitJson
{
	public enum JsonParseStatus
	{
		JsonStart,
		ObjectStart,
		ArrayStart,
	}
}
