/*
 * Builds the end-of-game result screen and handles its buttons. ShowGameEndPanel turns each
 * PlayerEndData into a PlayerGameResult, chooses victory or failure music by run mode, and hands
 * the list to CommonFunc.ShowGameOverDlg with CommenContinueCallBack. The continue path resets
 * LLData, restores Net mode and, based on the previous mode, leaves for Hall, returns from a
 * replay or finishes the game. The other buttons forward to ads and share.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class LLGameEndController : MonoBehaviour
{
    public class PlayerEndData
    {
        public string nickname;
        public string[] skinurl;
        public string iconurl;
        public int playerscore;
        public int userid;
        /// <summary>
        /// 1-4 1代表最高分，2～4依此类推
        /// </summary>
        public int sort;
    }
    /// <summary>
    /// The time, round count and rewards in this data belong to the local player, not to each entry
    /// in PlayerDatas.
    /// </summary>
    public class GameEndData
    {
        public int time;
        public int turnnum;
        public int exp;
        public int stand;
        public int gold;
        public List<PlayerEndData> PlayerDatas;
    }

    #region ================================================================================ 游戏结束，显示玩家手牌
    /// <summary>
    /// 游戏结束，显示玩家手牌
    /// </summary>
    /// <param name="endData">用来显示位置以及响应数据</param>
    public static void ShowGameEndPanel(GameEndData endData)
    {
        List<PlayerGameResult> pgrdatalist = new List<PlayerGameResult>();
        foreach (PlayerEndData pdend in endData.PlayerDatas)
        {
            PlayerGameResult pgrdata = new PlayerGameResult();
            pgrdata.userid = pdend.userid;
            // Gold, standing and experience are credited only to the local user's row; every other
            // row gets 0.
            pgrdata.addGold = pdend.userid == NetManager.Instance().userData.userid ? endData.gold : 0;
            pgrdata.addStanding = pdend.userid == NetManager.Instance().userData.userid ? endData.stand : 0;
            pgrdata.addExp = pdend.userid == NetManager.Instance().userData.userid ? endData.exp : 0;
            // The first skin URL is used as the avatar, and an empty array gives null.
            if (pdend.skinurl.Length > 0)
                pgrdata.avatarUrl = pdend.skinurl[0];
            else
                pgrdata.avatarUrl = null;
            pgrdata.nickname = pdend.nickname;
            pgrdata.sortnum = pdend.sort;
            // iswin comes from the local player's standing change, so every row gets the same
            // value.
            pgrdata.iswin = endData.stand > 0 ? 1 : 0;
            pgrdata.score = pdend.playerscore;
            pgrdatalist.Add(pgrdata);
        }

        LLAudioManager.Instance().PauseBackgroundMusic();
        // In Net mode a positive standing change plays victory music. In AI mode the local score
        // decides. Every other mode, such as a replay, plays victory music.
        if (LLData.runMode == LLRunMode.Net)
        {
            if (endData.stand > 0)
            {
                LLAudioManager.Instance().PlayVectoryMusic();
            }
            else
            {
                LLAudioManager.Instance().PlayFailureMusic();
            }
        }
        else if (LLData.runMode == LLRunMode.AI)
        {
            //只有自己的分数达到7分的情况下才播放胜利音乐
            PlayerEndData players = null;
            foreach (PlayerEndData pgd in endData.PlayerDatas)
            {
                if (pgd.userid == NetManager.Instance().userData.userid)
                {
                    players = pgd;
                    break;
                }
            }
            
            if(players!= null && players.playerscore >=7)
            {
                LLAudioManager.Instance().PlayVectoryMusic();
            }
            else
            {
                LLAudioManager.Instance().PlayFailureMusic();
            }
        }
        else
        {
            LLAudioManager.Instance().PlayVectoryMusic();
        }
        // The flag passed here tells the dialog whether this was a network game.
        CommonFunc.ShowGameOverDlg(
            "/Canvas/GameRoot",
            LLData.runMode == LLRunMode.Net,
            endData.turnnum,
            pgrdatalist,
            endData.time,
            CommenContinueCallBack
        );
    }
    #endregion

    /// <summary>
    /// 点击继续按钮的委托
    /// </summary>
    static void CommenContinueCallBack()
    {
        LLData.Instance().ResetData();

        LLRunMode prevRunMode = LLData.runMode;
        LLData.runMode = LLRunMode.Net;
        NetManager.Instance().userData.bIsPlaying = false;

        if (prevRunMode == LLRunMode.AI)
        {
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        else if (prevRunMode == LLRunMode.PlayVideo)
        {

            GameObject replayRoot = GameObject.Find("/Canvas/Replay");
            if (replayRoot != null)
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
            CommonFunc.FinishGame();
        }
    }
    /// <summary>
    /// 响应继续按钮的点击
    /// </summary>
    public void OnClickContinue()
    {
        LLData.Instance().ResetData();

        LLRunMode prevRunMode = LLData.runMode;
        LLData.runMode = LLRunMode.Net;
        NetManager.Instance().userData.bIsPlaying = false;

        if (prevRunMode == LLRunMode.AI)
        {
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        else if (prevRunMode == LLRunMode.PlayVideo)
        {

            GameObject replayRoot = GameObject.Find("/Canvas/Replay");
            if (replayRoot != null)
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
            // 结束游戏,代码在CommonFunc
            CommonFunc.FinishGame();
        }
    }

    /// <summary>
    /// 保护券
    /// </summary>
    public void OnClickButtonProtect()
    {
        // Both ad buttons share CommonFunc.PlayAdsInGame; false here and true for the diamond
        // button select the variant, and each passes its own button object.
        CommonFunc.PlayAdsInGame(false, transform.Find("bg/Buttons/ButtonProtect").gameObject);
    }

    /// <summary>
    /// 钻石
    /// </summary>
    public void OnClickDiamond()
    {
        CommonFunc.PlayAdsInGame(true, transform.Find("bg/Buttons/ButtonDiamond").gameObject);
    }

    /// <summary>
    /// 分享
    /// </summary>
    public void OnClickShare()
    {
        // Looks up the GlobalListener object by name on each click and asks it to share the score.
        GlobalListener glb = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        glb.ShareSDK_ShareScore();
    }
}
