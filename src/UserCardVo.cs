/*
 * Card record with two flags, exposing a numeric prefix of its id and a hand-built JSON string.
 */
using UnityEngine;

public class UserCardVo  {
	
	public string cardId; //角色ID	
	public bool hasInput; //是否已经送入该tu九卡
	public bool hasAward; //是否已经领奖
	
	
	public UserCardVo(){
		 
	}
	
	#region idinfo
 	
	public int cardInfo{
		get{
			// Parses the first two characters of the id, so 07abc gives 7; ids shorter than two
			// characters throw.
			return int.Parse(cardId.Substring(0,2));
		}
	}
	
	#endregion
	
	public string Jsondata{
		get{
			string json = "{\"cardId\":\"";

			json+=cardId + "\",";
			json+="\"hasInput\":";
			json+=hasInput.ToString().ToLower() + ",";
			json+="\"hasAward\":";
			json+=hasAward.ToString().ToLower() + "}";
			return json;
		}
	}
}
