/*
 * Drives the login and register screens. It opens a LoginView, sends credentials through
 * LoginModel, confirms the result in a one-button dialog, and then runs the success or return
 * callback the caller supplied. The callbacks from the last Show call are kept in fields, and each
 * outcome closes the login view after running its callback.
 */
using UnityEngine;

using mygame.framework;
using L= Lan;
using System;
using LitJson;

public class LoginController : Controller<LoginController>
{
    private Action _successCallBack;
    private Action _returnCallBack;
    private LoginView _view;

    private LoginModel _model = Model<LoginModel>.Instance;

    public void ShowLoginView(Action Success,Action Return)
    {
        _successCallBack = Success;
        _returnCallBack = Return;
        _view = new LoginView();
        _view.ShowLoginView();
    }

    public void ShowRegisterView(Action Success, Action Return)
    {
        _successCallBack = Success;
        _returnCallBack = Return;
        _view = new LoginView();
        _view.ShowRegisterView();
    }

    public void ExpirydateServiceConfirm(string deviceId,Action<JsonData> callback,Action ErrorCallBack)
    {
        _model.ExpirydateServiceConfirm(deviceId, callback,ErrorCallBack);
    }

    public void RegisterUser(string UserName, string Pwd,string NickName)
    {
        _model.RegisterUser(UserName, Pwd,NickName, ()=>
            {
                Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("注册成功", "注册成功", () =>
                {
                    _successCallBack();
                    close();
                });
            },null,null);
    }

    public void LoginUser(string UserName,string Pwd)
    {
        // The device id is read before the request is sent, so both outcomes use the id that was
        // current at login time.
        var deviceId = Singleton<SystemSettingModel>.Instance.deviceId;
        _model.UserLogin(UserName,Pwd,(data) =>
            {
                // Card data from the reply is saved under that device id before the success
                // callback opens whatever screen the caller chose.
                Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("登陆成功", "登陆成功", () =>
                {
                    Controller<MainController>.Instance.SaveCardInfo(deviceId, data);
                    _successCallBack();
                    close();
                });
            },()=>
            {
                    // On failure the main screen is still shown, using the card data cached
                    // locally for this device.
                    Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("登陆失败", "登陆失败", () =>
                    {
                        Controller<MainController>.Instance.GetLocalCardInfo(deviceId);
                        Controller<MainController>.Instance.InitMain();
                        close();
                    });
            });
    }

    public void ReturnClick()
    {
        _returnCallBack();
        close();
    }

    private void close()
    {
        if(_view!=null)
        {
            _view.close();
        }
        _view = null;
    }
}
