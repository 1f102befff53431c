/*
 * Opens a SlideView picker over a list of labels and reports the chosen index to a callback; only
 * one picker exists at a time.
 */
using UnityEngine;
using mygame.framework;

public class SlideController : mygame.framework.Controller<SlideController>
{
    private SlideView view;

    public void test(GameObject ClickPos)
    {
        Slide(new string[] { "第一卡组", "第二卡组", "第三卡组", "第三卡组", "第三卡组", "第三卡组" }, ClickPos, testSuccess);
    }

    private void testSuccess(int num)
    {
        Debug.Log(num);
    }

    public void Slide(string[] list, GameObject ClickPos,System.Action<int> onSucceed)
    {
        // A second call while a picker is open is ignored, and so is its callback.
        if (view == null)
        {
            view = new SlideView(list, ClickPos,onSucceed);
        }
    }

    public void close()
    {
        if (view == null)
        {
            return;
        }
        view.close();
        view = null;
    }
}
