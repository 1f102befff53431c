/*
 * Attaches a key/value store to any GameObject through a UData component, which the first setValue
 * adds. getValue returns default(T) when the component, the store or the key is missing, and its
 * cast throws if the stored value is not a T.
 */
using UnityEngine;
using System.Collections.Generic;

public class UData : MonoBehaviour {
	
	Dictionary<string, object> values;
	
	public static void setValue(GameObject go, string key, object value)
	{
		UData d = go.GetComponent<UData>();
		if (d == null) {
			d = go.AddComponent<UData>();		
		}
		
		if (d.values == null) {
			d.values = new Dictionary<string, object>(12);		
		}
		d.values[key] = value;		
	}
	
	public static T getValue<T>(GameObject go, string key)
	{
		UData d = go.GetComponent<UData>();
		if (d == null || d.values == null || !d.values.ContainsKey(key)) {
			return default(T);	
		}
		return (T)d.values[key];
	}

}
