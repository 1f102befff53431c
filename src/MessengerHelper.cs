/*
 * Keeps its object alive across scene loads and calls Messenger.Cleanup after each level loads.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour {
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	
	public void OnLevelWasLoaded(int unused) {
		Messenger.Cleanup();
	}
}
