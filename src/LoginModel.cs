/*
 * Sends the server's version, login and register actions through HttpClient.JsonAct and copies
 * each result into the shared SystemSettingModel singleton: deviceId, NickName and hasEmbedId.
 * Each method builds a WWWForm, or sends no form, and hands its work to a response handler. The
 * handler treats status 0 or IsError as failure. Most failure paths show a one-button dialog from
 * ComfirmDialogController instead of running the caller's callback. On success the login methods
 * pass the response's UserCardInfo node to the callback, while the register methods call back with
 * no data. RegisterUser sends the deviceId already held in SystemSettingModel, so it relies on an
 * earlier login or AutoRegister having stored one.
 */
using UnityEngine;
using mygame.framework;

public class LoginModel : Model<LoginModel>
{
    /// <summary>
    /// Calls back straight away when the request fails or when the local version passes
    /// VersionCompareUtil.compare against the server's version; otherwise it shows a two-button
    /// update dialog and leaves callback to that dialog.
    /// </summary>
    public void CheckVer(System.Action callback)
    {
        HttpClient.JsonAct("ver", null, (GameResponse ret) =>
        {
            // A failed version check does not block the flow: callback still runs.
            if (ret.status == 0)//出错
            {
                callback();
                return;
            }

            //版本
            string version = (string)ret.result["version"];
            // A false result from compare is taken to mean an update is needed, and the response
            // must then also carry isCompulsory and url, since both are cast directly.
            if (VersionCompareUtil.compare(SystemSettingModel.Version, version) == false)
            {
                bool isCompulsory = (bool)ret.result["isCompulsory"];
                string url = (string)ret.result["url"];
                string desc = string.Format("发现新版本：{0}\n是否立刻前去更新？", version);
                // The first button opens the download url. The second continues only when the
                // update is optional, so for a compulsory update callback never runs from here.
                Controller<ComfirmDialogController>.Instance.InitTwoBtnDialog("发现新版本", desc, () => { Application.OpenURL(url); }, () => { if (!isCompulsory) callback(); }); 
            }
            else
                callback();
        }, true, false);
    }

    /// <summary>
    /// 校验有效期，移民成功后用此方法替代AutoLogin，防止token失效后被踢掉线(添加app退出事件)
    /// </summary>
    /// <param name="deviceId"></param>
    /// <param name="callback"></param>
    public void ExpirydateServiceConfirm(string deviceId, System.Action<LitJson.JsonData> callback, System.Action ErrorCallBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("deviceId", deviceId);

        // Uses the same login action and success handling as AutoLogin. On failure it shows no
        // dialog and leaves SystemSettingModel untouched; only ErrorCallBack runs, and only when
        // one is given.
        HttpClient.JsonAct("login", form, (GameResponse ret) =>
        {
            if (ret.status == 0)//出错
            {
                if (ErrorCallBack != null)
                    ErrorCallBack();
                return;
            }

            // A non-empty nickName sets hasEmbedId and stores the nickname. Otherwise only the
            // returned deviceId is stored, and any NickName already held is kept.
            if (!string.IsNullOrEmpty((string)ret.result["nickName"]))
            {
                Singleton<SystemSettingModel>.Instance.deviceId = (string)ret.result["deviceId"];
                Singleton<SystemSettingModel>.Instance.NickName = (string)ret.result["nickName"];
                Singleton<SystemSettingModel>.Instance.hasEmbedId = true;
            }
            else
            {
                Singleton<SystemSettingModel>.Instance.deviceId = (string)ret.result["deviceId"];
                Singleton<SystemSettingModel>.Instance.hasEmbedId = false;
            }

            if (callback != null)
                callback(ret.result["UserCardInfo"]);
        }, false, false);
    }

