/*
 * Polls input every frame and turns it into Messenger broadcasts: a left click sends EVENT_CLICK
 * once per press, and F1 to F6 send act_1 to act_6.
 */
using UnityEngine;
public class InputMgr : MonoBehaviour {
	
	public const string EVENT_CLICK = "event_click";
	
	void Update() {
		float h = Input.GetAxisRaw("Horizontal");
		float v = Input.GetAxisRaw("Vertical");
		if (Input.GetMouseButtonDown(0)) Messenger.Broadcast(EVENT_CLICK);
		
		// GetKey is true on every frame the key is held, so each of these messages repeats for as
		// long as its key stays down.
		if (Input.GetKey(KeyCode.F1)) {
			Messenger.Broadcast("act_1");
		}
		
		if (Input.GetKey(KeyCode.F2)) {
			Messenger.Broadcast("act_2");
		}
		
		if (Input.GetKey(KeyCode.F3)) {
			Messenger.Broadcast("act_3");
		}
		
		if (Input.GetKey(KeyCode.F4)) {
			Messenger.Broadcast("act_4");
		}
		
		if (Input.GetKey(KeyCode.F5)) {
			Messenger.Broadcast("act_5");
		}
		
		if (Input.GetKey(KeyCode.F6)) {
			Messenger.Broadcast("act_6");
		}
	}
}
