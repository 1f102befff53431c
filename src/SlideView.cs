/*
 * Builds a pop-up picker list with one label per string in a scrolling column behind a fixed
 * choose bar. Tapping the bar reports the index of the label currently under it. That index comes
 * from how far the scroll panel's clip offset has moved since construction, divided by the grid
 * cell height. Dragging on the bar scrolls the list, and tapping the outer background closes the
 * picker through SlideController.
 */
using UnityEngine;
using mygame.framework;
using System;

//下拉框的View
public class SlideView : View {
    //需要显示的列表
    private String[] list;
    private float height;
    private float offset;
    private GameObject PanelGO;
    private Action<int> Success;

   

    /// <summary>
    /// With a null list the constructor returns before any panel is created, which leaves PanelGO
    /// null.
    /// </summary>
    public SlideView(String[] labelList, GameObject clickPos,Action<int> OnSuccess) {
        if (labelList == null)
            return;
        list = labelList;
        Success = OnSuccess;
        //默认的显示
        int defaultChoose = 0;
        if (defaultChoose >= labelList.Length) {
            Debug.Log("Default Choose is out of enable list");
        }


        PanelGO = AddPanel("Prefab/UI/panel_poplist");
        // Short lists shrink the background to fit: 3 labels give 3*80+40 = 280 units. Five or
        // more labels keep the prefab's height.
        if (labelList.Length < 5) {
            PanelGO.transform.FindChild("background").GetComponent<UISprite>().height = labelList.Length * 80 + 40;
        }

        PanelGO.transform.FindChild("background").transform.localPosition = clickPos.transform.localPosition;
        height = PanelGO.GetComponentInChildren<UIGrid>().cellHeight;
        for (int i = 0; i < list.Length; i++) {
            GameObject obj = View.CreateUi("Prefab/UI/label_poplistLabel", PanelGO.transform.FindChild("background/Scroll View/Slide").gameObject);
            obj.transform.FindChild("LabelPanel/Label").GetComponent<UILabel>().text = labelList[i];
            // Each label's panel is drawn one depth above the choose bar's panel, so the text
            // stays visible over the bar.
            obj.transform.FindChild("LabelPanel").GetComponent<UIPanel>().depth = PanelGO.transform.FindChild("background/chooseBar").GetComponent<UIPanel>().depth + 1;
        }


        //listPanel显示的偏移量
        offset = PanelGO.transform.FindChild("background/Scroll View").GetComponent<UIPanel>().clipOffset.y;

        //按照选择的默认值改变展示位置
        UIPanel GOPanel = PanelGO.transform.FindChild("background/Scroll View").GetComponent<UIPanel>();

        // Moving the panel up by n cells while lowering the clip offset by the same amount scrolls
        // the list to item n. With defaultChoose fixed at 0, both lines leave the panel unchanged.
        GOPanel.transform.localPosition = new Vector3(GOPanel.transform.localPosition.x, GOPanel.transform.localPosition.y + defaultChoose * height);
        GOPanel.clipOffset = new Vector2(GOPanel.clipOffset.x, GOPanel.clipOffset.y - defaultChoose * height);

        //选择按钮相关事件
        PanelGO.transform.FindChild("background/chooseBar/choose").GetComponent<UIEventListener>().onClick = chooseLabel;
        PanelGO.transform.FindChild("background/chooseBar/choose").GetComponent<UIEventListener>().onDrag = delegate(GameObject o, Vector2 delta) {
            // The drag distance is inverted and scaled by 0.05 before it is passed to the scroll
            // view.
            GOPanel.GetComponent<UIScrollView>().Scroll(-delta.y * 0.05f);
        };

        PanelGO.transform.FindChild("bg").GetComponent<UIEventListener>().onClick = (go) => {
            Controller<SlideController>.Instance.close();
        };

    }

    private void chooseLabel(GameObject obj) {

        UIPanel GOPanel = PanelGO.transform.FindChild("background/Scroll View").GetComponent<UIPanel>();

        // Example: offset 0, clipOffset.y now -160 and height 80 give |(-160-0)/80| = 2, the third
        // label. The cast truncates toward zero, so a list resting partway between cells picks the
        // index nearer 0.
        int count = Math.Abs((int)((GOPanel.clipOffset.y - offset) / height));
        // An index past the last label, reached by overscrolling, is ignored and the picker stays
        // open.
        if (count < list.Length) {
            Success(count);
            Controller<SlideController>.Instance.close();
        }
        return;
    }

    /// <summary>
    /// Drops the list and the callback along with the panel.
    /// </summary>
    public void close() {
        list = null;
        Success = null;
        GameObject.Destroy(PanelGO);
        PanelGO = null;
    }

}
