/*
 * Puts the welcome panel under UI Root, shows the app version on it, and hands the enter button to
 * WelcomeController's auto-login check. Other button names are only logged.
 */
using UnityEngine;
using System;

using mygame.framework;


public class WelcomeView : View {

    private GameObject WelcomePanel;

    public WelcomeView() {

        WelcomePanel = CreateUi("Prefab/UI/panel_welcome", GameObject.Find("UI Root"));
        if (WelcomePanel != null)
        {
            AddButtonEvent(WelcomePanel);
        }
        else
        {
            Debug.LogError("WelcomePanel is null");
        }

        WelcomePanel.transform.FindChild("Label_Version").GetComponent<UILabel>().text = "Ver: " + SystemSettingModel.Version;
    }

    /// <summary>
    /// Hides or shows the panel without destroying it, unlike close.
    /// </summary>
    public void SetActive(bool active) {
        WelcomePanel.gameObject.SetActive(active);
    }

	protected override void onClick(){
		UIButton btn = UIButton.current;

		switch (btn.name) {
			case "btn_enter":
				Controller<WelcomeController>.Instance.CheckAutoLogin();
				break;

			default:
                Debug.Log(btn.name);
				break;
		}
	}

    /// <summary>
    /// After this the field is null, so SetActive must not be called again.
    /// </summary>
    public void close() {

        GameObject.Destroy(WelcomePanel);
        WelcomePanel = null;
    }
}
