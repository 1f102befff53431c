/*
 * Runs the startup flow. The first Init shows the welcome view. The check methods wait for
 * LoginModel's version check, then choose an offline start, an auto-login with the saved device
 * id, or an auto-register, and finally show the main screen. Later Init calls skip the welcome
 * view and go straight to the main screen, and the check methods close the welcome view on every
 * path.
 */
using UnityEngine;

using mygame.framework;
using L = Lan;

public class WelcomeController : Controller<WelcomeController>
{
    private WelcomeView _View;

    private LoginModel _loginModel;

    /// <summary>
    /// Set on the first Init and never reset, so a return from login, which calls Init, opens the
    /// main screen.
    /// </summary>
    private bool isNotFirstLoad = false;

    public void Init()
    {
        if (isNotFirstLoad)
        {
            Controller<MainController>.Instance.InitMain();
            return;
        }
        isNotFirstLoad = true;
        _loginModel = Model<LoginModel>.Instance;
        if(_View==null)
        {
            _View = new WelcomeView();
        }
        _View.SetActive(true);
    }

    public void CheckAutoLogin()
    {

        _loginModel.CheckVer(() =>
        {
            // HttpClient updates this flag after each request; when it is false, the main screen
            // opens without trying to log in.
            if (!Singleton<HttpClient>.Instance.isConnectServer)
            {
                initMainView();
                close();
                return;
            }
            if (!string.IsNullOrEmpty(Singleton<SystemSettingModel>.Instance.deviceId))
            {
                var deviceId = Singleton<SystemSettingModel>.Instance.deviceId;
                _loginModel.AutoLogin(deviceId, (data) =>
                {
                    Controller<MainController>.Instance.SaveCardInfo(deviceId, data);
                    initMainView();
                    close();
                }
                , () =>
                {
                    // If auto-login fails, the main screen uses the card data cached locally for
                    // this device.
                    Controller<MainController>.Instance.GetLocalCardInfo(deviceId);
                    initMainView();
                    close();
                }
                );
            }
            else
            {
                // The welcome view closes at once, and initMainView runs later, when the model
                // invokes it.
                _loginModel.AutoRegister(initMainView);
                close();
            }
        });
    }

    /// <summary>
    /// Follows the same decision flow as CheckAutoLogin.
    /// </summary>
    public void CheckLogin()
    {
        _loginModel.CheckVer(() =>
        {
        if(!Singleton<HttpClient>.Instance.isConnectServer)
        {
            initMainView();
            close();
            return;
        }
        if (!string.IsNullOrEmpty(Singleton<SystemSettingModel>.Instance.deviceId))
        {
            var deviceId = Singleton<SystemSettingModel>.Instance.deviceId;
            _loginModel.AutoLogin(deviceId, (data)=>
            {
                Controller<MainController>.Instance.SaveCardInfo(deviceId, data);
                initMainView();
                close();
            }
            ,()=>
            {
                Controller<MainController>.Instance.GetLocalCardInfo(deviceId);
                initMainView();
                close();
            }
            );
        }
        else
        {
            _loginModel.AutoRegister(initMainView);
            close();
        }
        });
    }

    public void LoginView()
    {
        Controller<LoginController>.Instance.ShowLoginView(Controller<MainController>.Instance.InitMain,Init);
        close();
    }

    private void initMainView()
    {
        Controller<MainController>.Instance.InitMain();
    }

    private void close()
    {
        if(_View!=null)
        {
            _View.close();
        }
        _View = null;
    }

   
}
