/*
 * Runs a scripted tutorial as a step machine over GuideStep. StartGuide calls GoToStep, which in
 * Tutorial mode sets up the panels for the current step and then shows only the child hint object
 * whose index equals the step. When the player completes the expected action, OnStepFinish sends
 * the step's simulated game event, hides the hint and starts AnimStart. AnimStart plays delays and
 * scripted state changes, refreshes player panels, advances step_num and calls GoToStep again. The
 * seats built in InitPanelPlayerInfo stay in playerList and are reused by later steps, by scoring
 * and by the game-over results, while isStepAnimating blocks OnStepFinish until the coroutine
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 游戏新手引导
/// </summary>
public class Cita_GameGuide : MonoBehaviour
{
    /// <summary>
    /// Each value also serves as a child index: STEP_n pairs with hint child n in RefreshViewByStep
    /// and OnStepFinish. GoToStep stops once the step passes STEP_13, so STEP_14 to STEP_20 and
    /// None are never entered by the step flow here.
    /// </summary>
    public enum GuideStep {
        STEP_0,
        STEP_1,
        STEP_2,
        STEP_3,
        STEP_4,
        STEP_5,
        STEP_6,
        STEP_7,
        STEP_8,
        STEP_9,
        STEP_10,
        STEP_11,
        STEP_12,
        STEP_13,
        STEP_14,
        STEP_15,
        STEP_16,
        STEP_17,
        STEP_18,
        STEP_19,
        STEP_20,

        None
    }

    private static Cita_GameGuide instance = null;
    /// <summary>
    /// On the first call, finds the scene object named "GameGuide" and caches its component; later
    /// calls return the cached one. If no object has that name, Find returns null and the lookup
    /// throws.
    /// </summary>
    public static Cita_GameGuide Instance()
    {
        if(instance == null)
        {
            instance = GameObject.Find("GameGuide").GetComponent<Cita_GameGuide>();
        }
        return instance;
    }

    private GuideStep step_num = GuideStep.STEP_0;
    private const int STEP_MAX = 13;

    private const int PLAYER_NUM = 5;
    List<Cita_PlayerData> playerList = new List<Cita_PlayerData>();
    Cita_TableData tableData = new Cita_TableData();

    /// <summary>
    /// Holds -1 until InitPanelPlayerInfo copies the local user's id during the STEP_0 animation;
    /// every later step passes it to the game callbacks.
    /// </summary>
    private int userid = -1;

    /// <summary>
    /// True from OnStepFinish until AnimStart finishes, so a second finish signal during the
    /// animation cannot skip a step.
    /// </summary>
    private bool isStepAnimating = false;

    public void StartGuide() {
        // Called only to fill the cached instance; the returned value is not used.
        Instance();
        GoToStep();
    }

    /// <summary>
    /// 初始化玩家信息
    /// </summary>
    private void InitPanelPlayerInfo()
    {
        // Builds five scripted seats and hands them to Cita_Game as if the server had sent the
        // initial game state; it is called once, from the STEP_0 animation.
        playerList.Clear();
        tableData.InitTableData();

        // The hero role lists are filled with fixed ids, so every tutorial run deals the same
        // roles.
        tableData.heroRoles.Add(1);
        tableData.heroRoles.Add(2);
        tableData.heroRoles.Add(4);
        tableData.heroRoles.Add(6);
        tableData.heroRoles.Add(7);
        tableData.heroRoles.Add(8);
        tableData.hideHeroRoles.Add(3);
        tableData.showHeroRoles.Add(5);

        for (int i = 0; i < PLAYER_NUM; i++)
        {
            Cita_PlayerData playerData = new Cita_PlayerData();
            playerData.skinUrlList = new List<string>();
            if (i == 0)
            {
                playerData.userid = NetManager.Instance().userData.userid;
                playerData.nickName = NetManager.Instance().userData.nickname;
                playerData.iconUrl = NetManager.Instance().userData.iconurl;
                userid = NetManager.Instance().userData.userid;
                // Seat 0 uses the user's first worn skin if the list is non-empty, otherwise the
                // default skin address.
                if (NetManager.Instance().userData.wearedUrlList != null && NetManager.Instance().userData.wearedUrlList.Count>0)
                {
                    playerData.skinUrlList.Add(NetManager.Instance().userData.wearedUrlList[0]);
                }
                else
                {
                    playerData.skinUrlList.Add("http://cdn.example/skin/base.png");
                }
            }
            else
            {
                // Bot seats get negative ids that cannot clash with real users: seat 1 gets -101
                // and seat 4 gets -104.
                playerData.userid = -100 - i;
                playerData.nickName = string.Format("机器人{0}号", i);
                playerData.iconUrl = NetManager.Instance().userData.iconurl;
                playerData.skinUrlList.Add("http://cdn.example/skin/base.png");
            }

            // Every seat starts with the same coin, score, hand cards and counts; the Clear calls
            // make the collections empty before scripted steps add to them.
            playerData.seatNum = i;
            playerData.coin = 2;
            playerData.score = 0;
            playerData.heroid = 0;
            playerData.cards.Add(7);
            playerData.cards.Add(10);
            playerData.cards.Add(14);
            playerData.cards.Add(16);
            playerData.buildCards.Clear();
            playerData.skill.Clear();
            playerData.cardSkill.Clear();
            playerData.skillKeys.Clear();
            playerData.buildNum = 1;
            playerData.pickNum = 1;
            playerData.isHeroAppear = false;

            playerList.Add(playerData);
        }

        Cita_Game.Instance().OnRecvInitGameInfo(playerList, tableData);
    }

    /// <summary>
    /// 根据step开启一个新的引导阶段
    /// </summary>
    public void GoToStep()
    {
        // Outside Tutorial mode the guide does nothing, so this component can stay in the scene in
        // other modes.
        if (Cita_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        // STEP_13 still runs below; only after its animation advances the step does this log the
        // end and stop, without refreshing hints.
        if (step_num > GuideStep.STEP_13)
        {
            Debug.Log("富饶之地新手教程讲解完毕！！！！！");
            return;
        }

        // Steps with no case here (STEP_8, STEP_10, STEP_12) only switch the hint shown by
        // RefreshViewByStep.
        switch (step_num)
        {
            case GuideStep.STEP_0:
                Cita_PanelGameGuideNotice.Instance().Show();
                break;

            case GuideStep.STEP_1:
                Cita_Game.Instance().OnRecvSelectHeroRoleStart(userid, 45, false);
                break;

            case GuideStep.STEP_2:
                Cita_Game.Instance().panelPlayerAction.Show();
                Cita_Game.Instance().panelPlayerAction.SetBtnCoinOrCardClickEnable(true);
                Cita_Game.Instance().panelPlayerAction.SetBtnActionStopClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnBuildCardClickEnable(false);
                break;

            case GuideStep.STEP_3:
                Cita_Game.Instance().panelSelectCoinOrCardAction.Show();
                break;

            case GuideStep.STEP_4:
                Cita_Game.Instance().panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnActionStopClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnBuildCardClickEnable(false);
                break;

            case GuideStep.STEP_5:
                Cita_Game.Instance().panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnActionStopClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnBuildCardClickEnable(true);
                break;

            case GuideStep.STEP_6:
                // Sets the local player's flags for skill keys "12" and "13" to opposite values;
                // STEP_7 swaps them back.
                playerList[0].skill["12"] = false;
                playerList[0].skill["13"] = true;
                Cita_Game.Instance().GetPanelPlayerByUserid(userid).SetSkillClickEnable(true);
                break;

            case GuideStep.STEP_7:
                playerList[0].skill["12"] = true;
                playerList[0].skill["13"] = false;
                Cita_Game.Instance().GetPanelPlayerByUserid(userid).SetSkillClickEnable(true);
                break;

            case GuideStep.STEP_9:
                // Seat 1 is the scripted target here, matching the targetUserid that STEP_10 sends
                // in OnStepFinish.
                Cita_Game.Instance().panelPreviewOrDestroyCard.ShowDestroyCards(playerList[1].buildCards, playerList[1].userid);
                break;

            case GuideStep.STEP_11:
                Cita_Game.Instance().panelPlayerAction.SetBtnCoinOrCardClickEnable(false);
                Cita_Game.Instance().panelPlayerAction.SetBtnActionStopClickEnable(true);
                Cita_Game.Instance().panelPlayerAction.SetBtnBuildCardClickEnable(false);
                break;

            case GuideStep.STEP_13:
                // Ends the tutorial with scores computed from the scripted seats by
                // GetGameOverData.
                Cita_Game.Instance().OnRecvGameOver(GetGameOverData());
                break;

            default:
                break;
        }

        RefreshViewByStep();
    }

    /// <summary>
    /// 根据step刷新对应提示框
    /// </summary>
    private void RefreshViewByStep()
    {
        // Activates only the child whose index equals the step. With step STEP_3, child 3 is shown
        // and all others hidden; if the step is at or beyond childCount, every child is hidden.
        for (int i = 0; i < transform.childCount; i++)
        {
            if ((int)step_num == i)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 引导步骤完结标志
    /// </summary>
    public void OnStepFinish()
    {
        if (Cita_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        // Finish signals that arrive while AnimStart is running are dropped, not queued.
        if (isStepAnimating)
        {
            return;
        }

        // Steps with a case here send the simulated result of the player's action; other steps
        // only hide the hint and animate.
        switch (step_num)
        {
            case GuideStep.STEP_1:
                Cita_Game.Instance().OnRecvSelectHeroRoleComplete(userid, 8, false);
                break;
            case GuideStep.STEP_3:
                Cita_Game.Instance().panelSelectCoinOrCardAction.Dismiss();
                break;
            case GuideStep.STEP_6:
                // The STEP_6 skill result grants one coin.
                Cita_SkillData skillData = new Cita_SkillData(12);
                Cita_SkillResult skillResult = new Cita_SkillResult();
                skillResult.coin = 1;
                Cita_Game.Instance().OnRecvPlayerActionUseSkill(userid, skillData, skillResult);
                break;
            case GuideStep.STEP_10:
                // The STEP_10 skill targets seat 1, whose built cards STEP_9 showed for
                // destruction.
                Cita_SkillData skillData2 = new Cita_SkillData(13);
                skillData2.targetUserid = playerList[1].userid;
                skillData2.destroyCardid = 1;
                Cita_SkillResult skillResult2 = new Cita_SkillResult();
                skillResult2.coin = 0;
                Cita_Game.Instance().OnRecvPlayerActionUseSkill(userid, skillData2, skillResult2);
                break;
            default:
                break;
        }
        // Requires a hint child at index step_num.
        transform.GetChild((int)step_num).gameObject.SetActive(false);

        // The flag is set before the coroutine starts, so any finish call made during it returns
        // early.
        isStepAnimating = true;
        StartCoroutine(AnimStart());
    }

    /// <summary>
    /// 下一步动画
    /// </summary>
    IEnumerator AnimStart()
    {
        // Runs the delay and scripted effects of the step that just finished, then advances to the
        // next step.
        switch (step_num)
        {
            case GuideStep.STEP_0:
                // The game data is built only here, so steps after STEP_0 rely on playerList
                // already holding five seats.
                InitPanelPlayerInfo();
                yield return new WaitForSeconds(10);
                break;
            case GuideStep.STEP_1:
                yield return new WaitForSeconds(1);
                // After hero selection, the panel is closed and every seat is given scripted built
                // cards and scores; seats 1 to 4 also get a hero through ResetHeroInfo.
                Cita_Game.Instance().panelSelectedHero.Dismiss();

                //选英雄角色后的效果
                List<int> card0 = new List<int>() { 2, 1, 9, 15, 25, 28};
                playerList[0].buildCards.AddRange(card0);
                playerList[0].score = 20;

                List<int> card1 = new List<int>() { 1, 5, 8, 20};
                playerList[1].buildCards.AddRange(card1);
                playerList[1].score =  10;
                playerList[1].ResetHeroInfo(1,true);

                List<int> card2 = new List<int>() { 5, 12, 4, 7, 13, 19, 21};
                playerList[2].buildCards.AddRange(card2);
                playerList[2].score =  20;
                playerList[2].ResetHeroInfo(2, true);

                List<int> card3 = new List<int>() { 3, 9, 15, 22 };
                playerList[3].buildCards.AddRange(card3);
                playerList[3].score = 14;
                playerList[3].ResetHeroInfo(4, true);

                List<int> card4 = new List<int>() { 4, 10, 15, 18, 2 };
                playerList[4].buildCards.AddRange(card4);
                playerList[4].score = 16;
                playerList[4].ResetHeroInfo(5, true);
                break;

            case GuideStep.STEP_3:  
                // Simulates the local player taking coins, then waits one second before the next
                // step.
                Cita_Game.Instance().OnRecvPlayerActionPickCoin(userid);
                yield return new WaitForSeconds(1);
                break;

            case GuideStep.STEP_5:
                // Builds card 7, the first card dealt to every hand in InitPanelPlayerInfo.
                Cita_Game.Instance().OnRecvPlayerActionBuildCard(userid, 7);
                yield return new WaitForSeconds(3);
                break;

            case GuideStep.STEP_6:
                yield return new WaitForSeconds(1);
                break;

            case GuideStep.STEP_7:
                // After STEP_7's finish, both skill flags are true, skill clicks are disabled and
                // player panels are highlighted for choosing a card to destroy.
                playerList[0].skill["13"] = true;
                Cita_Game.Instance().GetPanelPlayerByUserid(userid).SetSkillClickEnable(false);
                Cita_Game.Instance().SetPanelPlayerHight(true, Cita_ClickPanelType.Type_DestroyCard);
                break;

            case GuideStep.STEP_9:
                // Removes the destroy-card highlighting that STEP_7 turned on.
                Cita_Game.Instance().SetPanelPlayerHight(false, Cita_ClickPanelType.None);
                break;

            case GuideStep.STEP_10:
                yield return new WaitForSeconds(2);
                break;

            case GuideStep.STEP_11:
                Cita_Game.Instance().panelPlayerAction.Dismiss();
                yield return new WaitForSeconds(1);
                break;

            case GuideStep.STEP_12:
                yield return new WaitForSeconds(1);
                break;
            default:
                break;
        }

        // STEP_4 is the only step that skips the panel refresh.
        if (step_num != GuideStep.STEP_4)
        {
            UpdatePlayerInfo();
        }
        // Incremented only after the waits above; OnStepFinish called during a wait is ignored.
        isStepAnimating = false;
        step_num++;
        // Re-entering GoToStep is what starts the next step; once step_num passes STEP_13, it only
        // logs the completion message.
        GoToStep();
    }

    /// <summary>
    /// 更新玩家信息
    /// </summary>
    private void UpdatePlayerInfo() {
        // Seats whose panel cannot be found by userid are skipped.
        for (int i = 0; i < playerList.Count; i++)
        {
            Cita_PanelPlayer panelPlayer = Cita_Game.Instance().GetPanelPlayerByUserid(playerList[i].userid);
            if (panelPlayer != null)
            {
                panelPlayer.UpdateHeroRole();
                panelPlayer.UpdatePlayerInfo();
            }
        }
    }

    /// <summary>
    /// Builds one result per seat with zero rewards and iswin set to 1 for everyone, then sorts by
    /// totalScore from highest to lowest. List.Sort is not stable, so seats with equal totals may
    /// come out in any order.
    /// </summary>
    public List<Cita_GameOverPlayerResult> GetGameOverData()
    {
        List<Cita_GameOverPlayerResult> res = new List<Cita_GameOverPlayerResult>();

        for (int i = 0; i < playerList.Count; i++)
        {
            Cita_GameOverPlayerResult playerResult = new Cita_GameOverPlayerResult();
            playerResult.addExp = 0;
            playerResult.addGold = 0;
            playerResult.addStanding = 0;
            playerResult.playerId = playerList[i].userid;
            playerResult.nickname = playerList[i].nickName;
            playerResult.avatarUrl =  playerList[i].iconUrl;
            playerResult.scoreSet = CalulatePlayerScore(playerList[i]);
            playerResult.iswin = 1;
            res.Add(playerResult);
        }

        //排名排序
        res.Sort((Cita_GameOverPlayerResult a, Cita_GameOverPlayerResult b) =>
        {
            return (b.scoreSet.totalScore.CompareTo(a.scoreSet.totalScore));
        });

        return res;
    }

    /// <summary>
    /// Returns a new ScoreSet with nothing added when playerData is null. Otherwise it sums the
    /// costs of built cards and adds bonuses, then totals the five parts. It reads playerList[2],
    /// so playerList must hold at least three seats.
    /// </summary>
    public Cita_GameOverPlayerResult.ScoreSet CalulatePlayerScore(Cita_PlayerData playerData) {
        Cita_GameOverPlayerResult.ScoreSet scoreSet = new Cita_GameOverPlayerResult.ScoreSet();
        if (playerData != null) {
            foreach (int cardID in playerData.buildCards)
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardID);
                scoreSet.buildScore += cardData.cost;
            }
            List<int> cardTypeList = new List<int>();
            int num = 0;
            foreach (int cardID in playerData.buildCards)
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardID);
                // Card 18 does not add its own type and counts as one extra type per copy. For
                // example, three distinct types plus two copies of card 18 gives 3 + 2 = 5, which
                // earns the 3-point bonus.
                if (cardData.ID == 18)
                {
                    num++;
                }
                else if (!cardTypeList.Contains(cardData.type))
                {
                    cardTypeList.Add(cardData.type);
                }
            }
            if (cardTypeList.Count + num >= 5)
            {
                scoreSet.fiveTypeScore += 3;
            }

            //建造率先城镇卡牌的分数
            if (playerData.userid == playerList[2].userid)
            {
                // Seat 2 alone gets the first-finish bonus, whatever its card count.
                scoreSet.firstFinishScore += 4;
            }

            //建造首先7张卡牌的分数
            if (playerData.buildCards.Count >= 7 && playerData.userid != playerList[2].userid)
            {
                // Seat 2 is excluded so it does not also get the 2-point bonus for seven or more
                // built cards.
                scoreSet.otherFinishScore += 2;
            }

            //建造宫殿设置的卡牌分数
            if (playerData.buildCards.Contains(20) && playerData.heroid == Cita_HeroRole.King)
            {
                // Card 20 scores 5 only when the seat's heroid equals Cita_HeroRole.King.
                scoreSet.specialScore += 5;
            }

            if (playerData.buildCards.Contains(Cita_UniqueCardID.XuYuanJing))
            {
                foreach (int cardID in playerData.buildCards)
                {
                    Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardID);
                    if (cardData.type == Cita_CardType.Special)
                    {
                        // Adds one point for each built card of Special type while XuYuanJing is
                        // built.
                        scoreSet.specialScore++;
                    }
                }
            }

            if (playerData.buildCards.Contains(Cita_UniqueCardID.CaiBaoKu))
            {
                // Adds one point per coin held, so a seat with 2 coins gains 2.
                scoreSet.specialScore += playerData.coin;
            }

            if (playerData.buildCards.Contains(Cita_UniqueCardID.DiTuShi))
            {
                // Adds one point per card still in hand.
                scoreSet.specialScore += playerData.cards.Count;
            }

            if (playerData.buildCards.Contains(Cita_UniqueCardID.LongMen))
            {
                scoreSet.specialScore += 2;
            }

            //公式计算得到总分数
            scoreSet.totalScore =   scoreSet.buildScore + scoreSet.fiveTypeScore + scoreSet.firstFinishScore
                + scoreSet.otherFinishScore + scoreSet.specialScore;
        }

        return scoreSet;
    }
}
