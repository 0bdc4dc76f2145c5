/*
 * Fills the game-over panel from a list of per-player results and handles its buttons. Show first
 * hides every player slot, then fills one slot per result in list order, loading skin images from
 * the game's player data. It also shows the local player's rewards, marker flag, ad buttons and
 * win or lose music. The continue, share and ad handlers check the game's run mode first, so
 * replay and tutorial rounds skip sharing and ads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using LitJson;

public class Cita_PanelGameOver : MonoBehaviour
{
	[SerializeField]
	private Text textTime;

	[SerializeField]
	private Text[] nickname;
	[SerializeField]
	private Image[] flagme;
	[SerializeField]
	private GameObject[] score;

	[SerializeField]
	private Image[] skin;

	[SerializeField]
	private Text textExp;
	[SerializeField]
	private Text textGold;
	[SerializeField]
	private Text textStanding;

	/// <summary>
	/// Slot i of nickname, score, skin and flagme is used for result i, so the result list must not
	/// be longer than these arrays. All four arrays are walked using nickname's length.
	/// </summary>
	public void Show(List<Cita_GameOverPlayerResult> gameResult)
	{
		// Null or empty results return before the final SetActive, so the panel stays hidden.
		if (null == gameResult || gameResult.Count <= 0)
		{
			return;
		}

        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            transform.Find("Content/Buttons/ButtonShare").gameObject.SetActive(false);
        }



		Cita_AudioManager.Instance.StopBackGroundSound();

		textTime.text = string.Format("本局游戏共经历 {0} 轮", Cita_Game.Instance ().roundNum);

		// Hide every slot first, so slots past the result count stay hidden.
		for (int i = 0; i < nickname.Length; i++)
		{
			nickname[i].gameObject.SetActive(false);
			score[i].SetActive(false);
			skin[i].gameObject.SetActive(false);
			flagme[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < gameResult.Count; i++)
		{
			// 获取玩家参与的皮肤信息
			Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(gameResult[i].playerId);
			if (null != playerData)
			{
				if (null != playerData.skinUrlList && playerData.skinUrlList.Count > 0)
				{
					// The first skin URL also overwrites the result's avatarUrl before it is
					// downloaded into slot i's image.
					gameResult[i].avatarUrl = playerData.skinUrlList[0];
					GetComponent<AsyncImageDownload>().SetAsyncImage(gameResult[i].avatarUrl, skin[i]);
				}
			}

			nickname[i].text = gameResult[i].nickname;
			nickname[i].gameObject.SetActive(true);
			Text scorenum = score[i].transform.Find("Text").GetComponent<Text>();
			scorenum.text = gameResult[i].scoreSet.totalScore + "分";
			score[i].SetActive(true);

			skin[i].gameObject.SetActive(true);
            if (gameResult[i].playerId == NetManager.Instance().userData.userid)
            {
				// A non-negative standing change offers the diamond ad button and a negative one
				// offers the protect ad button, each only if CommonFunc allows ads for that case.
				// These buttons are only switched on here, never off.
				if(gameResult[i].addStanding >= 0)
				{
					if (CommonFunc.CouldPlayAdInGame(true))
						transform.Find("Content/Buttons/ButtonDiamond").gameObject.SetActive(true);
                }
                else
                {
					if (CommonFunc.CouldPlayAdInGame(false))
						transform.Find("Content/Buttons/ButtonProtect").gameObject.SetActive(true);
                }

                flagme[i].gameObject.SetActive (true);
                textExp.text=""+gameResult[i].addExp;          
                textGold.text=""+gameResult[i].addGold;
                textStanding.text=""+gameResult[i].addStanding;
            }
            else
            {
                    flagme[i].gameObject.SetActive (false);
            }

			// iswin 0 and 1 both count as a win; this runs only for the local player's entry.
			if (gameResult[i].playerId != NetManager.Instance().userData.userid)
			{
				continue;
			}
			if (0 == gameResult[i].iswin || 1 == gameResult[i].iswin)
			{
				Cita_AudioManager.Instance.PlayGameOver("music_game_winner");		
			}
			else
			{
                Cita_AudioManager.Instance.PlayGameOver("music_game_lose");
			}
		}
        // With an even result count below the slot count, the slot right after the last result is
        // also shown, keeping whatever nickname, score text and skin it already held. For example,
        // 4 results and 6 slots also show slot 4.
        if(gameResult.Count % 2 == 0 && gameResult.Count < nickname.Length)
        {
            nickname[gameResult.Count].gameObject.SetActive(true);
            score[gameResult.Count].SetActive(true);
            skin[gameResult.Count].gameObject.SetActive(true);
        }

		gameObject.SetActive (true);
	}

	public void BtnGameContinue()
    {
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");	

        // Replay rounds ignore the continue button after playing its click sound.
        if (Cita_Game.Instance().IsRunMode(RunMode.Replay))
        {
            return;
        }
		if(Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            // Leaving the tutorial switches to online mode and leaves the room before the Hall
            // scene loads.
            Cita_Game.SetRunMode(RunMode.Online);

            NetManager.Instance().RequestLeaveRoom();
            //下一局进入匹配界面
            SceneManager.LoadScene("Hall");
        }
		else
        {
            CommonFunc.FinishGame ();
             Cita_AudioManager.Instance.StopAllSound();

        }
    }
	public void BtnGameShared()
    {
		//观看模式没有分享按钮，这里处理
        if (Cita_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
		
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

        GlobalListener gmlistener = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
		gmlistener.ShareSDK_ShareScore ();
	}

	public void OnClickButtonProtect ()
	{
        if (Cita_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        // The flag passed here matches the one given to CouldPlayAdInGame in Show for this button.
        CommonFunc.PlayAdsInGame (false, transform.Find("Content/Buttons/ButtonProtect").gameObject);
	}

	public void OnClickDiamond()
	{
        if (Cita_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		CommonFunc.PlayAdsInGame (true, transform.Find("Content/Buttons/ButtonDiamond").gameObject);
	}
}
