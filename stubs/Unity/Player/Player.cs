// The player: stands in for the Unity engine's program. It builds the scenes in code (there are
// no scene files), runs the frame loop, and takes the user's taps as typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Vuforia;

public class Player
{
    public const string DefaultHttpRoot = "http://127.0.0.1:8080/api/do.aspx?act=";
    static readonly string[] Roles = { "XNM", "TXJ", "LLJ", "LX", "QC", "YXC", "FQX", "QW", "GX", "WZJ", "QE", "NXQ" };

    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        Player player = new Player(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data",
                                   Environment.GetEnvironmentVariable("GAME_HTTPROOT") ?? DefaultHttpRoot);
        player.Start(args.Length > 0 ? args[0] : "main");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Console.Write(player.Run(line));
        }
        return 0;
    }

    readonly string dataFolder, httpRoot;

    public Player(string dataFolder, string httpRoot)
    {
        this.dataFolder = dataFolder;
        this.httpRoot = httpRoot;
    }

    /// <summary>Starts the program afresh on a scene, as launching the app does.</summary>
    public void Start(string scene)
    {
        // Unlike Unity, where each launch starts a new process, every Start here runs in the same
        // process, so the static state of the engine, Messenger, the scanner, ShareSDK and Input
        // is cleared by hand.
        Engine.Reset();
        Messenger.Cleanup();
        EasyCodeScanner.Reset();
        cn.sharesdk.unity3d.ShareSDK.Reset();
        Input.Pressed.Clear();
        Input.MouseDown.Clear();
        // Unity's Application.internetReachability is read-only and reported by the device; this
        // stub lets the player set it, both here and with the network command.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.DataFolder = dataFolder;
        mygame.framework.HttpClient._HTTPROOT = httpRoot;
        Engine.SceneBuilder = Build;
        Engine.StartScene(scene);
        Settle();
    }

    static void Build(string scene)
    {
        GameObject uiRoot = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("gui/UI Root"));
        uiRoot.name = "UI Root";
        switch (scene)
        {
            case "main":
                new GameObject("GameStart").AddComponent<GameStart>();
                break;
            case "ar":
                GameObject cameraGo = MakeCamera("ARCamera");
                QCARBehaviour qcar = cameraGo.AddComponent<QCARBehaviour>();
                GameObject mgr = new GameObject("SceneMgr");
                AudioSource bgm = mgr.AddComponent<AudioSource>();
                mgr.AddComponent<InputMgr>();
                SceneMgr sceneMgr = mgr.AddComponent<SceneMgr>();
                sceneMgr.qcar = qcar;
                sceneMgr.bgm = bgm;
                for (int i = 0; i < Roles.Length; i++)
                {
                    GameObject target = new GameObject("ImageTarget_" + Roles[i]);
                    target.transform.localPosition = new Vector3(i * 2f, 0f, 0f);
                    target.AddComponent<TrackableBehaviour>().TrackableName = (i + 1).ToString("D2");
                    target.AddComponent<ImageTargetHandler>();
                    GameObject t1 = new GameObject(Roles[i] + "_t_1");
                    t1.transform.parent = target.transform;
                    t1.transform.localPosition = new Vector3(0f, 0.2f, 0f);
                    new GameObject(Roles[i] + "_t_2").transform.parent = target.transform;
                }
                break;
            case "roletest":
                MakeCamera("ARCamera");
                new GameObject("InputMgr").AddComponent<InputMgr>();
                RoleTestSceneController controller = new GameObject("RoleTestSceneController").AddComponent<RoleTestSceneController>();
                controller.role_1 = Role("XNM");
                controller.role_2 = Role("LX");
                break;
            default:
                throw new ArgumentException("no scene named " + scene);
        }
    }

    static GameObject MakeCamera(string name)
    {
        GameObject go = new GameObject(name) { tag = "MainCamera" };
        go.AddComponent<Camera>();
        go.transform.localPosition = new Vector3(0f, 1f, -2f);
        return go;
    }

    static GameObject Role(string name)
    {
        GameObject role = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Role/" + name + "_role"));
        role.name = name;
        return role;
    }

    /// <summary>Runs frames until pending requests, scene loads and short waits are over.</summary>
    public void Settle()
    {
        DateTime limit = DateTime.UtcNow.AddSeconds(30);
        for (int quiet = 0; quiet < 3 && DateTime.UtcNow < limit; )
        {
            Frame();
            bool busy = WWW.Pending > 0 || Engine.LevelPending || Engine.ShortWaits(0.3f);
            quiet = busy ? 0 : quiet + 1;
        }
    }

    void Frame()
    {
        Engine.Frame();
        Input.Pressed.Clear();
        Input.MouseDown.Clear();
        Thread.Sleep(2);
    }

    /// <summary>Runs one typed command; returns what it prints.</summary>
    public string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string rest = words.Length > 1 ? words[1] : "";
        string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string output = "";
        try
        {
            switch (words[0])
            {
                case "click": output = Click(Find(rest)); break;
                case "type":
                    {
                        string[] p = rest.Split(new[] { ' ' }, 2);
                        Find(p[0]).GetComponent<UIInput>().value = p.Length > 1 ? p[1] : "";
                        break;
                    }
                case "toggle": Find(args[0]).GetComponent<UIToggle>().value = args[1] == "on"; break;
                case "drag": output = Drag(Find(args[0]), new Vector2(Number(args[1]), Number(args[2]))); break;
                case "scan":
                    if (!EasyCodeScanner.IsOpen) return "the scanner is not open\n";
                    EasyCodeScanner.Deliver(rest);
                    break;
                case "target": output = Target(args[0], args[1] == "found"); break;
                case "place":
                    {
                        Transform t = Trackable(args[0]).transform;
                        t.localPosition = new Vector3(Number(args[1]), Number(args[2]), Number(args[3]));
                        t.localRotation = Quaternion.Euler(0f, Number(args[4]), 0f);
                        break;
                    }
                case "key": Input.Pressed.Add((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                case "tap": Input.MouseDown.Add(0); break;
                case "event": Find(args[0]).SendMessage(args[1], args.Length > 2 ? args[2] : null); break;
                case "network":
                    Application.internetReachability = args[0] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "wait":
                    {
                        DateTime end = DateTime.UtcNow.AddSeconds(Number(rest));
                        while (DateTime.UtcNow < end) Frame();
                        break;
                    }
                case "screen": return Screen();
                default: return "unknown command: " + words[0] + "\n";
            }
        }
        catch (Exception e)
        {
            return e.Message + "\n";
        }
        Settle();
        return output;
    }

    class PlayerException : Exception { public PlayerException(string message) : base(message) { } }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// An active object by name or by the end of its path (a/b/c); "(Clone)" may be left out.
    /// NAME#N takes the Nth match in tree order; otherwise the last one, which is drawn on top.
    /// </summary>
    public static GameObject Find(string spec)
    {
        int n = 0;
        int hash = spec.LastIndexOf('#');
        if (hash > 0) { n = int.Parse(spec.Substring(hash + 1)); spec = spec.Substring(0, hash); }
        string[] parts = spec.Split('/');
        List<GameObject> matches = new List<GameObject>();
        foreach (GameObject root in Engine.Roots()) Walk(root, parts, matches);
        if (matches.Count == 0 || n > matches.Count) throw new PlayerException("no active object: " + spec);
        return n > 0 ? matches[n - 1] : matches[matches.Count - 1];
    }

    static void Walk(GameObject go, string[] parts, List<GameObject> matches)
    {
        if (!go.activeSelf) return;
        Transform t = go.transform;
        int i = parts.Length - 1;
        while (i >= 0 && t != null && NameIs(t.gameObject, parts[i])) { t = t.parent; i--; }
        if (i < 0) matches.Add(go);
        foreach (Transform child in go.transform) Walk(child.gameObject, parts, matches);
    }

    static bool NameIs(GameObject go, string name) { return go.name == name || go.name == name + "(Clone)"; }

    /// <summary>A tap: the button's onClick, the event listener's onClick, then OnClick.</summary>
    static string Click(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        if (button != null)
        {
            if (!button.isEnabled) return go.name + " is disabled\n";
            UIButton.current = button;
            EventDelegate.Execute(button.onClick);
            UIButton.current = null;
        }
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener != null && listener.onClick != null) listener.onClick(go);
        go.SendMessage("OnClick");
        return "";
    }

    static string Drag(GameObject go, Vector2 delta)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener != null && listener.onDrag != null) listener.onDrag(go, delta);
        else if (go.GetComponent<UIScrollView>() != null) go.GetComponent<UIScrollView>().Drag(delta);
        else return go.name + " does not drag\n";
        return "";
    }

    static TrackableBehaviour Trackable(string name)
    {
        TrackableBehaviour t = Engine.Objects().Select(o => o.GetComponent<TrackableBehaviour>())
            .FirstOrDefault(b => b != null && b.TrackableName == name);
        if (t == null) throw new PlayerException("no image target " + name);
        return t;
    }

    static string Target(string name, bool found)
    {
        QCARBehaviour qcar = UnityEngine.Object.FindObjectOfType<QCARBehaviour>();
        if (qcar == null || !qcar.enabled) return "the AR camera is off\n";
        Trackable(name).SetStatus(found ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
        return "";
    }

    /// <summary>The active objects under UI Root with what shows; the roles and the BGM.</summary>
    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in Engine.Roots().Where(r => r.name == "UI Root" && r.activeSelf)) Print(root, 0, sb);
        foreach (RoleCtrl role in Engine.Objects().Select(o => o.GetComponent<RoleCtrl>()).Where(r => r != null && r.gameObject.activeInHierarchy))
        {
            sb.Append("role ").Append(role.name);
            if (role.animator != null)
            {
                foreach (var p in role.animator.ints) sb.Append(' ').Append(p.Key).Append('=').Append(p.Value);
                foreach (var p in role.animator.bools) sb.Append(' ').Append(p.Key).Append('=').Append(p.Value ? "true" : "false");
            }
            sb.Append('\n');
        }
        SceneMgr mgr = UnityEngine.Object.FindObjectOfType<SceneMgr>();
        if (mgr != null && mgr.bgm != null && mgr.bgm.isPlaying) sb.Append("bgm ").Append(mgr.bgm.clip.name).Append('\n');
        return sb.ToString();
    }

    static void Print(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf) return;
        sb.Append(new string(' ', depth * 2)).Append(go.name.Replace("(Clone)", ""));
        UILabel label = go.GetComponent<UILabel>();
        if (label != null) sb.Append(" \"").Append(label.text).Append('"');
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" sprite=").Append(sprite.spriteName);
        UIInput input = go.GetComponent<UIInput>();
        if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
        UIToggle toggle = go.GetComponent<UIToggle>();
        if (toggle != null) sb.Append(toggle.value ? " [on]" : " [off]");
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) sb.Append(" (disabled)");
        UITexture texture = go.GetComponent<UITexture>();
        if (texture != null && texture.mainTexture != null)
            sb.Append(" texture=").Append(texture.mainTexture.name ?? "photo").Append(texture.color.Equals(Color.white) ? "" : " color=" + texture.color);
        sb.Append('\n');
        foreach (Transform child in go.transform) Print(child.gameObject, depth + 1, sb);
    }
}
