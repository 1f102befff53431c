/*
 * Screen-capture helpers. CaptureCamera waits for the end of the frame, renders a camera into a
 * temporary RenderTexture, copies it into a Texture2D and broadcasts the result. LoadScreenshot
 * turns a saved image file back into a texture.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace utils
{
    public class CaptureUtils
    {
        public const string EVENT_CATCH_PHOTO = "EVENT_CATCH_PHOTO";

        public static IEnumerator CaptureCamera(Camera camera, Rect rect)
        {
            // 等待渲染线程结束
            yield return new WaitForEndOfFrame();

            RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
            // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
            camera.targetTexture = rt;
            camera.Render();

            // 激活这个rt, 并从中中读取像素。
            RenderTexture.active = rt;
            Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(rect, 0, 0);// 注：这个时候，它是从RenderTexture.active中读取像素
            screenShot.Apply();

            // Both the camera target and the active render texture are cleared before rt is
            // destroyed, so neither keeps pointing at a destroyed texture.
            camera.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(rt);

            Messenger.Broadcast<Texture2D>(EVENT_CATCH_PHOTO, screenShot);
        }

        #region 读取本地图片
        /// <summary>
        /// 读取本地图片
        /// </summary>
        /// <param name="path">路径含文件名</param>
        public static Texture2D LoadScreenshot(string path)
        {
            // LoadImage resizes the texture to the image's own dimensions, so the screen size
            // given here is only the starting size.
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false); //创建纹理文件
            byte[] image = File.ReadAllBytes(path); //图片转数据
            tex.LoadImage(image); //读取图片数据
            return tex;
        }

        #endregion
    }
}
