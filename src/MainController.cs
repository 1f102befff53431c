/*
 * Controls the main screen. It creates the MainView, binds MainModel lazily, passes card data
 * between the model and the view, and hands off to the login, register and AR-loading flows,
 * closing the main view when it leaves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using mygame.framework;
using System;
using LitJson;

public class MainController : Controller<MainController>
{
    private MainView _view;

    private MainModel _model;

    public void InitMain()
    {
        if(_view == null)
        {
            _view = new MainView();
        }
        _model = Model<MainModel>.Instance;
    }

    public void ChangeLoginContent(string content,bool enable)
    {
        _view.ChangeLoginContent(content, enable);
    }


    /// <summary>
    /// Binds the model here because the login and logout flows call this before InitMain has run.
    /// </summary>
    public void SaveCardInfo(string deviceId, JsonData cards)
    {
        if(_model==null)
        {
            _model = Model<MainModel>.Instance;
        }
        _model.SaveCardInfo(deviceId, cards);
    }

    public void GetLocalCardInfo(string deviceId)
    {
        if (_model == null)
        {
            _model = Model<MainModel>.Instance;
        }
        _model.GetCardInfoFromLocal(deviceId);
    }

    public void ShowCardView(Action<List<UserCardVo>,bool> callback)
    {
        // The dirty flag is reported once and then cleared, so a later call sees false until the
        // model sets it again.
        callback(_model.awardCardList,_model._cardIsDirty);
        _model._cardIsDirty = false;
    }

    /// <summary>
    /// Looks up each id in the model's award list and sets hasAward on that card object.
    /// </summary>
    public void SetCardHasAward(List<string> cardIdList)
    {
        List<UserCardVo> _card = _model.awardCardList;
        foreach (var cardId in cardIdList)
        {
            UserCardVo card = _card.Find((x) =>
            {
                if (x.cardId == cardId)
                {
                    return true;
                }
                return false;
            });
            card.hasAward = true;
        }
        _model.awardCardList = _card;

    }
    public void RegisterUserClick()
    {
        // InitMain is both the success and the return callback, so either outcome rebuilds the
        // main screen after this view closes.
        Controller<LoginController>.Instance.ShowRegisterView(InitMain,InitMain);
        close();
    }

    public void LoginView()
    {
        Controller<LoginController>.Instance.ShowLoginView(InitMain,InitMain);
        close();
    }

    public void inputCard(string CardId,Action callback)
    {
        _model.InputCard(CardId,callback);
    }

    public void ChangeAward(WWWForm changeForm ,Action callback)
    {
        _model.ChangeAward(changeForm,callback);
    }

    public void EnterAR()
    {
        _view.close();
        _view.ShowLoading("ar");
    }

    /// <summary>
    /// Starts the async scene load, waits at most one end-of-frame, then closes the main view.
    /// </summary>
    public IEnumerator StartLoading(string scene)
    {
        AsyncOperation async   = Application.LoadLevelAsync(scene);  
        if(!async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        close();
    }

    public void close()
    {
        _view.close();
        _view = null;
    }
}
