/*
 * Runs a scripted two-player tutorial as a step machine over GuideStep. StartGuide calls GoToStep,
 * which acts only in tutorial run mode. It prepares the game for the current step_num, then shows
 * the child object whose index equals that step. When a step is finished, OnStepFinish hides that
 * child and starts AnimStart. AnimStart feeds a canned action into Spice_Game as if a player had
 * made it, waits, advances step_num and calls GoToStep again. playerList, tableData and userid are
 * built at STEP_0 and changed by later steps, so the steps must run in order from STEP_0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spice_GameGuide : MonoBehaviour
{   
    /// <summary>
    /// Each value's number doubles as a child index: STEP_k maps to child k of this object, so the
    /// children must be ordered to match the steps.
    /// </summary>
    public enum GuideStep
    {
        STEP_0,STEP_1,STEP_2,STEP_3,STEP_4,STEP_5,STEP_6,STEP_7,STEP_8,STEP_9,STEP_10,STEP_11,
        STEP_12,STEP_13,STEP_14,STEP_15,STEP_16,STEP_17,STEP_18,STEP_19,STEP_20,
        None
    }

    private const int STEP_MAX= 13;
    private const int PLAYER_NUM = 2;
    /// <summary>
    /// Current step; it starts at STEP_0 as the enum's first value. Only AnimStart moves it
    /// forward, and SetStepNum can set it directly.
    /// </summary>
    private GuideStep step_num;
    /// <summary>
    /// Local model of both players, created in InitPanelPlayerInfo and edited again at STEP_10 and
    /// STEP_11. Spice_Game is handed the result of Spice_Tools.Clone on it, not the list itself.
    /// </summary>
    private List<Spice_PlayerData> playerList;
    /// <summary>
    /// Table model kept across steps; AnimStart edits it before each scripted action so the action
    /// carries the table state that step expects.
    /// </summary>
    private Spice_TableData tableData;
    /// <summary>
    /// Filled by Instance on first use and returned on every later call.
    /// </summary>
    private static Spice_GameGuide instance = null;
    /// <summary>
    /// Local player's id, set by InitPanelPlayerInfo; it stays -1 until then, so every step after
    /// STEP_0 depends on STEP_0 having run.
    /// </summary>
    private int userid = -1;

    public static  Spice_GameGuide Instance ()
    {
        // Finds the scene object named GameGuide only when nothing is cached yet.
        if (instance == null)
        {
            instance = GameObject.Find ("GameGuide").GetComponent <Spice_GameGuide>();
        }
        
        return instance;
    } 
 
	// Use this for initialization
	public void StartGuide () 
    {
        GoToStep();
	}

    //初始化游戏桌面数据
    private void InitTableData()
    {
        // A new table replaces any table from an earlier run of STEP_0.
        tableData = new Spice_TableData();

        //初始化普通交易卡
        tableData.traderCardPile = Spice_CardHelper.Instance().GetCommonTraderCards();

        //初始化计分卡
        tableData.scoreCardPile = Spice_CardHelper.Instance().GetScoreCards();
        
        //明置6张交易卡
        List<Spice_TableTraderCardData> enableTraderList = new List<Spice_TableTraderCardData>()
        {
            new Spice_TableTraderCardData(31),new Spice_TableTraderCardData(18),new Spice_TableTraderCardData(9),
            new Spice_TableTraderCardData(29),new Spice_TableTraderCardData(35), new Spice_TableTraderCardData(40)
        };

        // The six face-up cards are fixed ids; AnimStart at STEP_2 relies on card 18 sitting at
        // index 1 of this list.
        tableData.traderCards.AddRange(enableTraderList);

        //明置5张计分卡
        tableData.scoreCards.AddRange (new List<int>() { 51,47,48,49,50});

        //金币
        tableData.goldCoinNum = 4;

        //银币
        tableData.silverCoinNum = 4;

    }
 
    //初始化玩家数据
    private void InitPanelPlayerInfo()
    {

        // Player 0 is the signed-in user from NetManager and player 1 a robot; each gets a seat
        // and action order equal to its index.
        playerList = new List<Spice_PlayerData>();

        for(int i = 0; i < PLAYER_NUM; i++)
        {
            Spice_PlayerData playerData = new Spice_PlayerData();
            playerData.skinUrlList = new List<string>();
            if(i == 0 )
            {
                playerData.userid = NetManager.Instance().userData.userid;
                playerData.nickName = NetManager.Instance().userData.nickname;
                playerData.iconUrl = NetManager.Instance().userData.iconurl;
                // Kept in a field so later steps can find this player's panel and send actions
                // under this id.
                userid = NetManager.Instance().userData.userid;
                // Uses the first worn skin when the list has one, otherwise a default skin URL.
                if(NetManager.Instance().userData.wearedUrlList!=null && NetManager.Instance().userData.wearedUrlList.Count>0)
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
                // With i = 1 this gives -101, the id AnimStart uses at STEP_10 for the robot's
                // move.
                playerData.userid = -100 - i;
                playerData.nickName = "机器人" + i+"号";
                playerData.iconUrl = NetManager.Instance().userData.iconurl;
                playerData.skinUrlList.Add("http://cdn.example/skin/base.png");
            }
            playerData.seatNum = i;

            playerData.actionNo = i;


            // Both cases set the same starting spice, four yellow, keyed by seat index.
            switch(i)
            {
                case 0:
                    playerData.spiceGroup.yellow_num = 4;
                    break;
                case 1:
                    playerData.spiceGroup.yellow_num = 4;
                    break;
            }
            // Every player starts holding trader cards 1 and 2, the card ids the hand card's click
            // handler checks for at STEP_4 and STEP_5.
            playerData.traderCards.AddRange(new List<int>() { 1,2 });

            playerList.Add(playerData);
        }

    }


    public void GoToStep()
    {
        // Outside tutorial mode the guide does nothing, which leaves the Spice_Game panels to the
        // normal game flow.
        if(Spice_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        // Past STEP_13 the guide returns early, and no step object is refreshed.
        if(step_num>GuideStep.STEP_13)
        {
            return;
        }

        switch(step_num)
        {
            case GuideStep.STEP_0: //欢迎界面

                // Order matters here: both models must exist before the panels are built from
                // them, and InitPanelPlayerInfo sets the userid that all later steps use.
                InitTableData();
                InitPanelPlayerInfo();
                Spice_Game.Instance().InitPanelPlayerInfo(Spice_Tools.Clone<List<Spice_PlayerData>>(playerList));

                Spice_Game.Instance().InitPanelTable(Spice_Tools.Clone<Spice_TableData>(tableData));
                 
                Spice_PanelGameGuideNotice.Instance().Show();
                break;
            case GuideStep.STEP_1://教程开始
                // Shows this player's used-card heap for the step; AnimStart hides it again when
                // STEP_1 finishes.
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Right/UsedCardHeap").gameObject.SetActive(true);
                break;
            case GuideStep.STEP_2://点击第二张交易卡
            case GuideStep.STEP_3://点击交易卡执行动作
            case GuideStep.STEP_4://执行获得漂流瓶动作
            case GuideStep.STEP_5://执行获得漂流瓶动作
            case GuideStep.STEP_7://升级金币
            case GuideStep.STEP_8:
                // These steps make the local player current and refresh table and hand card
                // states, so the player can make the click the step asks for.
                Spice_Game.Instance().SetCurrentUserid(userid);
                Spice_Game.Instance().panelTable.UpdateCardState(tableData,true);
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateHandTraderCardState(true);
                break;
            case GuideStep.STEP_6:
                // Opens the upgrade panel for hand card 2, matching the upgrade action that
                // AnimStart sends when STEP_6 finishes.
                Spice_Game.Instance().panelSpiceUpgrade.Show(2);
                break;
            case GuideStep.STEP_10:
                // Replaces both players' spice, score cards and scores with a preset state, then
                // rebuilds the player panels from it.
                this.playerList[0].spiceGroup.yellow_num = 3;
                this.playerList[0].spiceGroup.red_num = 2;
                playerList[0].scoreCards.AddRange(new List<int>() { 52, 53, 54, 55, 56 });
                this.playerList[0].score = 66;

                this.playerList[1].spiceGroup.yellow_num = 1;
                this.playerList[1].spiceGroup.red_num = 1;
                playerList[1].scoreCards.AddRange(new List<int>() { 57, 58, 59, 60 });
                this.playerList[1].score = 50;

                Spice_Game.Instance().InitPanelPlayerInfo(Spice_Tools.Clone<List<Spice_PlayerData>>(playerList));
                Spice_Game.Instance().panelTable.UpdateCardState(tableData,true);
                break;
            case GuideStep.STEP_11:
                // Final scores are set just before game over, so GetGameOverData reports 76 and
                // 51.
                this.playerList[0].score = 76;
                this.playerList[1].score = 51;
                Spice_Game.Instance().roundNum = 25;
                Spice_Game.Instance().OnRecvGameOver(GetGameOverData());
                break;
            default:
         
                break;
        }

        // Runs for handled and unhandled steps alike, so the step's child object is shown even
        // when the switch above did nothing.
        RefreshViewByStep();
    }

    private void RefreshViewByStep()
    {

        // Activates only the child whose index equals step_num and hides all the others; with
        // step_num at STEP_3, child 3 is the only one active.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            if (step_num == (GuideStep)i)
            {
                this.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                this.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void OnStepFinish(GuideStep stepNum)
    {
        // A call naming any step other than the current one does nothing.
        if(stepNum == step_num )
        {
            OnStepFinish();
        }

    }


    public void OnStepFinish()
    {
        if(Spice_Game.runMode != RunMode.Tutorial)
        {
            return;
        }

        // Hides the current step's object before the scripted action plays; this needs a child at
        // index step_num.
        this.transform.GetChild((int)step_num).gameObject.SetActive(false);
        StartCoroutine(AnimStart());

    }

    private IEnumerator AnimStart()
    {
        // Each step fills one action object. Steps with no case below, such as STEP_5, skip
        // straight to advancing with no action sent.
        Spice_ActionData actionData = new Spice_ActionData();


        switch(step_num)
        {
            case GuideStep.STEP_1:
                Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Right/UsedCardHeap").gameObject.SetActive(false);
                break;

            case GuideStep.STEP_2:
                
                // Swap on the table: the card at index 1 (18 at start) is removed and 33 is
                // appended. Then 0 is added to paySpiceOnCardList of the card at index 0.
                actionData.actionid = (int)ActionType.SWAP;
                actionData.cardid = 18;
                tableData.traderCards.RemoveAt(1);
                tableData.traderCards.Add(new Spice_TableTraderCardData(33));
                tableData.traderCards[0].paySpiceOnCardList.Add(0);

                // The action carries a Spice_Tools.Clone result of the edited table, so Spice_Game
                // gets the new table state with it.
                actionData.tableData = Spice_Tools.Clone<Spice_TableData>(tableData);

                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                // Waits four seconds before step_num advances.
                yield return new WaitForSeconds(4.0f);
                
                break;
            case GuideStep.STEP_3:
                
                // STEP_3 and STEP_4 send BUY for cards 18 and 1 with no table data, leaving
                // tableData unchanged.
                actionData.actionid = (int)ActionType.BUY;
                actionData.cardid = 18;

                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);

                break; 
            case GuideStep.STEP_4:
                actionData.actionid = (int)ActionType.BUY;
                actionData.cardid = 1;

                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);
                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_6:
                actionData.actionid = (int)ActionType.BUY;
                actionData.cardid = 2;
                List<Spice_UpgradeSpice> upgradeSpiceList = new List<Spice_UpgradeSpice>();

                upgradeSpiceList.Add(new Spice_UpgradeSpice(0, 1, 1));
                upgradeSpiceList.Add(new Spice_UpgradeSpice(2, 3, 1));
                actionData.upgradeSpiceGroup = upgradeSpiceList;

                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_7:
                // Takes the first score card (51 at start) and appends 67, and gold drops from 4
                // to 3; coinNo 1 goes with the action.
                actionData.actionid = (int)ActionType.COIN;
                actionData.cardid = 51;
                tableData.scoreCards.RemoveAt(0);
                tableData.scoreCards.Add(67);
                tableData.goldCoinNum--;
                actionData.coinNo = 1;

                actionData.tableData = Spice_Tools.Clone<Spice_TableData>(tableData);

                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);
                break;
            case GuideStep.STEP_8:
                // INCREMENT is sent with only the current table and no card id, and it waits two
                // seconds instead of four.
                actionData.actionid = (int)ActionType.INCREMENT;
                

                actionData.tableData = Spice_Tools.Clone<Spice_TableData>(tableData);

                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(2.0f);
                 
                break;
            case GuideStep.STEP_10:
                // Same coin action as STEP_7 on the next first score card. After STEP_7 the row is
                // 47,48,49,50,67, so 47 is taken, 68 is appended and gold goes from 3 to 2.
                actionData.actionid = (int)ActionType.COIN;
                actionData.cardid = 47;
                tableData.scoreCards.RemoveAt(0);
                tableData.scoreCards.Add(68);
                tableData.goldCoinNum--;
                actionData.coinNo = 1;

                actionData.tableData = Spice_Tools.Clone<Spice_TableData>(tableData);

                Spice_Game.Instance().OnRecvPlayerActionComplete(userid, actionData);

                yield return new WaitForSeconds(4.0f);

                // A fresh action object for the robot's turn, so the coin fields set above are not
                // sent again.
                actionData = new Spice_ActionData();
                actionData.actionid = (int)ActionType.BUY;
                actionData.cardid = 1;

                // -101 is the robot's id from InitPanelPlayerInfo (-100 - 1).
                Spice_Game.Instance().OnRecvPlayerActionComplete(-101, actionData);

                yield return new WaitForSeconds(4.0f);
                break;

        }
 
        // Advancing only after the waits means GoToStep prepares the next step once the action's
        // delay has passed.
        step_num++;
        GoToStep();
        
        yield return null;
    }

    public List<Spice_PlayerResultClient> GetGameOverData()
    {
        // Builds one result per player from playerList as it stands, including the scores set at
        // STEP_11.
        List<Spice_PlayerResultClient> result = new List<Spice_PlayerResultClient>();
        for(int i = 0; i < playerList.Count; i++)
        {
            Spice_PlayerData playerData = playerList[i];

            Spice_PlayerResultClient player =  new Spice_PlayerResultClient();
            player.userid = playerData.userid;
            player.nickname = playerData.nickName;
            player.score = playerData.score;
            player.seatnum = playerData.seatNum;
            // iswin is 1 for every player.
            player.iswin = 1;
            if (playerData.skinUrlList != null && playerData.skinUrlList.Count > 0)
            {
                // The avatar is the first skin URL; a player with no skins gets no avatarUrl set.
                player.avatarUrl = playerData.skinUrlList[0];
            }
            
            result.Add(player);
        }
        return result;
    }

    public void OnClickNextStep(int step_num)
    {
        // Casts the int to GuideStep, so passing k finishes step k only if k is the current step.
        OnStepFinish((GuideStep)step_num);
    }

    //显示步骤所属的物体
    public void ShowStepNumObject()
    {
         // Shows the current step's object without hiding the other children the way
         // RefreshViewByStep does.
         this.transform.GetChild((int)step_num).gameObject.SetActive(true);
    }
    public void DismissStepNumObject(GuideStep stepNum)
    {
        if (stepNum == step_num)
        {
            // Only hides the object; the step stays current until OnStepFinish is called.
            this.transform.GetChild((int)step_num).gameObject.SetActive(false);
        }
    }

    public bool IsStepNum(GuideStep stepNum)
    {
        return step_num == stepNum;
    }

    public void SetStepNum(GuideStep stepNum)
    {
        // Sets the step without calling GoToStep, so nothing is prepared or shown until GoToStep
        // runs.
        step_num = stepNum;
    }
}
