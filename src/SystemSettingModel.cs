/*
 * Singleton settings stored in PlayerPrefs under fixed keys; every read goes straight to
 * PlayerPrefs, so the values persist between runs and nothing is cached here. Setting deviceId
 * first passes the previously stored id to UFile.del.
 */
using UnityEngine;
using mygame.framework;

public class SystemSettingModel : Singleton<SystemSettingModel> {

    public static string Version = "1.2.2.0";
	public string deviceId{
		get{
			return PlayerPrefs.GetString("lastDevideId",string.Empty);
		}
		set{
			UFile.del(PlayerPrefs.GetString("lastDevideId",string.Empty));
			PlayerPrefs.SetString("lastDevideId",value);
		}
	}
	
	public bool hasEmbedId{
		get{
			// Booleans are stored as bool.ToString text, True or False, and bool.Parse reads them
			// back ignoring case; a missing key yields the default shown.
			return bool.Parse(PlayerPrefs.GetString("hasEmbedId","false"));
		}
		set{
			PlayerPrefs.SetString("hasEmbedId",value.ToString());
		}
	}
	
	public bool playSE{
		get{
			return bool.Parse(PlayerPrefs.GetString("playSE","true"));
		}
		set{
			PlayerPrefs.SetString("playSE",value.ToString());
		}	
	}
	
	public string NickName{
		get{
			return PlayerPrefs.GetString("NickName",string.Empty);
		}	
		set{
			PlayerPrefs.SetString("NickName",value);
		}
	}
	
	public bool isFirstLogin{
		get{
			return bool.Parse(PlayerPrefs.GetString("isFirstLogin","true"));
		}			
		set{
			PlayerPrefs.SetString("isFirstLogin",value.ToString());
		}
	}
}
