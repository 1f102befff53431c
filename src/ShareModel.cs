/*
 * Sets up ShareSDK. InitShareConf registers app credentials for three platform types, and
 * ShareToOther builds the Hashtable of share content for an image stored through UFile.
 */
using System.Collections;
using cn.sharesdk.unity3d;
using mygame.framework;

public class ShareModel : Model<ShareModel>
{
    public ShareModel()
    {
        
    }

    public void InitShareConf()
    {
        Hashtable sinaConf = new Hashtable();
        sinaConf.Add("app_key", "YOUR_WEIBO_APP_KEY");
        sinaConf.Add("app_secret", "YOUR_WEIBO_APP_SECRET");
        sinaConf.Add("redirect_uri", "http://www.shop.example");        
        ShareSDK.setPlatformConfig(PlatformType.SinaWeibo, sinaConf);

        Hashtable wechatConf = new Hashtable();
        wechatConf.Add("app_id", "YOUR_WECHAT_APP_ID");
        wechatConf.Add("app_secret", "YOUR_WECHAT_APP_SECRET");
        ShareSDK.setPlatformConfig(PlatformType.WeChatMoments, wechatConf);
        // The two WeChat platform types share one config table.
        ShareSDK.setPlatformConfig(PlatformType.WeChat, wechatConf);
    }

    //统一的分享图片向其他软件发送
    public Hashtable ShareToOther(string contenttxt, string imgadd)
    {
        Hashtable content = new Hashtable();
        content["content"] = contenttxt;
        // GetFileAdd returns null when the image is not in UFile's cache folder, so the content
        // then carries a null image.
        content["image"] = UFile.GetFileAdd(imgadd);

        content["title"] = "title";
        content["description"] = "description";
        // The type is sent as the numeric value of ShareContentType.Image, written as a string.
        content["type"]= System.Convert.ToString((int)ShareContentType.Image);
        return content;
    }
}
