/*
 * End-of-game results screen. Show hides every rank row and then fills one row for each result
 * entry. For the local player it also fills the gold, experience and standings totals and, online,
 * can offer an ad button that depends on whether standings went down. Leaving goes through
 * Back_RoomReady, which does nothing in replay mode, finishes the game when the local player has a
 * seat, and otherwise loads the Hall scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Manila;

public class PanelGameOver : MonoBehaviour
{
    public PanelPlayerRankInfo[] playerRankInfo;
    public GameObject btn_zlbh;
    public GameObject btn_zsjl;

    private GlobalListener globalListener;

    public void Show(List<MNL_GameOverData> list)
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Game_Win);

        for (int i = 0; i < playerRankInfo.Length; i++)
        {
            playerRankInfo[i].gameObject.SetActive(false);
        }

        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // The list may not have more entries than there are rank rows.
                playerRankInfo[i].InitData(list[i], i);

                // Only the entry for the logged-in user fills the bottom totals and can turn on an
                // ad button.
                if (list[i].userid == NetManager.Instance().userData.userid)
                {
                    if (MNL_MainGame.mode == RunMode.Online)
                    {
                        // Negative standings can turn on btn_zlbh, and zero or positive standings
                        // can turn on btn_zsjl, each only if CommonFunc allows an ad with the
                        // matching flag.
                        if (list[i].standings < 0)
                        {
                            if (CommonFunc.CouldPlayAdInGame(false))
                            {
                                btn_zlbh.SetActive(true);
                            }
                        }
                        else
                        {
                            if (CommonFunc.CouldPlayAdInGame(true))
                            {
                                btn_zsjl.SetActive(true);
                            }
                        }
                    }

                    Text gold = transform.Find("Content/BottomText/Gold/TextGold").GetComponent<Text>();
                    gold.text = string.Format("+{0}", list[i].gold);

                    Text exp = transform.Find("Content/BottomText/Exp/TextEXP").GetComponent<Text>();
                    exp.text = string.Format("+{0}", list[i].exp);

                    Text power = transform.Find("Content/BottomText/Power/TextPower").GetComponent<Text>();
                    // Negative values already carry their own minus sign. Example: -3 shows "-3"
                    // and 5 shows "+5".
                    if (list[i].standings < 0)
                    {
                        power.text = string.Format("{0}", list[i].standings);
                    }
                    else
                    {
                        power.text = string.Format("+{0}", list[i].standings);
                    }
                }
            }
            
        }

        gameObject.SetActive(true);
        
        Button buttonShare = transform.Find("Content/BunttonShared").GetComponent<Button>();
        // The share button gets its listener here, not in the editor.
        buttonShare.onClick.AddListener(BtnGameShared);

        // BtnGameShared needs this reference, so it only works once Show has run.
        globalListener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
    }

    public void Dismiss()
    {
        AudioManager_Manila.Instance.PlayExfSound(Manila.MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        Back_RoomReady();
    }

    public void BtnGameContinue()
    {
        // Replays cannot leave through this button.
        if (MNL_MainGame.mode == RunMode.Replay)
            return;
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        Back_RoomReady();
    }

    private void UpdateUserDataGotoRoom()
    {
        // The audio manager object is destroyed immediately, before CommonFunc.FinishGame runs.
        DestroyImmediate(AudioManager_Manila.instance.gameObject);
        CommonFunc.FinishGame();
    }

    /// <summary>
    /// 分享成绩
    /// </summary>
    public void BtnGameShared()
    {
        if (MNL_MainGame.mode == RunMode.Replay)
            return;
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        globalListener.ShareSDK_ShareScore();
    }

    void Back_RoomReady()
    {
        if (MNL_MainGame.mode == RunMode.Replay)
            return;
        
        // A seat number of 0 or more finishes the game normally. Without one, the Hall scene is
        // loaded directly.
        if (MNL_MainGame.GetUserselfSeatnum() >= 0)
        {
            UpdateUserDataGotoRoom();
        }
        else
        {
            SceneManager.LoadScene("Hall");
        }
    }

    public void Btn_ZSJL_Click()
    {
        // The true or false flag matches the one checked in Show for this button.
        CommonFunc.PlayAdsInGame(true, btn_zsjl);
    }
    public void Btn_ZLBH_Click()
    {
        CommonFunc.PlayAdsInGame(false, btn_zlbh);
    }
}