    /// <summary>
    /// 自动登陆
    /// </summary>
    /// <param name="deviceId"></param>
    /// <param name="callback"></param>
    public void AutoLogin(string deviceId, System.Action<LitJson.JsonData> callback, System.Action ErrorCallBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("deviceId", deviceId);

        HttpClient.JsonAct("login", form, (GameResponse ret) =>
        {
            // Failure clears the stored identity before the server's desc is shown, so a rejected
            // login leaves no deviceId or NickName behind; ErrorCallBack is handed to the dialog
            // rather than called here.
            if (ret.status == 0)//出错
            {
                Singleton<SystemSettingModel>.Instance.hasEmbedId = false;
                Singleton<SystemSettingModel>.Instance.deviceId = string.Empty;
                Singleton<SystemSettingModel>.Instance.NickName = string.Empty;
                Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("登陆失败", (string)ret.result["desc"], ErrorCallBack);
                return;
            }

            if (!string.IsNullOrEmpty((string)ret.result["nickName"]))
            {
                Singleton<SystemSettingModel>.Instance.deviceId = (string)ret.result["deviceId"];
                Singleton<SystemSettingModel>.Instance.NickName = (string)ret.result["nickName"];
                Singleton<SystemSettingModel>.Instance.hasEmbedId = true;
            }
            else
            {
                Singleton<SystemSettingModel>.Instance.deviceId = (string)ret.result["deviceId"];
                Singleton<SystemSettingModel>.Instance.hasEmbedId = false;
            }

            if (callback != null)
            {
                callback(ret.result["UserCardInfo"]);
            }
        }, false, false);
    }

    /// <summary>
    /// 用户登陆
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="pwd"></param>
    /// <param name="callback"></param>
    public void UserLogin(string uid, string pwd, System.Action<LitJson.JsonData> callback, System.Action ErrorCallBack)
    {
        // Logs in with an account id and password instead of a deviceId; the deviceId the server
        // returns then replaces the stored one.
        WWWForm form = new WWWForm();        
        form.AddField("uId", uid);
        form.AddField("passWord", pwd);
		
        HttpClient.JsonAct("login", form, (GameResponse ret) =>
            {
                if (ret.status == 0)//出错
                {
                    Singleton<SystemSettingModel>.Instance.hasEmbedId = false;
                    Singleton<SystemSettingModel>.Instance.deviceId = string.Empty;
                    Singleton<SystemSettingModel>.Instance.NickName = string.Empty;
                    Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("登陆失败", (string)ret.result["desc"], null);
                    return;
                }

                // Unlike the deviceId logins, a successful account login always writes NickName
                // and sets hasEmbedId, whatever nickName holds.
                Singleton<SystemSettingModel>.Instance.deviceId = (string)ret.result["deviceId"];
                Singleton<SystemSettingModel>.Instance.NickName = (string)ret.result["nickName"];
                Singleton<SystemSettingModel>.Instance.hasEmbedId = true;

                if (callback != null)
                {
                    callback(ret.result["UserCardInfo"]);
                }
            }, true, false);
    }

    /// <summary>
    /// Registers with no form data. On success only deviceId is stored, and NickName and hasEmbedId
    /// keep their earlier values.
    /// </summary>
    public void AutoRegister(System.Action callback)
    {
        HttpClient.JsonAct("register", null, (GameResponse ret) =>
        {
            // Here failure is read from IsError rather than from status == 0.
            if (ret.IsError)//出错
            {
                Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("注册失败", (string)ret.result["desc"], null);
                return;
            }
            Singleton<SystemSettingModel>.Instance.deviceId = (string)ret.result["deviceId"];
			
            if (callback != null)
            {
                callback();
            }
        }, true, false);
    }

    /// <summary>
    /// 注册
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="pwd"></param>
    /// <param name="nickName"></param>
    /// <param name="callback"></param>
    public void RegisterUser(string uid, string pwd, string nickName,System.Action callback,string nick=null, string gender=null)
    {
        WWWForm form = new WWWForm();        
        form.AddField("uId", uid);
        form.AddField("passWord", pwd);
        form.AddField("nickName", nickName);
        // The deviceId currently held in SystemSettingModel is sent as is, so it is empty when
        // nothing has stored one yet.
        form.AddField("deviceId", Singleton<SystemSettingModel>.Instance.deviceId);

        HttpClient.JsonAct("register", form, (GameResponse ret) =>
        {//注册
            if (ret.IsError)//出错
            {                
                Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("注册失败", (string)ret.result["desc"], null);
                return;
            }
            Singleton<SystemSettingModel>.Instance.deviceId = (string)ret.result["deviceId"];
            // NickName comes from the argument, not from the response.
            Singleton<SystemSettingModel>.Instance.NickName = nickName;
            Singleton<SystemSettingModel>.Instance.hasEmbedId = true;

            if (callback != null)
            {
                callback();
            }
        },true,false);
    }
}
