/*
 * Loads the dialog prefab as a panel, sets its title and info labels, shows or hides btn_cancel,
 * and forwards clicks to ComfirmDialogController by the clicked button's name.
 */
using UnityEngine;

using mygame.framework;

/// <summary>
/// The dialog that ComfirmDialogController opens: a title, a message, btn_sure and btn_cancel.
/// </summary>
public class ComfirmView : View
{
    public ComfirmView()
    {
        go = AddPanel("Prefab/UI/dialog_comfirm");
        AddButtonEvent(go);
    }

    public void InitOneBtn(string title, string info)
    {
        SetText(title, info);
        go.transform.FindChild("btn_cancel").gameObject.SetActive(false);
    }

    public void InitTwoBtn(string title, string info)
    {
        SetText(title, info);
        // Turned back on because the same view may earlier have been set up with one button.
        go.transform.FindChild("btn_cancel").gameObject.SetActive(true);
    }

    private void SetText(string title, string info)
    {
        go.transform.FindChild("txt_title").GetComponent<UILabel>().text = title;
        go.transform.FindChild("txt_info").GetComponent<UILabel>().text = info;
    }

    protected override void onClick()
    {
        UIButton btn = UIButton.current;
        // Only btn_sure and btn_cancel act; a click on any other button in the dialog is ignored.
        switch (btn.name)
        {
            case "btn_sure":
                Controller<ComfirmDialogController>.Instance.ClickBtn();
                break;
            case "btn_cancel":
                Controller<ComfirmDialogController>.Instance.ClickCancelBtn();
                break;
            default:
                break;
        }
    }

    public void close()
    {
        if (go != null)
        {
            GameObject.Destroy(go);
        }
        // Cleared so that a second close does nothing.
        go = null;
    }
}
