/*
 * Fills the game-over panel from the ranked result list. It plays a win or defeat sound, takes
 * nicknames and avatar URLs from Art_Game's players, fills one slot per entry, and marks the local
 * user's row with their gains and, when ads are allowed, a reward button. The nickname, score,
 * skin and flagme arrays are indexed in parallel and need at least as many slots as there are
 * entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Art_PanelGameOver : MonoBehaviour
{
    [SerializeField]
    private Text[] nickname = null;
    [SerializeField]
    private Image[] flagme = null;
    [SerializeField]
    private GameObject[] score = null;
    [SerializeField]
    private Image[] skin = null;
    [SerializeField]
    private Text textExp = null;
    [SerializeField]
    private Text textGold = null;
    [SerializeField]
    private Text textStanding = null;

    private void PlayAudio(List<GameOverPlayerInfo> playerList)
    {
        Art_AudioManager.Instance.StopAllSound();
        // The list is read in rank order. With INT_THREE or fewer entries only index 0 counts as a
        // win; with more, indexes 0 and 1 both do.
        if (playerList.Count <= Art_GlobalNumValues.INT_THREE)//三个人对战 第一名 胜利  两个人对战
        {
            if (playerList[Art_GlobalNumValues.INT_ZERO].playerId == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Win");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Defeat");
            }
        }
        else
        {
            if (playerList[Art_GlobalNumValues.INT_ZERO].playerId == NetManager.Instance().userData.userid ||
                playerList[Art_GlobalNumValues.INT_ONE].playerId == NetManager.Instance().userData.userid)//两个人对战 第一名和第二名是胜利
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Win");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_GameOver_Defeat");
            }
        }
    }

    public void Show(List<GameOverPlayerInfo> playerList)
    {
        // A null or empty list leaves the panel as it was and plays no sound.
        if (playerList == null || playerList.Count <= 0)
            return;

        PlayAudio(playerList);

        // All slots are hidden first, so rows left over from an earlier Show do not stay visible.
        for (int i = 0; i < nickname.Length; i++)
        {
            nickname[i].gameObject.SetActive(false);
            score[i].SetActive(false);
            skin[i].gameObject.SetActive(false);
            flagme[i].gameObject.SetActive(false);
        }

        // Entries are matched by playerId and their nickname and avatarUrl are overwritten in the
        // caller's own list objects; entries with no match keep their values.
        if (Art_Game.Instance().players != null)
        {
            for (int i = Art_GlobalNumValues.INT_ZERO; i < Art_Game.Instance().players.Length; i++)
            {
                for (int j = Art_GlobalNumValues.INT_ZERO; j < playerList.Count; j++)
                {
                    if (playerList[j].playerId == Art_Game.Instance().players[i].playerId)
                    {
                        playerList[j].nickname = Art_Game.Instance().players[i].nickname;
                        playerList[j].avatarUrl = Art_Game.Instance().players[i].skinUrl;
                        break;
                    }
                }
            }
        }
        for (int i = 0; i < playerList.Count; i++)
        {
            // The avatar loads asynchronously from its URL through the AsyncImageDownload
            // component on this object.
            this.GetComponent<AsyncImageDownload>().SetAsyncImage(playerList[i].avatarUrl, skin[i]);
            nickname[i].text = playerList[i].nickname;
            nickname[i].gameObject.SetActive(true);
            // Each score object needs a child named Text.
            Text score_num = score[i].transform.Find("Text").GetComponent<Text>();
            score_num.text = playerList[i].score + "W";
            score[i].SetActive(true);
            skin[i].gameObject.SetActive(true);
            if (playerList[i].playerId == NetManager.Instance().userData.userid)
            {
                //钻石按钮在战胜对手后，标签第一赛段第一个位置出现
                if(playerList[i].addStanding >= Art_GlobalNumValues.INT_ZERO)
                {
                    if (CommonFunc.CouldPlayAdInGame(true))
                    {
                        transform.Find("Content/Buttons/ButtonDiamond").gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (CommonFunc.CouldPlayAdInGame(false))
                    {
                        transform.Find("Content/Buttons/ButtonProtect").gameObject.SetActive(true);
                    }
                }
               
                flagme[i].gameObject.SetActive(true);
                textExp.text = playerList[i].addExp.ToString();
                textGold.text = playerList[i].addGold.ToString();
                textStanding.text = playerList[i].addStanding.ToString();
            }
            else
            {
                flagme[i].gameObject.SetActive(false);
            }
        }

       
        // For an even count with a spare slot, the slot right after the last entry is shown with
        // whatever it held before. For example, two entries and four slots show slot 2 as well.
        if (playerList.Count % Art_GlobalNumValues.INT_TWO == Art_GlobalNumValues.INT_ZERO && playerList.Count < nickname.Length)
        {
            nickname[playerList.Count].gameObject.SetActive(true);
            score[playerList.Count].SetActive(true);
            skin[playerList.Count].gameObject.SetActive(true);
        }
        this.gameObject.SetActive(true);
    }

    public void BtnGameContinue()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        // Sounds are stopped after FinishGame, so the button sound played above can be cut short.
        CommonFunc.FinishGame();
         Art_AudioManager.Instance.StopAllSound();
    }

    public void BtnGameShared()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        // Needs a scene object named GlobalListener carrying the GlobalListener component.
        GlobalListener GL = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
        GL.ShareSDK_ShareScore();
    }

    public  void OnClickButtonProtect() {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        // The false flag and the protect button object go to the ad call; OnClickDiamond passes
        // true and the diamond button instead.
        CommonFunc.PlayAdsInGame(false, transform.Find("Content/Buttons/ButtonProtect").gameObject);
    }

   //领取2倍奖励触发视频广告
    public void OnClickDiamond()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        CommonFunc.PlayAdsInGame(true, transform.Find("Content/Buttons/ButtonDiamond").gameObject);
    }
}
