/*
 * Holds shared string constants, such as register, login and ver, used as request names.
 */
using UnityEngine;

public class UrlConfig {
	public const string REGISTER = "register";
	public const string LOGIN = "login";
	public const string EMBED = "embed";
	public const string INPUT = "testInput";
	public const string SUBMITINPUT = "submitInput";
	public const string AWARD = "awardInput";
	public const string VERCHECK = "ver";
}
