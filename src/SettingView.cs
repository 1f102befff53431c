/*
 * Drives the settings dialog. It loads the dialog prefab, shows the sound-effect setting on the
 * sound button's sprite, and routes button clicks to SystemSettingModel or SettingController.
 * Toggling sound flips playSE on the model and redraws the sprite at once. Logout is passed on
 * only when the model reports an embed id; otherwise a one-button notice dialog opens.
 */
using UnityEngine;

using mygame.framework;
public class SettingView : View {

    public SettingView() {
        go = AddPanel("Prefab/UI/dialog_setting");
        AddButtonEvent(go);

        SetMusicBtn();
    }
    /// <summary>
    /// Reads playSE on each call, so it has to run after every change to the setting. True picks
    /// btn_sound_on and false picks btn_sound_off.
    /// </summary>
    private void SetMusicBtn() {
        bool play = Singleton<SystemSettingModel>.Instance.playSE;
        string spritename = play ? "btn_sound_on" : "btn_sound_off";
        go.transform.FindChild("btn_sound").GetComponent<UISprite>().spriteName = spritename;
    }
    protected override void onClick() {
        UIButton btn = UIButton.current;

        switch (btn.name) {
            case "btn_sound":
                Singleton<SystemSettingModel>.Instance.playSE = !Singleton<SystemSettingModel>.Instance.playSE;
                SetMusicBtn();
                break;

            case "btn_help":
                Controller<SettingController>.Instance.Help();
                break;

            case "btn_logout":
                if (Singleton<SystemSettingModel>.Instance.hasEmbedId) {
                    Controller<SettingController>.Instance.LogOut();
                }
                else {
                    Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("注销失败", "您未登陆", null);
                }
                break;

            case "btn_close":
                Controller<SettingController>.Instance.Close();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Safe to call more than once, because go is nulled after the first destroy.
    /// </summary>
    public void Close() {
        if (go != null) {
            GameObject.Destroy(go);
        }
        go = null;
    }
}
