/*
 * Drives the AR scene's screens through Messenger events. InitMain creates the ShootView and
 * subscribes the handlers, and the shoot button asks SceneMgr for a photo. SceneMgr answers on
 * EVENT_GET_PHOTO, which hides the ShootView and shows the texture in a new PhotoView. From there,
 * share passes the kept texture to ComfirmDialogController, and return closes the PhotoView and
 * shows the ShootView again. InitMain must run before any other call, and close must remove
 * exactly the delegates InitMain added, including SceneMgr's own castActionHandler.
 */
using UnityEngine;
using System.Collections;
using mygame.framework;

/// <summary>
/// The AR scene's screens: shooting, the photo taken, its sharing, and the way back to the main
/// scene.
/// </summary>
public class ARController : Controller<ARController>
{
    private SceneMgr _sceneMgr;
    private ShootView _shootView;
    private PhotoView _photoView;
    /// <summary>
    /// Kept after getPhotoHandler so that shareHandler can send the same texture later, after the
    /// PhotoView has shown it.
    /// </summary>
    private Texture2D _photo;

    public void InitMain(SceneMgr sceneMgr)
    {
        _sceneMgr = sceneMgr;
        _shootView = new ShootView();

        Messenger.AddListener(ShootView.EVENT_SHOOT, shootHandler);
        Messenger.AddListener(ShootView.EVENT_SP_ACTION, spActionHandler);
        // SceneMgr's handler is subscribed directly, so RoleInfoUpdate's bool reaches it
        // unchanged, while spActionHandler always passes true.
        Messenger.AddListener<bool>(RoleInfoUpdate.EVENT_SP_ACTION, _sceneMgr.castActionHandler);
        Messenger.AddListener(ShootView.EVENT_RETURN, returnHandler);
        Messenger.AddListener<Texture2D>(SceneMgr.EVENT_GET_PHOTO, getPhotoHandler);
        Messenger.AddListener(PhotoView.EVENT_SHARE, shareHandler);
        Messenger.AddListener(PhotoView.EVENT_RETURN, returnShootHandler);
    }

    private void shootHandler()
    {
        _sceneMgr.getAPhoto();
    }

    private void spActionHandler()
    {
        _sceneMgr.castActionHandler(true);
    }

    private void getPhotoHandler(Texture2D tex)
    {
        _photo = tex;
        _shootView.visible = false;
        _photoView = new PhotoView();
        _photoView.setPhoto(tex);
    }

    private void shareHandler()
    {
        Controller<ComfirmDialogController>.Instance.InitShareView("分享照片", "快来看我的“幂语卡”和我一起收集吧", _photo);
    }

    private void returnShootHandler()
    {
        closePhoto();
        _shootView.visible = true;
    }

    private void returnHandler()
    {
        _shootView.ShowLoading("main");
    }

    public IEnumerator StartLoading(string scene)
    {
        AsyncOperation async = Application.LoadLevelAsync(scene);
        if (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        close();
    }

    private void closePhoto()
    {
        if (_photoView != null)
        {
            _photoView.Close();
        }
        // Cleared so that a later returnShootHandler or close does not close the same PhotoView
        // twice.
        _photoView = null;
    }

    public void close()
    {
        Messenger.RemoveListener(ShootView.EVENT_SHOOT, shootHandler);
        Messenger.RemoveListener(ShootView.EVENT_SP_ACTION, spActionHandler);
        // A new delegate made from the same method group still removes the one added in InitMain,
        // because delegate equality compares target and method; this holds only while _sceneMgr is
        // the instance given to InitMain.
        Messenger.RemoveListener<bool>(RoleInfoUpdate.EVENT_SP_ACTION, _sceneMgr.castActionHandler);
        Messenger.RemoveListener(ShootView.EVENT_RETURN, returnHandler);
        Messenger.RemoveListener<Texture2D>(SceneMgr.EVENT_GET_PHOTO, getPhotoHandler);
        Messenger.RemoveListener(PhotoView.EVENT_SHARE, shareHandler);
        Messenger.RemoveListener(PhotoView.EVENT_RETURN, returnShootHandler);
        closePhoto();
        if (_shootView != null)
        {
            _shootView.Close();
        }
        _shootView = null;
    }
}
