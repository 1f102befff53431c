/*
 * Shows a one- or two-button confirmation dialog, or a share dialog with a picture, and routes
 * button clicks back to callbacks stored when the dialog was opened. The single controller
 * instance holds one confirm view, one share view and the latest confirm and cancel callbacks, and
 * each button handler runs its callback and then closes both views.
 */
using UnityEngine;

using System;
using mygame.framework;
using LitJson;
using L = Lan;

public class ComfirmDialogController : Controller<ComfirmDialogController>
{
    private ComfirmView _view;

    private ShareDialogView _shareView;

    private Action _callback;
    private Action _CancelCallback;

    public void InitOneBtnDialog(string title,string info,Action callback=null)
    {
        _callback = callback;
        _view = new ComfirmView();
        _view.InitOneBtn(title,info);
    }

    public void InitTwoBtnDialog(string title, string info, Action callback = null,Action Cancel=null)
    {
        _callback = callback;
        _CancelCallback = Cancel;
        _view = new ComfirmView();
        _view.InitTwoBtn(title, info);
    }

    public void InitShareView(string title, string info,Texture2D tex)
    {
        _shareView = new ShareDialogView();
        _shareView.ShowShare(title, info,tex);
    }

    /// <summary>
    /// The callback runs before the views are closed, so while it runs the dialog is still open.
    /// </summary>
    public void ClickBtn()
    {
        if(_callback!=null)
        {
            _callback();
        }
        close();
    }

    public void ClickCancelBtn()
    {
        if (_CancelCallback != null)
        {
            _CancelCallback();
        }
        close();
    }

    public void close()
    {
        if(_view!=null)
        {
            _view.close();
        }
        _view = null;

        if(_shareView!=null)
        {
            _shareView.close();
        }
        _shareView = null;

    }
}
