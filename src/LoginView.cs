/*
 * Drives the login and register panels: each Show method builds its panel from a prefab on first
 * use and reactivates it afterwards, buttons are routed by name, and the entered fields are read
 * from UIInput children and passed to the login controller. Registration input is checked locally
 * first, and close destroys both panels so the next Show builds them again.
 */
using UnityEngine;
using mygame.framework;

public class LoginView : View
{
    public LoginView()
    {

    }

    private GameObject LoginGO;

    public void ShowLoginView()
    {
        if (LoginGO == null)
        {
            LoginGO = AddPanel("Prefab/UI/panel_login");
        }
        else
        {
            LoginGO.gameObject.SetActive(true);
        }
        // Runs on every show, whether the panel was just built or only reactivated.
        AddButtonEvent(LoginGO);
    }

    private void LoginSure()
    {
        string username = LoginGO.transform.FindChild("input_username").GetComponent<UIInput>().value;
        string password = LoginGO.transform.FindChild("input_password").GetComponent<UIInput>().value;
        Controller<LoginController>.Instance.LoginUser(username,password);
    }

    private GameObject RegisterGO;

    public void ShowRegisterView()
    {
        if (RegisterGO == null)
        {
            RegisterGO = AddPanel("Prefab/UI/panel_register");
        }
        else
        {
            RegisterGO.gameObject.SetActive(true);
        }
        AddButtonEvent(RegisterGO);
    }

    private void RegisterSure()
    {
        string username = RegisterGO.transform.FindChild("input_username").GetComponent<UIInput>().value;
        string password = RegisterGO.transform.FindChild("input_password").GetComponent<UIInput>().value;
        string makesure = RegisterGO.transform.FindChild("input_makesure").GetComponent<UIInput>().value;
        string nickname = RegisterGO.transform.FindChild("input_nickname").GetComponent<UIInput>().value;
        // Checks run in this order and stop at the first failure, which shows a one-button dialog
        // and sends nothing. The username must be an email or a mobile number, both password
        // fields must match, and the nickname must not be empty.
        if (!IsEmail(username) && !IsMobilePhone(username))
        {
            Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("注册失败","不是合法的手机号或邮箱",null);
            return;
        }
        if (password != makesure)
        {
            Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("注册失败","两次密码不一致",null);
            return;
        }
        if (string.IsNullOrEmpty(nickname))
        {
            Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("注册失败","昵称为空",null);
            return;
        }
        Controller<LoginController>.Instance.RegisterUser(username, password, nickname);
    }

    override protected void onClick()
    {
        UIButton btn = UIButton.current;
        switch (btn.name)
        {
            case "btn_login":
                LoginSure();
                break;
            case "btn_cancel":
                Controller<LoginController>.Instance.ReturnClick();
                break;
            case "btn_register":
                // Hides the login panel before showing the register panel, which is built the
                // first time this button is pressed.
                LoginGO.gameObject.SetActive(false);
                ShowRegisterView();
                break;
            case "btn_sure_sp":
                RegisterSure();
                break;
            
            default:
                Debug.Log(btn.name);
                break;
        }
    }
    public void close()
    {
        if (LoginGO != null)
        {
            Object.Destroy(LoginGO);
        }
        LoginGO = null;
        if (RegisterGO != null)
        {
            Object.Destroy(RegisterGO);
        }
        RegisterGO = null;
    }

    public static bool IsEmail(string input)
    {
        string pattern = @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        return IsMatch(pattern, input);
    }

    public static bool IsMobilePhone(string input)
    {
        // Matches exactly 11 digits that start with 1 followed by 3, 5 or 8, so 13812345678 passes
        // and 12812345678 fails.
        return IsMatch(@"^[1][358][0-9]{9}$", input);
    }

    public static bool IsMatch(string pattern, string input)
    {
        // Null or empty input returns false without running the pattern; otherwise a new Regex is
        // built on each call.
        if (input == null || input == string.Empty)
        {
            return false;
        }
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(pattern);
        return rex.IsMatch(input);
    }
}
