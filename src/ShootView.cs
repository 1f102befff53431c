/*
 * Runs the shooting screen. It loads the shoot panel, relays button clicks as Messenger
 * broadcasts, and toggles the target marker and the special-action button in response to four
 * Messenger events. The listeners are added in the constructor and removed in Close, so Close has
 * to be called before the view is dropped, or the handlers stay registered against destroyed
 * objects. A separate loading panel can be shown while ARController's StartLoading coroutine runs,
 * and removed again with closeLoading.
 */
using UnityEngine;

using mygame.framework;


public class ShootView : View {

    public const string EVENT_SHOOT = "event_shoot";
    public const string EVENT_SP_ACTION = "event_sp_act";
    public const string EVENT_RETURN = "event_return";
    public const string EVENT_TOUCH_SCREEN = "event_touch";

    private GameObject _target;
    private GameObject _btn_spact;
    private GameObject LoadingGO;

    public ShootView() {
        go = AddPanel("Prefab/UI/panel_shoot");

        Messenger.AddListener("event_has_role", clearTargetFlagHandler);
        Messenger.AddListener("event_none_role", showTargetFlagHandler);
        Messenger.AddListener("event_has_single", showSpActHandler);
        Messenger.AddListener("event_has_couple", hideSpActHandler);

        AddButtonEvent(go);
        // Both objects are found by name among active scene objects and may be null, which is why
        // the handlers check before toggling.
        _target = GameObject.Find("card_target");
        _btn_spact = GameObject.Find("btn_spact");
    }

    private void clearTargetFlagHandler() {
        if (_target != null) {
            NGUITools.SetActive(_target, false);
        }
    }

    /// <summary>
    /// With no role, the target marker is shown and the special-action button is reset to hidden. A
    /// later single event shows the button, and a couple event hides it.
    /// </summary>
    private void showTargetFlagHandler() {
        if (_target != null) {
            NGUITools.SetActive(_target, true);
            NGUITools.SetActive(_btn_spact, false);     // 默认情况下是关闭的，扫描道具后，才会显示
        }
    }

    private void showSpActHandler() {
        if (_btn_spact != null) {
            NGUITools.SetActive(_btn_spact, true);
        }
    }

    private void hideSpActHandler() {
        if (_btn_spact != null) {
            NGUITools.SetActive(_btn_spact, false);
        }
    }

    protected override void onClick() {
        UIButton btn = UIButton.current;

        switch (btn.name) {

            case "btn_shoot":
                Messenger.Broadcast(EVENT_SHOOT);
                break;

            case "btn_spact":
                Messenger.Broadcast(EVENT_SP_ACTION);
                break;

            case "btn_prev":
                Messenger.Broadcast(EVENT_RETURN);
                break;

            case "btn_screen":
                Messenger.Broadcast(EVENT_TOUCH_SCREEN);
                break;

            default:
                break;
        }

    }

    /// <summary>
    /// Reads false once Close has nulled go, and setting it after that does nothing.
    /// </summary>
    public bool visible {

        get {
            return go != null && go.activeSelf;
        }

        set {
            if (go != null) {
                NGUITools.SetActive(go, value);
            }
        }
    }

    public void Close() {
        Messenger.RemoveListener("event_has_role", clearTargetFlagHandler);
        Messenger.RemoveListener("event_none_role", showTargetFlagHandler);
        Messenger.RemoveListener("event_has_single", showSpActHandler);
        Messenger.RemoveListener("event_has_couple", hideSpActHandler);

        if (go != null) {
            GameObject.Destroy(go);
        }
        go = null;
    }

    /// <summary>
    /// When no loading panel is shown, this only clears the field.
    /// </summary>
    public void closeLoading() {
        if (LoadingGO != null) {
            GameObject.Destroy(LoadingGO);
        }
        LoadingGO = null;
    }

    public void ShowLoading(string LoadName) {
        LoadingGO = AddPanel("Prefab/UI/loading");
        // The coroutine runs on the UIRoot component under UI Root, so it stops when that object
        // is destroyed or disabled, not when closeLoading runs.
        GameObject.Find("UI Root").GetComponent<UIRoot>().StartCoroutine(Controller<ARController>.Instance.StartLoading(LoadName));
    }
}
