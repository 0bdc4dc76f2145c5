/*
 * Drives the end-of-game results panel. RefreshScore fills the player slots, award texts, ad
 * buttons and result music from a JSON payload, and MoveInsideAnim slides the panel into view.
 * OnClick_Return clears the panel and leaves the match. It shares state through Dominion_Data
 * (runMode, watchUserid) and NetManager's userData. The exit route depends on the run mode read
 * before it is reset to Net.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Dominion_GameEndController : MonoBehaviour
{
    /// <summary>
    /// Award labels in order: experience, gold, stand. Index i is filled from awardText[i], so this
    /// array must hold no more than three entries.
    /// </summary>
    [SerializeField]
    private Text[] textAwards;
    /// <summary>
    /// Result slots, filled in ranking order. Each one needs children named Avatar, Text and
    /// ScoreText.
    /// </summary>
    [SerializeField]
    private GameObject[] players;
    public GameObject btn_zlbh;
    public GameObject btn_zsjl;

    void Start()
    {
    }

    public void OnClick_Return() 
    {
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        // The mode is captured before being overwritten with Net, so the branch below still
        // follows how the finished game was run.
        Dominion_RunMode lastRunMode = Dominion_Data.runMode;
        Dominion_Data.runMode = Dominion_RunMode.Net;
        // Slots are blanked and data reset before the panel is hidden, so the next results screen
        // starts empty.
        ResetGameEnd();
        Dominion_Data.Instance().ResetData();
        this.gameObject.SetActive(false);
        NetManager.Instance().userData.bIsPlaying = false;
        if (lastRunMode == Dominion_RunMode.AI)
        {
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        else if (lastRunMode == Dominion_RunMode.PlayVideo)
        {
            // A Replay object under the Canvas decides whether playback returns through the replay
            // helper or leaves the room for the Hall scene.
            GameObject replay = GameObject.Find("/Canvas/Replay");
            if (replay != null)
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else
            {
                NetManager.Instance().RequestLeaveRoom();
                SceneManager.LoadScene("Hall");
            }
        }
        else
        {
            FinishGame();
        }
    }

    /// <summary>
    /// 结算界面，点击分享
    /// </summary>
    public void OnClick_Share() 
    {
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        var global = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        global.ShareSDK_ShareScore();
    }

    public void RefreshScore(JsonData data)
    {
        // usersort lists user ids from first place down. For example, [7, 3] puts user 7 in slot 0
        // and user 3 in slot 1.
        List<int> userSortList = JsonMapper.ToObject<List<int>>(data["usersort"].ToJson());

        List<GameResultPlayerBean> players_net_settle = null;
        try {
            players_net_settle = JsonMapper.ToObject<List<GameResultPlayerBean>>(data["players"].ToJson());
        }catch (Exception ex) {
        }

        for (int i = 0; i < players.Length; i++)
        {
            GameObject player = players[i];
            if (i >= userSortList.Count)
            {
                player.SetActive(false);
                break;
            }
            else
            {
                // gameinfo arrives as a string, so it is parsed again into JSON before userpoints
                // can be indexed.
                JsonData gameinfo = JsonMapper.ToObject(data["gameinfo"].ToString());

                player.SetActive(true);
                int tempUserid = userSortList[i];
                // Points and turn counts are keyed by the user id as a string, so user 7 is looked
                // up under "7".
                int point = (int)gameinfo["userpoints"][tempUserid + ""];
                int roundNum = (int)data["userturnnums"][tempUserid + ""];
                GameResultPlayerBean resultPlayer = players_net_settle.Find(delegate(GameResultPlayerBean bean)
                {
                    return bean.userid == tempUserid;
                });


                // These child names must match the slot prefab, or the following lines get no
                // Transform.
                Transform avatarTransform = player.transform.Find("Avatar");
                Transform nameTransform = player.transform.Find("Text");
                Transform pointTransform = player.transform.Find("ScoreText");

                nameTransform.GetComponent<Text>().text = (resultPlayer.nickname);
                pointTransform.GetComponent<Text>().text = point.ToString() + "分 " + roundNum.ToString() + "回合";
                Image avatarImage = avatarTransform.GetComponent<Image>();
                avatarTransform.GetComponent<AsyncImageDownload>().SetAsyncImage(resultPlayer.iconurl, avatarImage);
            }
        }

        string userID = NetManager.Instance().userData.userid.ToString();
        // When watching or playing a video, awards are shown for the watched user rather than for
        // the local account.
        if (Dominion_Data.runMode == Dominion_RunMode.Watch || Dominion_Data.runMode == Dominion_RunMode.PlayVideo) {
            userID = Dominion_Data.Instance().watchUserid.ToString();
        }

        // An entry stays null when its key is absent, which leaves that label empty.
        string[] awardText = new string[3];
        if (data.Keys.Contains("exp_" + userID))
        {
            int exp = (int)data["exp_" + userID];
            awardText[0] = "+" + exp;
        }
        if (data.Keys.Contains("gold_" + userID))
        {
            int gold = (int)data["gold_" + userID];
            awardText[1] = "+" + gold;
        }
        if (data.Keys.Contains("stand_" + userID))
        {
            int stand = (int)data["stand_" + userID];
            // Abs(stand) equals stand only when stand is zero or more. So 5 shows "+5", 0 shows
            // "+0" and -3 shows "-3".
            awardText[2] = ((Mathf.Abs(stand) == stand) ? "+" : "") + stand;

            // Only networked games offer an ad button. A non-negative stand can show btn_zsjl and
            // a negative one can show btn_zlbh, each only when CouldPlayAdInGame allows it.
            if (Dominion_Data.runMode == Dominion_RunMode.Net) {
                if (stand >= 0) {
                    if (CommonFunc.CouldPlayAdInGame(true)) {
                        this.btn_zsjl.SetActive(true);
                        this.btn_zlbh.SetActive(false);
                    }else {
                        this.btn_zlbh.SetActive(false);
                        this.btn_zsjl.SetActive(false);
                    }
                }else {
                    if (CommonFunc.CouldPlayAdInGame(false)) {
                        this.btn_zlbh.SetActive(true);
                        this.btn_zsjl.SetActive(false);
                    }else {
                        this.btn_zlbh.SetActive(false);
                        this.btn_zsjl.SetActive(false);
                    }
                }
            }else {
                this.btn_zlbh.SetActive(false);
                this.btn_zsjl.SetActive(false);
            }
        }

        for (int i = 0; i < textAwards.Length; i++)
        {
            Text txt = textAwards[i];
            txt.text = awardText[i];
        }

        //与上面的userdataId不同：可能是回跳游戏
        if (userSortList.IndexOf(NetManager.Instance().userData.userid) == 0 || userSortList[0] == Dominion_Data.Instance().watchUserid)
        {
            // Victory music plays when the local user or the watched user is first in usersort.
            // Otherwise failure music plays.
            Dominion_AudioManager.Instance().PlayVectoryMusic();
        }
        else
        {
            Dominion_AudioManager.Instance().PlayFailureMusic();
        }
    }

    public void Btn_ZSJL_Click(){
        // The button is passed along, presumably so the ad helper can change its state once the ad
        // is played.
        CommonFunc.PlayAdsInGame(true, btn_zsjl);
    }

    public void Btn_ZLBH_Click(){
        CommonFunc.PlayAdsInGame(false, btn_zlbh);
    }

    /// <summary>
    /// 恢复初始
    /// </summary>
    private void ResetGameEnd() 
    {
        //initialize the score
        for (int i = 0; i < players.Length; i++)
        {
            GameObject player = players[i];
            player.SetActive(false);
            Transform nameTransform = player.transform.Find("Text");
            Transform pointTransform = player.transform.Find("ScoreText");
            nameTransform.GetComponent<Text>().text = "";
            // Each slot is hidden and its score text goes back to "0分" until RefreshScore fills it
            // again.
            pointTransform.GetComponent<Text>().text = "0分";
        }
    }

    public void MoveInsideAnim() {
        // The panel jumps 2000 units to the right. After a 0.5 second pause it slides back to x =
        // 0 over 0.2 seconds, and OutBack gives it a slight overshoot.
        this.transform.localPosition = new Vector3(2000, this.transform.localPosition.y, this.transform.localPosition.z);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.Append(this.transform.DOLocalMoveX(0, 0.2f).SetEase(Ease.OutBack));
    }

    private void FinishGame() {
        // Used only for the Net return path. Ending a networked game is left to the shared helper.
        CommonFunc.FinishGame();
    }
}
