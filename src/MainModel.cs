/*
 * Holds the player's card list, keeps a JSON copy of it on disk through UFile under the current
 * deviceId, and sends card-entry and award requests through HttpClient.JsonAct. Every assignment
 * to awardCardList goes through its setter, which writes the file and sets _cardIsDirty. Code that
 * changes the list in place must therefore reassign it for the change to be saved. Cards come
 * either from a server JsonData node (SaveCardInfo) or from the saved file (GetCardInfoFromLocal).
 */
using UnityEngine;
using mygame.framework;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using System.Runtime.InteropServices;

public class MainModel : Model<MainModel>
{
    [DllImport("__Internal")]
    private static extern void _SavePhoto(string readAddr);

    private List<UserCardVo> _awardCardList = new List<UserCardVo>();
    public List<UserCardVo> awardCardList
    {
        get { return _awardCardList; }
        // The setter saves first and then stores the list. Nothing in this class clears
        // _cardIsDirty, so resetting it is left to whoever reads the list.
        set {
            SaveCardList(value);
            _awardCardList = value;
            _cardIsDirty = true;
        }
    }

	public bool _cardIsDirty = true;

	/// <summary>
	/// Builds a JSON array by joining each card's Jsondata with commas, so two cards give "[a,b]"
	/// and an empty list gives "[]". The file is named after the stored deviceId, so an empty
	/// deviceId makes UFile.write log a warning and skip the save.
	/// </summary>
	public void SaveCardList(List<UserCardVo> list)
	{
		string jsonstr = "[";
		foreach (UserCardVo card in list) {
			jsonstr += card.Jsondata + ",";		
		}
		// Drops the trailing comma the loop leaves after the last card.
		if (list.Count > 0)
			jsonstr = jsonstr.Substring (0, jsonstr.Length - 1);
		jsonstr += "]";
        UFile.write(Singleton<SystemSettingModel>.Instance.deviceId, jsonstr);
	}

	public void SaveCardInfo(string deviceId, JsonData cards)
	{
		if (cards == null) {
			// An empty list is assigned, so it is saved and the list is marked dirty.
			awardCardList = new List<UserCardVo>();
			return;
		}
		
		UserCardVo[] carray = cards.GetType<UserCardVo[]>();

		// A failed conversion and an empty array both end as an empty list, and that empty list is
		// still saved.
		if (carray != null && carray.Length > 0)
		{			
            awardCardList = carray.ToList<UserCardVo>();                
		}
		else
		{
			awardCardList = new List<UserCardVo>();
		}
	}

    /// <summary>
    /// If the file is missing or its array is empty, the list stays as it was. A list that is found
    /// is saved again through the setter.
    /// </summary>
    public void GetCardInfoFromLocal(string deviceId)
    {
        if (UFile.exist(deviceId))
        {
            string json = UFile.read(deviceId);
            JsonData cards = JsonParse.decode(json);
            UserCardVo[] carray = cards.GetType<UserCardVo[]>();
            if (carray != null && carray.Length > 0)
            {
                awardCardList = carray.ToList<UserCardVo>();
            }
        }
    }

    /// <summary>
    /// 录入卡片
    /// </summary>
    /// <param name="CardId"></param>
    /// <param name="callback"></param>
    public void InputCard(string CardId, System.Action callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("deviceId", Singleton<SystemSettingModel>.Instance.deviceId);
        form.AddField("cardId", CardId);

        HttpClient.JsonAct("submitInput", form, (GameResponse ret) =>
        {
            UserCardVo vo = ret.result.GetType<UserCardVo>();            
            if (ret.status == 1)//成功
            {
                vo.hasInput = true;                
                // Add changes the list in place, so the list is assigned to itself to run the
                // setter and save the new card.
                awardCardList.Add(vo);                
                awardCardList = awardCardList;
                Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("录入成功", "录入成功", null);
            }
            else
            {
                Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("录入失败", (string)ret.result["desc"], null);
            }
            // Runs callback on both success and failure, unlike ChangeAward.
            callback();
        }, true, false);
    }

    /// <summary>
    /// 选项兑奖
    /// </summary>
    /// <param name="changeForm"></param>
    /// <param name="callback"></param>
    public void ChangeAward(WWWForm changeForm,System.Action callback)
    {
        // The caller builds the whole request form; this method only sends it and reports the
        // outcome.
        HttpClient.JsonAct("awardInput", changeForm, (GameResponse ret) =>
        {
            // On failure the reason is shown in a dialog and callback does not run.
            if (ret.status == 0)//失败
            {
                Debug.Log(ret.result["desc"]);
                Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("兑奖失败", (string)ret.result["desc"], null);
                return;
            }
            Controller<ComfirmDialogController>.Instance.InitOneBtnDialog("兑奖成功", "兑奖成功！", null);
            if (callback!=null)
            {
                callback();
            }
            
        },true,false);
    }

    public void SavePhoto(Texture2D img)
    {
        string fileName = System.DateTime.Now.ToString("yy-MM-dd-HH-mm") + ".jpg";
        // writeToAndroid writes into persistentDataPath itself, not the .save cache folder. The
        // name only goes down to the minute and FileMode.Create replaces an existing file, so a
        // second save within the same minute replaces the first.
        UFile.writeToAndroid(fileName, img.EncodeToJPG());
    }
}
