/*
 * Opens the help view and closes it on skip or close; closing twice is harmless because the view
 * reference is cleared.
 */
using UnityEngine;
using mygame.framework;

public class HelpController : Controller<HelpController> 
{
    private HelpView _view;
    public void Init()
    {
        _view = new HelpView();
    }

    public void Skip()
    {

        Close();
    }

    public void Close()
    {
        if(_view!=null)
        {
            _view.close();
        }
        _view = null;
    }
}
