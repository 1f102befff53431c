/*
 * Base class for UI views built on the UIRoot, UIPanel and UIButton components. AddPanel loads a
 * prefab into the scene's UIRoot above all panels already there. AddButtonEvent routes every
 * button's click to the overridable onClick. The static helpers create, find and remove child
 * objects. Prefabs are loaded by path from Resources, and main holds one MonoBehaviour shared by
 * all views.
 */
using UnityEngine;

namespace mygame.framework
{
    public class View
    {
        public static MonoBehaviour main;
        protected GameObject go;

        protected GameObject AddPanel(string prefabPath)
        {
            GameObject rootObj;
            
            // When the scene has no UIRoot, one is created from the gui/UI Root resource. The
            // highest panel depth on and under the root is then found.
            UIRoot root = Object.FindObjectOfType<UIRoot>();
            if (root == null)
            {
                Object obj = Resources.Load("gui/UI Root");
                rootObj = Object.Instantiate(obj) as GameObject;

                rootObj.transform.localPosition = Vector3.zero;
                rootObj.transform.localEulerAngles = Vector3.zero;
				root = rootObj.GetComponent<UIRoot>();
            }
			rootObj = root.gameObject;

            Object prefab = Resources.Load(prefabPath);
			GameObject uiobj = Object.Instantiate(prefab) as GameObject;
            UIPanel[] panels;

            int maxDepth = 0;
            panels = rootObj.GetComponents<UIPanel>();
            for (int i = 0; i < panels.Length; i++)
            {
                if (panels[i].depth > maxDepth)
                {
                    maxDepth = panels[i].depth;
                }
            }

            panels = rootObj.GetComponentsInChildren<UIPanel>(true);

            for (int i = 0; i < panels.Length; i++)
            {
                if (panels[i].depth > maxDepth)
                {
                    maxDepth = panels[i].depth;
                }
            }

            panels = uiobj.GetComponents<UIPanel>();
            // Each panel in the new prefab is raised by that maximum plus one and keeps its own
            // order. For example, existing depths 0 and 3 with prefab panels at 0 and 2 put the
            // new panels at 4 and 6.
            maxDepth += 1;
            panels = uiobj.GetComponentsInChildren<UIPanel>(true);

            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].depth += maxDepth;
            }

            // Scale, position and rotation are reset after parenting so the panel sits at the
            // root's origin at unit scale.
            uiobj.transform.parent = rootObj.transform;
            uiobj.transform.localScale = Vector3.one;
            uiobj.transform.localPosition = Vector3.zero;
            uiobj.transform.localEulerAngles = Vector3.zero;
            return uiobj;
        }

        /// <summary>
        /// Unlike AddPanel, this changes no depth, and a null parent leaves the object at the scene
        /// root.
        /// </summary>
        public static GameObject CreateUi(string prefabPath, GameObject parent)
        {
            Object prefab = Resources.Load(prefabPath);
            GameObject uiobj = Object.Instantiate(prefab) as GameObject;

            if (parent != null)
            {
                uiobj.transform.parent = parent.transform;
            }

            uiobj.transform.localScale = Vector3.one;
            uiobj.transform.localPosition = Vector3.zero;
            uiobj.transform.localEulerAngles = Vector3.zero;

            return uiobj;
        }

        protected virtual void onClick()
        {

            // UIButton.current is the button whose click is being handled.
            UIButton btn = UIButton.current;
            Debug.LogWarning("pls use <<<protected override void onClick()>>> click:" + btn.name);
		}

        protected void AddButtonEvent(GameObject ui)
        {
            UIButton[] btns = ui.GetComponents<UIButton>();
            for (int i = 0; i < btns.Length; i++)
            {
                EventDelegate.Add(btns[i].onClick, onClick);
            }

            // Buttons on ui itself and on every child, inactive ones included, are wired to
            // onClick.
            btns = ui.GetComponentsInChildren<UIButton>(true);
            for (int i = 0; i < btns.Length; i++)
            {
                EventDelegate.Add(btns[i].onClick, onClick);
            }
        }
		
		public static void RemoveAllChild(GameObject parentGameObject)
		{
			// Each child is detached before Destroy. Destroy only takes effect at the end of the
			// frame, so without the detach childCount would never drop and the loop would not end.
			while (parentGameObject.transform.childCount > 0) 
			{
				Transform child = parentGameObject.transform.GetChild(0);
				child.parent = null;
				
				GameObject.Destroy(child.gameObject);
			}			
		}

        public static void RemoveChild<T>(GameObject parentGameObject) where T : Component
        {
            // Only active objects are found, and a T on parentGameObject itself is destroyed along
            // with its children.
            T[] boxObjs = parentGameObject.GetComponentsInChildren<T>();

            foreach (T boxObj in boxObjs)
            {
                
                boxObj.gameObject.transform.parent = null;
                GameObject.Destroy(boxObj.gameObject);
            }
        }
		
		public static GameObject GetChildrenByName(GameObject go, string path)
		{
			// FindChild takes a slash-separated path relative to go. A miss logs an error and
			// returns null.
			Transform childTransform = go.transform.FindChild(path);
			if (childTransform == null)
			{
				Debug.LogError("GetChildrenByName null GameObject" + go.name + " path:" + path);
			return null;
			}
			
			return childTransform.gameObject;
		}

        public static void SetButton(UIButton btn,bool enable)
        {
            btn.enabled = enable;
            // The tweenTarget must carry a UISprite, which is tinted white when the button is
            // enabled and black when it is disabled.
            UISprite sprit = btn.tweenTarget.GetComponent<UISprite>();
            sprit.color = btn.enabled ? Color.white : Color.black;
        }
    }
}
