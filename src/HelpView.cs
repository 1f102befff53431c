/*
 * Shows the help panel as horizontally scrolled pages, keeps a row of page-dot toggles in step
 * with the scroll position, and sends the exit and skip buttons to the help controller's Skip. The
 * constructor builds the panel first because SetScrollMove and close both work on go.
 */
using UnityEngine;
using mygame.framework;

public class HelpView : View
{
    /// <summary>
    /// Index of the page whose dot is on; starts at 0 and changes only when momentum scrolling
    /// lands on a different page.
    /// </summary>
    private int currentStep;
    public HelpView()
	{
		go = AddPanel ("Prefab/UI/panel_help");
		AddButtonEvent (go);

        SetScrollMove();
        currentStep = 0;
        CheckLRBtn();
	}

    private void SetScrollMove()
    {
        UIScrollView scroll = go.transform.FindChild("scroll_canvas").GetComponent<UIScrollView>();
        scroll.onMomentumMove = () =>
        {
            // Rounds the clip offset to the nearest 640-wide page: an offset of 1000 gives 1.5625,
            // which truncates to 1, and the 0.5625 remainder lifts it to page 2.
            float temp = scroll.panel.clipOffset.x / 640;
            int i = (int)scroll.panel.clipOffset.x / 640;
            if (temp - i > 0.5f)
            {
                i = i + 1;
            }
            // Offsets past page 6 clamp to 6, and a negative offset maps to page 0.
            if (i > 5)
            {
                i = 6;
            }
            if (i < 0)
            {
                i = 0;
            }
            if (currentStep != i)
            {
                // Turns off the old page's dot and turns on the new one, so only the current
                // page's dot is set.
                go.transform.FindChild("page_dots").GetChild(currentStep).GetComponent<UIToggle>().value = false;
                go.transform.FindChild("page_dots").GetChild(i).GetComponent<UIToggle>().value = true;
                currentStep = i;
                CheckLRBtn();
            }
        };
    }

    private void CheckLRBtn()
    {
    }

    override protected void onClick()
    {
        UIButton btn = UIButton.current;
        switch (btn.name)
        {
            case "btn_left":
                break;
            case "btn_right":
                break;
            case "btn_exit":
                Controller<HelpController>.Instance.Skip();
                break;
            case "btn_skip":
                Controller<HelpController>.Instance.Skip();
                break;
        }

    }
    public void close()
    {
        if (go != null)
        {
            Object.Destroy(go);
        }
        go = null;
    }
}
