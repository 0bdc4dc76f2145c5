/*
 * Carries the game's message traffic and rebuilds the board from a saved snapshot. Outgoing
 * messages go through SendMsg, either to the local single-player master or to the network room.
 * Incoming text is filtered in ReceiveMessage and queued with HoldAMessage, then handled by code
 * in ReceiveAMessage. Most branches call InvokeCompleteMessage(0) once their work, or its
 * animation callback, is finished. RecoverDatas restores turn state, player beans, map, card and
 * score-card objects from a sync message. The file also holds voice, gift and chat handlers, plus
 * small controls that pass touch and click events on to callbacks the game control assigns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public partial class BearsPark_GameControl : AlvaraNormalGameControl 
{
    /// <summary>
    /// 贴牌前进行试贴，看贴牌位置是否正确，如果正确则返回贴在地图上的其他单位，否则返回null
    /// </summary>
    /// <param name="theCardControl"></param>
    /// <param name="firstPiceControl"></param>
    private List<BearsPark_MapPiceControl> JudgeCanPutCard(BearsPark_CardControl theCardControl, BearsPark_MapPiceControl firstPiceControl)
    {
        // The check always uses the local seat's map pices, so it only tests placements on this
        // player's own board.
        List<BearsPark_MapPiceControl> piceControls = players[meSeat].mapPiceControls;
        bool hasPutedCard = false;
        // With no finished cards yet, the flag starts true, so the first card needs no filled
        // neighbour; every later card must touch a filled pice.
        if (players[meSeat].bean.finishedCards.Count == 0)
        {
            hasPutedCard = true;
        }
        List<BearsPark_MapPiceControl> picesJustToCover = new List<BearsPark_MapPiceControl>();
        // Each rotated card pice offset is added to the anchor pice's map coordinate. For example,
        // offset (1,0) with the anchor at (3,4) targets (4,4), and the four neighbour checks below
        // then look at (4,5), (4,3), (3,4) and (5,4).
        foreach (BearsPark_CardPiceBean cardPiceBean in theCardControl.bean.rotatePices)
        {
            int theI = cardPiceBean.xy[0];
            int theJ = cardPiceBean.xy[1];

            theI += firstPiceControl.bean.mapXy[0];
            theJ += firstPiceControl.bean.mapXy[1];

            BearsPark_MapPiceControl putAInPice = null;
            // Linear search for the map pice at the target coordinate; null means the card pice
            // would hang off the player's maps.
            foreach (BearsPark_MapPiceControl piceControl1 in piceControls)
            {
                if (theI == piceControl1.bean.mapXy[0] && theJ == piceControl1.bean.mapXy[1])
                {
                    putAInPice = piceControl1;
                    break;
                }
            }
            // A target is accepted only if it exists, is not already filled, and its actionType is
            // not 5; any failing pice rejects the whole card.
            if (putAInPice!=null && !putAInPice.bean.filled && putAInPice.bean.actionType != 5)
            {
                //扫描上下左右是否有已勾选的块
                picesJustToCover.Add(putAInPice);
                // The neighbour scans stop once any pice of the card has been found touching a
                // filled pice, because the flag then stays true.
                if (!hasPutedCard)
                {
                    int downJ = theJ + 1;
                    BearsPark_MapPiceBean downBean = null;
                    foreach(BearsPark_MapPiceControl piceControl1 in piceControls)
                    {
                        if (theI==piceControl1.bean.mapXy[0] && downJ == piceControl1.bean.mapXy[1])
                        {
                            downBean = piceControl1.bean;
                            break;
                        }
                    }
                    if (downBean!=null && downBean.filled)
                    {
                        hasPutedCard = true;
                    }
                }
                if (!hasPutedCard)
                {
                    int upJ = theJ - 1;
                    BearsPark_MapPiceBean upBean = null;
                    foreach (BearsPark_MapPiceControl piceControl1 in piceControls)
                    {
                        if (theI == piceControl1.bean.mapXy[0] && upJ == piceControl1.bean.mapXy[1])
                        {
                            upBean = piceControl1.bean;
                            break;
                        }
                    }
                    if (upBean != null && upBean.filled)
                    {
                        hasPutedCard = true;
                    }
                }
                if (!hasPutedCard)
                {
                    int leftI = theI - 1;
                    BearsPark_MapPiceBean leftBean = null;
                    foreach (BearsPark_MapPiceControl piceControl1 in piceControls)
                    {
                        if (leftI == piceControl1.bean.mapXy[0] && theJ == piceControl1.bean.mapXy[1])
                        {
                            leftBean = piceControl1.bean;
                            break;
                        }
                    }
                    if (leftBean != null && leftBean.filled)
                    {
                        hasPutedCard = true;
                    }
                }
                if (!hasPutedCard)
                {
                    int rightI = theI + 1;
                    BearsPark_MapPiceBean rightBean = null;
                    foreach (BearsPark_MapPiceControl piceControl1 in piceControls)
                    {
                        if (rightI == piceControl1.bean.mapXy[0] && theJ == piceControl1.bean.mapXy[1])
                        {
                            rightBean = piceControl1.bean;
                            break;
                        }
                    }
                    if (rightBean != null && rightBean.filled)
                    {
                        hasPutedCard = true;
                    }
                }
            }
            else
            {
                // One bad pice ends the trial at once, so no partial list is ever returned.
                return null;
            }
        }

        // Every pice fit, but none touched a filled pice (and this is not the first card), so the
        // placement is refused.
        if (!hasPutedCard)
            return null;
        return picesJustToCover;
    }


    /// <summary>
    /// Messages are sent only in SinglePlay or Online mode; any other mode drops them silently.
    /// </summary>
    private void SendMsg(string msg)
    {
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.SinglePlay)
        {
            singleMaster.ReceiveMessage(msg);
        }
        else if (BearsPark_GameSettingControl.Instance().mode == GameMode.Online)
        {
            NetManager.Instance().SendMsgByRoom(msg);
        }
    }

    /// <summary>
    /// Entry point for raw text; only complete-looking JSON objects from the server reach the
    /// queue.
    /// </summary>
    public void ReceiveMessage(string message)
    {
        Debug.Log("=============>" + message);
        // Ordinal brace checks skip non-JSON text before it is handed to JsonUtility.
        if (!message.StartsWith("{", StringComparison.Ordinal) || !message.EndsWith("}", StringComparison.Ordinal))
            return;
        BearsPark_MessageBean messageBean = JsonUtility.FromJson<BearsPark_MessageBean>(message);
        if(messageBean == null)
            return;
        // Messages not flagged as coming from the server are ignored, including echoes of this
        // client's own sends.
        if (!messageBean.fromserver)
            return;
        // A DataSync meant for another user is dropped. One for this user calls
        // ResetMessagesHolder before the sync itself is queued, so the snapshot is handled against
        // whatever state the holder is left in.
        if(messageBean.code == (int)MessageCode.DataSync)
        {
            BearsPark_RecoverBean recoverBean = JsonUtility.FromJson<BearsPark_RecoverBean>(messageBean.body);
            if(recoverBean.playerId != NetManager.Instance().userData.userid)
            {
                return;
            }
            ResetMessagesHolder();
        }
        HoldAMessage(message);
    }
    /// <summary>
    /// Dispatches one queued message by code. The queue's progress relies on
    /// InvokeCompleteMessage(0) being called, either directly or from an animation callback.
    /// </summary>
    public override void ReceiveAMessage(string message)
    {
        base.ReceiveAMessage(message);

        BearsPark_MessageBean messageBean = JsonUtility.FromJson<BearsPark_MessageBean>(message);
        switch (messageBean.code)
        {
            // Game start: the body is deserialized into the game bean and applied through
            // SetUpGameData.
            case 1:
				ShowToast("游戏开始");
                BearsPark_GameBean gameBean = JsonMapper.ToObject<BearsPark_GameBean>(messageBean.body);
                SetUpGameData(gameBean);
				InvokeCompleteMessage(0);
				break;
            // The body lists one start map type per seat, in seat order.
            case 2:
                List<int> mapTypes = JsonMapper.ToObject<List<int>>(messageBean.body);
                for (int i = 0; i < mapTypes.Count; i++)
                {
                    PlayerReceiveStartMap(i, mapTypes[i]);
                }
                InvokeCompleteMessage(0);
                break;
            // The body lists one card choice per seat; the same completion callback is passed to
            // each PlayerChooseACard call.
            case 3:
                List<int> kuangs = JsonMapper.ToObject<List<int>>(messageBean.body);
                for (int i = 0; i < kuangs.Count; i++)
                {
                    PlayerChooseACard(i, kuangs[i],() =>
                    { 
                        InvokeCompleteMessage(0);
                    });
                }
                break;
            case 4:
                // The turn message carries "code" and "seatNum"; only code 1 changes the turn.
                Dictionary<string, object> dict = JsonMapper.ToObject<Dictionary<string, object>>(messageBean.body);
                int result = (int)dict["code"];
                if (result != 1)
                {
                    
                }
                else
                {
                    // Only online games reset the countdown to the configured timeout here.
                    if (BearsPark_GameSettingControl.Instance().mode == GameMode.Online)
                    {
                        timeNow = BearsPark_GameSettingControl.Instance().timeout;
                    }
                    int realSeatNum = (int)dict["seatNum"];
                    HighlightTurnPlayer(realSeatNum);

                    // On this client's turn, the timeout flag, pending map placement and resource
                    // choice are cleared before actions are allowed.
                    if (realSeatNum == meSeat)
                    {
                        isTimeOut = false;
                        needPutMap = false;
						canChooseResource = null;
                        actionType = BearsPark_PlayerActionState.CanAction;
                        // The resource flag is shown only when at least one of the four resource
                        // card lists holds something.
                        if (wcCardBeans.Count + foodStreetBeans.Count + playgroundBeans.Count + riverBeans.Count > 0)
                        {
                            falg_Resource1.SetActive(true);
                        }
                        soundPlayer.playSound(sound_yourTurn);
                        ShowToast("该你执行了");
					}
                    else
                    {
                        actionType = BearsPark_PlayerActionState.Idle;
                        // Seats are zero-based internally, so seat 2 is shown to the player as
                        // player 3.
                        ShowToast("等待" + (realSeatNum + 1) + "号玩家执行");
                    }
                }
                InvokeCompleteMessage(0);
                break;
            case 5:
                BearsPark_ActionBean actionBean = JsonMapper.ToObject<BearsPark_ActionBean>(messageBean.body);
                // This client's own non-robot action is not replayed; only completion is
                // signalled. A robot action on this seat first cancels any local action in
                // progress and then replays like any other seat's action.
                if(actionBean.seatNum == meSeat)
                {
                    if (actionBean.isrobot)
                    {
                        actionType = BearsPark_PlayerActionState.Idle;
                        CancelAction();
                    }
                    else
                    {
                        InvokeCompleteMessage(0);
                        return;
                    }
                }
                PlayerAction(actionBean);
                break;
            case 127:
                AlvaraSurrenderResultBean tempBean = JsonMapper.ToObject<AlvaraSurrenderResultBean>(messageBean.body);
                // Status 1 means surrender is unsupported in this mode; status 2 shows the
                // remaining wait, but only to the player who asked.
                switch (tempBean.failedStatusCode)
                {
                    case 1:
                        ShowToast("该模式不支持投降");
                        break;
                    case 2:
                        if (tempBean.surrenderPlayerId == NetManager.Instance().userData.userid)
                        {
                            string timeStr = null;
                            // Splits seconds into hours, minutes and seconds, skipping zero parts.
                            // For example, 3725 gives 1 hour and 125 left, then 2 minutes and 5
                            // left, then 5 seconds, making "1小时2分5秒". With 0 the string stays null
                            // and concatenates as empty.
                            int tempLeftTime = tempBean.leftTime;
                            int hour1 = tempLeftTime / 3600;
                            if (hour1 > 0)
                            {
                                timeStr =  timeStr + hour1 + "小时";
                                tempLeftTime = tempLeftTime % 3600;
                            }
                            int hour2 = tempLeftTime / 60;
                            if (hour2 > 0)
                            {
                                timeStr = timeStr + hour2 + "分";
                                tempLeftTime = tempLeftTime % 60;
                            }
                            int hour3 = tempLeftTime;
                            if (hour3 > 0)
                            {
                                timeStr = timeStr + hour3 + "秒";
                            }
                            ShowToast(timeStr + "后才允许认输");
                        }
                        break;
                }
                InvokeCompleteMessage(0);
                break;
            case 125:
                // Game over does not call InvokeCompleteMessage here.
                BearsPark_GameOverBean gameOverBean = JsonMapper.ToObject<BearsPark_GameOverBean>(messageBean.body);
                ShowGameOver(gameOverBean);
                break;
            // The DataSync branch rebuilds the whole table through RecoverDatas before completing.
            case (int)MessageCode.DataSync:
                BearsPark_RecoverBean recoverBean = JsonMapper.ToObject<BearsPark_RecoverBean>(messageBean.body);
                RecoverDatas(recoverBean);
                InvokeCompleteMessage(0);
                break;
            case 500:
                // The body is parsed as a user id (int.Parse throws on non-numeric text), and only
                // the matching user starts a game recovery.
                if(int.Parse(messageBean.body) == NetManager.Instance().userData.userid)
                {
                    NetManager.Instance().RecoverGame();
                }
                break;
            default:
                // Unknown codes are still completed so the queue keeps moving.
                InvokeCompleteMessage(0);
				break;
        }
    }

    /// <summary>
    /// Rebuilds the table from a snapshot. Turn and game data come first, then the player beans,
    /// and only then are map, card and score-card objects created from those beans, so placement
    /// lookups find the restored map pices.
    /// </summary>
    private void RecoverDatas(BearsPark_RecoverBean recoverBean)
    {
        isTimeOut = recoverBean.isTimeOut;

        // The is-test is true for any non-null list; each covered resource type is passed to
        // ChangeResourceNum.
        canChooseResource = recoverBean.coveredResources;
        if (canChooseResource is List<int>)
        {
            for (int i = 0; i < canChooseResource.Count; i++)
            {
                int type = canChooseResource[i];
                ChangeResourceNum(type);
            }
        }


        timeNow = recoverBean.leftTime;
        // This sets turnSeat, which the turn-state restore at the end of this method reads.
        HighlightTurnPlayer(recoverBean.currentSeatNum);


        needPutMap = recoverBean.needPutMap;
        #region 恢复BearsPark_GameControl数据
        SetUpGameData(recoverBean.gameBean);

        #endregion
        #region 恢复玩家数据
        // Snapshot fields are copied into the existing player beans, matched by seatNum rather
        // than by list position.
        foreach (BearsPark_PlayerBean playerBean in recoverBean.playerBeans)
        {
            BearsPark_PlayerBean tempPlayerBean = players[playerBean.seatNum].bean;
            tempPlayerBean.score = playerBean.score;

            tempPlayerBean.finishedMaps = playerBean.finishedMaps;
            tempPlayerBean.maps = playerBean.maps;

            tempPlayerBean.finishedCards = playerBean.finishedCards;

            tempPlayerBean.cards_wc = playerBean.cards_wc;
            tempPlayerBean.cards_playerground = playerBean.cards_playerground;
            tempPlayerBean.cards_foodStreet = playerBean.cards_foodStreet;
            tempPlayerBean.cards_river = playerBean.cards_river;
            tempPlayerBean.cards_bjx = playerBean.cards_bjx;
            tempPlayerBean.cards_xm = playerBean.cards_xm;
            tempPlayerBean.cards_gbx = playerBean.cards_gbx;
            tempPlayerBean.cards_wwx = playerBean.cards_wwx;
            tempPlayerBean.cards_fence = playerBean.cards_fence;

            tempPlayerBean.goldCards = playerBean.goldCards;
            tempPlayerBean.scoreCards = playerBean.scoreCards;
        }
        for (int i = 0; i < players.Count; i++)
        {
            BearsPark_PlayerControl playerScript = players[i];
            foreach (BearsPark_MapBean mapBean1 in playerScript.bean.finishedMaps)
            {
                // Each finished map gets a fresh object whose callbacks and pointer down, drag and
                // up entries on its first child send input to the map control.
                GameObject go1 = CreateAMap(mapBean1);
                
                BearsPark_MapControl mapControl = go1.GetComponent<BearsPark_MapControl>();
                mapControl.playerSeat = i;
                mapControl.chooseCallback = ChooseMapSide;
                mapControl.dragCallBack = DragMap;
                EventTrigger eventTrigger = mapControl.transform.GetChild(0).GetComponent<EventTrigger>();
                EventTrigger.Entry eventDown = new EventTrigger.Entry();
                eventDown.eventID = EventTriggerType.PointerDown;
                eventDown.callback = new EventTrigger.TriggerEvent();
                eventDown.callback.AddListener((arg0) => { mapControl.Touch_Down_Bind(arg0); });
                eventTrigger.triggers.Add(eventDown);

                eventDown = new EventTrigger.Entry();
                eventDown.eventID = EventTriggerType.Drag;
                eventDown.callback = new EventTrigger.TriggerEvent();
                eventDown.callback.AddListener((arg0) => { mapControl.Touch_Drag_Bind(arg0); });
                eventTrigger.triggers.Add(eventDown);

                eventDown = new EventTrigger.Entry();
                eventDown.eventID = EventTriggerType.PointerUp;
                eventDown.callback = new EventTrigger.TriggerEvent();
                eventDown.callback.AddListener((arg0) => { mapControl.Touch_Up_Bind(arg0); });
                eventTrigger.triggers.Add(eventDown);



                // Maps sit under the first child of the player's map root, at placeXy times 2.48
                // local units. For example, placeXy (2,-1) lands at (4.96,-2.48,0).
                go1.transform.SetParent(transform_playersMaps[i].GetChild(0), false);
                Vector3 mapPosition1 = go1.transform.position;
                mapPosition1.x = mapBean1.placeXy[0] * 2.48f;
                mapPosition1.y = mapBean1.placeXy[1] * 2.48f;
                mapPosition1.z = 0;
                go1.transform.localPosition = mapPosition1;

                playerScript.maps.Add(go1.GetComponent<BearsPark_MapControl>());

                //恢复地图块信息
                List<BearsPark_MapPiceControl> piceControls1 = mapControl.piceControls;
                // Pice beans are matched to pice controls by index, so mapBean1.pices must have
                // the same order and count as the children the map control collected in Awake.
                for (int j = 0; j < piceControls1.Count; j++)
                {
                    BearsPark_MapPiceControl piceControl1 = piceControls1[j];
                    piceControl1.bean = mapBean1.pices[j];
                    playerScript.mapPiceControls.Add(piceControl1);
                }
                //玩家地图块信息(只是为了保留玩家数据)
                foreach (BearsPark_MapPiceBean mapPiceBean1 in mapBean1.pices)
                {
                    playerScript.bean.allMapPices.Add(mapPiceBean1);
                }
                
            }
            // Other players' boards are rescaled and then parked at their hold position and scale.
            if (i != meSeat)
            {
                RefreshMapScale(i);
                Transform theMap = transform_playersMaps[i];
                theMap.transform.position = playerScript.position_hold;
                theMap.localScale = playerScript.scale_hold;
            }
            playerScript.scoreLabel.text = playerScript.bean.score.ToString();

			//刷新主玩家手头牌数量
			if (i == meSeat)
			{
				RefreshCardsView();
			}

            foreach (BearsPark_CardBean cardBean1 in playerScript.bean.finishedCards)
            {
                GameObject go1 = CreateACard(i, cardBean1, cardBean1.type);
                // Rotation index 0 to 3 turns the shape about z in -90 degree steps; 4 to 7 flip
                // it about y and 8 to 11 flip it about x, each with 0, 90, 180 or 270 degrees on
                // z. Unknown indices show the shape unrotated.
                switch (cardBean1.rotateIndex)
                {
                    case 0: 
                        go1.transform.GetChild(0).eulerAngles = Vector3.zero;
                        break;
                    case 1:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(0, 0, -90);
                        break;
                    case 2:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(0, 0, -180);
                        break;
                    case 3:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(0, 0, -270);
                        break;
                    case 4:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(0, 180, 0);
                        break;
                    case 5:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(0, 180, 90);
                        break;
                    case 6:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(0, 180, 180);
                        break;
                    case 7:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(0, 180, 270);
                        break;
                    case 8:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(180, 0, 0);
                        break;
                    case 9:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(180, 0, 90);
                        break;
                    case 10:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(180, 0, 180);
                        break;
                    case 11:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(180, 0, 270);
                        break;
                    default:
                        go1.transform.GetChild(0).eulerAngles = new Vector3(0, 0, 0);
                        break;
                }

                Transform theMapRoot1 = transform_playersMaps[i].GetChild(1);
                go1.transform.SetParent(theMapRoot1, false);
                // A map pice at the card's firstPiceXyOnMap must exist; the loop keeps the last
                // match, because it does not break.
                BearsPark_MapPiceControl findPuted1= null;
                foreach (BearsPark_MapPiceControl mapPiceControl1 in players[i].mapPiceControls)
                {
                    if (mapPiceControl1.bean.mapXy[0] == cardBean1.firstPiceXyOnMap[0] && mapPiceControl1.bean.mapXy[1] == cardBean1.firstPiceXyOnMap[1])
                    {
                        findPuted1 = mapPiceControl1;
                    }
                }
                Vector3 a = findPuted1.transform.position;
                // b is the card's offset from its first visual pice, so adding it to the map pice
                // position puts that first pice exactly on the anchor; z takes the card root's
                // depth.
                Vector3 b = go1.transform.position - go1.transform.GetChild(0).GetChild(0).position;
                a = a + b;
                Vector3 goNewPosition = go1.transform.position;
                goNewPosition.x = a.x;
                goNewPosition.y = a.y;
                goNewPosition.z = theMapRoot1.position.z;
                go1.transform.position = goNewPosition;
            }

            // Score cards are centred on the map pice at xyOnMap, using the same last-match lookup
            // as the cards above.
            foreach (BearsPark_ScoreCardBean scoreCardBean in playerScript.bean.scoreCards)
            {
                GameObject go1 = CreateAScoreCard(scoreCardBean);
                Transform theMapRoot1 = transform_playersMaps[i].GetChild(1);
                go1.transform.SetParent(theMapRoot1, false);
                BearsPark_MapPiceControl findPuted1 = null;
                foreach (BearsPark_MapPiceControl mapPiceControl1 in players[i].mapPiceControls)
                {
                    if (mapPiceControl1.bean.mapXy[0] == scoreCardBean.xyOnMap[0] && mapPiceControl1.bean.mapXy[1] == scoreCardBean.xyOnMap[1])
                    {
                        findPuted1 = mapPiceControl1;
                    }
                }
                Vector3 goNewPosition = go1.transform.position;
                goNewPosition.x = findPuted1.transform.position.x;
                goNewPosition.y = findPuted1.transform.position.y;
                goNewPosition.z = theMapRoot1.position.z;
                go1.transform.position = goNewPosition;
            }

        }

        //恢复玩家出牌的状态
        if(turnSeat == meSeat)
        {
            // Snapshot actionType 1 restores normal action and 2 restores resource choosing; any
            // other value leaves the state unchanged.
            switch(recoverBean.actionType)
            {
                case 1:
                    actionType = BearsPark_PlayerActionState.CanAction;
                    soundPlayer.playSound(sound_yourTurn);
                    ShowToast("该你执行了");
                    break;
                case 2:
                    actionType = BearsPark_PlayerActionState.ChooseResource;
                    toastView.SetActive(true);
                    break;
            }
            // A pending map placement uses the first map in hand, so the hand must not be empty
            // when needPutMap is set.
            if (needPutMap)
            {
                choosedMapType = players[meSeat].bean.maps[0].type;
                ShowMapsChooseSides(true);
                ShowToast("请贴地图块");
            }
        }
        else
        {
            switch (recoverBean.actionType)
            {
                case 1:
                    ShowToast("等待" + (turnSeat + 1) + "号玩家执行");
                    break;
                case 2:
                    ShowToast("等待" + (turnSeat + 1) + "号玩家选取资源");
                    break;
            }
            if (needPutMap)
            {
                ShowToast("等待" + (turnSeat + 1) + "号玩家贴地图块");
            }
        }
        #endregion
    }


    /// <summary>
    /// When the game is over, the cover flag goes on the seat that held the turn, and this happens
    /// before turnSeat is overwritten.
    /// </summary>
    private void HighlightTurnPlayer(int seatNum)
    {
        if (hasGameOver)
        {
			players[turnSeat].flag_cover.SetActive(true);
		}

        turnSeat = seatNum;
        for (int i = 0; i < players.Count; i++)
        {
            BearsPark_PlayerControl playerScript = players[i];
            playerScript.ChangePlayerTurnState((i == seatNum));
            if (i == seatNum)
            {
                // Only the new turn seat's timer label is reset to the configured timeout; the
                // others only have their timer background hidden.
                playerScript.ChangeTimeNum(BearsPark_GameSettingControl.Instance().timeout);
            }
        }
    }
    /// <summary>
    /// 只有选地图、选牌、贴地图、贴牌四种action会调用到
    /// </summary>
    /// <param name="actionBean"></param>
    private void PlayerAction(BearsPark_ActionBean actionBean)
    {
        // Action types: 1 chooses a map, 2 chooses a card, 3 puts a map and 4 puts a card. Each
        // one completes the message from its callback.
        switch (actionBean.actionType)
        {
            case 1:
                PlayerChooseAMap(actionBean.seatNum, actionBean.mapIndex, () => 
                {
                    InvokeCompleteMessage(0);
				});
                break;
            case 2:
                PlayerChooseACard(actionBean.seatNum, actionBean.cardType,() => 
                {
                    InvokeCompleteMessage(0);
                });
                break;
            case 3:
                PlayerPutAMap(actionBean.seatNum, actionBean.mapType, actionBean.xy, () => 
                {
                    InvokeCompleteMessage(0);
                });
                break;
            case 4:
                // A card replayed from another client has no bean; it is created by type and
                // reshaped to the sent rotation before being placed at xy.
                GameObject goNewCard = CreateACard(actionBean.seatNum, null, actionBean.cardType);
                BearsPark_CardControl cardControl = goNewCard.GetComponent<BearsPark_CardControl>();
                ChangeCardShape(cardControl, actionBean.cardRotateIndex);
                PlayerPutACard(actionBean.seatNum, cardControl, actionBean.xy,() => 
                {
                    InvokeCompleteMessage(0);
                });
                break;
        }

    }

    /// <summary>
    /// Each player's speaker icon follows the speakStatus of the room member whose userid matches;
    /// players with no matching member keep their current icon state.
    /// </summary>
    void RefreshSpeakerStatus()
    {
        if (players == null)
            return;
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        foreach (BearsPark_PlayerControl playerControl in players)
        {
            foreach (RoomMemberData memberData in roomMemberDataList)
            {
                if(memberData.userid == playerControl.bean.playerId)
                {
                    playerControl.speakIcon.SetActive(memberData.speakStatus);
                }
            }
        }
    }

    public void Btn_begSpeak_click()
    {
        if(BearsPark_GameSettingControl.Instance().mode != GameMode.Online)
            return;
        // Seat -1 marks a spectator, who may not use the microphone.
        if (meSeat == -1)
        {
            ShowToast("你在旁观，不能发言");
            return;
        }
        // SwitchMic's return value is taken as the new mic state and picks the button sprite.
        if (GVoiceController.Instance().SwitchMic())
        {
            btn_mic.GetComponent<Image>().sprite = sprite_micOn;
        }
        else
        {
            btn_mic.GetComponent<Image>().sprite = sprite_micOff;
        }
    }

    public void Btn_Listen_Click()
    {
        // SwitchSpeaker's return value picks the speaker button sprite in the same way.
        if(GVoiceController.Instance().SwitchSpeaker())
        {
            btn_voice.GetComponent<Image>().sprite = sprite_voiceOn;
        }
        else
        {
            btn_voice.GetComponent<Image>().sprite = sprite_voiceOff;
        }
    }

    /// <summary>
    /// The gift dialog for a clicked player opens only in online games, under the given UI path.
    /// </summary>
    void ClickPlayer(BearsPark_PlayerControl playerScript)
    {
        if (BearsPark_GameSettingControl.Instance().mode != GameMode.Online)
            return;
        CommonFunc.ShowGiftDlg("Root/UI/Canvas/UI", playerScript.bean.playerId);
    }

    /// <summary>
    /// Returns the head icon position of the seated player with this user id, or Vector3.zero when
    /// no seated player matches.
    /// </summary>
    private Vector3 GetAimPisitionFromUserId(int userId)
    {
        if(players != null)
        {
            foreach(BearsPark_PlayerControl playerControl in players)
            {
                if(playerControl.bean.playerId == userId)
                {
                    return playerControl.headIconImage.transform.position;
                }
            }
        }
        return Vector3.zero;
    }
    /// <summary>
    /// The send animation runs only when the gift dialog exists in the scene and the target is
    /// seated.
    /// </summary>
    public void PlaySendGift(ReceiveGiftData receiveGiftData)
    {
        GameObject goGiftDlg = GameObject.Find("Root/UI/Canvas/UI/ImageGift");
        if(goGiftDlg != null)
        {
            GiftDlg giftDlg = goGiftDlg.GetComponent<GiftDlg>();
            Vector3 endWorldPos = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
            if(endWorldPos != Vector3.zero)
            {
                giftDlg.StartCatanSendGiftAnim(endWorldPos, receiveGiftData.giftid);
            }
        }
    }

    /// <summary>
    /// Both ends seated gives a head-to-head animation; a sender who is not seated but sends to a
    /// seated target starts from watcherPoint.
    /// </summary>
    public void PlayCatanGiftAnim(ReceiveGiftData receiveGiftData)
    {
        Vector3 startWorldPos = GetAimPisitionFromUserId(receiveGiftData.userid);
        Vector3 endWorldPos = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
        if(startWorldPos != Vector3.zero && endWorldPos != Vector3.zero)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(startWorldPos, endWorldPos, receiveGiftData.giftid);
        }

        //如果是旁观者顺便看到的情况下
        if(startWorldPos == Vector3.zero && endWorldPos != Vector3.zero)
        {
            GiftAnimUtil.Instance().PlayReceiveGiftAnim(watcherPoint.transform.position, endWorldPos, receiveGiftData.giftid);
        }
    }

    public void OnClick_Chat()
    {
        // Plays the normal button sound, then opens the chat dialog under the parent path the
        // scene supplies.
        soundPlayer.playSound(this.sound_normalBtn);
        string path = CommonFunc.GetChatParentPathInScene();      
        CommonFunc.ShowChatDlg(path);
    }
}
/// <summary>
/// 记录闪金PP
/// </summary>
public class BearsPark_GoldCardControl : AlvaraBaseControl
{
    // 点击了什么牌
    [HideInInspector]
    public int index;
    /// <summary>
    /// The base handler runs first, then the card's index is passed to the listener.
    /// </summary>
    public override void Touch_Down_Bind(BaseEventData eventData)
    {
        base.Touch_Down_Bind(eventData);
        if(downTouchCallback !=null)
        {
            downTouchCallback(index);
        }
    }
    /// <summary>
    /// Receives the index of the pressed card; it stays unset until the game control assigns it.
    /// </summary>
    public Action<int> downTouchCallback;
    public override void Touch_Up_Bind(BaseEventData eventData)
    {
        // The base release handling runs before the optional callback, which takes no arguments.
        base.Touch_Up_Bind(eventData);
        if (touchUpCallback != null)
        {
            touchUpCallback();
        }
    }

    public Action touchUpCallback;
}
/// <summary>
/// 地图选择控件
/// </summary>
public class BearsPark_MapChooseControl : MonoBehaviour
{
    /// <summary>
    /// Map preview image, with one image per resource shown on the choice.
    /// </summary>
    public Image theImage;
    public List<Image> theResourcesImage;
    public GameObject choosedBg;
    public GameObject chooseBtn;
    [HideInInspector]
    public int mapIndex;
    public BearsPark_MapBean bean;

    public Action<BearsPark_MapChooseControl> clickCallBack;
    /// <summary>
    /// A tap on the entry passes the whole control, so the listener can read its bean or toggle
    /// choosedBg.
    /// </summary>
    public void Btn_Click()
    {
        if(clickCallBack != null)
        {
            clickCallBack(this);
        }
    }
    public Action<int> sureCallBack;
    /// <summary>
    /// The confirm button passes only mapIndex, the entry's position in the choice list.
    /// </summary>
    public void Btn_ChooseBtn_Click()
    {
        if(sureCallBack != null)
        {
            sureCallBack(mapIndex);
        }
    }
}
/// <summary>
/// 地图控件
/// </summary>
public class BearsPark_MapControl : AlvaraBaseControl
{
    public SpriteRenderer theSpriteRender;
    public GameObject btn_Sure;
    public GameObject btn_Cancel;
    /// <summary>
    /// One renderer per resource icon, plus the side markers used when choosing where a map
    /// attaches.
    /// </summary>
    public List<SpriteRenderer> theResoucesSpriteRender;
    public List<GameObject> chooseSides;
    [HideInInspector]
    public int playerSeat;
    [HideInInspector]
    public List<BearsPark_MapPiceControl> piceControls = new List<BearsPark_MapPiceControl>();
    [HideInInspector]
    public BearsPark_MapBean bean;
    /// <summary>
    /// int playerSeat, Vector3 pDelta
    /// </summary>
    public Action<int, Vector3> dragCallBack;
    public Action<BearsPark_MapControl, int> chooseCallback;
    /// <summary>
    /// The side buttons pass the map control and a direction index to the chooser.
    /// </summary>
    public void Btn_ChooseSide_Click(int direction)
    {
        if (chooseCallback != null)
        {
            chooseCallback(this, direction);
        }
    }
    /// <summary>
    /// Collects the pice controls in child order from the first grandchild path; RecoverDatas
    /// relies on this order to pair pices with beans.
    /// </summary>
    private void Awake()
    {
        int count = transform.GetChild(0).GetChild(0).childCount;
        for (int i = 0; i < count; i++)
        {
            piceControls.Add(transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<BearsPark_MapPiceControl>());
        }
    }

    /// <summary>
    /// Drag deltas are passed on with the owning seat, so the listener knows whose board is moving.
    /// </summary>
    public override void Touch_Drag3D(Vector3 pDelta)
    {
        base.Touch_Drag3D(pDelta);
        if (dragCallBack != null)
        {
            dragCallBack(playerSeat, pDelta);
        }
    }

    public Action sureCallBack;
    public void Btn_Sure_Click()
    {
        if (sureCallBack != null)
        {
            sureCallBack();
        }
    }

    public Action cancelCallBack;
    public void Btn_Cancel_Click()
    {
        if(cancelCallBack != null)
        {
            cancelCallBack();
        }
    }

    Tweener tweener;
    /// <summary>
    /// The blink tween is created once and loops forever, fading between the current colour and
    /// translucent yellow every half second. Turning it off kills the tween without completing it
    /// and resets the colour to white. Repeated calls in either direction change nothing further.
    /// </summary>
    public void ShowHelpLight(bool toLight)
    {
        if (toLight)
        {
            btn_Sure.SetActive(true);
            btn_Cancel.SetActive(true);
            if (tweener == null)
            {
                tweener = theSpriteRender.DOColor(new Color(1, 1, 0, 0.3f), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            btn_Sure.SetActive(false);
            btn_Cancel.SetActive(false);
            if (tweener != null)
            {
                tweener.Kill(false);
                tweener = null;
                theSpriteRender.color = Color.white;
            }
        }
    }
}
/// <summary>
/// 地图块控制	
/// </summary>
public class BearsPark_MapPiceControl : MonoBehaviour
{
    /// <summary>
    /// Each pice starts with its own empty bean; RecoverDatas replaces it with the snapshot bean.
    /// </summary>
    [HideInInspector]
    public BearsPark_MapPiceBean bean = new  BearsPark_MapPiceBean();
    public GameObject highlightFlag;
    void Start()
    {

    }

    void Update()
    {

    }
}
/// <summary>
/// 玩家控件
/// </summary>
public class BearsPark_PlayerControl : MonoBehaviour
{
    [HideInInspector]
    public BearsPark_PlayerBean bean = new BearsPark_PlayerBean();

    /// <summary>
    /// Hold position and scale are where RecoverDatas parks other players' boards.
    /// </summary>
    [HideInInspector]
    public Vector3 position_init;
    public Vector3 scale_init;
    public Vector3 position_hold;
    public Vector3 scale_hold;
	public Image seatNum;
	public GameObject vip;

	public GameObject offLineFlag;

	public Text nicknameLabel;
	public Image headIconImage;
	public Text scoreLabel;
	public Transform transform_map;
	public GameObject speakIcon;

	public GameObject bg_time;
	public Text text_time;
    public GameObject flag_cover;

    [HideInInspector]
    public List<BearsPark_MapControl> maps = new List<BearsPark_MapControl>();
    [HideInInspector]
    public List<BearsPark_MapPiceControl> mapPiceControls = new List<BearsPark_MapPiceControl>();
    [HideInInspector]
    public List<BearsPark_CardControl> cardControls = new List<BearsPark_CardControl>();

    public Action<BearsPark_PlayerControl> clickCallBack;
    public Action<int> clickMapCallBack;

    /// <summary>
    /// Clears the player's UI flags, score text and timer, replaces the bean and empties the map,
    /// pice and card lists before a new game or a restore.
    /// </summary>
    public void ResetPlayer()
    {
        this.flag_cover.SetActive(false);
        this.vip.SetActive(false);
        scoreLabel.text = "0";
        this.bg_time.SetActive(false);
        bean = new BearsPark_PlayerBean();
        maps.Clear();
        mapPiceControls.Clear();
        cardControls.Clear();
    }
    /// <summary>
    /// Only the timer background marks whose turn it is; the label text is set separately by
    /// ChangeTimeNum.
    /// </summary>
    public void ChangePlayerTurnState(bool isTurn)
    {
        this.bg_time.SetActive(isTurn);
    }

    public void ChangeTimeNum(int num)
    {
        this.text_time.text = num.ToString();
    }

    public void ClickPlayer()
    {
        if(clickCallBack != null)
        {
            clickCallBack(this);
        }
    }

    /// <summary>
    /// Passes the bean's seat number rather than the control itself, so the listener works with
    /// seats.
    /// </summary>
    public void ClickMap()
    {
        if(clickMapCallBack != null)
        {
            clickMapCallBack(bean.seatNum);
        }
    }
}
/// <summary>
/// 计分牌控件
/// </summary>
public class BearsPark_ScoreCardControl : AlvaraBaseControl
{
    public Action downTouchCallback;
    /// <summary>
    /// The base press handling runs before the optional callback, as it does for the gold card.
    /// </summary>
    public override void Touch_Down_Bind(BaseEventData eventData)
    {
        base.Touch_Down_Bind(eventData);
        if (downTouchCallback != null)
        {
            downTouchCallback();
        }
    }
    public Action touchUpCallback;
    public override void Touch_Up_Bind(BaseEventData eventData)
    {
        base.Touch_Up_Bind(eventData);
        if (touchUpCallback != null)
        {
            touchUpCallback();
        }
    }
}
