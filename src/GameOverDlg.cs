/*
 * Fills a post-game result panel from a list of per-player results and routes its buttons. ShowDlg
 * must run first: it stores whether the share and ad buttons respond and the optional continue
 * callback, writes the round and duration line, lays out one slot per player across the parallel
 * nickname, score, skin and flag arrays, and shows the local player's rewards.
 * OnClick_GameContinue later fires that callback once, while the share and ad handlers pass work
 * to GlobalListener and CommonFunc.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class GameOverDlg : MonoBehaviour {
    /// <summary>
    /// Each slot array is indexed by the same result index, and the hiding loop runs up to
    /// nickname.Length, so score, skin and flagme must each be at least as long as nickname.
    /// </summary>
    [SerializeField]
    UnityEngine.UI.Text[] nickname;       // 玩家昵称
    [SerializeField]
    Image[] flagme;                       // 是否是自己
    [SerializeField]
    Text[] score;             // 游戏得分
    [SerializeField]
    Image[] skin;       // 玩家皮肤          
    
    [SerializeField]
    Text textRound;                   // 游戏局数
    [SerializeField]
    Text textExp;                 // 经验
    [SerializeField]
    Text textGold;                    // 金币
    [SerializeField]
    Text textStanding;                 // 战绩

    [SerializeField]
    GameObject btnProtect;       // 宝箱按钮
    [SerializeField]
    GameObject btnDiamond;       // 钻石按钮

    GameContinueAction _gameContinueAction = null;

    /// <summary>
    /// Only the share and ad handlers check this flag; OnClick_GameContinue responds regardless.
    /// </summary>
    bool bBtnClickable = true;

    public delegate void GameContinueAction();

    public void ShowDlg(bool btnClickable, int roundNum, List<PlayerGameResult> gameResult, int gametime = 0,GameContinueAction act = null) {
        // A null or empty list returns before any field is touched, so a callback from an earlier
        // call stays in place.
        if (gameResult == null || gameResult.Count<=0) {
            return;
        }
        bBtnClickable = btnClickable;
        _gameContinueAction = act;

        if (gametime <= 0)
            textRound.text = string.Format("本局游戏共经历 {0} 轮", roundNum);
        else{
            var time="";
            if (gametime<60)
            {
                time = gametime+"秒";
            }
            else
            {
                // Durations of a minute or more are shown in whole minutes, e.g. 100 seconds gives
                // 1.67, rounded to 2.
                time = Mathf.RoundToInt(gametime/60.0f)+"分钟";
            }
            textRound.text = string.Format("本局游戏历时{1} {0}轮次", roundNum,time);
        }

        // Starts at Count - 1, so with 3 results and 6 slots it hides slots 2 to 5; the next loop
        // re-shows slot 2, leaving slots 3 to 5 hidden.
        for (var i = gameResult.Count - 1; i < nickname.Length; i++) {
            nickname[i].gameObject.SetActive(false);
            score[i].transform.parent.gameObject.SetActive(false);

            skin[i].gameObject.SetActive(false);
            flagme[i].gameObject.SetActive(false);

        }
        
        for (var i = 0; i < gameResult.Count; i++) {
            nickname[i].gameObject.SetActive(true);
            score[i].transform.parent.gameObject.SetActive(true);

            skin[i].gameObject.SetActive(true);
            // Each skin object needs an AsyncImageDownload component, and the avatar appears once
            // the download completes.
            skin[i].GetComponent<AsyncImageDownload>().SetAsyncImage(gameResult[i].avatarUrl, skin[i]);


            nickname[i].text = gameResult[i].nickname;
            score[i].text = string.Format("{0}{1}",gameResult[i].score,"分");

            // The reward texts are written only for the row matching the logged-in user id; if no
            // row matches, they keep whatever they showed before.
            if (gameResult[i].userid == NetManager.Instance().userData.userid) {
                if (btnClickable) {
                    // A non-negative standing change offers the diamond ad and a negative one the
                    // protect ad, each shown only if CommonFunc allows it; neither button is
                    // hidden here.
                    if (gameResult[i].addStanding >= 0) {
                        btnDiamond.SetActive(CommonFunc.CouldPlayAdInGame(true));
                    } else {
                        btnProtect.SetActive(CommonFunc.CouldPlayAdInGame(false));
                    }
                }


                textExp.text = gameResult[i].addExp.ToString();
                textGold.text = gameResult[i].addGold.ToString();
                textStanding.text = gameResult[i].addStanding.ToString();
                flagme[i].gameObject.SetActive(true);
            } else {
                flagme[i].gameObject.SetActive(false);
            }
        }
        // With an even player count, one extra slot is re-shown without new text, e.g. 4 results
        // and 6 slots makes slot 4 visible and leaves slot 5 hidden.
        if (gameResult.Count % 2 == 0 && gameResult.Count< nickname.Length) {
            nickname[gameResult.Count].gameObject.SetActive(true);
            score[gameResult.Count].transform.parent.gameObject.SetActive(true);

            skin[gameResult.Count].gameObject.SetActive(true);
            
        }
    }

    public void OnClick_GameContinue() {
        AudioManager.Instance().PlayBtnClick();

        // Replay mode wins over any stored callback, so a callback set during replay is neither
        // called nor cleared.
        if (CommonFunc.IsInReplayMode()) {
            CommonFunc.ReturnSceneFromReplay();
        }else if (_gameContinueAction != null){
            // The callback is cleared before the dialog is destroyed so it can run at most once.
            _gameContinueAction();
            _gameContinueAction = null;

            Destroy(gameObject);
        } else {
            CommonFunc.FinishGame();            
        }
    }

    public void OnClick_GameShared() {
        if (!bBtnClickable) {
            return;
        }

        AudioManager.Instance().PlayBtnClick();

        // Relies on a scene object named GlobalListener; GlobalListener keeps itself across scene
        // loads in Awake.
        GlobalListener _globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        _globalListener.ShareSDK_ShareScore();
    }

    //宝箱广告
    public void OnClick_Protect() {
        if (!bBtnClickable) {
            return;
        }

        AudioManager.Instance().PlayBtnClick();
        
        CommonFunc.PlayAdsInGame(false, btnProtect);
    }

    //钻石广告
    public void OnClick_Diamond() {
        if (!bBtnClickable) {
            return;
        }

        AudioManager.Instance().PlayBtnClick();

        CommonFunc.PlayAdsInGame(true, btnDiamond);
    }



}
