/*
 * Drives the main menu and the card-management screens: the main panel's login, AR, settings and
 * share buttons, and a manage panel with three tabs for entering scanned cards, browsing a 12-slot
 * card gallery and a four-step prize claim. Every button click arrives at onClick, which
 * dispatches on the clicked GameObject's name, so prefab button names must match its case labels.
 * Shared fields carry state between clicks: _awardCardStep drives InvokeAwardPanel,
 * _selectCardList collects card ids until SubmitAward posts them, and _cardData holds the last
 * accepted scan until InputCard sends it. The constructor subscribes to the scanner events and
 * close unsubscribes them, so close should run before the view is discarded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using mygame.framework;
using LitJson;
using cn.sharesdk.unity3d;

public class MainView : View
{
	GameObject MainPanel;

	GameObject ManagerPanel;

	/// <summary>
	/// Twelve tint colours, one per card kind, indexed by cardInfo - 1 in ShowGetCard, so cardInfo
	/// 1 picks the first entry.
	/// </summary>
	Color[] _cardColor = new Color[]
	{
		getColor (199, 232, 248),
		getColor (248, 207, 207),
		getColor (159, 216, 225),
		getColor (200, 200, 225),
		getColor (254, 254, 254),
		getColor (251, 226, 202),
		getColor (252, 252, 186),
		getColor (222, 238, 205),
		getColor (228, 219, 186),
		getColor (251, 218, 235),
		getColor (251, 218, 218),
		getColor (254, 232, 182)
	};
	
	/// <summary>
	/// Cell height for the card grids; set only in GetGridScale when the scale is not 1, which is
	/// also the only case in which CreateCardGrid reads it.
	/// </summary>
	int gridHeight;
	float GridScale;
	Dictionary<string ,Province> provinces;			//存储即将读取出来的各个省市信息

	/// <summary>
	/// Ranges from 0 to 4: 0 returns to the main panel and 1 to 4 select one of the ShowAwardPanel
	/// steps in InvokeAwardPanel.
	/// </summary>
	int _awardCardStep = 0;				//兑奖的步骤

	/// <summary>
	/// Prize type picked in step 1: 1 requires twelve selected cards and 2 requires six in
	/// ChooseCardEnd; 0 means nothing has been chosen yet.
	/// </summary>
	int _chooseAward;

	string choose_province = "";			//选择的省名

	string choose_city = "";				//选择的市名

	/// <summary>
	/// Query part of the last accepted scan, kept until InputCard sends it and ClearInputView
	/// empties it.
	/// </summary>
	string _cardData;

	GameObject maskObj;

	/// <summary>
	/// Card kind used by the share buttons for the saved image; it stays 1 until a gallery card is
	/// opened in ShowGetCard.
	/// </summary>
	int chooseSingelCard = 1;

	/// <summary>
	/// Index 0 is empty so that a scanned two-digit key from 1 to 12 indexes its name directly.
	/// </summary>
	static string[] CardNameStrings = new string[]
	{
		String.Empty,// 0
		"白羊座",// 1
		"金牛座",//2
		"双子座",//3
		"巨蟹座",//4
		"狮子座",//5
		"处女座",//6
		"天秤座",//7
		"天蝎座",//8
		"射手座",//9
		"摩羯座",//10
		"水瓶座",//11
		"双鱼座"//12
	};
	
	
	/// <summary>
	/// Holds the cardId strings of the cards toggled on in the selection grid; it is cleared on
	/// entering step 3, on leaving the award tab and after a successful claim.
	/// </summary>
	List<string> _selectCardList = new List<string>();

	GameObject LoadingGO;

	public MainView ()
	{
		MainPanel = AddPanel ("Prefab/UI/panel_main");
		
		if (MainPanel != null) {
			AddButtonEvent (MainPanel);		
		} else {
			Debug.LogError ("MainPanel is null");
		} 

		// When offline, the login button is disabled and shows a status label instead of a sprite.
		if (!HttpClient.Instance.isConnectServer) {

			ChangeLoginContent ("未连接...", false);
		} 

		if (HttpClient.Instance.isConnectServer) {
			// The bound and unbound branches set the same four properties as the btn_manage
			// success callback, so both places must be kept in step.
			if (SystemSettingModel.Instance.hasEmbedId) {							//如果已经绑定ID
				MainPanel.transform.FindChild ("btn_login").GetComponent<UISprite> ().spriteName = "btn_logged";
				MainPanel.transform.FindChild ("btn_login").GetComponent<UIButton>().isEnabled = false;
				MainPanel.transform.FindChild ("btn_login/NameLabel").gameObject.SetActive(true);
				MainPanel.transform.FindChild ("btn_login/NameLabel").GetComponent<UILabel>().text = SystemSettingModel.Instance.NickName;
			} else {																//如果未绑定ID
				MainPanel.transform.FindChild ("btn_login").GetComponent<UISprite> ().spriteName = "btn_login";
				MainPanel.transform.FindChild ("btn_login").GetComponent<UIButton>().isEnabled = true;
				MainPanel.transform.FindChild ("btn_login/NameLabel").gameObject.SetActive(false);
			}
		}

		// Both scanner and decoder results go to the same handler, which tells them apart only by
		// the returned text.
		EasyCodeScanner.OnScannerMessage += onScannerMessage;							//增加EasyCode的扫码返回监听
		EasyCodeScanner.OnDecoderMessage += onScannerMessage;

		
	}
	//修改MAiVIew Login的显示状态
	public void ChangeLoginContent(string content, bool enable){
		MainPanel.transform.FindChild ("btn_login").GetComponent<UIButton>().isEnabled = enable;
		MainPanel.transform.FindChild ("btn_login/NameLabel").gameObject.SetActive(true);
		MainPanel.transform.FindChild ("btn_login/NameLabel").GetComponent<UILabel>().text = content;
		MainPanel.transform.FindChild ("btn_login").GetComponent<UISprite> ().spriteName = null;
	}

	/// <summary>
	/// On first use it creates the manage panel under UI Root, computes the grid scale, loads the
	/// province data and wires its buttons; later calls only reactivate the panel. Either way it
	/// opens on the card input tab.
	/// </summary>
	void ShowManagerView ()
	{
		MainPanel.gameObject.SetActive (false);

		if (ManagerPanel == null) {
			ManagerPanel = CreateUi ("Prefab/UI/panel_manage", GameObject.Find ("UI Root"));
			GridScale = GetGridScale ();
			provinces = XMLReaderController.Instance.LoadXML ();
			AddButtonEvent (ManagerPanel);
		} else {
			ManagerPanel.gameObject.SetActive (true);
		}
		ShowCardInput ();
	}
	/// <summary>
	/// Resetting the step here makes the next btn_prev on the manage panel return straight to the
	/// main panel.
	/// </summary>
	void ReturnMainPanel(){
		_awardCardStep = 0;
		ManagerPanel.gameObject.SetActive (false);
		MainPanel.gameObject.SetActive (true);
	}

	/// <summary>
	/// Returns 0 when the manage panel does not exist, so it must run after the panel is created.
	/// The screen height is first normalised to a width of 640. For example, on 640x960 the height
	/// is 960 - 124 = 836, which is not above 870, so gridHeight = (836 - 170) / 4 = 166 and the
	/// scale is 175 / 166 ≈ 1.054.
	/// </summary>
	float GetGridScale ()
	{
		if (ManagerPanel == null) {
			return 0;
		}
		int height = (int)(Screen.height * 640f / Screen.width) - 30 - 94;

		if (height > 870) {
			return 1;
		}
		gridHeight = (height - 170) / 4;
		return 175f / gridHeight;
	}

	void ShowCardInput ()
	{
		if (ManagerPanel == null) {
			return;
		}
		SetTitle ("录入卡片");
		ManagerPanelToggle (true, false, false);
		ManagerPanel.transform.FindChild ("panel_cardinput/bg_preview/txt_preview").GetComponent<UILabel> ().text = string.Empty;
	}

	/// <summary>
	/// Used as the callback of MainController.ShowCardView. If the data is not dirty and the grid
	/// already has children, the existing cells are kept rather than rebuilt.
	/// </summary>
	public void RefreshCardView (List<UserCardVo> list, bool isdirty)
	{
		if (ManagerPanel == null) {
			return;
		}
		ManagerPanelToggle (false, true, false);
		SetTitle ("查看卡片");
		GameObject grid = ManagerPanel.transform.FindChild ("panel_gallery/canvas_card").gameObject;
		if (!isdirty && grid.transform.childCount > 0) {
			return;
		}
		
		CreateCardGrid(grid, "gallery_card", list, false);
		AddButtonEvent (grid);
	}

	/// <summary>
	/// Rebuilds twelve cells, one per card kind 1 to 12. Each cell stores only the first matching
	/// card in UData, while its label shows how many cards match. When showhasAward is true, cards
	/// already marked hasAward are ignored, so the selection grid offers only unclaimed cards.
	/// </summary>
	void CreateCardGrid (GameObject grid, string cardGOName, List<UserCardVo> list, bool showhasAward)
	{
		// Old cells are removed first so that repeated calls do not append a second set of twelve.
		RemoveAllChild (grid);
		if (GridScale != 1) {
			grid.GetComponent<UIGrid> ().cellHeight = gridHeight;
		}
		
		if (list == null) {
			list = new List<UserCardVo>();
		}
		for (int i = 0; i < 12; i++) {
			// The delegate captures the loop variable i; it runs synchronously inside Find, so it
			// sees the current value.
			UserCardVo userCardVo = list.Find (delegate(UserCardVo card) {
				if (card.cardInfo == i + 1) {
					if (!showhasAward) {
						return true;
					}
					if (!card.hasAward) {
						return true;
					}
				}
				
				return false;
			});
			
			
			GameObject gameObject = CreateUi ("Prefab/UI/item_card", grid);
			gameObject.name = cardGOName;
			if (GridScale != 1) {
				// With the scale from the 640x960 example, 144 / 1.054 gives a cell sprite of
				// about 136 pixels square.
				gameObject.GetComponent<UISprite> ().height = (int)(144 / GridScale);
				gameObject.GetComponent<UISprite> ().width = (int)(144 / GridScale);
			}
			if (userCardVo != null) {
				UData.setValue(gameObject, "hasCard", true);
				UData.setValue(gameObject, "CardInfo", userCardVo);

				// Sprite names use a two-digit kind, so kind 3 gives icon_03_enable and
				// icon_03_disable.
				gameObject.GetComponent<UISprite> ().spriteName = string.Format ("icon_{0}_enable", (i + 1).ToString ("D2"));
				
				gameObject.transform.FindChild ("Num").gameObject.SetActive (true);
				gameObject.transform.FindChild ("Num").GetComponent<UISprite> ().MakePixelPerfect ();
				gameObject.transform.FindChild ("Num/Label_Num").GetComponent<UILabel> ().text = GetCardNum (list, showhasAward, i + 1).ToString();
			}
			else {
				UData.setValue(gameObject, "hasCard", false);
				
				gameObject.GetComponent<UISprite> ().spriteName = string.Format ("icon_{0}_disable", (i + 1).ToString ("D2"));
			}
		}
		
		grid.GetComponent<UIGrid> ().Reposition ();
	}


	
	/// <summary>
	/// Uses the same match rule as the Find in CreateCardGrid, so the count includes the card
	/// stored in the cell; three unclaimed copies of kind 5 give 3.
	/// </summary>
	int GetCardNum(List<UserCardVo> list,bool showhasAward,int CardInfo){
		List<UserCardVo> resultList = list.FindAll (delegate(UserCardVo card) {
			if (card.cardInfo == CardInfo) {
				if (!showhasAward) {
					return true;
				}
				if (!card.hasAward) {
					return true;
				}
			}
			return false;
		});
		
		return resultList.Count;
	}
	
	/// <summary>
	/// Converts 0 to 255 channel values to Unity's 0 to 1 range, for example 199 becomes about
	/// 0.78.
	/// </summary>
	static Color getColor(int r, int g, int b){
		return new Color((r * 1f)/255,(g * 1f)/255,(b * 1f)/255);
	}

	/// <summary>
	/// Opens the large image of the clicked gallery card and tints its backing with the colour for
	/// that kind. It also records the kind in chooseSingelCard, so later share buttons save this
	/// card's image.
	/// </summary>
	void ShowGetCard (GameObject card)
	{
		if (!UData.getValue<bool>(card, "hasCard")) {
			ComfirmDialogController.Instance.InitOneBtnDialog ("查看卡片", "您未获得该卡片");
			return;
		}

		UserCardVo useCard = UData.getValue<UserCardVo>(card, "CardInfo");
		
		ManagerPanel.transform.FindChild ("panel_gallery/CardImg").gameObject.SetActive (true);
		ManagerPanel.transform.FindChild ("panel_gallery/CardImg").GetComponent<UITexture>().mainTexture 
			= Resources.Load<Texture2D>("CardImg/"+(useCard.cardInfo));


		Color color = _cardColor[useCard.cardInfo - 1];
		ManagerPanel.transform.FindChild ("panel_gallery/CardImg/BackMask").GetComponent<UITexture>().mainTexture
			= Texture2D.whiteTexture;
		ManagerPanel.transform.FindChild ("panel_gallery/CardImg/BackMask").GetComponent<UITexture>().color
			= color;

		chooseSingelCard = useCard.cardInfo;



	}

	/// <summary>
	/// Single dispatcher for every award step change: each caller first changes _awardCardStep and
	/// then calls this, and values outside 0 to 4 do nothing.
	/// </summary>
	void InvokeAwardPanel ()
	{
		switch (_awardCardStep) {
		case 0:
			ReturnMainPanel();
			break;
		case 1:
			ShowAwardPanel1 ();
			break;
		case 2:
			ShowAwardPanel2 ();
			break;
		case 3:
			ShowAwardPanel3 ();
			break;
		case 4:
			ShowAwardPanel4 ();
			break;
		default:
			break;
		}
	}
	
	void ShowAwardPanel1 ()
	{
		// Resetting the choice on step 1 means a stale prize type cannot carry into the card count
		// check.
		_chooseAward = 0;
		ManagerPanelToggle (false, false, true);
		ManagerAwardToggle (true, false, false, false);
		SetTitle ("前去兑奖");
	}
	
	void ShowAwardPanel2 ()
	{
		ManagerPanelToggle (false, false, true);
		ManagerAwardToggle (false, true, false, false);
		SetTitle ("前去兑奖");
	}
	
	/// <summary>
	/// Called from the two prize buttons on step 1, so it advances to step 2.
	/// </summary>
	void ChooseAwardItem (int choose)
	{
		_chooseAward = choose;
		_awardCardStep ++;
		InvokeAwardPanel ();
	}
	
	void ShowAwardPanel3 ()
	{
		ManagerAwardToggle (false, false, true, false);
		SetTitle ("选择卡片");
		// Each visit to step 3 starts with an empty selection, because the grid is rebuilt without
		// any choose marks.
		_selectCardList.Clear ();
		// Looks the label up by name across the whole scene, not under ManagerPanel, so only one
		// object named desc should be active.
		UILabel _label = GameObject.Find ("desc").GetComponent<UILabel> ();
		if (_chooseAward == 1) {
			_label.text = "点选12张兑奖卡片";
		} else if (_chooseAward == 2) {
			_label.text = "点选6张兑奖卡片";
		}
		MainController.Instance.ShowCardView (
			delegate(List<UserCardVo> list, bool isdirty) {
				GameObject grid = ManagerPanel.transform.FindChild ("panel_award/panel_selecte_card/canvas_card").gameObject;
				CreateCardGrid (grid, "select_card", list, true);
				AddButtonEvent (grid);
			}
		);
	}
	
	/// <summary>
	/// Toggles the cell's card id in or out of the selection. Because a cell holds only one card,
	/// each kind adds at most one id, so the twelve-card prize needs one card of every kind.
	/// </summary>
	void SelectCard (GameObject card)
	{
		if (!UData.getValue<bool>(card, "hasCard")) {
			ComfirmDialogController.Instance.InitOneBtnDialog("选择卡片", "您未获得该卡片");
			return;
		}
		
		UserCardVo useCard = UData.getValue<UserCardVo>(card, "CardInfo");
		if (_selectCardList.Contains (useCard.cardId)) {
			_selectCardList.Remove (useCard.cardId);
			card.transform.FindChild ("choose").gameObject.SetActive (false);
		} else {
			_selectCardList.Add (useCard.cardId);
			card.transform.FindChild ("choose").gameObject.SetActive (true);
		}
	}
	
	/// <summary>
	/// Only an exact count advances. For example, prize 2 with five or seven cards selected shows
	/// the shortage dialog and stays on step 3.
	/// </summary>
	void ChooseCardEnd ()
	{
		if ((_chooseAward == 2 && _selectCardList.Count == 6) ||
		    (_chooseAward == 1 && _selectCardList.Count == 12)) {
			_awardCardStep ++;
			InvokeAwardPanel ();
		} else {
			ComfirmDialogController.Instance.InitOneBtnDialog("选择卡牌", "选择卡牌数量不足");
		}
	}
	
	/// <summary>
	/// Resets every field of the form together with the chosen province and city, so each visit to
	/// step 4 starts blank.
	/// </summary>
	void ClearAwardPanel4 ()
	{
		GameObject input = ManagerPanel.transform.FindChild ("panel_award/panel_input_info").gameObject;
		input.transform.FindChild ("input_name").GetComponent<UIInput> ().value = string.Empty;
		input.transform.FindChild ("input_brith").GetComponent<UIInput> ().value = string.Empty;

		choose_province = string.Empty; 
		ManagerPanel.transform.FindChild ("panel_award/panel_input_info/poplist_province/txt_data").GetComponent<UILabel> ().text = "选择省";

		choose_city = string.Empty;
		ManagerPanel.transform.FindChild ("panel_award/panel_input_info/poplist_city/txt_data").GetComponent<UILabel> ().text = "选择市";

		input.transform.FindChild ("input_street").GetComponent<UIInput> ().value = string.Empty;
		input.transform.FindChild ("input_phone").GetComponent<UIInput> ().value = string.Empty;
		input.transform.FindChild ("input_massage").GetComponent<UIInput> ().value = string.Empty;

	}
	
	void ShowAwardPanel4 ()
	{
		ManagerAwardToggle (false, false, false, true);
		ClearAwardPanel4 ();
		SetTitle ("填写信息");
	}
	
	//兑奖时点击省列表
	void PoplistProvince (GameObject button)
	{
		
		// The city is cleared first because the city list depends on the province about to be
		// chosen.
		choose_city = string.Empty;
		ManagerPanel.transform.FindChild ("panel_award/panel_input_info/poplist_city/txt_data")
				.GetComponent<UILabel> ().text = "选择市";
		string[] propnames = XMLReaderController.Instance.ProName ();
		SlideController.Instance.Slide (propnames, button, delegate(int choose) {
			choose_province = propnames[choose];
			button.transform.FindChild ("txt_data").GetComponent<UILabel> ().text = choose_province;
		});
	}
	
	//兑奖时点击市列表
	void PoplistCity (GameObject button)
	{
		// Until a province is chosen the city list does not open; the city names come from the
		// provinces loaded in ShowManagerView.
		if (string.IsNullOrEmpty (choose_province)) {
			return;
		}
		string[] citynames = provinces [choose_province].citys;
		SlideController.Instance.Slide (citynames, button, delegate(int choose) {
			choose_city = citynames[choose];
			button.transform.FindChild ("txt_data").GetComponent<UILabel> ().text = choose_city;
		});
	}

	/// <summary>
	/// Builds the claim form and checks the fields in order: name, birthday, address (province,
	/// city and street), then phone. The first empty one shows a dialog and stops without sending.
	/// The message field is optional.
	/// </summary>
	void SubmitAward()
	{
		WWWForm form = new WWWForm();
		form.AddField ("deviceId", SystemSettingModel.Instance.deviceId);
		
		form.AddField ("awardType", _chooseAward);
		form.AddField ("cardList", GetCardListString ());
		
		GameObject input = ManagerPanel.transform.FindChild ("panel_award/panel_input_info").gameObject;
		
		
		string name = input.transform.FindChild ("input_name").GetComponent<UIInput> ().value;
		if (string.IsNullOrEmpty (name)) {
			ComfirmDialogController.Instance.InitOneBtnDialog ("兑奖失败", "请输入姓名");
			return;
		}
		form.AddField ("trueName", name);
		
		
		string birth = input.transform.FindChild ("input_brith").GetComponent<UIInput> ().value;
		if (string.IsNullOrEmpty (birth)) {
			ComfirmDialogController.Instance.InitOneBtnDialog ("兑奖失败", "请输入生日");
			return;
		}
		form.AddField ("birth", birth);
		
		
		
		
		UIToggle toggle = input.transform.FindChild ("toggle_male").GetComponent<UIToggle> ();
		if (toggle.value) {
			// The male toggle sends gender 1; anything else sends 0.
			form.AddField ("gender", 1);
		} else {
			form.AddField ("gender", 0);
		}

		string street = input.transform.FindChild("input_street").GetComponent<UIInput>().value;
		if(string.IsNullOrEmpty (choose_province) || string.IsNullOrEmpty (choose_city) || string.IsNullOrEmpty (street))
		{
			ComfirmDialogController.Instance.InitOneBtnDialog ("兑奖失败", "请输入地址");
			return;
		}
		// The address is sent as one string: province, city and street joined with no separator.
		street = choose_province + choose_city + street;
		form.AddField("address" ,street);
		
		
		string phone = input.transform.FindChild ("input_phone").GetComponent<UIInput> ().value;
		if (string.IsNullOrEmpty (phone)) {
			ComfirmDialogController.Instance.InitOneBtnDialog ("兑奖失败", "请输入电话");
			return;
		}
		form.AddField ("tel", phone);
		
		
		string message = input.transform.FindChild ("input_massage").GetComponent<UIInput> ().value;
		
		form.AddField ("message", message);
		
		
		MainController.Instance.ChangeAward (form,
		    delegate {
				// Only on success are the spent cards marked as claimed and the selection cleared
				// before returning to the main panel.
				MainController.Instance.SetCardHasAward (_selectCardList);	//消耗的卡片设置为已兑奖状态
				_selectCardList.Clear ();
				ReturnMainPanel();
			}
		);
	}
	
	
	/// <summary>
	/// Joins the selected ids with commas and cuts off the trailing comma, so ["a", "b"] becomes
	/// "a,b," and then "a,b".
	/// </summary>
	string GetCardListString ()
	{
		string result = string.Empty;
		
		for (int i = 0; i < _selectCardList.Count; i++) {
			result += _selectCardList [i] + ",";
		}
		
		return result.Substring (0, result.Length - 1);
	}
	
	
	
	//ManagerPanel的Toggle状态
	void ManagerPanelToggle (bool input, bool gallery, bool award)
	{
		ManagerPanel.transform.FindChild ("panel_cardinput").gameObject.SetActive (input);
		ManagerPanel.transform.FindChild ("panel_gallery").gameObject.SetActive (gallery);
		ManagerPanel.transform.FindChild ("panel_award").gameObject.SetActive (award);
		if(!award){
			_awardCardStep = 0;
			_selectCardList.Clear();
		}
	}
	
	//ManagerAward的Toggle状态
	void ManagerAwardToggle (bool step1, bool step2, bool step3, bool step4)
	{
		ManagerPanel.transform.FindChild ("panel_award/panel_selecte_award").gameObject.SetActive (step1);
		ManagerPanel.transform.FindChild ("panel_award/panel_selecte_alert").gameObject.SetActive (step2);
		ManagerPanel.transform.FindChild ("panel_award/panel_selecte_card").gameObject.SetActive (step3);
		ManagerPanel.transform.FindChild ("panel_award/panel_input_info").gameObject.SetActive (step4);
	}
	
	//设置标题
	void SetTitle (string titleName)
	{
		if (ManagerPanel == null) {
			return;
		}
		ManagerPanel.transform.FindChild ("title/txt_title").GetComponent<UILabel> ().text = titleName;
	}


	//电子码扫码，返回结果后判断扫码结果是否正确，并把二维码的碎片信息存储在_cardData里
	void onScannerMessage(string data){
		if (!data.Contains ("http://www.cardsite.example/")) {
			ComfirmDialogController.Instance.InitOneBtnDialog("扫码失败", "二维码错误");
			return;
		}
		string[] parts = data.Split (new char[] {'?'});
		int key;
		if (parts.Length < 2 || parts [1].Length < 2 || !int.TryParse (parts [1].Substring (0, 2), out key) || key < 1 || key >= CardNameStrings.Length) {
			ComfirmDialogController.Instance.InitOneBtnDialog("扫码失败", "二维码错误");
			return;
		}
		// The whole query is kept, not just the key, because the server check in InputCard
		// receives all of it.
		_cardData = parts [1];
		ManagerPanel.transform.FindChild ("panel_cardinput/bg_preview/txt_preview").GetComponent<UILabel> ().text = string.Format ("这是一张：{0}卡片", CardNameStrings [key]);
	}

	
	//判断是否有扫码内容，有内容则发送给控制器执行服务器验证需求
	void InputCard ()
	{
		if (string.IsNullOrEmpty (_cardData)) {
			return;
		}
		MainController.Instance.inputCard (_cardData, delegate {
			ClearInputView();
		});
	}

	public void ClearInputView(){
		_cardData = string.Empty;
		ManagerPanel.transform.FindChild ("panel_cardinput/bg_preview/txt_preview").GetComponent<UILabel> ().text = string.Empty;
	}

	//截取屏幕内容开始
	IEnumerator GetCapture(){
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width,height,TextureFormat.RGB24,false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		ComfirmDialogController.Instance.InitShareView("分享收藏", "快来看我的“幂语卡”和我一起收集吧", tex);
	}

	//分享SDK的结果回调函数
	void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end){
		// Success closes the current dialog before showing the success one. Failure only logs the
		// error code and message, and other states are ignored.
		if (state == ResponseState.Success) {
			Debug.Log ("share result :");
			Debug.Log (MiniJSON.jsonEncode(shareInfo));
			
			ComfirmDialogController.Instance.close();
			ComfirmDialogController.Instance.InitOneBtnDialog("分享成功", "分享成功");
		}
		else if(state == ResponseState.Fail)
		{
			Debug.Log ("fail! error code = " + error["error_code"] + "; error msg = " + error["error_msg"]);
		}
	}
	//保存图片
	void SaveCard(int cardId = 1){
		Texture2D tex = Resources.Load<Texture2D>("CardImg/"+cardId);
		byte[] val = tex.EncodeToPNG();
		UFile.write("SaveCard.png", val);
	}

	#region 回调函数和点击事件

	protected override void onClick ()
	{

		UIButton button = UIButton.current;

		//设定分享的回调，如果分享成功会执行回调函数
		ShareResultEvent result = new ShareResultEvent (ShareResultHandler);
		//设定分享的内容信息
		Hashtable content = ShareModel.Instance.ShareToOther("这是我珍藏的幂语卡，有没有心动呢？","SaveCard.png");

		switch (button.name) {
				//设置界面打开按钮
			case "btn_setting":

				SettingController.Instance.Init ();

				break;
				//登陆按钮
			case "btn_login":
				MainController.Instance.LoginView ();
				break;
				//进入AR按钮
			case "btn_camera":
			
				MainController.Instance.EnterAR ();

			break;
				//进入管理界面按钮
			case "btn_manage":

				// The mask covers the main panel until one of the login check callbacks hides it.
				maskObj = AddPanel ("Prefab/UI/panel_mask");
				
				if (!string.IsNullOrEmpty (SystemSettingModel.Instance.deviceId)) {
					string deviceId = SystemSettingModel.Instance.deviceId;
					// On success the card data is saved first. The manager view then opens only
					// for a bound account; an unbound one is sent to the login view.
					LoginController.Instance.ExpirydateServiceConfirm (deviceId, delegate(JsonData data) {
						MainController.Instance.SaveCardInfo(deviceId,data);
						if (!SystemSettingModel.Instance.hasEmbedId) {							//如果未绑定ID
							MainPanel.transform.FindChild ("btn_login").GetComponent<UISprite> ().spriteName = "btn_login";
							MainPanel.transform.FindChild ("btn_login").GetComponent<UIButton>().isEnabled = true;
							MainPanel.transform.FindChild ("btn_login/NameLabel").gameObject.SetActive(false);
							maskObj.SetActive (false);
							ComfirmDialogController.Instance.InitOneBtnDialog(string.Empty, "您尚未绑定ID", delegate {
								MainController.Instance.LoginView ();
							});
						} else {																//如果已经绑定ID
							maskObj.SetActive (false);
							ShowManagerView ();
							MainPanel.transform.FindChild ("btn_login").GetComponent<UISprite> ().spriteName = "btn_logged";
							MainPanel.transform.FindChild ("btn_login").GetComponent<UIButton>().isEnabled = false;
							MainPanel.transform.FindChild ("btn_login/NameLabel").gameObject.SetActive(true);
							MainPanel.transform.FindChild ("btn_login/NameLabel").GetComponent<UILabel>().text = SystemSettingModel.Instance.NickName;
						}
					}, delegate {							//如果失败		仍然登陆
						maskObj.SetActive (false);
						if (HttpClient.Instance.isConnectServer) {
							ComfirmDialogController.Instance.InitOneBtnDialog(string.Empty, "您尚未绑定ID", delegate {
								MainController.Instance.LoginView ();
							});
						}else{
							ChangeLoginContent ("未连接...", false);
							ComfirmDialogController.Instance.InitOneBtnDialog(string.Empty, "请连接网络！", delegate {
								MainController.Instance.LoginView ();
							});
						}
					});
				} else {
					string deviceId = SystemSettingModel.Instance.deviceId;
					// With no device id, no success callback is passed, and only the failure path
					// hides the mask.
					LoginController.Instance.ExpirydateServiceConfirm (deviceId, null, delegate {							//如果失败		仍然登陆
						maskObj.SetActive (false);
						if (HttpClient.Instance.isConnectServer) {
							ComfirmDialogController.Instance.InitOneBtnDialog(string.Empty, "您尚未绑定ID", delegate {
								MainController.Instance.LoginView ();
							});
						}else{
							ChangeLoginContent ("未连接...", false);
							ComfirmDialogController.Instance.InitOneBtnDialog(string.Empty, "请连接网络！", delegate {
								MainController.Instance.LoginView ();
							});
						}
					});
				}
		break;
				//Sns分享按钮
			case "btn_invitesns":
				Application.OpenURL("http://buluo.qq.com/share/index.html?url=http%3A%2F%2Fbuluo.qq.com%2Fmobile%2Fbarindex.html%3F_bid%3D128%26_wv%3D1027%26bid%3D151084");
				break;
				//卡片录入Toggle按钮
			case "toggle_cardinput":
				ShowCardInput ();
				break;
				//卡片画廊Toggle按钮
			case "toggle_gallery":
				MainController.Instance.ShowCardView (RefreshCardView);			
				break;
				//点击画廊的卡片
			case "gallery_card":
				ShowGetCard (button.gameObject);
				break;
				//点击大卡片，关闭查看
			case "ShowCardInfo":
				ManagerPanel.transform.FindChild ("panel_gallery/CardImg").gameObject.SetActive (false);
				break;
				//兑奖Toggle按钮
			case "toggle_award":
				// Opening the award tab always restarts the claim at step 1.
				_awardCardStep = 1;
				InvokeAwardPanel ();
				break;
				//点击兑奖时时按钮1
			case "btn_award_1":
				ChooseAwardItem (1);
				break;
				//点击兑奖时时按钮2
			case "btn_award_2":
				ChooseAwardItem (2);
				break;
				//点击选择卡片按钮
			case "select_card":
				SelectCard (button.gameObject);
				break;
				//下一步
			case "btn_allow":
				// Advances from the notice on step 2 to card selection on step 3.
				_awardCardStep ++;
				InvokeAwardPanel ();
				break;
				//点击选择卡片后下一步按钮
			case "btn_next":
				ChooseCardEnd ();
				break;
				//点击省列表
			case "poplist_province":
				PoplistProvince (button.gameObject);
				break;
				//点击市列表
			case "poplist_city":
				PoplistCity (button.gameObject);
				break;
				//点击提交按钮
			case "btn_submit":
				SubmitAward ();
				break;
				//返回按钮
			case "btn_prev":
				// Steps back one award step, and at step 0 leaves the manage panel entirely.
				if (_awardCardStep == 0) {
					ReturnMainPanel();
				} else {
					_awardCardStep --;
					InvokeAwardPanel ();
				}
				break;
			//拍照按钮---条形码扫描和二维码扫描的回调函数是同一个，通过返回的data内容来辨别是哪种扫描模式
		case "btn_photo":
			// The scan result arrives later through onScannerMessage, not here.
			EasyCodeScanner.launchScanner(true, "Scanning...", -1, false);//判断是否出现toast”取消“提示，可次设定timeout时间
			break;
				//确定绑定
			case "btn_sure":
				InputCard ();
				break;
		case "btn_share":
			// The capture coroutine runs on the UI Root's UIRoot component.
			GameObject.Find("UI Root").GetComponent<UIRoot>().StartCoroutine(GetCapture());
			break;
		case "btn_share_weixin":
			// Each of the three share buttons saves the card last opened in the gallery and then
			// differs only in the target platform.
			SaveCard(chooseSingelCard);
			content["image"] = UFile.GetFileAdd("SaveCard.png");
			ShareSDK.shareContent(PlatformType.WeChat, content, result);
			break;
		case "btn_share_pengyou":
			SaveCard(chooseSingelCard);
			content["image"] = UFile.GetFileAdd("SaveCard.png");
			ShareSDK.shareContent(PlatformType.WeChatMoments, content, result);
			break;
		case "btn_share_weibo":
			SaveCard(chooseSingelCard);
			content["image"] = UFile.GetFileAdd("SaveCard.png");
			ShareSDK.shareContent(PlatformType.SinaWeibo, content, result);
			break;
		default:
			Debug.Log (button.name);
			break;
		}
	}

	/// <summary>
	/// The loading panel is kept in LoadingGO so closeLoading can destroy it. The controller's
	/// loading coroutine runs on the UI Root's component.
	/// </summary>
	public void ShowLoading(string LoadName){
		//创建loading
		LoadingGO = AddPanel ("Prefab/UI/loading");

		GameObject.Find ("UI Root").GetComponent<UIRoot> ().StartCoroutine(MainController.Instance.StartLoading (LoadName));
	}

	public void closeLoading(){
		if (LoadingGO != null) {
			GameObject.Destroy(LoadingGO);
		}
		// The reference is cleared even when the panel was never created, so repeated calls are
		// harmless.
		LoadingGO = null;
	}


	//关闭UI的
	public void close(){
		if (MainPanel != null) {
			GameObject.Destroy (MainPanel);
		}
		MainPanel = null;
		if (ManagerPanel != null) {
			GameObject.Destroy (ManagerPanel);
		}
		ManagerPanel = null;
		
		EasyCodeScanner.OnScannerMessage -= onScannerMessage;
		EasyCodeScanner.OnDecoderMessage -= onScannerMessage;
	}
	#endregion

}
