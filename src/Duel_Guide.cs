/*
 * Drives the scripted tutorial as a state machine over stepIndex. StartGuide puts Duel_Game in
 * tutorial mode and enters step 0, and GoToStep sets up each step. OnStepFinish runs AnimStart,
 * which feeds Duel_Game the OnRecv* calls a server would send, waits for their animations, then
 * increments stepIndex and enters the next step. wonderList is the shared record of the eight
 * wonders, with -1 marking each one taken. The last step leaves the room and loads the Hall scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Duel tutorial: a scripted game against a robot, played without the server. Its pages are the
/// children of Canvas/GameGuide, one a step, shown one after another. A page moves on when the panel
/// it points at reports the guided action done (OnStepFinish); the guide then plays what the server
/// would answer (the move, the robot's turn) through the game's own callbacks and shows the next page.
/// On the pages listed in buildCardSteps the guided action is building a card, on the others
/// discarding it (isBuildCard).
/// </summary>
public class Duel_Guide : MonoBehaviour
{
    /// <summary>
    /// Values 0 to 16 double as child indices of the guide pages; None (17) is the end bound
    /// checked in OnStepFinish.
    /// </summary>
    public enum GuideStep
    {
        STEP_0,     //欢迎界面
        STEP_1,     //选择两张奇观卡
        STEP_2,     //选择一张奇观卡
        STEP_3,     //点击时代卡
        STEP_4,     //建造时代卡
        STEP_5,     //点击时代卡
        STEP_6,     //弃掉时代卡换金币
        STEP_7,     //查看自己的奇观卡
        STEP_8,     //建造奇观
        STEP_9,     //选择奇观的基石
        STEP_10,    //确认建造奇观
        STEP_11,    //点击绿卡
        STEP_12,    //建造绿卡
        STEP_13,    //新时代：点击连锁卡
        STEP_14,    //免费建造连锁卡
        STEP_15,    //选择成就标记
        STEP_16,    //游戏结束
        None
    }

    private static Duel_Guide instance = null;

    public static Duel_Guide Instance()
    {
        if (instance == null)
        {
            // Transform.Find also finds an inactive child, so the guide can be located before
            // StartGuide activates it; if Canvas is inactive or missing, GameObject.Find returns
            // null and this line throws.
            instance = GameObject.Find("Canvas").transform.Find("GameGuide").GetComponent<Duel_Guide>();
        }
        return instance;
    }

    /// <summary>
    /// 引导中需要建造（而不是弃掉）卡牌的步骤
    /// </summary>
    public List<int> buildCardSteps = new List<int>() { (int)GuideStep.STEP_4, (int)GuideStep.STEP_12, (int)GuideStep.STEP_14 };

    /// <summary>
    /// Recomputed from buildCardSteps each time GoToStep enters a step.
    /// </summary>
    public bool isBuildCard;

    /// <summary>
    /// The robot's player id; InitPlayers reads the real player's id into selfId.
    /// </summary>
    private const int ROBOT_ID = 0;

    /// <summary>
    /// 奇观卡：前四张中机器人先拿第3张，后四张中玩家先拿第1张（华山）
    /// </summary>
    private readonly int[] wonders = new int[] { 2, 3, 5, 4, 1, 6, 7, 8 };
    /// <summary>
    /// Token codes offered at STEP_14; develops[0] (401) is the one taken in STEP_15.
    /// </summary>
    private readonly int[] develops = new int[] { 401, 402, 404, 406, 407 };
    /// <summary>
    /// 第一时代只摆最下面一行；109黄卡、117绿卡（连锁217）、101灰卡作奇观基石
    /// </summary>
    private readonly int[] eraCards_1 = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 109, 117, 101, 118, 119, 120 };
    /// <summary>
    /// Both era layouts have twenty table slots, with -1 for empty ones; here only slots 18 and 19
    /// hold cards: 217, the chain card of STEP_13, and 205.
    /// </summary>
    private readonly int[] eraCards_2 = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 217, 205 };

    /// <summary>
    /// Copy of wonders, in which WonderSelected overwrites each taken card with -1. wonders[2] (5)
    /// is the robot's opening pick, and wonders[4] (1) is the wonder built in STEP_10.
    /// </summary>
    private List<int> wonderList;
    private int stepIndex = -1;
    private int selfId;

    void OnDestroy()
    {
        // Clears the cache only if it points here, so a reloaded scene looks the guide up again.
        if (instance == this)
        {
            instance = null;
        }
    }

    public void StartGuide()
    {
        // Must be set before any step, since OnStepFinish returns early outside tutorial mode.
        Duel_Game.runMode = RunMode.Tutorial;
        gameObject.SetActive(true);
        stepIndex = (int)GuideStep.STEP_0;
        GoToStep();
    }

    /// <summary>
    /// 当前步骤完成，播放该步骤的结果，再进入下一步
    /// </summary>
    public void OnStepFinish()
    {
        if (Duel_Game.runMode != RunMode.Tutorial || stepIndex < 0 || stepIndex >= (int)GuideStep.None)
        {
            return;
        }
        if (stepIndex < transform.childCount)
        {
            transform.GetChild(stepIndex).gameObject.SetActive(false);
        }
        // stepIndex advances only when the coroutine ends, after all its waits.
        StartCoroutine(AnimStart());
    }

    /// <summary>
    /// 进入当前步骤：摆好它要的局面，显示它的页面
    /// </summary>
    private void GoToStep()
    {
        Duel_Game game = Duel_Game.Instance();
        isBuildCard = buildCardSteps.Contains(stepIndex);
        switch ((GuideStep)stepIndex)
        {
            case GuideStep.STEP_0:
                InitPlayers(game);
                // A fresh copy each time, so a restarted guide begins with all eight wonders.
                wonderList = new List<int>(wonders);
                // 机器人先选
                game.OnRecvInitGameData(ROBOT_ID, wonders, develops, 0);
                Duel_PanelGuideNotice.Instance().Show();
                break;
            case GuideStep.STEP_3:
                SetOnlyClickable(game, 109);
                break;
            case GuideStep.STEP_5:
                SetOnlyClickable(game, 120);
                break;
            case GuideStep.STEP_9:
                SetOnlyClickable(game, 101);
                break;
            case GuideStep.STEP_11:
                SetOnlyClickable(game, 117);
                break;
            case GuideStep.STEP_13:
                SetOnlyClickable(game, 217);
                break;
            default:
                // Steps that point at no table card disable every card.
                SetOnlyClickable(game, -1);
                break;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            // Shows only the current page; once stepIndex passes the last child, all pages are
            // hidden.
            transform.GetChild(i).gameObject.SetActive(i == stepIndex);
        }
    }

    /// <summary>
    /// 播放完成的步骤带来的结果（服务器与机器人的应答），然后进入下一步
    /// </summary>
    private IEnumerator AnimStart()
    {
        Duel_Game game = Duel_Game.Instance();
        // Steps with no case here (3, 5, 7, 9, 11, 13) move on to the next step at once.
        switch ((GuideStep)stepIndex)
        {
            case GuideStep.STEP_0:
                // 机器人拿走前四张中的第3张，轮到玩家选两张
                yield return StartCoroutine(WonderSelected(ROBOT_ID, new int[] { wonders[2] }));
                StartSelectWonder(game, 1);
                break;
            case GuideStep.STEP_1:
                {
                    // Example: with the robot's 5 taken and the circles on Card0 and Card3, picked
                    // is [2, 4], and the robot then gets 3, the only card left among the first
                    // four.
                    List<int> picked = GetSelectedWonders(game);
                    yield return StartCoroutine(WonderSelected(selfId, picked.ToArray()));
                    // 剩下的一张归机器人
                    yield return StartCoroutine(WonderSelected(ROBOT_ID, RemainWonders(0).ToArray()));
                    StartSelectWonder(game, 3);
                }
                break;
            case GuideStep.STEP_2:
                {
                    yield return StartCoroutine(WonderSelected(selfId, GetSelectedWonders(game).ToArray()));
                    // Example: if the player took 1, remain is [6, 7, 8], so the robot gets 6 and
                    // 7 and the player gets 8. Both GetRange calls need at least three cards left,
                    // so the player may pick at most one here.
                    List<int> remain = RemainWonders(4);
                    yield return StartCoroutine(WonderSelected(ROBOT_ID, remain.GetRange(0, 2).ToArray()));
                    yield return StartCoroutine(WonderSelected(selfId, remain.GetRange(2, 1).ToArray()));
                    game.panelSelectWonderCard.Dismiss();
                    // 第一时代开始，玩家先手
                    game.OnRecvGameStart(selfId, 1, 0, eraCards_1);
                    yield return new WaitForSeconds(4.0f);
                }
                break;
            case GuideStep.STEP_4:
                game.OnRecvSelectedCardComplete(selfId, 109, -1, 0);
                yield return new WaitForSeconds(3.0f);
                yield return StartCoroutine(RobotTurn(game, 118, 0));
                break;
            case GuideStep.STEP_6:
                // The last argument 1 is a discard, matching the discard for coins that STEP_6
                // asks for.
                game.OnRecvSelectedCardComplete(selfId, 120, -1, 1);
                yield return new WaitForSeconds(2.0f);
                yield return StartCoroutine(RobotTurn(game, 119, 0));
                break;
            case GuideStep.STEP_8:
                game.panelSeeOrBuildWonderCard.Dismiss();
                game.SetBuildWonder(true);
                break;
            case GuideStep.STEP_10:
                GameObject.Find("/Canvas").transform.Find("PanelConfirmWonderFoundation").GetComponent<Duel_PanelConfirmWonderFoundation>().Dismiss();
                // Builds wonders[4] with card 101, the foundation chosen in STEP_9, then gives the
                // turn back to the player.
                game.OnRecvSelectedCardComplete(selfId, 101, wonders[4], 2);
                yield return new WaitForSeconds(4.0f);
                game.OnRecvGameTurnPlayer(selfId);
                break;
            case GuideStep.STEP_12:
                game.OnRecvSelectedCardComplete(selfId, 117, -1, 0);
                yield return new WaitForSeconds(3.0f);
                // 第一时代结束，第二时代玩家先手
                game.OnRecvNewEraGameStart(selfId, 2, 0, eraCards_2);
                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_14:
                // 连锁免费建造，两个相同的科技标记换一个成就标记
                game.OnRecvSelectedCardComplete(selfId, 217, -1, 0);
                yield return new WaitForSeconds(3.0f);
                game.OnRecvSelectedDevelopCardStart(selfId, develops, 1);
                yield return new WaitForSeconds(0.5f);
                break;
            case GuideStep.STEP_15:
                game.OnRecvSelectedDevelopCardComplete(selfId, develops[0]);
                yield return new WaitForSeconds(2.0f);
                game.OnRecvGameOver(GetGameOverData(game));
                break;
            case GuideStep.STEP_16:
                // Leaves without incrementing, so no step past the end is entered.
                FinishGuide();
                yield break;
        }
        stepIndex++;
        GoToStep();
    }

    /// <summary>
    /// 初始化玩家和机器人的信息
    /// </summary>
    private void InitPlayers(Duel_Game game)
    {
        UserData userData = NetManager.Instance().userData;
        selfId = userData.userid;
        Duel_PlayerInfo[] playerInfos = game.GetPlayerInfos();
        // Replaces slots 0 and 1 of the array Duel_Game returns; the ids must be set before the
        // loop, which finds each panel by playerId.
        playerInfos[0] = new Duel_PlayerInfo();
        playerInfos[0].playerId = selfId;
        playerInfos[0].nickname = userData.nickname;
        playerInfos[0].avatarurl = userData.iconurl;
        playerInfos[0].InitData();
        playerInfos[1] = new Duel_PlayerInfo();
        playerInfos[1].playerId = ROBOT_ID;
        playerInfos[1].nickname = "机器人";
        playerInfos[1].avatarurl = userData.iconurl;
        playerInfos[1].InitData();
        foreach (Duel_PlayerInfo playerInfo in playerInfos)
        {
            game.GetPanelPlayerInfoById(playerInfo.playerId).InitPanelInfo();
            game.GetPanelPlayerInfoById(playerInfo.playerId).UpdateAvatarIcon(playerInfo.avatarurl);
            game.GetPanelPlayerInfoById(playerInfo.playerId).Refresh_ResPanel(playerInfo);
        }
    }

    /// <summary>
    /// 选好的奇观飞到玩家面板上
    /// </summary>
    private IEnumerator WonderSelected(int playerId, int[] cardNos)
    {
        Duel_Game.Instance().OnRecvSelectWonderCardComplete(playerId, 1, playerId, cardNos);
        foreach (int cardNo in cardNos)
        {
            // Every card in cardNos must still be in wonderList; IndexOf gives -1 for a missing
            // one, and indexing with it throws.
            wonderList[wonderList.IndexOf(cardNo)] = -1;
        }
        yield return new WaitForSeconds(2.0f);
    }

    private void StartSelectWonder(Duel_Game game, int turn)
    {
        // Passes wonderList with its -1 holes; turn is 1 before the player's pick of two and 3
        // before the pick of one.
        game.panelSelectWonderCard.InitWonderCardsData(wonderList, turn);
        game.panelSelectWonderCard.SetSelectedEnable(true);
        CommonFunc.ShowMessage("请开始选择奇观卡", 0, null);
    }

    /// <summary>
    /// 奇观选择面板上被圈中的卡
    /// </summary>
    private List<int> GetSelectedWonders(Duel_Game game)
    {
        List<int> picked = new List<int>();
        // STEP_1 reads the first four wonders and STEP_2 the second four; on-screen slot i maps to
        // wonderList[start + i].
        int start = stepIndex == (int)GuideStep.STEP_1 ? 0 : 4;
        for (int i = 0; i < 4; i++)
        {
            Transform circle = game.panelSelectWonderCard.transform.Find("Content/WonderCards/Pos" + i + "/Card" + i + "/ImageSelectedCircle");
            // Taken slots hold -1 and are skipped even if still circled.
            if (circle.gameObject.activeSelf && wonderList[start + i] != -1)
            {
                picked.Add(wonderList[start + i]);
            }
        }
        return picked;
    }

    private List<int> RemainWonders(int start)
    {
        List<int> remain = new List<int>();
        foreach (int cardNo in wonderList.GetRange(start, 4))
        {
            if (cardNo != -1)
            {
                remain.Add(cardNo);
            }
        }
        return remain;
    }

    /// <summary>
    /// 机器人的回合：建造（0）或弃掉（1）一张卡，然后轮到玩家
    /// </summary>
    private IEnumerator RobotTurn(Duel_Game game, int cardNo, int actionType)
    {
        // Hands the turn to the robot, shows its move after one second, then gives the turn back
        // after three more.
        game.OnRecvGameTurnPlayer(ROBOT_ID);
        yield return new WaitForSeconds(1.0f);
        game.OnRecvSelectedCardComplete(ROBOT_ID, cardNo, -1, actionType);
        yield return new WaitForSeconds(3.0f);
        game.OnRecvGameTurnPlayer(selfId);
    }

    /// <summary>
    /// 只有引导指向的卡可以点击（-1：都不能点）
    /// </summary>
    private void SetOnlyClickable(Duel_Game game, int cardNo)
    {
        foreach (Duel_TableEraCard tableEraCard in game.GetTableEraCardList())
        {
            if (tableEraCard)
            {
                // Every card is set on each call, so a card allowed in the previous step is turned
                // off again.
                tableEraCard.SetClickEnable(tableEraCard.eraCard.GetCardData().ID == cardNo);
            }
        }
    }

    /// <summary>
    /// 第三时代结束时的结算：分数由本地计算
    /// </summary>
    private Duel_GameOverData GetGameOverData(Duel_Game game)
    {
        Duel_GameOverData gameOverData = new Duel_GameOverData();
        // Only the win type and the winner are set; the player always wins the tutorial.
        gameOverData.winType = 1;
        gameOverData.winner = selfId;
        return gameOverData;
    }

    /// <summary>
    /// 引导结束，回到大厅
    /// </summary>
    private void FinishGuide()
    {
        gameObject.SetActive(false);
        Duel_AudioManager.Instance.StopAllSound();
        // Restores online mode before leaving, so runMode no longer marks tutorial play once the
        // Hall loads.
        Duel_Game.runMode = RunMode.Online;
        NetManager.Instance().RequestLeaveRoom();
        SceneManager.LoadScene("Hall");
    }
}
