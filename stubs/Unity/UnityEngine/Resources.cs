// Stand-in for UnityEngine.Resources: loads from the Resources folder next to the program.
// A .prefab is a text file (format in README): one GameObject a line, two spaces of indent a
// level, a leading '-' for an inactive one, then ':' and its components, each as Type or
// Type(field=value, ...); '@path' names an object of the prefab ('@.' the root).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        /// <summary>
        /// TextAsset.text is a public, writable field here, while Unity's TextAsset.text is a
        /// read-only property.
        /// </summary>
        public string text;
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>
        /// Unity's Load&lt;T&gt; looks only at assets of type T. This takes the first file in the
        /// folder whose name matches, whatever its kind, and gives null when that file is not a T.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object Load(string path)
        {
            Object o;
            if (cache.TryGetValue(path, out o)) return o;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab": o = Prefab.Parse(name, File.ReadAllLines(file)); break;
                case ".png": o = new Texture2D(2, 2) { name = name }; ((Texture2D)o).LoadImage(File.ReadAllBytes(file)); break;
                // The file's bytes are never read, so this clip holds no sound, whereas Unity's
                // AudioClip carries the decoded audio.
                case ".wav": o = new AudioClip { name = name }; break;
                default: o = new TextAsset { name = name, text = File.ReadAllText(file) }; break;
            }
            cache[path] = o;
            return o;
        }
    }

    static class Prefab
    {
        public static GameObject Parse(string prefabName, string[] lines)
        {
            List<GameObject> stack = new List<GameObject>();
            List<Action> links = new List<Action>();
            GameObject root = null;
            foreach (string raw in lines)
            {
                string line = raw;
                int hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash);
                if (line.Trim().Length == 0) continue;
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                line = line.Trim();
                bool active = !line.StartsWith("-");
                if (!active) line = line.Substring(1);
                int colon = line.IndexOf(':');
                string name = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                GameObject go = new GameObject(name, false) { active = active };
                if (depth == 0) root = go;
                else go.transform.parent = stack[depth - 1].transform;
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                if (colon >= 0)
                    foreach (string comp in SplitTop(line.Substring(colon + 1), ' '))
                        AddComponent(go, comp, () => root, links);
            }
            foreach (Action link in links) link();
            return root;
        }

        static void AddComponent(GameObject go, string spec, Func<GameObject> root, List<Action> links)
        {
            int open = spec.IndexOf('(');
            string typeName = open < 0 ? spec : spec.Substring(0, open);
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName) ?? a.GetType("UnityEngine." + typeName) ?? a.GetType("Vuforia." + typeName))
                .FirstOrDefault(t => t != null);
            if (type == null) throw new InvalidDataException("prefab: unknown component " + typeName);
            Component c = (Component)Activator.CreateInstance(type, true);
            go.AddComponentInternal(c);
            if (open < 0) return;
            foreach (string pair in SplitTop(spec.Substring(open + 1, spec.Length - open - 2), ','))
            {
                int eq = pair.IndexOf('=');
                string field = pair.Substring(0, eq).Trim(), value = pair.Substring(eq + 1).Trim();
                MemberInfo member = type.GetMember(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First();
                Type ft = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
                Action<object> set = v =>
                {
                    if (member is FieldInfo) ((FieldInfo)member).SetValue(c, v); else ((PropertyInfo)member).SetValue(c, v);
                };
                if (value.StartsWith("@"))
                    links.Add(() =>
                    {
                        GameObject target = value == "@." ? root() : root().transform.FindChild(value.Substring(1)).gameObject;
                        set(ft == typeof(GameObject) ? (object)target : target.GetComponent(ft));
                    });
                else if (ft.IsEnum) set(Enum.Parse(ft, value));
                else set(Convert.ChangeType(value, ft, CultureInfo.InvariantCulture));
            }
        }

        static IEnumerable<string> SplitTop(string s, char sep)
        {
            int depth = 0, start = 0;
            for (int i = 0; i <= s.Length; i++)
            {
                if (i == s.Length || (s[i] == sep && depth == 0))
                {
                    string part = s.Substring(start, i - start).Trim();
                    if (part.Length > 0) yield return part;
                    start = i + 1;
                }
                else if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
            }
        }
    }
}
