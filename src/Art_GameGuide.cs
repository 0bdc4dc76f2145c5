/*
 * Sets up a scripted tutorial round: StartGuide builds five seats of player data and shows the
 * guide, while SkipPreview leaves the tutorial for the Hall scene. Seat 0 is filled from the
 * logged-in user in NetManager and gets a fixed hand; the other seats are bots. The finished list
 * is pushed into the shared Art_Game singleton, which draws the panels, the hand view and the
 * progress bar.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Art_GameGuide : MonoBehaviour
{
    private static Art_GameGuide instance = null;

    public static Art_GameGuide Instance()
    {
        if (instance == null)
        {
            // There is no null check here, so a Canvas must already exist when this is first
            // called.
            GameObject obj = GameObject.Find("Canvas");
            Transform tran = obj.transform;
            instance = tran.Find("GameGuide").GetComponent<Art_GameGuide>();
        }
        return instance;
    }

    /// <summary>
    /// Seat count: seats 0 to 4, with seat 0 for the local player and the rest for bots.
    /// </summary>
    private int MAX_NUM = 5;
    public void StartGuide()
    {
        // 初始化玩家数据
        InitPlayerInfo();
        this.gameObject.SetActive(true);
    }

    // 初始化机器人信息
    private void InitPlayerInfo()
    {
        List<Art_PlayerInfo> playerInfoList = new List<Art_PlayerInfo>();
        for (var i = 0; i < MAX_NUM; i++)
        {
            Art_PlayerInfo playerInfo = new Art_PlayerInfo();
            // This runs before seat 0 writes buyCardNum[0] below.
            playerInfo.InitBuyCardNumData();
            playerInfo.seatnum = i;

            // 自己
            if (i == 0)
            {
                playerInfo.playerId = NetManager.Instance().userData.userid;
                playerInfo.nickname = NetManager.Instance().userData.nickname;
                playerInfo.avatarUrl = NetManager.Instance().userData.iconurl;
                // The hand is preset, so every tutorial run deals the same five cards.
                playerInfo.handCard.Add(5);
                playerInfo.handCard.Add(102);
                playerInfo.handCard.Add(203);
                playerInfo.handCard.Add(305);
                playerInfo.handCard.Add(415);
                playerInfo.buyCardNum[0] = 2;
                playerInfo.money = 72;
                // A user with no worn items falls back to the base skin.
                if(NetManager.Instance().userData.wearedUrlList != null && NetManager.Instance().userData.wearedUrlList.Count > 0){
                    playerInfo.skinUrl = NetManager.Instance().userData.wearedUrlList[0];
                }else{
                    playerInfo.skinUrl = "http://cdn.example/wao/skin/base.png";
                }
            }
            else
            {
                // Seats 1 to 4 get ids -101 to -104.
                playerInfo.playerId = -100 - i;
                playerInfo.nickname = string.Format("机器人{0}号", i);
                playerInfo.avatarUrl = "http://cdn.example/wao/icon/base.png";
                playerInfo.skinUrl = "http://cdn.example/wao/skin/base.png";
            }
            playerInfoList.Add(playerInfo);
        }

        // The panels are set up first; the hand view then shows seat 0's cards, and progress
        // starts at 0 of 2.
        Art_Game.Instance().InitPanelPlayerInfo(playerInfoList);
        Art_Game.Instance().slideView.InitView(playerInfoList[0].handCard);
        Art_Game.Instance().panelLandProgress.UpdateProgeress(0, 2);
    }

    // 跳过引导
    public void SkipPreview(){
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        Art_AudioManager.Instance.StopAllSound ();
        // The run mode is set back to Online before leaving the room and loading the Hall.
        Art_Game.SetRunMode(RunMode.Online);
        NetManager.Instance().RequestLeaveRoom();
        SceneManager.LoadScene("Hall");
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
}
