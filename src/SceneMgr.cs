/*
 * Spawns and removes AR roles as tracking targets are found or lost. It maps each target name
 * through dic_num to a role name, and it creates or destroys the role through Messenger events
 * that it also handles itself. role_list is the shared state, and each create or destroy
 * broadcasts the new count for listeners. While exactly two roles exist, Update uses their
 * scale-normalised distance and facing angle to start a paired pick contest, a paired dance with
 * its music, or a reset. The class also captures screenshots and turns the Vuforia behaviour on or
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mygame.framework;
using utils;
using System;

public class SceneMgr : MonoBehaviour
{
    /// <summary>
    /// Upper limit checked in getTargetHandler; it matches the twelve entries in dic_num.
    /// </summary>
    private static int MAX_ROLE_NUM = 12;

    public const string EVENT_GET_TARGET = "event_get_target";  //得到目标检测点
    public const string EVENT_LOST_TARGET = "event_lost_target";    //丢失目标检测点
    public const string EVENT_CREATE_ROLE = "event_create_role";    //创建角色
    public const string EVENT_DESDROY_ROLE = "event_destroy_role";  //销毁角色
    public const string EVENT_NONE_ROLE = "event_none_role";        //当前0人
    public const string EVENT_HAS_ROLE = "event_has_role";      //当前至少1人
    public const string EVENT_SINGLE_ROLE = "event_has_single"; //当前1人
    public const string EVENT_COUPLE_ROLE = "event_has_couple"; //当前2人
    public const string EVENT_GET_PHOTO = "event_get_photo";     //拷屏

    //角色数组
    public List<GameObject> role_list;
    public Vuforia.QCARBehaviour qcar;
    public AudioSource bgm;

    /// <summary>
    /// Maps target names "01" to "12" to role names, which are also the prefab name prefix and the
    /// GameObject names compared in lostTargetHandler and Update.
    /// </summary>
    private Dictionary<string, string> dic_num;
    /// <summary>
    /// Each pairing is listed in both directions, so the lookup in Update gives the same answer
    /// whichever role is role_list[0].
    /// </summary>
    private Dictionary<string, string> dic_dance;   //此字典表示角色与目标点绑定
    /// <summary>
    /// Both roles of a pair map to the same clip name, so either order loads one clip from
    /// Resources/BGM.
    /// </summary>
    private Dictionary<string, string> dic_bgm;     //此字典表示背景音乐绑定

    void Start()
    {
        Messenger.AddListener<string>(EVENT_GET_TARGET, getTargetHandler);
        Messenger.AddListener<string>(EVENT_LOST_TARGET, lostTargetHandler);
        Messenger.AddListener<string>(EVENT_CREATE_ROLE, createRoleHandler);
        Messenger.AddListener("event_click", showRoleGreetingHandler);
        Messenger.AddListener<GameObject>(EVENT_DESDROY_ROLE, destroyRoleHandler);
        Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        role_list = new List<GameObject>();

        dic_num = new Dictionary<string, string>();
        dic_num.Add("01", "XNM");
        dic_num.Add("02", "TXJ");
        dic_num.Add("03", "LLJ");
        dic_num.Add("04", "LX");
        dic_num.Add("05", "QC");
        dic_num.Add("06", "YXC");
        dic_num.Add("07", "FQX");
        dic_num.Add("08", "QW");
        dic_num.Add("09", "GX");
        dic_num.Add("10", "WZJ");
        dic_num.Add("11", "QE");
        dic_num.Add("12", "NXQ");

        dic_dance = new Dictionary<string, string>();
        dic_dance.Add("XNM", "LX");
        dic_dance.Add("TXJ", "QE");
        dic_dance.Add("LLJ", "YXC");
        dic_dance.Add("LX", "XNM");
        dic_dance.Add("QC", "QW");
        dic_dance.Add("YXC", "LLJ");
        dic_dance.Add("FQX", "NXQ");
        dic_dance.Add("QW", "QC");
        dic_dance.Add("GX", "WZJ");
        dic_dance.Add("WZJ", "GX");
        dic_dance.Add("QE", "TXJ");
        dic_dance.Add("NXQ", "FQX");

        dic_bgm = new Dictionary<string, string>();
        dic_bgm.Add("XNM", "XNM&LX");
        dic_bgm.Add("TXJ", "TXJ&QE");
        dic_bgm.Add("LLJ", "LLJ&YXC");
        dic_bgm.Add("LX", "XNM&LX");
        dic_bgm.Add("QC", "QC&QW");
        dic_bgm.Add("YXC", "LLJ&YXC");
        dic_bgm.Add("FQX", "NXQ&FQX");
        dic_bgm.Add("QW", "QC&QW");
        dic_bgm.Add("GX", "GX&WZJ");
        dic_bgm.Add("WZJ", "GX&WZJ");
        dic_bgm.Add("QE", "TXJ&QE");
        dic_bgm.Add("NXQ", "NXQ&FQX");

        // Called last, so the controller receives a manager whose dictionaries and list are
        // already built.
        Controller<ARController>.Instance.InitMain(this);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<string>(EVENT_GET_TARGET, getTargetHandler);
        Messenger.RemoveListener<string>(EVENT_LOST_TARGET, lostTargetHandler);
        Messenger.RemoveListener<string>(EVENT_CREATE_ROLE, createRoleHandler);
        Messenger.RemoveListener("event_click", showRoleGreetingHandler);
        Messenger.RemoveListener<GameObject>(EVENT_DESDROY_ROLE, destroyRoleHandler);
    }

    void Update()
    {
        // Pair logic runs only with exactly two roles; with any other count, control falls
        // straight to the music stop below.
        if (role_list.Count == 2)
        {
            RoleCtrl role1 = role_list[0].GetComponent<RoleCtrl>();
            RoleCtrl role2 = role_list[1].GetComponent<RoleCtrl>();
            float role1_d = (role1.t_1.position - role1.t_2.position).magnitude;        //role1的身高
            float role2_d = (role2.t_1.position - role2.t_2.position).magnitude;        //role2的身高
            // Dividing by each role's own t_1 to t_2 length makes the distance scale-independent;
            // with both lengths 2 and roles 2.5 apart, distance is 1.25, which falls inside the
            // first window.
            Vector3 vector_role1 = role1.transform.position / role1_d;      //role1的位置
            Vector3 vector_role2 = role2.transform.position / role2_d;      //role2的位置
            float distance = (vector_role1 - vector_role2).magnitude;   //两个角色间的距离
            // Vector3.Angle returns 0 to 180, so the first window means the roles face nearly
            // opposite ways and the second means nearly the same way.
            float angle = Vector3.Angle(role1.transform.forward, role2.transform.forward);  //两个角色朝向的角度
            if (distance <= 1.3 && distance >= 1.2 && angle >= 170 && angle <= 180)
            {
                // A contest starts only while both results are 0, so it fires once per approach;
                // the return also skips the music stop.
                if (role1.animator.GetInteger("result") == 0 && role2.animator.GetInteger("result") == 0)
                {
                    role1.castOrder(3);
                    role2.castOrder(3);

                    // The int overload excludes the upper bound, so each pick is 1, 2 or 3.
                    int pick1 = UnityEngine.Random.Range(1, 4);
                    int pick2 = UnityEngine.Random.Range(1, 4);
                    int result1 = 3;
                    int result2 = 3;
                    if (pick1 == pick2)
                    {
                        result1 = 3;
                        result2 = 3;
                    }
                    else if (pick1 == pick2 - 1 || pick1 == 3 && pick2 == 1)
                    {
                        result1 = 1;
                        result2 = 2;
                    }
                    else
                    {
                        result1 = 2;
                        result2 = 1;
                    }
                    role1.setJBC(pick1);
                    role2.setJBC(pick2);
                    role1.setResult(result1);
                    role2.setResult(result2);
                }
                else
                {
                    return;
                }
            }
            else if (distance <= 0.75 && distance >= 0.6 && angle >= 0 && angle <= 10)
            {
                if (dic_dance[role1.name] == role2.name)
                {
                    role1.castOrder(2);
                    role2.castOrder(2);
                    //若当前未播放对应的背景音乐，则加载并播放
                    if (bgm.clip == null || bgm.clip.name != dic_bgm[role1.name])
                    {
                        bgm.clip = Resources.Load<AudioClip>("BGM/" + dic_bgm[role1.name]);
                        // The clip is assigned even when playSE is off, so later frames skip the
                        // load.
                        if (Singleton<SystemSettingModel>.Instance.playSE)
                        {
                            bgm.Play();
                        }
                    }
                    // Returning keeps the music alive; every other path in a frame reaches the
                    // stop below.
                    return;
                }
                else
                {
                    role1.castOrder(4);
                    role2.castOrder(4);
                }
            }
            else
            {
                // Outside both windows the results go back to 0, which lets the next contest
                // start.
                role1.setResult(0);
                role2.setResult(0);
            }
        }
        if (bgm.clip != null)
        {
            bgm.Stop();
            bgm.clip = null;
        }
    }

    void getTargetHandler(string name)
    {
        // Only the count is capped; dic_num throws KeyNotFoundException for a name outside "01" to
        // "12".
        if (role_list.Count < MAX_ROLE_NUM)
        {
            Messenger.Broadcast(EVENT_CREATE_ROLE, dic_num[name]);
        }
    }

    void showRoleGreetingHandler()
    {
        foreach (GameObject role in role_list)
        {
            if (role != null)
            {
                role.GetComponent<RoleCtrl>().castOrder(5);
            }
        }
    }

    void lostTargetHandler(string name)
    {
        foreach (GameObject role in role_list)
        {
            if (role != null)
            {
                // Because of the return below, only the first role with the mapped name is
                // destroyed.
                if (role.name == dic_num[name])
                {
                    Messenger.Broadcast(EVENT_DESDROY_ROLE, role);
                    return;
                }
            }
        }
    }

    public void castActionHandler(bool ismain)
    {
        foreach (GameObject role in role_list)
        {
            role.GetComponent<RoleCtrl>().castOrder(1);
        }
    }

    void createRoleHandler(string roleName)
    {
        // For example, "XNM" loads "Prefab/Role/XNM_role", and the instance is renamed to the bare
        // role name that the other handlers compare against.
        UnityEngine.Object objSource = Resources.Load("Prefab/Role/" + roleName + "_role");
        GameObject newRole = Instantiate(objSource) as GameObject;
        newRole.name = roleName;
        role_list.Add(newRole);

        // This is always true after the Add, and counts above 2 send neither the single nor the
        // couple event.
        if (role_list.Count > 0)
        {
            Messenger.Broadcast(EVENT_HAS_ROLE);    //广播启用重置按钮
        }
        if (role_list.Count == 1)
        {
            Messenger.Broadcast(EVENT_SINGLE_ROLE);    //广播启用过马路按钮
        }
        else if (role_list.Count == 2)
        {
            Messenger.Broadcast(EVENT_COUPLE_ROLE);    //广播启用舞步按钮
        }
    }

    void destroyRoleHandler(GameObject role)
    {
        // Counts are taken after removal; for example, going from 3 roles to 2 sends the couple
        // event.
        role_list.Remove(role);
        Destroy(role);
        if (role_list.Count < 1)
        {
            Messenger.Broadcast(EVENT_NONE_ROLE);    //广播禁用重置按钮
        }
        if (role_list.Count == 1)
        {
            Messenger.Broadcast(EVENT_SINGLE_ROLE);    //广播启用过马路按钮
        }
        else if (role_list.Count == 2)
        {
            Messenger.Broadcast(EVENT_COUPLE_ROLE);    //广播启用舞步按钮
        }
    }

    /// <summary>
    /// 获取拷屏
    /// </summary>
    public void getAPhoto()
    {
        // Deleting the old file first makes the coroutine's poll wait for the new capture instead
        // of finding the previous one.
        string filename = "screenshot.png";
        string path = System.IO.Path.Combine(Application.persistentDataPath, filename);
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }
        Application.CaptureScreenshot(filename);
        StartCoroutine(getPhotoHandler());
    }

    IEnumerator getPhotoHandler()
    {
        string filename = "screenshot.png";
        string path = System.IO.Path.Combine(Application.persistentDataPath, filename);

        // Checks every 0.05 seconds, with no time limit, until the file exists.
        while (!System.IO.File.Exists(path))
        {
            yield return new WaitForSeconds(0.05f);
        }

        Texture2D tex = CaptureUtils.LoadScreenshot(path);
        Messenger.Broadcast<Texture2D>(EVENT_GET_PHOTO, tex);
    }

    /// <summary>
    /// 启动AR功能
    /// </summary>
    public void showAR()
    {
        if (qcar.HasStarted)
        {
            return;
        }
        qcar.enabled = true;
    }

    /// <summary>
    /// 关闭AR功能
    /// </summary>
    public void hideAR()
    {
        if (qcar.enabled)
        {
            qcar.enabled = false;
        }
    }
}
