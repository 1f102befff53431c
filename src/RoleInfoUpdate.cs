/*
 * On click, broadcasts EVENT_SP_ACTION with the argument true through Messenger.
 */
using UnityEngine;
using mygame.framework;

public class RoleInfoUpdate : MonoBehaviour {
	public const string EVENT_SP_ACTION = "event_sp_action";
	
	public void OnClick(){
		Messenger.Broadcast<bool>(RoleInfoUpdate.EVENT_SP_ACTION,true);
	}
}
