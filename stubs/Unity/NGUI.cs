// Stand-in for the NGUI plug-in: the widgets, events and helpers that the project calls, holding
// their values only (no drawing). A tap is delivered by the player (stubs/Unity/Player).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
    public int depth;
    public Vector2 clipOffset;
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
    public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 100f;

    /// <summary>Lays the children out in one column, cellHeight apart.</summary>
    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).localPosition = new Vector3(0f, -i * cellHeight, 0f);
    }
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    /// <summary>A callback already in the list is not added again.</summary>
    public static void Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate d in list) if (d.callback == callback) return;
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.callback();
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public GameObject tweenTarget;
    bool mEnabled = true;

    public bool isEnabled { get { return enabled && mEnabled; } set { mEnabled = value; } }

    void Awake()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public VoidDelegate onClick;
    public VectorDelegate onDrag;
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();
    public OnDragNotification onMomentumMove;
    /// <summary>How far one unit of Scroll moves the content.</summary>
    public float scrollWheelFactor = 100f;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>Moves the content: the panel's position by the offset, its clip the other way.</summary>
    public void MoveRelative(Vector2 offset)
    {
        transform.localPosition = transform.localPosition + new Vector3(offset.x, offset.y, 0f);
        panel.clipOffset = new Vector2(panel.clipOffset.x - offset.x, panel.clipOffset.y - offset.y);
        if (onMomentumMove != null) onMomentumMove();
    }

    public void Scroll(float delta) { MoveRelative(new Vector2(0f, delta * scrollWheelFactor)); }

    public void Drag(Vector2 delta) { MoveRelative(delta); }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}
