/*
 * Fills the share dialog with a title, text and image, and sends that content to WeChat, WeChat
 * Moments or Sina Weibo through ShareSDK when the matching button is clicked. ShowShare also saves
 * the image as to_share.png. Each click builds the share content from the info label and that file
 * name, so ShowShare has to run before any share button is used.
 */
using UnityEngine;
using System.Collections;

using mygame.framework;
using cn.sharesdk.unity3d;

public class ShareDialogView : View {

    private UITexture Img_Share;
    private UILabel TitleLabel;
    private UILabel InfoLabel;

    public ShareDialogView() {
        go = AddPanel("Prefab/UI/dialog_share");
        AddButtonEvent(go);

        // Each child must exist under these names in the prefab, or the chained GetComponent call
        // throws during construction.
        Img_Share = go.transform.FindChild("image_share").GetComponent<UITexture>();
        TitleLabel = go.transform.FindChild("txt_title").GetComponent<UILabel>();
        InfoLabel = go.transform.FindChild("txt_info").GetComponent<UILabel>();
    }

    public void ShowShare(string title, string info, Texture2D tex) {
        Img_Share.mainTexture = tex;

        // EncodeToPNG needs a readable texture, and the file written here is the one the share
        // content refers to.
        byte[] bytes = tex.EncodeToPNG();
        UFile.write("to_share.png", bytes);

        TitleLabel.text = title;
        InfoLabel.text = info;
    }


    void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end) {
        // Success closes the dialog and opens a one-button confirmation. Fail only logs the
        // error_code and error_msg entries, and any other state is ignored.
        if (state == ResponseState.Success) {
            {
                Debug.Log("share result :");
                Debug.Log(MiniJSON.jsonEncode(shareInfo));
            }
            Controller<ComfirmDialogController>.Instance.close();
            Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("分享成功", "分享成功", null);

        }
        else if (state == ResponseState.Fail) {
            Debug.Log("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"]);
        }
    }

    protected override void onClick() {
        UIButton btn = UIButton.current;

        // The callback and content are built on every click, including close and unmatched
        // buttons, before the button name is checked.
        ShareResultEvent ss = new ShareResultEvent(ShareResultHandler);
        Hashtable content = Model<ShareModel>.Instance.ShareToOther(InfoLabel.text, "to_share.png");
        switch (btn.name) {
            case "btn_share_weixin":
                ShareSDK.shareContent(PlatformType.WeChat, content, ss);
                break;

            case "btn_share_pengyou":
                ShareSDK.shareContent(PlatformType.WeChatMoments, content, ss);
                break;

            case "btn_share_weibo":
                ShareSDK.shareContent(PlatformType.SinaWeibo, content, ss);
                break;

            case "btn_close":
                // Closing goes through ComfirmDialogController rather than through this view's own
                // close method.
                Controller<ComfirmDialogController>.Instance.close();
                break;

            default:
                break;
        }
    }

    public void close() {
        if (go != null) {
            GameObject.Destroy(go);
        }
        go = null;
    }
}
