/*
 * Sets up the game scene for the chosen mode (guide, single, online or replay), runs the acting
 * seat's turn countdown, and handles the confirmed exit. In online and replay modes, Start finds
 * the local seat by matching the user id in the room member list; a seat of -1 means the user is
 * only watching. That seat decides which seat's cards are viewed and whether the local player can
 * act. Update counts timeNow down each frame, while the exit handler zeroes it and tears down the
 * mode's session.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public partial class BearsPark_GameControl : AlvaraNormalGameControl
{
	// 地图，准备用克隆的
	public GameObject Prefab_Map;
	public GameObject Prefab_Map_UI;
	// 卡片资源，可以从里面读出自己的图片数据
	public Sprite[] resourceSprites;
	// 卡片，放9种地图的信息
	public List<GameObject> Prefab_Cards;
	public GameObject Prefab_Card_UI;
	public Sprite[] cardSprites_UI;
	public Sprite[] bjxHouseSprites_UI;
	public Sprite[] xmHouseSprites_UI;
	public Sprite[] gbxHouseSprites_UI;
	public Sprite[] wwxHouseSprites_UI;
	// 计分卡，放一张
	public GameObject Prefab_ScoreCard;
	public GameObject Prefab_ScoreCard_UI;
	public GameObject Prefab_Score;
	// 金卡，一共三张
	public GameObject Prefab_GoldCard_UI;
	public Sprite[] goldSprites_UI;

	public GameObject Prefab_ChooseCard;
	public GameObject Prefab_ChooseMap;
	public Sprite[] numSprites;
	public GameObject Prefab_Spark;

	public Sprite[] seatNumSprites;
	public GameObject toastView;
	public Text toastText;

	// 帮助文本
	public GameObject helpINfo_goldCard;
	public Text text_helpInfo_goldCard;


	public Button btn_card1;
	public Button btn_card2;
	public Button btn_card3;
	public Button btn_map;
	public GameObject view_cards;
	public GameObject view_map;
	public GameObject falg_Resource1;
	public GameObject falg_Resource2;
	public GameObject numCard1;
	public GameObject numCard2;
	public GameObject numCard3;
	public GameObject numMap;

	public Text text_numCard1;
	public Text text_numCard2;
	public Text text_numCard3;
	public Text text_numMap;

	// 积分纪录
	public Transform transform_socre;
	public List<Transform> transform_golds;
	public Transform view_mineCards;
	// 自己的牌类型
	public GameObject selfCards;

	public List<BearsPark_PlayerControl> players;
	public Transform transform_center;
	public List<Transform> transform_playersMaps;
	public Transform view_touchMarker;
    public AudioClip sound_yourTurn;
    public AudioClip sound_timeAlert5;
    public AudioClip sound_timeAlert10;
    public AudioClip sound_cancel;
    public AudioClip sound_fail;
    public AudioClip sound_finishMap;
    public AudioClip sound_openCards;
    public AudioClip sound_aResource;
    public AudioClip sound_putMap;
    public AudioClip sound_putCard;
    public AudioClip sound_rotateCard;
    public AudioClip sound_sureBtn;
    public AudioClip sound_endCount;
    public AudioClip sound_victory;
    public AudioClip sound_sendGoldCard;
    public AudioClip sound_sendResource;
    public AudioClip sound_exit;
    public AudioClip sound_chooseResource;
    public AudioClip sound_error;


    // /////////////////////////////////////////////////////////////////
    List<BearsPark_CardBean> wcCardBeans = new List<BearsPark_CardBean>();						// 空白卡
	List<BearsPark_CardBean> playgroundBeans = new List<BearsPark_CardBean>();					// 游乐场
	List<BearsPark_CardBean> foodStreetBeans = new List<BearsPark_CardBean>();					// 美食街
	List<BearsPark_CardBean> riverBeans = new List<BearsPark_CardBean>();						// 河流
	List<BearsPark_CardBean> houses_bjxBeans = new List<BearsPark_CardBean>();					// 屋子（变价销)
	List<BearsPark_CardBean> houses_xmBeans = new List<BearsPark_CardBean>();					// 屋子（项目）
	List<BearsPark_CardBean> houses_gbxBeans = new List<BearsPark_CardBean>();					// 屋子（高闭销)
	List<BearsPark_CardBean> houses_wwxBeans = new List<BearsPark_CardBean>();					// 屋子（外围销)
	List<BearsPark_CardBean> fenceBeans = new List<BearsPark_CardBean>();                        // 栅栏

    List<BearsPark_MapBean> maps1Beans = new List<BearsPark_MapBean>();
    List<BearsPark_MapBean> maps2Beans = new List<BearsPark_MapBean>();
	
    List<BearsPark_ScoreCardBean> scoreCardBeans = new List<BearsPark_ScoreCardBean>();				// 计分卡
	List<List<BearsPark_GoldCardBean>> goldCardBeansList = new List<List<BearsPark_GoldCardBean>>();	    // 国宝卡
	
	List<GameObject> scoreCards = new List<GameObject>();								// 计分卡
	/// <summary>
	/// Three empty inner lists are created up front, so indexes 0 to 2 can be filled without
	/// creating them first.
	/// </summary>
	List<List<GameObject>> goldCards = new List<List<GameObject>>{
		new List<GameObject>(),
		new List<GameObject>(),
		new List<GameObject>()
	};							// 国宝卡

	// ////////////////////////////////////////////////////////////
	// 计时器
	float timeNow = 0f;
	// 模拟服务端
	BearsPark_Master singleMaster;
	// 自己的位置
	int meSeat = -1;
	// 行动者
	int turnSeat;
	// 自己的行动类型
	BearsPark_PlayerActionState actionType;
	// 外置的覆盖片
	List<BearsPark_MapPiceControl> coverPices;
	// 整块的覆盖片
	BearsPark_MapPiceControl coverFirstPice;
	// 资源选择
	List<int> canChooseResource;
	// 不可撤销的action
	BearsPark_ActionBean actionBean_hold;
	// 操作的卡片
	BearsPark_CardControl createCard_hold;
	// 选中的卡片
	BearsPark_CardChooseControl choosedCardControl;
	// 选中的地图
	BearsPark_MapChooseControl choosedMapControl;
	// 适配器选中的地图
	int choosedMapType;
	// 适配器选中的放置位置
	int[] choosedMapPutPosition;
	// 操作的地图
	BearsPark_MapControl createMap_hold;
	// 必须放置
	bool needPutMap;
	//超时
	private bool isTimeOut;
	// 看牌人位置
	int watchSeat = -1;

	public GameObject view_watch;
	public Text text_watch;
	public GameObject btn_watch_close;
	private bool hasGameOver;

	/// <summary>
	/// Each mode first hides the buttons it does not use, then starts its own flow. Guide and
	/// single mode start locally. Online and replay mode build the scene from the room data.
	/// </summary>
	private void Start()
	{
		switch (BearsPark_GameSettingControl.Instance().mode)
		{
			case GameMode.Guide:
				btn_eixtGame.SetActive(false);
				btn_jumpGuid.SetActive(true);
				
				btn_showChat.SetActive(false);
				btn_mic.SetActive(false);
				btn_voice.SetActive(false);
				
				StartGuide();
				break;

			case GameMode.Single:
				btn_showChat.SetActive(false);
				btn_mic.SetActive(false);
				btn_voice.SetActive(false);
				
				// Single mode runs against a simulated master kept in singleMaster, which the exit
				// handler destroys.
				StartSingleGame(false);
				break;

			case GameMode.Online:
				btn_eixtGame.SetActive(false);
				if (GVoiceController.Instance().GetMicStatus()) {
					btn_mic.GetComponent<Image>().sprite = sprite_micOn;
				} else {
					btn_mic.GetComponent<Image>().sprite = sprite_micOff;
				}
				if (GVoiceController.Instance().GetSpeakerStatus()) {
					btn_voice.GetComponent<Image>().sprite = sprite_voiceOn;
				} else {
					btn_voice.GetComponent<Image>().sprite = sprite_voiceOff;
				}
				
				// 获得自己的位置
				foreach (RoomMemberData tmpData in NetManager.Instance().userData.roomMemberDataList)
				{
					// If no member matches, meSeat stays at -1 and the user is treated as a
					// spectator from here on.
					if (tmpData.userid == NetManager.Instance().userData.userid)
					{
						meSeat = tmpData.seatNum;
						break;
					}
				}
				// The scene is built before MoveSelfSeat and ChangeWatcher run, because those two
				// calls work on the seats the scene has just created.
				InitGameScene();
				if (meSeat != -1) {
					watchSeat = meSeat;
					MoveSelfSeat();
				} else {
					// A spectator views seat 0 by default, and their own card area is hidden
					// because they hold no cards.
					watchSeat = 0;
					selfCards.SetActive(false);
				}
				ChangeWatcher(watchSeat);
				RefreshOnlineGamePlayers();

				// 观战者退出方式修改为离开房间
				if (meSeat == -1) {
					// Spectators get the exit button because leaving, for them, means leaving the
					// room. Their microphone is switched off if it was on.
					btn_eixtGame.SetActive(true);
					if (GVoiceController.Instance().GetMicStatus()) {
						GVoiceController.Instance().SwitchMic();
					}
					btn_mic.GetComponent<Image>().sprite = sprite_micOff;
				}
                else {
                    // Surrender is offered only in a two-player game and only to a seated player.
                    if (BearsPark_GameSettingControl.Instance().playerNum == 2) {
                        btn_surrenderGame.SetActive(true);
                    }
				}

				GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
				break;

			// Replay mode uses the same seat lookup as online mode but keeps the card area
			// visible, and it sets up no voice or surrender controls.
			case GameMode.History:
				btn_eixtGame.SetActive(false);
				
				btn_showChat.SetActive(false);
				btn_mic.SetActive(false);
				btn_voice.SetActive(false);
				
				// 获得自己的位置
				foreach (RoomMemberData tmpData in NetManager.Instance().userData.roomMemberDataList)
				{
					if (tmpData.userid == NetManager.Instance().userData.userid)
					{
						meSeat = tmpData.seatNum;
						break;
					}
				}
				InitGameScene();
				if (meSeat != -1) {
					watchSeat = meSeat;
					MoveSelfSeat();
				} else {
					watchSeat = 0;
				}
				ChangeWatcher(watchSeat);
				RefreshOnlineGamePlayers();
				break;
		}
	}
	/// <summary>
	/// The countdown runs only while timeNow is positive, so setting it to 0 stops the timer.
	/// </summary>
	void Update() {
		if (timeNow > 0f) {
			// Without players there is no seat display to update, so the timer is cleared instead
			// of indexing a null list.
			if (players == null) {
				timeNow = 0f;
				return;
			}
			// Each alert fires only in the single frame where the timer crosses the threshold. For
			// example, 10.02 minus a 0.033 frame gives 9.987, so the 10-second alert fires once
			// and then no more. Alerts reach only the player whose turn it is.
			if (timeNow > 10f && timeNow - Time.deltaTime <= 10f) {
				if (turnSeat == meSeat) {
					soundPlayer.playSound(sound_timeAlert5);
					ShowToast("只剩10秒执行时间了!");
				}
			} else if (timeNow > 5f && timeNow - Time.deltaTime <= 5f) {
				if (turnSeat == meSeat) {
					soundPlayer.playSound(sound_timeAlert5);
					ShowToast("只剩5秒执行时间了!");
				}
			}
			// The displayed number is the ceiling of the remaining time. 7.01 shows 8, and after
			// the frame 6.99 shows 7, so the seat display is updated only when the whole-second
			// value changes.
			int oldT = (int)Math.Ceiling(timeNow);
			timeNow -= Time.deltaTime;
			int newT = (int)Math.Ceiling(timeNow);
			if (newT != oldT) {
				players[turnSeat].ChangeTimeNum(newT);
			}
			// The timer is clamped at 0 so the countdown stops. Only a timeout on the local
			// player's own turn cancels their pending action and sets isTimeOut. Timeouts on other
			// seats trigger nothing here.
			if (timeNow <= 0f) {
				timeNow = 0f;
				if (turnSeat == meSeat) {
					CancelAction();
					isTimeOut = true;
				}
			}
		}
	}

	public override void Btn_AlertExit_Sure_Click() {
		soundPlayer.playSound(sound_exit);
		// 确认退出
		alert_exit.SetActive(false);
		// Zeroing the timer stops Update from counting down or cancelling actions while the scene
		// is being left.
		timeNow = 0f;
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		if (BearsPark_GameSettingControl.Instance().mode == GameMode.Online) {
			// 如果是观战者就离开房间
			if (meSeat == -1) {
				NetManager.Instance().RequestLeaveRoom();
			}
			CommonFunc.FinishGame();
		} else if (BearsPark_GameSettingControl.Instance().mode == GameMode.History) {
			CommonFunc.ReturnSceneFromReplay();
		} else {
			// In local modes the simulated master is destroyed and cleared before the hall scene
			// loads, so it does not outlive the game.
			if (singleMaster != null) {
				singleMaster.DestroyMater();
				singleMaster = null;
			}
			SceneManager.LoadScene("Hall");
		}
		// Portrait orientation is restored in every mode after the mode-specific exit.
		SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);;
	}
}
