/*
 * Drives one seat at the Uno table: name, avatar, seat sprites, offline and VIP markers, a
 * two-digit turn countdown, and the card ids in that hand. Awake caches child components found by
 * fixed names, so the prefab must contain them. Update counts fTotalTime down each frame and
 * redraws the digits while it is positive; RefreshTurn and SetCountdown set it again.
 * AI_HandleTurn picks a random playable card through the controller's game data, or asks to draw.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class Uno_Player : MonoBehaviour
{
	[SerializeField]
	private Transform cardsRoot;
	[SerializeField]
	private Sprite[] sprCountDown;
	[SerializeField]
	private Image imgCountDownTen;
	[SerializeField]
	private Image imgCountDownOne;
	[SerializeField]
	private Transform offLine;
	[SerializeField]
	private Transform selectGlow;
	[SerializeField]
	private Transform vip;

	public bool bUno;
	public int userid;
	public List<int> cardIDList;
	private List<int> castCardIndex = new List<int>();

	private Text txtName;
	private GameObject goSound;
	private Image imgSeatNum;
	private Image imgSeatBorder;
	private Image imgTip;
	private Image imgHead;
	private Image imgAvatar;
	private AsyncImageDownload asyncHead;
	private AsyncImageDownload asyncAvatar;

	/// <summary>
	/// Seconds left in the current turn; the tens and ones digits each index sprCountDown.
	/// </summary>
	private float fTotalTime = 45;
	private bool bPlaySound = false;
	/// <summary>
	/// One-shot flags so each warning sound plays once per turn; RefreshTurn sets both back to
	/// true.
	/// </summary>
	private bool bSoundTen = true;
	private bool bSoundFive = true;

	private void Awake()
	{
		cardIDList = new List<int>();
		txtName = transform.Find("TextName").GetComponent<Text>();
		imgSeatNum = transform.Find("ImageNum").GetComponent<Image>();
		imgSeatBorder = transform.Find("ImageHeadBorder").GetComponent<Image>();
		imgTip = transform.Find("ImageTip").GetComponent<Image>();
		imgHead = transform.Find("ImageHeader").GetComponent<Image>();
		imgAvatar = transform.Find("ImageAvatar").GetComponent<Image>();
		asyncHead = transform.Find("ImageHeader").GetComponent<AsyncImageDownload>();
		asyncAvatar = transform.Find("ImageAvatar").GetComponent<AsyncImageDownload>();
		goSound = transform.Find("ImageSound").gameObject;

		// In watch and online modes the name starts blank until RefreshData supplies one.
		if(Uno_GameController.runMode == RunMode.Watch
			|| Uno_GameController.runMode == RunMode.Online)
		{
			txtName.text = string.Empty;
		}
	}

	private void Update()
	{
		fTotalTime -= Time.deltaTime;
		if(fTotalTime > 0) RefreshTime();
	}

	private void RefreshTime()
	{
		// Truncates the time, e.g. 37.6 seconds shows tens sprite 3 and ones sprite 7.
		int t = (int)fTotalTime;
		imgCountDownTen.sprite = sprCountDown[t / 10];
		imgCountDownOne.sprite = sprCountDown[t % 10];

		// Only the local player's seat plays the warnings, at 10 and at 5 seconds.
		if(bPlaySound)
		{
			if(t == 10 && bSoundTen)
			{
				bSoundTen = false;
                Uno_GameController.Instance().PlaySoundCountdown(true);
			}
			else if(t == 5 && bSoundFive)
			{
				bSoundFive = false;
                Uno_GameController.Instance().PlaySoundCountdown(false);
			}
		}
	}

	public void RefreshData(RoomMemberData data, Sprite sprNum, Sprite sprBorder)
	{
		userid = data.userid;

		vip.gameObject.SetActive(data.isvip);

		offLine.gameObject.SetActive(data.offLine);
		imgSeatNum.sprite = sprNum;
		imgSeatBorder.sprite = sprBorder;
		// Marks this seat as the local user, which enables its countdown sounds.
		bPlaySound = userid == NetManager.Instance().userData.userid;

		// The first skin url is used as the avatar image.
		RefreshNameAndAvatar(data.nickName, data.iconUrl, data.skinUrlList[0]);
	}

	public void RefreshDataInSingleMode(int userID, Sprite sprNum, Sprite sprBorder)
	{
		userid = userID;
		imgSeatNum.sprite = sprNum;
		imgSeatBorder.sprite = sprBorder;
		// In single mode the seat with id 1 counts as the local player.
		bPlaySound = (userid == 1);
	}

	public void RefreshNameAndAvatar(string strName, string headUrl, string avatarUrl)
	{
		txtName.text = strName;
		asyncHead.SetAsyncImage(headUrl, imgHead);
		asyncAvatar.SetAsyncImage(avatarUrl, imgAvatar);
	}

	public void RefreshSpeakerStatus(bool bStatus)
	{
		if(bStatus != goSound.gameObject.activeSelf)
		{
			goSound.SetActive(bStatus);
		}
	}

	public string GetPlayerName()
	{
		return txtName.text;
	}

	public void RefreshTurn(bool bIsMyTurn, float fCountdown)
	{
		selectGlow.gameObject.SetActive(bIsMyTurn);
		imgCountDownTen.gameObject.SetActive(bIsMyTurn);
		imgCountDownOne.gameObject.SetActive(bIsMyTurn);
		// Each turn change restarts the countdown, re-arms both sounds and hides the tip.
		fTotalTime = fCountdown;
		bSoundTen = true;
		bSoundFive = true;
		imgTip.gameObject.SetActive(false);

		RefreshTime();
	}

	public void AI_HandleTurn()
	{
		// Collects the indexes of all playable cards and casts one chosen at random, e.g. playable
		// cards at 1 and 4 give Range(0,2), which maps to index 1 or 4; with none, it requests a
		// draw.
		castCardIndex.Clear();
		for(int i = 0; i < cardIDList.Count; i++)
		{
			if(Uno_GameController.Instance().gameData.CouldCastCard(cardIDList[i]))
			{
				castCardIndex.Add(i);
			}
		}

		if(castCardIndex.Count > 0)
		{
			int nIndex = UnityEngine.Random.Range(0, castCardIndex.Count);
			nIndex = castCardIndex[nIndex];
			int nCardID = cardIDList[nIndex];
			Uno_GameController.Instance().CastFromOtherPlayer(userid, nCardID);
		}
		else
		{
			Uno_GameController.Instance().RequestDrawCard(userid);
		}
	}

	public bool CouldCastAnyCard()
	{
		for(int i = 0; i < cardIDList.Count; i++)
		{
			if(Uno_GameController.Instance().gameData.CouldCastCard(cardIDList[i]))
			{
				return true;
			}
		}

		return false;
	}

	public bool ExistSameColorCard(int color)
	{
		for(int i = 0; i < cardIDList.Count; i++)
		{
			int tmp = Uno_Data.GetCardColor(cardIDList[i]);
			// Color values of 4 or more never match, even when equal to color.
			if(tmp < 4 && tmp == color) return true;
		}

		return false;
	}

	public void RefreshCardCount()
	{
		// Shows one card back per card, up to 30; missing children are cloned from the first
		// child, which must exist, and extras are hidden, e.g. 12 cards with 8 children clones 4.
		int nMax = 30;

		int len = cardIDList.Count;
		len = Mathf.Min(len, nMax);
		len = Mathf.Max(len, 0);

		for(int i = cardsRoot.childCount; i < len; i++)
		{
			Transform tran = Instantiate(cardsRoot.GetChild(0));
			tran.localScale = Vector3.one;
			tran.SetParent(cardsRoot, false);
		}

		for(int i = 0; i < cardsRoot.childCount; i++)
		{
			cardsRoot.GetChild(i).gameObject.SetActive(i < len);
		}
	}

	public void RemoveCardID(int cardID)
	{
		// Removes only the first match, so with duplicate ids one copy goes per call.
		for(int i = 0; i < cardIDList.Count; i++)
		{
			if(cardIDList[i] == cardID)
			{
				cardIDList.RemoveAt(i);
				break;
			}
		}
	}

	// 主要用于清理等待发牌列表
	public void ClearCardInHeap(List<int> list)
	{
		// For each card in this hand, removes one matching id from list, searching from its end;
		// duplicates are removed one for one.
		for(int i = 0; i < cardIDList.Count; i++)
		{
			for(int j = list.Count - 1; j >= 0; j--)
			{
				if(list[j] == cardIDList[i])
				{
					list.RemoveAt(j);
					break;
				}
			}
		}
	}

	public void RefreshTip(Sprite spr)
	{
		// 托管玩家就显示不了Tip的
		if(imgTip != null)
		{
			imgTip.gameObject.SetActive(true);
			imgTip.sprite = spr;
		}
	}

	public void HideTip()
	{
		if(imgTip != null) imgTip.gameObject.SetActive(false);
	}

	public void RefreshOffline(bool bOffline)
	{
		offLine.gameObject.SetActive(bOffline);
	}

	public void ResetCountdown()
	{
		// With the time at zero, Update stops redrawing the digits.
		fTotalTime = 0;
		imgCountDownOne.gameObject.SetActive(false);
		imgCountDownTen.gameObject.SetActive(false);
	}

	public void SetCountdown(float fTime)
	{
		fTotalTime = fTime;
		imgCountDownOne.gameObject.SetActive(true);
		imgCountDownTen.gameObject.SetActive(true);
	}

	public void OnClick_PlayerInfo()
	{
		// In single, replay and tutorial modes the click does nothing.
		if(Uno_GameController.runMode == RunMode.Single
			|| Uno_GameController.runMode == RunMode.Replay
			|| Uno_GameController.runMode == RunMode.Tutorial)
		{
			return;
		}

		CommonFunc.ShowGiftDlg("/Canvas", userid);
	}
}
