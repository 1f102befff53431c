/*
 * Opens the settings view and handles its help and logout actions, each of which closes the
 * settings view afterwards.
 */
using UnityEngine;
using mygame.framework;
using L = Lan;

public class SettingController : Controller<SettingController>
{
    private SettingView _view;

    public void Init()
    {
        _view = new SettingView();
    }

    public void Help()
    {

        Controller<HelpController>.Instance.Init();
        Close();
    }

    public void LogOut()
    {
        Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("注销成功", "注销成功", () =>
        {
            Controller<MainController>.Instance.close();
            Singleton<SystemSettingModel>.Instance.hasEmbedId = false;
            Controller<WelcomeController>.Instance.Init();
            Controller<MainController>.Instance.SaveCardInfo(Singleton<SystemSettingModel>.Instance.deviceId, null);
            Singleton<SystemSettingModel>.Instance.hasEmbedId = false;
            Singleton<SystemSettingModel>.Instance.deviceId = string.Empty;
            Singleton<SystemSettingModel>.Instance.NickName = string.Empty;
        });
        Close();
    }

    public void Close()
    {
        if (_view != null)
        {
            _view.Close();
        }
        _view = null;
    }



}
