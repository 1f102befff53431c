// Stand-in for the ShareSDK plug-in (cn.sharesdk.unity3d) and its MiniJSON helper. No social
// network is reached: it keeps each platform's config, and shareContent answers Success (shareInfo
// = the content) when the platform was configured and the content's image file exists, else Fail
// with error_code and error_msg.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo = 1, TencentWeibo = 2, QZone = 6, WeChat = 22, WeChatMoments = 23, QQ = 24 }
    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }
    public enum ShareContentType { Auto = 0, Text = 1, Image = 2, Webpage = 4, Music = 5, Video = 6, App = 7 }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public static class ShareSDK
    {
        static readonly Dictionary<PlatformType, Hashtable> configs = new Dictionary<PlatformType, Hashtable>();

        public static void Reset() { configs.Clear(); }

        public static void setPlatformConfig(PlatformType type, Hashtable config) { configs[type] = config; }

        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
        {
            string image = content["image"] as string;
            Hashtable error = null;
            if (!configs.ContainsKey(type))
                error = new Hashtable { { "error_code", 1 }, { "error_msg", "platform not configured: " + type } };
            else if (image == null || !File.Exists(image))
                error = new Hashtable { { "error_code", 2 }, { "error_msg", "image not found: " + image } };
            if (resultHandler == null) return;
            if (error == null) resultHandler(ResponseState.Success, type, content, null, true);
            else resultHandler(ResponseState.Fail, type, null, error, true);
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return JsonMapper.ToJson(json); }
    }
}
