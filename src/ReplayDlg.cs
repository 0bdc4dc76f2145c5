/*
 * Plays back a recorded match by passing the saved message strings in userData.replayNetMsgList,
 * one at a time, to the live game message handler. StartPlay sets per-game timing and moves index
 * to the first message to play. Update advances a timer and plays the next message through
 * PlayMsgInside once the current interval has passed. For games flagged with bReadyPlayNetMsg,
 * Update plays only the first message and later steps come through PlayReplayMsgByGame or the play
 * and next buttons. Each played message refreshes the progress bar and countdown ring, and flies
 * that step's barrage comments.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReplayDlg : MonoBehaviour
{
	[SerializeField]
	GameObject play;
	[SerializeField]
	GameObject pause;
	[SerializeField]
	Button next;
	[SerializeField]
	Text num;
	[SerializeField]
	Image progress;
	[SerializeField]
	GameObject progressHandle;
	[SerializeField]
	Image countDown;
	[SerializeField]
	GameObject commentRoot;
	[SerializeField]
	BarrageDlg barrageDlg;

	[SerializeField]
	GameObject recommendBtnRoot;
	[SerializeField]
	Image imgCurtain;
	[SerializeField]
	Sprite sprCurtainOpen;
	[SerializeField]
	Sprite sprCurtainClose;
	[SerializeField]
	Image imgSpeed;
	[SerializeField]
	Sprite sprSpeed4;
	[SerializeField]
	Sprite sprSpeed1;
	[SerializeField]
	Image imgSupport;
	[SerializeField]
	Sprite sprSupported;

	/// <summary>
	/// Records a support for the current step of the recommended record; a negative record id means
	/// there is no record to support.
	/// </summary>
	public void OnClick_Support()
	{
		int id = NetManager.Instance().userData.curRecommendRecordInfo.recordid;
		if (id < 0)
		{
			return;
		}

		imgSupport.sprite = sprSupported;

		// GetCurStep is index - 1, which after a message has played is the list position of that
		// message.
		int curStep = GetCurStep();
		WebSendMessage.Instance().SendAddGameRecordSupport(id, curStep);
	}

	/// <summary>
	/// Toggles the barrage layer and swaps the curtain icon to match its new state.
	/// </summary>
	public void OnClick_SwitchCurtain()
	{
		bool b = barrageDlg.gameObject.activeSelf;
		barrageDlg.gameObject.SetActive(!b);
		// b is the old state, so an inactive barrage that has just been shown gets the open
		// sprite.
		imgCurtain.sprite = b == false ? sprCurtainOpen : sprCurtainClose;
	}

	/// <summary>
	/// Playback is paused while the comment box is open so the step does not move on during typing.
	/// </summary>
	public void OnClick_Comment()
	{
		commentRoot.SetActive(true);
		OnClick_Pause();
	}
	
	/// <summary>
	/// Ignores empty text and games without a record id. Otherwise it uploads the comment for the
	/// current step, shows it at once in the barrage and resumes playback.
	/// </summary>
	public void SendComment(string comment)
	{
		if (string.IsNullOrEmpty(comment))
		{
			return;
		}
		int id = NetManager.Instance().userData.curRecommendRecordInfo.recordid;
		if (id < 0)
		{
			return;
		}

		int curStep = GetCurStep();
		WebSendMessage.Instance().SendAddGameRecordComment(id, curStep, comment);
		// True marks this as the local user's own comment, unlike DoFlyComment, which passes
		// false.
		barrageDlg.FlyOneComment(comment, NetManager.Instance().userData.isvip, true);
		commentRoot.SetActive(false);
		OnClick_Play();
	}
	
	public void OnClick_Return()
	{
		CommonFunc.ReturnSceneFromReplay();
	}

	/// <summary>
	/// Only the button states are reset here; restarting the replay itself is left to
	/// CommonFunc.ReplayStart.
	/// </summary>
	public void OnClick_Restart()
	{
		play.SetActive(true);
		pause.SetActive(false);

		CommonFunc.ReplayStart();
	}
	/// <summary>
	/// Replays in bReadyPlayNetMsg mode are not advanced by the timer, so resuming plays the next
	/// message right away.
	/// </summary>
	public void OnClick_Play()
	{
		bPause = false;
		play.SetActive(false);
		pause.SetActive(true);

		next.interactable = false;

		if (bReadyPlayNetMsg == true)
		{
			PlayMsgInside(false);
		}
	}

	public void OnClick_Pause()
	{
		bPause = true;
		play.SetActive(true);
		pause.SetActive(false);
	}

	/// <summary>
	/// Plays one message on demand while paused. Resetting fLastPlayTime restarts the countdown so
	/// the next timed step is a full interval away.
	/// </summary>
	public void OnClick_PlayNext()
	{
		next.interactable = false;

		fLastPlayTime = fTime;
		PlayMsgInside(false);
	}

	public static bool bGoBackLogin = false;//为了闪屏时判断是否从登录界面进来，当为true则回退到登录界面

	/// <summary>
	/// Seconds between timed steps. StartPlay sets it per game and ChangeIntervalByCode or
	/// PlayReplayMsgByGame may change it after each message.
	/// </summary>
	float interval = 2.5f;

	bool bPause;

	/// <summary>
	/// Position in list of the next message to play.
	/// </summary>
	int index;
	float fLastPlayTime;
	float fTime;

	List<string> list;

	/// <summary>
	/// Must run after Awake, because DoFlyComment uses the list that Awake creates.
	/// </summary>
	public void StartPlay()
	{
		HideButtons();

		GameStart();

		bPause = false;
		index = 1;
		fLastPlayTime = 0;
		fTime = 0;
		
		list = NetManager.Instance().userData.replayNetMsgList;

		// Every branch leaves this equal to list.Count, so PlayMsgInside stops at the end of the
		// list.
		nLoopMsgCount = list.Count;
		GameType gameid = (GameType)NetManager.Instance().userData.gameid;
		switch (gameid)
		{
			case GameType.Carcassonne:
				interval = 3.0f;
				nLoopMsgCount = list.Count;
				break;
			case GameType.Duel:
				interval = 3.0f;
				nLoopMsgCount = list.Count;
				break;
			// These games set bReadyPlayNetMsg and keep the current interval (2.5 on a fresh
			// component). Their first message is played after firstIntervalByGame.
			case GameType.Stones:
				bReadyPlayNetMsg = true;
				firstIntervalByGame = 1.0f;
				break;
			case GameType.Bricks:
				bReadyPlayNetMsg = true;
				firstIntervalByGame = 1.0f;
				break;
			case GameType.CatanIsland:
				interval = 3.0f;
				nLoopMsgCount = list.Count;
				break;
			case GameType.BearsPark:
				interval = 3.0f;
				nLoopMsgCount = list.Count;
				break;
			case GameType.Dominion:
				interval = 3.0f;
				nLoopMsgCount = list.Count;
				break;
			case GameType.Citadels:
				interval = 5f;
				nLoopMsgCount = list.Count;
				break;
			case GameType.Uno:
				interval = 0.5f;
				nLoopMsgCount = list.Count;
				break;
			case GameType.Gizmos:
				bReadyPlayNetMsg = true;
				firstIntervalByGame = 0.5f;
				break;
			default:
				interval = 3.0f;
				nLoopMsgCount = list.Count;
				break;
		}

		play.SetActive(false);
		pause.SetActive(true);
		next.interactable = false;

		// The progress bar is drawn while index is still 1, which shows step 0 as "0/N". Index
		// then jumps to 2, so list[0] and list[1] are never replayed, and N is list.Count - 2.
		RefreshProgress();

		//第一条消息都一样,跳过
		index = 2;//单独从1开始方便循环里面直接取值
	}

	/// <summary>
	/// Recommend buttons and barrage appear only for a record id above zero.
	/// </summary>
	void HideButtons()
	{
		bool bShow = NetManager.Instance().userData.curRecommendRecordInfo.recordid > 0;
		recommendBtnRoot.SetActive(bShow);
		barrageDlg.gameObject.SetActive(bShow);
	}

	/// <summary>
	/// Only Carcassonne needs an explicit start call on its message handler before replay messages
	/// arrive.
	/// </summary>
	void GameStart()
	{
		GameType gameid = (GameType)NetManager.Instance().userData.gameid;
		switch (gameid)
		{
			case GameType.Carcassonne:
				{
					NetRecvMsgCarcassonne msg = null;
					if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
					{
						msg = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
					}
					if (msg != null)
					{
						msg.NetGameStart(true);
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// fTime uses Time.deltaTime, so 4x speed also shortens every interval fourfold.
	/// </summary>
	void Update()
	{
		fTime += Time.deltaTime;
		
		// Once the interval has passed, the ring is filled. A paused replay then enables the next
		// button instead of playing.
		if (fTime - fLastPlayTime > interval)
		{
			fLastPlayTime = fTime;
			if (index < list.Count)
			{
				countDown.fillAmount = 1;
				if (bPause == true && next.IsInteractable() == false)
				{
					next.interactable = true;
				}
			}

			if (bPause == true)
			{
				return;
			}
			

			// Timer-driven mode plays one message per elapsed interval.
			if (bReadyPlayNetMsg == false)
			{
				PlayMsgInside(false);
			}			

			// In bReadyPlayNetMsg mode, Update plays only the first message (index 2).
			if (bReadyPlayNetMsg == true && index == 2)
			{
				//face 开场发完消息后不会暂停，，，，会连续运行。。。所以对面10块记牌器延迟一下再运行
				PlayReplayMsgByGame(firstIntervalByGame);
			}
		}
		else
		{
			if (index < list.Count)
			{
				if (bPause == true && Mathf.Abs(countDown.fillAmount - 1.0f) <= 0.001f)
				{
					//已经暂停状态，且进度条已经走满的，不再设置进度条
					return; 
				}
				// The ring fills as the interval passes. For example, with an interval of 3 and
				// 1.5 seconds gone, the fill is 0.5.
				countDown.fillAmount = (fTime - fLastPlayTime) / interval;
			}
		}
	}

	/// <summary>
	/// With bEndMsg true it jumps straight to the last message, whatever index was. Each call runs
	/// the message, sets the next delay, flies comments, refreshes the UI and then increments
	/// index.
	/// </summary>
	void PlayMsgInside(bool bEndMsg = false)
	{
		if (bEndMsg == true)
		{
			index = list.Count - 1;
		}
		else
		{
			if (index >= nLoopMsgCount)
			{
				//超过循环消息，不再直接播报				
				return;
			}
		}
		
		NetManager.Instance().netRecvMsg.RecvMessageInGame(list[index]);

		// Must run while index still points at the message just played, since GetCode and the
		// handlers read list[index].
		ChangeIntervalByCode();

		DoFlyComment();
		Refresh();
		int id = NetManager.Instance().userData.curRecommendRecordInfo.recordid;
		if (id > 0)
		{
			// A play report is sent once, when the message at list.Count / 4 + 1 plays. For
			// example, a 20-message list reports at index 6.
			int onefourth = list.Count / 4 + 1;
			if (index == onefourth)
			{
				WebSendMessage.Instance().SendAddGameRecordPlay(id);
			}
		}
		index += 1;
	}

	public void PlayFinalReplayMsg()
	{
		//游戏结束立马播放最后一条结束消息
		PlayMsgInside(true);
	}

	/// <summary>
	/// Peeks at the next unplayed message without advancing index.
	/// </summary>
	public string GetReplayMsg()
	{
		if (index < list.Count)
		{
			//如果查看器是接在对局之后的，收不到end消息，所以该返回空消息			
			return list[index];
		}		
		return string.Empty;
	}

	/// <summary>
	/// Plays the next message unless paused or past the end, then uses fInterval as the following
	/// delay instead of the per-game lookup.
	/// </summary>
	public void PlayReplayMsgByGame(float fInterval)
	{
		if (bPause == true)
		{
			return;
		}
		if (index >= list.Count)
		{
			return;
		}

		NetManager.Instance().netRecvMsg.RecvMessageInGame(list[index]);

		interval = fInterval;

		DoFlyComment();
		Refresh();
		int id = NetManager.Instance().userData.curRecommendRecordInfo.recordid;
		if (id > 0)
		{
			int onefourth = list.Count / 4 + 1;
			if (index == onefourth)
			{
				WebSendMessage.Instance().SendAddGameRecordPlay(id);
			}

		}
		index += 1;
	}

	int GetCurStep()
	{
		return index - 1;
	}

	/// <summary>
	/// Progress runs from 0 to list.Count - 2 played steps. With 12 messages and step 5, fPro is
	/// 0.5.
	/// </summary>
	void RefreshProgress()
	{
		float fPro = 1.0f;
		if (list.Count > 2)
		{
			fPro = GetCurStep() / (list.Count - 2.0f);
			progress.fillAmount = fPro;
		}		
		// Maps fPro from 0..1 to a handle x of -300..300. Lists of two or fewer messages keep fPro
		// at 1, so the handle sits at 300.
		progressHandle.transform.localPosition = new Vector2(fPro * 600 - 300, 0);
		num.text = string.Format("{0}/{1}", GetCurStep(), list.Count - 2);
	}

	void Refresh()
	{
		RefreshProgress();
		// index equals list.Count - 1 only while the last message is being played, so every
		// control is locked and the ring stays full.
		if (index == list.Count - 1)
		{
			play.GetComponent<Button>().interactable = false;
			pause.GetComponent<Button>().interactable = false;
			next.interactable = false;
			countDown.fillAmount = 1;
		}
		else
		{
			countDown.fillAmount = 0;
		}
	}

	public void LaterRunReplayMsg()
	{
		// The method name string must match LaterFunc. Invoke's 0.2 s delay also follows
		// Time.timeScale.
		Invoke("LaterFunc", 0.2f);
	}

	void LaterFunc()
	{
		PlayReplayMsgByGame(1.0f);
	}

	/// <summary>
	/// Parses the characters from position 8 up to the first comma as an integer. If the comma sits
	/// at position 8 or earlier, or is absent, the result is 0. int.Parse throws on non-numeric
	/// text.
	/// </summary>
	int GetCode()
	{
		int nIndex = list[index].IndexOf(',');
		if (nIndex > 8)
		{
			string subcode = list[index].Substring(8, nIndex - 8);//得到方法
			int code = int.Parse(subcode);
			return code;
		}
		return 0;
	}

	int nLoopMsgCount;
	/// <summary>
	/// When true, Update plays only the first message on its own; StartPlay sets it for three game
	/// types.
	/// </summary>
	bool bReadyPlayNetMsg;
	float firstIntervalByGame;	
	/// <summary>
	/// Sets the delay after the message just played by asking that game's handler. Games with no
	/// case here keep the interval from StartPlay.
	/// </summary>
	void ChangeIntervalByCode()
	{
		GameType gameid = (GameType)NetManager.Instance().userData.gameid;
		switch (gameid)
		{
			case GameType.Carcassonne:
				{
					int code = GetCode();
					NetRecvMsgCarcassonne msg = null;
					if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
					{
						msg = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
					}
					if (msg != null)
					{
						interval = msg.GetReplayMessageDelayTime(code);
					}
				}
				break;
			case GameType.Manila:
				{
					int code = GetCode();
					NetRecvMsgManila msg = null;
					if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgManila)
					{
						msg = (NetRecvMsgManila)NetManager.Instance().netRecvMsg.gameRecvMsg;
					}
					if (msg != null)
					{
						interval = msg.GetReplayMessageDelayTime(code);
					}
				}
				break;
			case GameType.Duel:
				{
					NetRecvMsgDuel msg = null;
					if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgDuel)
					{
						msg = (NetRecvMsgDuel)NetManager.Instance().netRecvMsg.gameRecvMsg;
					}
					if (msg != null)
					{
						// These handlers take the whole message string, while Carcassonne, Manila
						// and Uno take the numeric code from GetCode.
						interval = msg.GetReplayMessageDelayTime(list[index]);
					}
				}
				break;
			case GameType.Dominion:
				{
					NetRecvMsgDominion msg = null;
					if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgDominion)
					{
						msg = (NetRecvMsgDominion)NetManager.Instance().netRecvMsg.gameRecvMsg;
					}
					if (msg != null)
					{
						interval = msg.GetReplayMessageDelayTime(list[index]);
					}
				}
				break;
			case GameType.Art:
				{
					NetRecvMsgArt msg = null;
					if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgArt)
					{
						msg = (NetRecvMsgArt)NetManager.Instance().netRecvMsg.gameRecvMsg;
					}
					if (msg != null)
					{
						interval = msg.GetReplayMessageDelayTime(list[index]);
					}
				}
				break;
			case GameType.LoveLetter:
				{
					NetRecvMsgLoveLetter msg = null;
					if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgLoveLetter)
					{
						msg = (NetRecvMsgLoveLetter)NetManager.Instance().netRecvMsg.gameRecvMsg;
					}
					if (msg != null)
					{
						interval = msg.GetReplayMessageDelayTime(list[index]);
					}
				}
				break;
			case GameType.Uno:
				{
					int code = GetCode();
					NetRecvMsgUno msg = null;
					if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgUno)
					{
						msg = (NetRecvMsgUno)NetManager.Instance().netRecvMsg.gameRecvMsg;
					}
					if (msg != null)
					{
						interval = msg.GetReplayMessageDelayTime(code);
					}
				}
				break;
		}
	}

	bool bSpeed4Time;
	public void OnClick_SpeedUp4Times()
	{
		bSpeed4Time = !bSpeed4Time;
		ChangePlaySpeed(bSpeed4Time);
	}

	/// <summary>
	/// Time.timeScale is global, so this affects every scaled timer and animation. fixedDeltaTime
	/// is scaled with it (0.08 at 4x) so physics steps per frame stay the same.
	/// </summary>
	void ChangePlaySpeed(bool bSpeedUp)
	{
		if (bSpeedUp == true)
		{
			Time.timeScale = 4;
			Time.fixedDeltaTime = 0.02F * Time.timeScale;
			imgSpeed.sprite = sprSpeed4;
		}
		else
		{
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02F * Time.timeScale;
			imgSpeed.sprite = sprSpeed1;
		}
	}

	/// <summary>
	/// Restores normal speed so a 4x setting does not outlive this dialog.
	/// </summary>
	void OnDestroy()
	{
		ChangePlaySpeed(false);
	}

	List<RecommendRecordInfo.Comment> commentList;
	/// <summary>
	/// Flies every stored comment whose step matches the current step. The shared list is cleared
	/// first so comments from an earlier step are not shown again.
	/// </summary>
	void DoFlyComment()
	{
		int step = GetCurStep();
		RecommendRecordInfo recordInfo = NetManager.Instance().userData.curRecommendRecordInfo;
		commentList.Clear();
		for (int i = 0; i < recordInfo.commentList.Count; i++)
		{
			if (recordInfo.commentList[i].step == step)
			{
				commentList.Add(recordInfo.commentList[i]);
			}
		}

		int nCommentCount = commentList.Count;
		for (int i = 0; i < nCommentCount; i++)
		{
			barrageDlg.FlyOneComment(commentList[i].comment, commentList[i].bVIP, false);
		}
	}

	void Awake()
	{
		commentList = new List<RecommendRecordInfo.Comment>();
	}
}
