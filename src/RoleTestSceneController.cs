/*
 * Drives one test role's animator from Messenger events. Start subscribes six handlers, and each
 * handler writes a fixed order value into the "order" integer parameter of the animator on
 * role_1's RoleCtrl. Every handler checks role_1 for null first, so while role_1 is unassigned the
 * events are simply ignored.
 */
using UnityEngine;

public class RoleTestSceneController : MonoBehaviour
{
    /// <summary>
    /// Senders must broadcast exactly these names with no payload to match the parameterless
    /// AddListener overload used in Start.
    /// </summary>
    public const string EVENT_ACT_1 = "act_1";
    public const string EVENT_ACT_2 = "act_2";
    public const string EVENT_ACT_3 = "act_3";
    public const string EVENT_ACT_4 = "act_4";
    public const string EVENT_ACT_5 = "act_5";
    public const string EVENT_ACT_6 = "act_6";
    public const string EVENT_ACT_7 = "act_7";
    public const string EVENT_ACT_8 = "act_8";
    public const string EVENT_ACT_9 = "act_9";
    public const string EVENT_ACT_10 = "act_10";
    public const string EVENT_ACT_11 = "act_11";
    public const string EVENT_ACT_12 = "act_12";

    /// <summary>
    /// Values written to the animator's "order" integer, and the animator's transitions must use
    /// the same numbers; for example, get2Input sends dance, which is 2.
    /// </summary>
    private const int _default = 0;
    private const int main = 1;
    private const int dance = 2;
    private const int attack = 3;
    private const int bubble = 4;
    private const int greeting = 5;
    private const int beckon = 6;
    //角色数组
    public GameObject role_1;
    public GameObject role_2;
    // Use this for initialization
    void Start()
    {
        // Only act_1 through act_6 are subscribed, and event N is paired with getNInput.
        Messenger.AddListener(EVENT_ACT_1, get1Input);
        Messenger.AddListener(EVENT_ACT_2, get2Input);
        Messenger.AddListener(EVENT_ACT_3, get3Input);
        Messenger.AddListener(EVENT_ACT_4, get4Input);
        Messenger.AddListener(EVENT_ACT_5, get5Input);
        Messenger.AddListener(EVENT_ACT_6, get6Input);

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// GetComponent runs on every event, so role_1 must carry a RoleCtrl whose animator is set, or
    /// this handler throws.
    /// </summary>
    void get1Input()
    {
        if (role_1 != null)
        {
            role_1.GetComponent<RoleCtrl>().animator.SetInteger("order", main);
        }
        if (role_2 != null)
        {
        }
    }

    void get2Input()
    {
        if (role_1 != null)
        {
            role_1.GetComponent<RoleCtrl>().animator.SetInteger("order", dance);
        }
        if (role_2 != null)
        {
        }
    }

    void get3Input()
    {
        if (role_1 != null)
        {
            role_1.GetComponent<RoleCtrl>().animator.SetInteger("order", attack);
        }
        if (role_2 != null)
        {
        }
    }

    void get4Input()
    {
        if (role_1 != null)
        {
            role_1.GetComponent<RoleCtrl>().animator.SetInteger("order", bubble);
        }
        if (role_2 != null)
        {
        }
    }

    void get5Input()
    {
        if (role_1 != null)
        {
            role_1.GetComponent<RoleCtrl>().animator.SetInteger("order", greeting);
        }
        if (role_2 != null)
        {
        }
    }

    void get6Input()
    {
        if (role_1 != null)
        {
            role_1.GetComponent<RoleCtrl>().animator.SetInteger("order", beckon);
        }
        if (role_2 != null)
        {
        }
    }
}
