/*
 * Receives server messages for one card and ball game, turns them into table, turn and result
 * displays, and holds the scene references that the other parts of this partial class use.
 * ActAMessage parses each message into a code and a JSON body. It sends start of game, initial
 * deal, start of turn, player action and game over down their own paths, and keeps the shared
 * state (turnSeat, startSeat, playerActionState, boxBallsData, pullBalls) up to date. In Replay
 * mode, each handled start, deal or turn message schedules the next replay message after a fixed
 * delay, so the staged animations have time to run first.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gizmos游戏管理类
/// </summary>
public partial class Gizmos_GameControl : AlvaraBaseGameControl {

    /// <summary>
    /// 牌的容器的预制体
    /// </summary>
	public GameObject Prefab_DeskCard;
	/// <summary>
	/// 牌的预制体
	/// </summary>
	public GameObject Prefab_Card;
	/// <summary>
	/// 球的预制体
	/// </summary>
	public GameObject Prefab_Ball;
	/// <summary>
	/// 加分球的预制体
	/// </summary>
	public GameObject Prefab_Score;
	/// <summary>
	/// 玩家背景图
	/// </summary>
	public List<Sprite> playerBgSprites;
	/// <summary>
	/// 牌背图
	/// </summary>
	public List<Sprite> cardBackSprites;
	/// <summary>
	/// 黑色牌
	/// </summary>
	public List<Sprite> blackCardSprites;
	/// <summary>
	/// 蓝色牌
	/// </summary>
	public List<Sprite> blueCardSprites;
	/// <summary>
	/// 黄色牌
	/// </summary>
	public List<Sprite> yellowCardSprites;
	/// <summary>
	/// 红色牌
	/// </summary>
	public List<Sprite> redCardSprites;
	/// <summary>
	/// 全部颜色牌
	/// </summary>
	public Sprite fullColorCardSprite;
	/// <summary>
	/// 起始牌
	/// </summary>
	public Sprite startCardSprite;
	/// <summary>
	/// 球
	/// </summary>
	public List<Sprite> ballSprites;
	/// <summary>
	/// 牌的类型
	/// </summary>
	public List<Sprite> cardTypeSprites_append;
	public List<Sprite> cardTypeSprites_exchange;
	public List<Sprite> cardTypeSprites_order;
	public List<Sprite> cardTypeSprites_choose;
	public List<Sprite> cardTypeSprites_build;
	/// <summary>
	/// 头像技能图
	/// </summary>
	public List<Sprite> cardSkillSprites;
	/// <summary>
	/// 数字图片
	/// </summary>
	public List<Sprite> numSprites;
	/// <summary>
	/// 向左按钮
	/// </summary>
	public Sprite btn_leftArrow;
	/// <summary>
	/// 向右按钮
	/// </summary>
	public Sprite btn_rightArrow;

	/// <summary>
	/// 玩家控制类集合
	/// </summary>
	public List<Gizmos_PlayerControl> playerControls;
	/// <summary>
	/// 禁止搜索奖励
	/// </summary>
	public GameObject buff_forbidSearch;
	/// <summary>
	/// 禁止下订单奖励
	/// </summary>
	public GameObject buff_forbidOrder;
	/// <summary>
	/// 建造减1BALL
	/// </summary>
	public GameObject buff_buildOrderCardMinus1Ball;
	public GameObject buff_buildSearchCardMinus1Ball;
	public GameObject buff_buildCard2Minus1Ball;
	public GameObject buff_freeBuildCard1Num;
	/// <summary>
	/// 建造减1BALL
	/// </summary>
	public Image image_buildOrderCardMinus1Ball;
	public Image image_buildSearchCardMinus1Ball;
	public Image image_buildCard2Minus1Ball;
	public Image image_freeBuildCard1Num;
	/// <summary>
	/// 挑选数的球数
	/// </summary>
	public GameObject flag_chooseNum;
	/// <summary>
	/// 订单数
	/// </summary>
	public GameObject flag_orderNum;
	/// <summary>
	/// 搜索数
	/// </summary>
	public GameObject flag_searchNum;
	/// <summary>
	/// 可挑选状态
	/// </summary>
	public Image image_canChooseNum;
	/// <summary>
	/// 可订单状态
	/// </summary>
	public Image image_canOrderNum;
	/// <summary>
	/// 可搜索状态
	/// </summary>
	public Image image_canSearchNum;

	/// <summary>
	/// 全部的记录数
	/// </summary>
	private List<GameObject> flag1_hold = new List<GameObject>();
	private List<GameObject> flag2_hold = new List<GameObject>();

	/// <summary>
	/// 记录数播放框
	/// </summary>
	public Transform transform_flags_1;
	public Transform transform_flags_2;

	/// <summary>
	/// 订单牌数
	/// </summary>
	public Image image_orderCard_num1;
	public Image image_orderCard_num2;

	/// <summary>
	/// 各种球数
	/// </summary>
	public Image image_blackBall_num1;
	public Image image_blackBall_num2;
	public Image image_blueBall_num1;
	public Image image_blueBall_num2;
	public Image image_yellowBall_num1;
	public Image image_yellowBall_num2;
	public Image image_redBall_num1;
	public Image image_redBall_num2;
	public Image image_allBall_num1;
	public Image image_allBall_num2;
	public Image image_allBall_num3;
	public Image image_allBall_num4;

	/// <summary>
	/// 建造金球消耗提示框
	/// </summary>
	public List<GameObject> pullStoneFlag;

	/// <summary>
	/// 选择牌的控制类
	/// </summary>
	public Gizmos_ChooseCardControl chooseCardControl;
	/// <summary>
	/// 搜索牌的控制类
	/// </summary>
	public Gizmos_SearchCardsControl searchCardsControl;
	/// <summary>
	/// 牌局面板
	/// </summary>
	public Gizmos_ShowCardsBoardControl showCardsBoardControl;
	/// <summary>
	/// 技能一览面板
	/// </summary>
	public Gizmos_ShowPlayerSillControl showPlayerSillControl;
	/// <summary>
	/// 支付面板
	/// </summary>
	public Gizmos_PayBallsControl payBallsControl;

	/// <summary>
	/// 提交选择补充牌
	/// </summary>
	public GameObject Btn_SubmitPullBalls;
	/// <summary>
	/// 取消选择补充牌
	/// </summary>
	public GameObject Btn_CancelPullBalls;
	/// <summary>
	/// 完成动作的按钮
	/// </summary>
	public GameObject Btn_FinishAction;
	/// <summary>
	/// 是否是该回合的第一个动作
	/// </summary>
	private bool isFirstAct = false;

	/// <summary>
	/// 扣血框
	/// </summary>
	public Transform transform_skillBox;
	/// <summary>
	/// 扣血按钮
	/// </summary>
	public Button btn_skillBox;
	/// <summary>
	/// 技能集
	/// </summary>
	public List<Transform> transform_skills;
	/// <summary>
	/// 扣血框的状态
	/// </summary>
	bool skillBoxOpen = false;

	/// <summary>
	/// 牌按钮集
	/// </summary>
	public Transform transform_deskCard1;
	public Transform transform_deskCard2;
	public Transform transform_deskCard3;

	/// <summary>
	/// 牌按钮内的牌集
	/// </summary>
	public List<Transform> transform_card1_show;
	public List<Transform> transform_card2_show;
	public List<Transform> transform_card3_show;

	/// <summary>
	/// 袋子按钮集
	/// </summary>
	public Transform transform_ballBox;
	/// <summary>
	/// 袋子按钮内的球集
	/// </summary>
	public List<Transform> transform_balls;

	/// <summary>
	/// 想要的卡片
	/// </summary>
	public Transform transform_wantCards;
	/// <summary>
	/// 压球动作的球框
	/// </summary>
	public Transform transform_exchangeBalls;

	//1张牌2个球,1张牌3个球的动画整个
	public LightChainControl lightChain;
	//2张牌2个球,2张牌3个球的动画整个
	public GameObject cardLightChain;
	public LightChainControl cardLightChain1;
	public LightChainControl cardLightChain2;
	public LightChainControl cardLightChain3;

	/// <summary>
	/// 声音
	/// </summary>
	public AudioClip sound_addScore;
	public AudioClip sound_addScoreCard;
	public AudioClip sound_blackBall;
	public AudioClip sound_blueBall;
	public AudioClip sound_yellowBall;
	public AudioClip sound_redBall;
	public AudioClip sound_initCards;
	public AudioClip sound_openView;
	public AudioClip sound_finishBtn;
	public AudioClip sound_buildBtn;
	public AudioClip sound_chooseCard;
	public AudioClip sound_exchangeBall;
	public AudioClip sound_orderCard;
	public AudioClip sound_pullBall;
	public AudioClip sound_reachSkill;
	public AudioClip sound_receiveBall;
	public AudioClip sound_receiveCard;
	public AudioClip sound_searchCards;

	/// <summary>
	/// 牌数据
	/// </summary>
	private List<GameObject> cards1 = new List<GameObject>();
	private List<GameObject> cards2 = new List<GameObject>();
	private List<GameObject> cards3 = new List<GameObject>();
	/// <summary>
	/// 牌容器中显示的牌数据集
	/// </summary>
	private List<GameObject> cards1_show = new List<GameObject>() { null, null, null, null };
	private List<GameObject> cards2_show = new List<GameObject>() { null, null, null };
	private List<GameObject> cards3_show = new List<GameObject>() { null, null };

	/// <summary>
	/// 球显示
	/// </summary>
	private List<GameObject> showBalls = new List<GameObject>();
	/// <summary>
	/// 袋中球数据
	/// </summary>
	private List<int> boxBallsData;

	/// <summary>
	/// 搜索选择的牌
	/// </summary>
	private List<GameObject> wantedCards = new List<GameObject>();
	/// <summary>
	/// 是否需要补充球
	/// </summary>
	[HideInInspector]
	public bool isNeedPullBall = false;
	/// <summary>
	/// 补充球数据
	/// </summary>
	[HideInInspector]
	public List<int> pullBalls = new List<int>();
	/// <summary>
	/// 搜索牌选择的状态(0-backOfSite 1-backOfCards 2-placedCards)
	/// </summary>
	int nowSearchCardFrom = 0;

	/// <summary>
	/// 交换球数据
	/// </summary>
	private List<GameObject> exchangeBalls = new List<GameObject>();

	private bool isBooming;
	private bool hasGameOver;
	private int invokeShowNum;

	/// <summary>
	/// Uses the seat directly as a list index, so seat must be between 0 and playerControls.Count -
	/// 1. Any other value throws ArgumentOutOfRangeException.
	/// </summary>
	public override AlvaraBasePlayerControl GetPlayerControl(int seat) {
		return playerControls[seat];
	}

	/// <summary>
	/// 处理服务端发来的消息
	/// </summary>
	/// <param name="message"></param>
	public override void ActAMessage(string message) {
		// The outer message carries only a code and a body string. Each case parses that body a
		// second time into its own bean type.
		AlvaraBaseMessageBean messageBean = JsonMapper.ToObject<AlvaraBaseMessageBean>(message);

		switch(messageBean.code) {
			case 1://游戏开始
				ShowToast("游戏开始");
				audioPlayer.playSound(sound_start);

				// The start message fills the bag data and the three card rows at once. The
				// visible parts appear later: the desk cards after 1.5 s, then the row cards and
				// the balls after 2.5 s, all through Invoke.
				Gizmos_GameDataBean gameDataBean = JsonMapper.ToObject<Gizmos_GameDataBean>(messageBean.body);
				boxBallsData = gameDataBean.boxBalls;
				ShowCards(5, gameDataBean.cards1, true);
				ShowCards(6, gameDataBean.cards2, true);
				ShowCards(7, gameDataBean.cards3, true);
				Invoke("InvokeShowDeskCards", 1.5f);
				Invoke("InvokeShowCards", 2.5f);
				Invoke("InvokeShowBalls", 2.5f);

				// Completion is reported at once, while the delayed displays are still pending. In
				// Replay mode the next message waits 5 s, which is longer than the last 2.5 s
				// step.
				InvokeCompleteMessage(0f);
				if(mode == RunMode.Replay) {
					Invoke(nameof(InvokeRunNextReplayMsg), 5f);
				}
				break;

			case 2://初始发牌
				// Here the body is a JSON array of card beans, not a single object.
				List<Gizmos_CardBean> cards = JsonMapper.ToObject<List<Gizmos_CardBean>>(messageBean.body);
				SendStartCards(cards);

				InvokeCompleteMessage(0f);
				if(mode == RunMode.Replay) {
					Invoke(nameof(InvokeRunNextReplayMsg), 2f);
				}
				break;

			case 3://请玩家行动
				// Clears the previous turn's action state before isFirstAct is set, so the new
				// turn starts from a clean state.
				ResetNowPlayerAction();
				isFirstAct = true;

				turnSeat = int.Parse(messageBean.body);
				// A startSeat of -1 means no turn has been seen yet. Only the first turn message
				// records the seat that opened the game.
				if(startSeat == -1) startSeat = turnSeat;

				//高亮玩家
				HighlightTurnPlayer(true);
				//显示可行动提示框
				Gizmos_PlayerBean pb = playerControls[turnSeat].playerBean;
				// Sets the turn's action allowances. Build and choose are always set to 1. Order
				// is set to 1 only when it is not forbidden and there is room for another wanted
				// card; for example, with orderMaxNum 3 and 3 wanted cards it is not set here.
				// Search is set to 1 only when it is not forbidden.
				pb.enableBuildCardNum = 1;
				if(!pb.forbidOrder && pb.wantCards.Count < pb.orderMaxNum) {
					pb.enableOrderNum = 1;
				}
				pb.enableChooseBallNum = 1;
				if(!pb.forbidSearch) {
					pb.enableSearchNum = 1;
				}

				// When it is the local player's turn, open panels are closed. Outside Replay, the
				// finish button is shown and playerActionState 1 allows input, so a replay never
				// takes input. For any other seat the state is 0, and the toast shows the seat
				// plus one, so seat 0 reads as player 1.
				if(turnSeat == meSeat) {
					showPlayerSillControl.CloseView();
					showCardsBoardControl.CloseView();

					ShowToast("该你执行了");
					audioPlayer.playSound(sound_turn);

					if(mode != RunMode.Replay) {
						Btn_FinishAction.SetActive(true);
						playerActionState = 1;
					}

					HighlightFlag(true);
				} else {
					playerActionState = 0;
					ShowToast("等待" + (turnSeat + 1) + "号玩家执行");
					HighlightFlag(false);
				}

				RefreshPlayerActionNum(false);

				if(mode == RunMode.Online || mode == RunMode.Watch) {
					// The turn timer runs only online or while watching. An offline player gets a
					// fixed 10-second limit instead of the normal timeout.
					CountActionTime(pb.offLine ? 10 : timeout);
				}

				InvokeCompleteMessage(0f);
				if(mode == RunMode.Replay) {
					Invoke(nameof(InvokeRunNextReplayMsg), 2f);
				}
				break;

			case 4://玩家行动
				Gizmos_PlayerActionBean actionBean = JsonMapper.ToObject<Gizmos_PlayerActionBean>(messageBean.body);
				PlayerAction(actionBean);

				InvokeCompleteMessage(0f);
				break;

			case 125://游戏结束
				// At game over, any running turn countdown is stopped first.
				timeLeft = 0f;
				// Applies end-of-game bonuses from each player's append cards before the results
				// appear. addScoreEqualBalls adds the current ball count to the score; for
				// example, 7 balls add 7 points. addScoreEqualScoreCardsNum doubles scoreCardsNum,
				// turning 3 into 6, and the animation gets the new total of 6. The result body is
				// parsed and shown only at the last card of the last player, or at the last player
				// when that player has no append cards, so the dialog opens once.
				for(int i = 0; i < playerControls.Count; i++) {
					Gizmos_PlayerControl pc = playerControls[i];
					if(pc.playerBean.appendCards.Count > 0) {
						for(int j = 0; j < pc.playerBean.appendCards.Count; j++) {
							Gizmos_CardBean appendCardBean = pc.playerBean.appendCards[j];
							Gizmos_AppendCardSkillBean appendCardSkillBean = appendCardBean.appendCardSkillBean;
							if(appendCardSkillBean.addScoreEqualBalls) {
								pc.playerBean.score += pc.playerBean.BallNum;

								pc.RefreshPlayerGameShowInfo();

								PlayerAddScore(i, pc.playerBean.BallNum);

								if(i == playerControls.Count - 1 && j == pc.playerBean.appendCards.Count - 1) {
									Gizmos_GameOverBean gameOverBean = JsonMapper.ToObject<Gizmos_GameOverBean>(messageBean.body);
									ShowGameOver(gameOverBean);
								}
							} else if(appendCardSkillBean.addScoreEqualScoreCardsNum) {
								pc.playerBean.scoreCardsNum *= 2;

								pc.RefreshPlayerGameShowInfo();

								PlayerAddScoreCard(i, pc.playerBean.scoreCardsNum);

								if(i == playerControls.Count - 1 && j == pc.playerBean.appendCards.Count - 1) {
									Gizmos_GameOverBean gameOverBean = JsonMapper.ToObject<Gizmos_GameOverBean>(messageBean.body);
									ShowGameOver(gameOverBean);
								}
							} else {
								if(i == playerControls.Count - 1 && j == pc.playerBean.appendCards.Count - 1) {
									Gizmos_GameOverBean gameOverBean = JsonMapper.ToObject<Gizmos_GameOverBean>(messageBean.body);
									ShowGameOver(gameOverBean);
								}
							}
						}
					} else {
						if(i == playerControls.Count - 1) {
							Gizmos_GameOverBean gameOverBean = JsonMapper.ToObject<Gizmos_GameOverBean>(messageBean.body);
							ShowGameOver(gameOverBean);
						}
					}
				}
				break;

			// Any code not handled above is acknowledged with InvokeCompleteMessage and otherwise
			// ignored.
			default:
				InvokeCompleteMessage(0f);
				break;
		}
	}

	/// <summary>
	/// 高亮该玩家
	/// </summary>
	/// <param name="toLight">是否高亮</param>
	public override void HighlightTurnPlayer(bool toLight) {
		// Iterates over playerNum, not the list count, so playerNum must not be larger than
		// playerControls. Only the turn player gets the turn flag and background sprite 1. Passing
		// false puts every player back to sprite 0.
		for(int i = 0; i < playerNum; i++) {
			Gizmos_PlayerControl pc = playerControls[i];
			pc.flag_turn.SetActive(toLight && i == turnSeat);
			pc.image_bg.sprite = toLight && i == turnSeat ? playerBgSprites[1] : playerBgSprites[0];
		}
	}

	/// <summary>
	/// 高亮提示
	/// </summary>
	/// <param name="toLight">是否高亮</param>
	void HighlightFlag(bool toLight) {
		// Shows or hides only the first child of each action flag and buff marker, so each of
		// these objects needs at least one child.
		flag_chooseNum.transform.GetChild(0).gameObject.SetActive(toLight);
		flag_searchNum.transform.GetChild(0).gameObject.SetActive(toLight);
		flag_orderNum.transform.GetChild(0).gameObject.SetActive(toLight);
		//技能图片高亮
		buff_forbidOrder.transform.GetChild(0).gameObject.SetActive(toLight);
		buff_forbidSearch.transform.GetChild(0).gameObject.SetActive(toLight);
		buff_freeBuildCard1Num.transform.GetChild(0).gameObject.SetActive(toLight);
		buff_buildCard2Minus1Ball.transform.GetChild(0).gameObject.SetActive(toLight);
		buff_buildOrderCardMinus1Ball.transform.GetChild(0).gameObject.SetActive(toLight);
		buff_buildSearchCardMinus1Ball.transform.GetChild(0).gameObject.SetActive(toLight);
	}

	/// <summary>
	/// 显示游戏结果
	/// </summary>
	/// <param name="gameOverBean">游戏结果</param>
	private void ShowGameOver(Gizmos_GameOverBean gameOverBean) {
		// Clears the turn highlight and player covers before the result dialog is built.
		HighlightTurnPlayer(false);
		CancelCoverPlayers();

		List<PlayerGameResult> gameResult = new List<PlayerGameResult>();
		// The first entry in the result list picks the sound. The win sound plays when that entry
		// is the local user or when the viewer has no seat (meSeat -1). Each result takes its
		// avatar from skinUrlList[0], so that list must not be empty.
		for(int i = 0; i < gameOverBean.players.Count; i++) {
			Gizmos_PlayerBean playerBean = gameOverBean.players[i];
			if(i == 0) {
				if(playerBean.playerId == NetManager.Instance().userData.userid || meSeat == -1) {
					audioPlayer.playSound(sound_win);
				} else {
					audioPlayer.playSound(sound_fail);
				}
			}

			gameResult.Add(new PlayerGameResult() {
				userid = playerBean.playerId,
				sortnum = playerBean.sortnum,
				nickname = playerBean.nickname,
				avatarUrl = playerBean.skinUrlList[0],
				score = playerBean.AllScore,
				addExp = playerBean.exp,
				addGold = playerBean.gold,
				addStanding = playerBean.standings
			});
		}

		// The dialog is placed under the same root path that GetGiftViewPath returns. Its flag is
		// true only online or while watching, and its callback leads to Btn_Continue_Click.
		CommonFunc.ShowGameOverDlg("Root/Canvas/RootScale", mode == RunMode.Online || mode == RunMode.Watch, gameOverBean.useStep, gameResult, gameOverBean.useTime, () => {
			Btn_Continue_Click();
		});
	}

	/// <summary>
	/// 延时显示牌
	/// </summary>
	private void InvokeShowCards() {
		// Row i gets 5 - i cards: row 1 gets indexes 0 to 3, row 2 gets 0 to 2 and row 3 gets 0 to
		// 1, which fills every slot in cards1_show, cards2_show and cards3_show.
		for(int i = 1; i < 4; i++) {
			for(int j = 0; j < 5 - i; j++) {
				AddACard(i, j);
			}
		}
	}
	/// <summary>
	/// 延时显示球
	/// </summary>
	void InvokeShowBalls() {
		// Adds six balls, at indexes 0 to 5.
		for(int i = 0; i < 6; i++) {
			AddABall(i);
		}
	}

	/// <summary>
	/// 玩家取消当前补片挑选或补充动作
	/// </summary>
	public override void CancelSelfAction() {
		// Setting playerActionState to 0 stops further input before the panels and pull buttons
		// are hidden. The four pullStoneFlag entries are hidden one by one, so that list needs at
		// least four items.
		playerActionState = 0;

		chooseCardControl.CloseView();
		searchCardsControl.CloseView();
		showCardsBoardControl.CloseView();
		payBallsControl.CloseView();

		Btn_SubmitPullBalls.SetActive(false);
		Btn_CancelPullBalls.SetActive(false);

		pullStoneFlag[0].SetActive(false);
		pullStoneFlag[1].SetActive(false);
		pullStoneFlag[2].SetActive(false);
		pullStoneFlag[3].SetActive(false);

		// Balls held in pullBalls for a pending pull go back to the local player's bean before the
		// list is cleared, so cancelling does not lose them. This uses meSeat, so it expects a
		// seated local player.
		foreach(int cancelColor in pullBalls) {
			playerControls[meSeat].playerBean.AddBall(cancelColor);
		}
		pullBalls.Clear();

		RefreshPlayerData(meSeat);

		Btn_FinishAction.SetActive(false);
	}

	/// <summary>
	/// 创建一局单独的游戏的数据管理者
	/// </summary>
	/// <returns></returns>
	public override AlvaraBaseMaster CreateSingleGameMaster() {
		//创建一局游戏的数据管理者
		Gizmos_Master singleGameMaster = new Gizmos_Master();

		// Each call returns a new master, so games built this way share no data.
		return singleGameMaster;
	}

	/// <summary>
	/// Same root path that ShowGameOver uses for its dialog.
	/// </summary>
	public override string GetGiftViewPath() {
		return "Root/Canvas/RootScale";
	}

	/// <summary>
	/// Finds the player by a linear search on playerId and converts the head icon's world position
	/// to screen space with MainCamera. Returns Vector3.zero when no player matches.
	/// </summary>
	public override Vector3 GetAimPisitionFromUserId(int userId) {
		foreach(Gizmos_PlayerControl pc in playerControls) {
			if(pc.playerBean.playerId == userId) {
				return MainCamera.WorldToScreenPoint(pc.image_headIcon.transform.position);
			}
		}
		return Vector3.zero;
	}
}
