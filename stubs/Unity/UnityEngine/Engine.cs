// Stand-in for Unity's player loop: the scene's objects, Awake/Start/Update/OnDestroy,
// coroutines, Destroy at the end of the frame, and level loads. Driven by the player (stubs/Unity/Player).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object waitFor;
            public float resumeAt;
            public int frame;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static string pendingLevel;
        static AsyncOperation pendingOperation;

        /// <summary>Builds a scene by name; set by the player.</summary>
        public static Action<string> SceneBuilder;
        public static bool LevelPending { get { return pendingLevel != null; } }

        internal static void Register(GameObject go) { objects.Add(go); }

        public static IEnumerable<GameObject> Objects() { return objects.Where(o => !o.destroyed).ToList(); }

        public static IEnumerable<GameObject> Roots() { return Objects().Where(o => o.transform.parent == null); }

        /// <summary>Removes every object, kept ones too: a new start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) Kill(go);
            objects.Clear();
            destroyQueue.Clear();
            pendingLevel = null;
            Time.Reset();
        }

        public static void LoadLevel(string name, AsyncOperation op)
        {
            pendingLevel = name;
            pendingOperation = op;
        }

        /// <summary>Builds the first scene directly, as the program's start does.</summary>
        public static void StartScene(string name)
        {
            SceneBuilder(name);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject || obj is Component) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
            else obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
            foreach (Component c in go.components.ToList()) KillComponent(c);
            go.destroyed = true;
            go.transform.parent = null;
            objects.Remove(go);
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour && c.gameObject.inScene) Call(c, "OnDestroy");
            if (c is MonoBehaviour) ((MonoBehaviour)c).routines.Clear();
            c.destroyed = true;
        }

        public static void Frame()
        {
            Time.Advance();
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && Alive(b)) { b.started = true; Call(b, "Start"); }
            }
            foreach (MonoBehaviour b in live)
                if (b.started && Alive(b)) Call(b, "Update");
            // Coroutines here keep stepping on inactive objects. In Unity, SetActive(false) stops
            // every coroutine on that object.
            foreach (MonoBehaviour b in live)
                foreach (Routine r in b.routines.ToList())
                    if (r.frame != Time.frameCount && (r.waitFor == null || (r.waitFor is WaitForSeconds && Time.time >= r.resumeAt))) Step(r);
            foreach (MonoBehaviour b in Behaviours())
                foreach (Routine r in b.routines.ToList())
                    if (r.waitFor is WaitForEndOfFrame) Step(r);
            EndOfFrame();
            Time.frameCount++;
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o is GameObject) Kill((GameObject)o);
                else { KillComponent((Component)o); ((Component)o).gameObject.components.Remove((Component)o); }
            }
            if (pendingLevel == null) return;
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject root in Roots().ToList()) if (!root.keep) Kill(root);
            StartScene(level);
            // Level index 0 is always passed here. Unity passes the index of the level that was
            // loaded.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.gameObject.keep)) Call(b, "OnLevelWasLoaded", 0);
            pendingOperation.isDone = true;
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            return Objects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();
        }

        /// <summary>True while a coroutine waits on a short WaitForSeconds.</summary>
        public static bool ShortWaits(float within)
        {
            return Behaviours().Any(b => b.routines.Any(r => r.waitFor is WaitForSeconds && r.resumeAt - Time.time <= within));
        }

        internal static void Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext()) { r.owner.routines.Remove(r); return; }
                r.waitFor = r.body.Current;
                if (r.waitFor is WaitForSeconds) r.resumeAt = Time.time + ((WaitForSeconds)r.waitFor).seconds;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                r.owner.routines.Remove(r);
            }
        }

        /// <summary>Calls a message method on a behaviour, as Unity does; exceptions are logged.</summary>
        public static void Call(Component c, string method, object arg = null)
        {
            MethodInfo m = null;
            for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
            if (m == null) return;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object result = m.Invoke(c, ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) });
                if (result is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            string s = arg.ToString();
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = s;
                return o;
            }
            return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Deep copy of a GameObject tree; references inside the tree point to the copy.</summary>
        internal static GameObject Clone(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            foreach (Object o in map.Values.ToList())
                if (o is Component && !(o is Transform)) Remap(o, map);
            // Awake runs on every copied behaviour, inactive ones included, and no OnEnable is
            // sent. Unity awakes only active objects and then calls OnEnable.
            foreach (MonoBehaviour b in copy.GetComponentsInChildren<MonoBehaviour>(true)) Call(b, "Awake");
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true) { active = source.active, tag = source.tag };
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            t.parent = parent;
            foreach (Component c in source.components.Skip(1))
            {
                // The copy takes every field, private and non-serialized ones too. Unity's
                // Instantiate copies only serialized fields.
                Component cc = (Component)MemberwiseCopy(c);
                cc.id = c.id + 1000000;
                go.AddComponentInternal(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children) CopyTree(child.gameObject, t, map);
            return go;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCopy(object o) { return memberwiseClone.Invoke(o, null); }

        static void Remap(Object o, Dictionary<Object, Object> map)
        {
            for (Type t = o.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(o);
                    if (v is Object && map.ContainsKey((Object)v)) f.SetValue(o, map[(Object)v]);
                    else if (v is IList && v.GetType().IsGenericType)
                    {
                        IList list = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object item in (IList)v) list.Add(item is Object && map.ContainsKey((Object)item) ? map[(Object)item] : item);
                        f.SetValue(o, list);
                    }
                    else if (v is IDictionary && v.GetType().IsGenericType)
                    {
                        IDictionary dictionary = (IDictionary)Activator.CreateInstance(v.GetType());
                        foreach (DictionaryEntry e in (IDictionary)v) dictionary.Add(e.Key, e.Value);
                        f.SetValue(o, dictionary);
                    }
                }
            if (o is MonoBehaviour) ((MonoBehaviour)o).started = false;
        }
    }
}
