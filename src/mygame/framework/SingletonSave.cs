/*
 * Holds one static GameObject reference that any code can read or set.
 */
using UnityEngine;

namespace mygame.framework
{ 
	public class SingletonSave  {
		public static GameObject singletonGameObject;

	}
}
