/*
 * Dispatches the tile-laying game's in-game messages by numeric code, parses their comma-separated
 * payloads and drives the scene's TileRoot tile manager and Canvas dialogs. A round card (221)
 * says whose turn it is and which tile comes next. GoGameRoundCard checks that tile indices arrive
 * in strict +1 order, asks NetManager to recover the game when they don't, and otherwise runs the
 * UI refresh at once or after a pending flag animation. A round end (220) places the played tile,
 * recovery data (212) rebuilds the record list in CCS_Data and restarts the board, and scores
 * (214) fill the end dialog. The two index trackers go back to -1 at game start and after scores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NetRecvMsgCarcassonne : NetRecvMsgBase
{
    /// <summary>
    /// Index of the last accepted round card. -1 means none yet, so the next card of any index
    /// becomes the starting point. NetGameStart and ShowScores reset it.
    /// </summary>
    int net_roundCardTileIndex = -1;
    /// <summary>
    /// Index of the last applied round end. A 220 message carrying the same index again is dropped;
    /// -1 means none has been applied.
    /// </summary>
    int net_roundEndTileIndex = -1;

    /// <summary>
    /// The last accepted round card. It is stored here because GoGameRoundCard_RefreshUI takes no
    /// arguments and may run later than the message, after a flag animation.
    /// </summary>
    int roundCard_userid;
    int roundCard_tileIndex;
    int roundCard_tileID;

    public NetRecvMsgCarcassonne()
    {
        
    }

    /// <summary>
    /// Overwrites the expected card index, which changes what GoGameRoundCard accepts next: after
    /// setting 7, only index 8 passes the order check.
    /// </summary>
    public void SetNetRecvTileIndex(int index)
    {
        net_roundCardTileIndex = index;
    }

    public int GetNetRecvTileIndex()
    {
        return net_roundCardTileIndex;
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // While a recovery is in progress, every code except 212 (the recovery data) is dropped,
        // so round messages are not applied to a board that recovery will rebuild.
        // Recv_RecoverData clears the flag afterwards.
        if (NetManager.Instance().isInRecoverStatus == true && msg.code != 212)
        {
            return;
        }

        // The body is parsed once for all cases, and Recv_ErrorMsg also gets the raw text. Codes
        // not listed below are parsed and then ignored.
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(msg.body);
        switch (msg.code)
        {
            case 210:
                Recv_ErrorMsg(msg.body, jsonData);
                break;
            case 221:
                Recv_GameRoundCard(jsonData);
                break;
            case 220:
                Recv_GameRoundEnd(jsonData);
                break;
            case 212:
                Recv_RecoverData(jsonData);
                break;
            case 214:
                Recv_ShowScores(jsonData);
                break;
            case 209:
                Recv_LastIsWinner();
                break;

        }
    }

    /// <summary>
    /// Returns quietly when errorCode is absent or null, or when playerId is not the local user.
    /// Only codes 501 and 502 show a message; any other code is ignored.
    /// </summary>
    void Recv_ErrorMsg(string strMsg, LitJson.JsonData data)
    {
        if (((IDictionary)data).Contains("errorCode") == false)
        {
            return;
        }

        if (data["errorCode"] == null)
        {
            return;
        }

        int playerId = (int)data["playerId"];

        if (playerId != NetManager.Instance().userData.userid)
        {
            return;
        }

        int errorCode = (int)data["errorCode"];
        if (errorCode == 501)
        {
            CommonFunc.ShowMessage("当前游戏不是双人对战模式", 0, null);
        }
        else if (errorCode == 502)
        {
            CommonFunc.ShowMessage("当前游戏进行不足5分钟", 0, null);
        }
    }

    /// <summary>
    /// Clears ready flags, both index trackers and the recorded moves before starting. It then
    /// picks the run mode: replay forces Watch; otherwise the local user plays Online only when
    /// found among the room members, and watches if not.
    /// </summary>
    public void NetGameStart(bool bInReplayMode = false)
    {
        NetManager.Instance().userData.ResetRoomMemberReadyStatus();
        net_roundCardTileIndex = -1;
        net_roundEndTileIndex = -1;

        CCS_Data.Instance().ResetAllRecordData();
        if (bInReplayMode == true)
        {
            CCS_Data.runMode = RunMode.Watch;
        }
        else
        {
            RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
            if (roomMemberData != null)
            {
                CCS_Data.runMode = RunMode.Online;
            }
            else
            {
                CCS_Data.runMode = RunMode.Watch;
            }

        }

        RootGameStart();
    }

    /// <summary>
    /// Starts the board through the tile manager. Both a fresh start and GoRecoverData end here,
    /// the latter after the record list is filled; nothing happens without a TileRoot object.
    /// </summary>
    public void RootGameStart()
    {
        GameObject gameobjectTiles = GameObject.Find("TileRoot");
        if (gameobjectTiles)
        {
            CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();
            tilesMgr.GameStart();
        }
    }

    /// <summary>
    /// roundCard is "userid,tileIndex,tileID", so "1001,4,12" hands tile 12 at index 4 to user
    /// 1001. A tileID of -1 ends the game instead. The waiting indicator is hidden before parsing,
    /// even when the payload turns out malformed, and a non-numeric part makes int.Parse throw.
    /// </summary>
    void Recv_GameRoundCard(LitJson.JsonData data)
    {
        GameObject gameobjectTiles = GameObject.Find("TileRoot");
        if (gameobjectTiles)
        {
            CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();
            tilesMgr.SetVisibleWaitingForOthers(false);
        }

        string strRoundCard = (string)data["roundCard"];

        string[] strNumbers = strRoundCard.Split(',');
        if (strNumbers.Length != 3)
        {
            CommonFunc.ShowMessage("GameRoundEnd, roundCard not correct", 0, null);
            Debug.LogWarning("GameRoundCard, roundCard not correct");
            return;
        }

        int userid = int.Parse(strNumbers[0]);
        int tileIndex = int.Parse(strNumbers[1]);
        int tileID = int.Parse(strNumbers[2]);

        if (tileID != -1)
        {
            GoGameRoundCard(userid, tileIndex, tileID);
            // Only index 0 closes the loading dialog; later cards leave it alone.
            if (tileIndex == 0)
            {
                CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
            }
        }
        else
        {
            GoGameEnd();
        }
    }

    /// <summary>
    /// Accepts a card only if it is the first since a reset or exactly one past the last accepted
    /// index. With net_roundCardTileIndex at 4, index 5 passes, while a repeat of 4 or a jump to 7
    /// shows a sync message whose callback calls RecoverGame, and the card is dropped.
    /// </summary>
    public void GoGameRoundCard(int userid, int tileIndex, int tileID)
    {
        if (net_roundCardTileIndex == -1)
        {
            net_roundCardTileIndex = tileIndex;
        }
        else
        {
            if (tileIndex - net_roundCardTileIndex == 1)
            {
                net_roundCardTileIndex = tileIndex;
            }
            else
            {
                //fatal error, should recover data from server.
                string str = string.Format("Server send card index:{0}, localIndex:{1}, tileID:{2}", tileIndex, net_roundCardTileIndex, tileID);
                Debug.LogWarning(str);
                CommonFunc.ShowMessage("正在同步最新游戏数据", 0.5f, () =>
                {
                    NetManager.Instance().RecoverGame();
                }
                );
                return;
            }
        }

        GameObject gameobjectTiles = GameObject.Find("/TileRoot");

        if (gameobjectTiles != null)
        {
            CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();

            // A second guard against the local tile count: index 10 with 10 tiles also requests
            // recovery and drops the card.
            if (tilesMgr.GetAllTileCount() <= tileIndex) 
            {
                string str = string.Format(">>>Server send card index:{0}, localIndex:{1}, tileID:{2}", tileIndex, tilesMgr.GetAllTileCount()-1, tileID);
                Debug.LogWarning(str);
                CommonFunc.ShowMessage("正在同步最新游戏数据", 0.5f, () =>
                {
                    NetManager.Instance().RecoverGame();
                }
                );
                return;
            }
        }

        // Stored before any refresh so the deferred path reads the same values.
        roundCard_userid = userid;
        roundCard_tileIndex = tileIndex;
        roundCard_tileID = tileID;

        // Without a TileRoot the card is stored, but no refresh is started.
        if (gameobjectTiles != null)
        {
            CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();
            // m_nAnimFlagFly is divided by 10 to get seconds, so 15 defers GameRoundCardAfterAnim
            // on the tile manager by 1.5 s. The counter is zeroed right after scheduling, so the
            // next message does not wait for the same animation again.
            if (tilesMgr.m_nAnimFlagFly > 0)
            {
                float fTime = (float)tilesMgr.m_nAnimFlagFly / 10;
                tilesMgr.Invoke("GameRoundCardAfterAnim", fTime);
                tilesMgr.m_nAnimFlagFly = 0;
            }
            else
            {
                GoGameRoundCard_RefreshUI();
            }
        }
        
    }

    /// <summary>
    /// Applies the stored card. It resets the countdown and shows remaining tiles as maxTileCount -
    /// 1 - tileIndex (with 72 tiles and index 4 that is 67). It marks the active player, begins the
    /// round on the board with the tile ID, plays a turn sound for the local user and sets who may
    /// click.
    /// </summary>
    public void GoGameRoundCard_RefreshUI()
    {
        int userid = roundCard_userid;
        int tileIndex = roundCard_tileIndex;
        int tileID = roundCard_tileID;

        GameObject gameobjectBottom = GameObject.Find("/Canvas/GameBottom");
        if (gameobjectBottom != null)
        {
            CCS_GameBottomDlg gameBottomDlg = gameobjectBottom.GetComponent<CCS_GameBottomDlg>();
            gameBottomDlg.ResetCountdownTime();

            GameObject gameObjectRoot = GameObject.Find("/TileRoot");
            if (gameObjectRoot != null)
            {
                CCS_TilesMgr tilesMgr = gameObjectRoot.GetComponent<CCS_TilesMgr>();

                gameBottomDlg.RefreshTileCount(tilesMgr.maxTileCount - 1 - tileIndex);
            }
        }

        GameObject gameobjectTop = GameObject.Find("/Canvas/GameTop");
        if (gameobjectTop)
        {
            CCS_GameTopDlg gameTopDlg = gameobjectTop.GetComponent<CCS_GameTopDlg>();
            gameTopDlg.UpdateWhoAct(userid);
        }

        GameObject gameobjectTiles = GameObject.Find("/TileRoot");
        if (gameobjectTiles)
        {
            CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();
            tilesMgr.Net_GameBeginRound(tileID);
        }
        //风水流转, 通知CA如果轮到你的时候, 有声效
        if (userid == NetManager.Instance().userData.userid && CCS_AudioManager.Instance() != null)
        {
            CCS_AudioManager.Instance().PlayExfSound(AudioType.your_round);
        }

        //tile count
        if (tileID >= 0 && tileID < 24)
        {
            CCS_Data.Instance().usedTileIDArray[tileID]++;
        }

        // Watchers can never click; in other modes only the player whose turn it is can.
        if (CCS_Data.runMode == RunMode.Watch)
        {
            CCS_Data.Instance().SetClickable(false);
        }
        else
        {
            CCS_Data.Instance().SetClickable(userid == NetManager.Instance().userData.userid);
        }

        // In online games, when the turn belongs to the match-mode AI user (an id above 0), this
        // client's tile manager sends that AI's message.
        if (CCS_Data.runMode == RunMode.Online)
        {
            int matchModeAIUserID = CCS_Data.Instance().GetMatchModeAIUserID();

            if (matchModeAIUserID > 0 && matchModeAIUserID == userid && gameobjectTiles != null)
            {
                CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();
                if (tilesMgr != null)
                {
                    tilesMgr.SendMatchAIMsg(matchModeAIUserID);
                }
            }
        }
    }

    /// <summary>
    /// Like the card path, this waits out a pending flag animation by invoking GameEndAfterAnim.
    /// With no animation, only online clients send the game-end message. Nothing happens without
    /// TileRoot.
    /// </summary>
    void GoGameEnd()
    {
        GameObject gameobjectTiles = GameObject.Find("TileRoot");
        if (gameobjectTiles != null)
        {
            CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();

            if (tilesMgr.m_nAnimFlagFly > 0)
            {
                float fTime = (float)tilesMgr.m_nAnimFlagFly / 10;
                tilesMgr.Invoke("GameEndAfterAnim", fTime);
                tilesMgr.m_nAnimFlagFly = 0;
            }
            else
            {
                if (CCS_Data.runMode == RunMode.Online)
                {
                    NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
                }
            }
        }
    }

    /// <summary>
    /// Greys out and hides the bottom buttons. Recv_GameRoundEnd calls this first, before the
    /// payload is checked.
    /// </summary>
    void ResetBottomBtn()
    {
        GameObject gameobjectBottom = GameObject.Find("Canvas/GameBottom");
        if (gameobjectBottom != null)
        {
            CCS_GameBottomDlg gameBottomDlg = gameobjectBottom.GetComponent<CCS_GameBottomDlg>();
            gameBottomDlg.SetBtnsGrey(true);
            gameBottomDlg.SetBtnsVisible(false, 1);
        }
    }

    /// <summary>
    /// roundData is "userid,tileID,x,y,direct,seq"; any field count other than six shows an error
    /// and stops. gameRound becomes the tile index for the duplicate check, and cardover marks the
    /// final round for the score calculation.
    /// </summary>
    void Recv_GameRoundEnd(LitJson.JsonData data)
    {
        ResetBottomBtn();

        int gameRound = (int)data["gameRound"];
        bool bFinalRound = (bool)data["cardover"];

        string strRoundData = (string)data["roundData"];

        string[] strNumbers = strRoundData.Split(',');
        if (strNumbers.Length != 6)
        {
            CommonFunc.ShowMessage("GameRoundEnd, roundData not correct", 0, null);
            return;
        }

        int userid = int.Parse(strNumbers[0]);
        int tileID = int.Parse(strNumbers[1]);
        int indexX = int.Parse(strNumbers[2]);
        int indexY = int.Parse(strNumbers[3]);
        int direct = int.Parse(strNumbers[4]);
        int seq = int.Parse(strNumbers[5]);


        GoGameRoundEnd(userid, gameRound, tileID, indexX, indexY, direct, seq, bFinalRound);

    }

    /// <summary>
    /// A round end whose index equals the last applied one is skipped. With no NewTile held, the
    /// whole move is rebuilt from the message: tile ID, the back tile at x,y, rotation, flag in the
    /// player's colour, and border. With a NewTile already present, the local tile is finished from
    /// it.
    /// </summary>
    void GoGameRoundEnd(int userid, int tileIndex, int tileID, int indexX, int indexY, int direct, int seq, bool bFinalRound)
    {
        if(tileIndex==net_roundEndTileIndex){
            return;
        }

        // The index is recorded before the back-tile lookups, so a round end that stops below
        // still counts as applied for the duplicate check.
        net_roundEndTileIndex = tileIndex;

        GameObject gameobjectTiles = GameObject.Find("TileRoot");

        if (gameobjectTiles != null)
        {
            CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();
            if (tilesMgr.NewTile == null)
            {
                CCS_BackTileController backTile = tilesMgr.GetBackTile(indexX, indexY);
                if (backTile == null)
                {
                    return;
                }

                // The flag colour comes from the first player-list entry with this user id; an
                // unknown user keeps CCS_FlagColor.None.
                CCS_FlagColor roundColor = CCS_FlagColor.None;
                for (int i = 0; i < CCS_Data.Instance().playerList.Count; i++)
                {
                    if (CCS_Data.Instance().playerList[i].userid == userid)
                    {
                        roundColor = CCS_Data.Instance().playerList[i].flagColor;
                        break;
                    }
                }

                //local & other users
                tilesMgr.Net_SetCurTileID(tileID);
                tilesMgr.AddTile(backTile.gameObject);

                CCS_TileController newTile = tilesMgr.NewTile.GetComponent<CCS_TileController>();

                newTile.SetIndex(indexX, indexY);
                newTile.Net_RotateTile(direct);
                newTile.Net_PlaceFlag(seq, roundColor);

                // The border uses the player's position among room members, not the user id.
                int idx = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
                newTile.PlaceBorder(idx);

                tilesMgr.Net_PlusCurTileIndex();

                // In this branch the camera follows only other players' moves; the local-tile
                // branch below always moves it.
                if (userid != NetManager.Instance().userData.userid)
                {
                    //other active user
                    tilesMgr.MoveCamera();
                }

                tilesMgr.CalcLastRoundData(bFinalRound);
            }
            else
            {
                //local user's second step
                CCS_BackTileController backTile = tilesMgr.GetBackTile(indexX, indexY);
                if (backTile == null)
                {
                    return;
                }

                CCS_TileController newTile = tilesMgr.NewTile.GetComponent<CCS_TileController>();
                // With seq -1 the tile is moved to the server's position, its rotation is reset
                // and reapplied, its flag is removed and it is confirmed. Any other seq leaves the
                // tile as the local player placed it.
                if (seq == -1) //discard point
                {
                    tilesMgr.ResetNewTilePos(backTile.transform.position);

                    newTile.SetIndex(indexX, indexY);
                    newTile.ResetRotate();
                    newTile.Net_RotateTile(direct);
                    newTile.DestroyFlag();
                    newTile.ConfirmTile();
                    
                }

                int idx = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(userid);
                newTile.PlaceBorder(idx);

                tilesMgr.Net_PlusCurTileIndex();
                tilesMgr.MoveCamera();

                tilesMgr.CalcLastRoundData(bFinalRound);
            }
        }

        // Bottom buttons are hidden after every round end that gets past the duplicate and
        // back-tile checks, including when TileRoot is missing.
        GameObject gameobjectBottom = GameObject.Find("Canvas/GameBottom");
        if (gameobjectBottom != null)
        {
            CCS_GameBottomDlg gameBottomDlg = gameobjectBottom.GetComponent<CCS_GameBottomDlg>();

            gameBottomDlg.SetBtnsVisible(false, 0);
        }

    }

    /// <summary>
    /// Recovery data for another user is ignored. The current turn (user, tile index, tile ID) from
    /// roundCard goes into CCS_Data for the rebuild. The mode is set from room membership, the
    /// board is rebuilt, and isInRecoverStatus is cleared last so normal messages resume. A
    /// malformed roundCard returns early with the recover flag still set.
    /// </summary>
    public void Recv_RecoverData(LitJson.JsonData data)
    {
        //first we try to send login, but we are in other room now
        int userid = (int)data["userid"];
        if (userid != NetManager.Instance().userData.userid)
        {
            return;
        }

        string strRoundCard = (string)data["roundCard"];

        string[] strNumbers = strRoundCard.Split(',');
        if (strNumbers.Length != 3)
        {
            CommonFunc.ShowMessage("RecoverData, roundCard not correct", 0, null);

            return;
        }

        CCS_Data.Instance().recoverCurUserid = int.Parse(strNumbers[0]);
        CCS_Data.Instance().recoverCurTileIndex = int.Parse(strNumbers[1]);
        CCS_Data.Instance().recoverCurTileID = int.Parse(strNumbers[2]);

        RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(userid);
        if (roomMemberData != null)
        {
            CCS_Data.runMode = RunMode.Online;
        }
        else
        {
            CCS_Data.runMode = RunMode.Watch;
        }

        string strData = (string)data["data"];
        GoRecoverData(strData);

        NetManager.Instance().isInRecoverStatus = false;
    }

    /// <summary>
    /// Any text containing "empty" returns to the Hall scene. Otherwise moves are split on ';', so
    /// "1001,3,0,1,2,-1;" yields one record, and the empty piece after the last ';' is skipped. A
    /// move with fewer than six fields stops parsing, keeps the records read so far and does not
    /// restart the board; extra fields are ignored.
    /// </summary>
    void GoRecoverData(string recoverData)
    {
        if (recoverData.Contains("empty"))
        {
            SceneManager.LoadScene("Hall");
            return;
        }

        List<CCS_RecordData> recordDataList = CCS_Data.Instance().recordDataList;
        // Cleared first so the parsed moves replace any earlier ones.
        recordDataList.Clear();
        string[] strRoundDatas = recoverData.Split(new char[] { ';' });
        for (int i = 0; i < strRoundDatas.Length; i++)
        {
            if (strRoundDatas[i].Length == 0)
            {
                continue;
            }
            string[] strNumbers = strRoundDatas[i].Split(new char[] { ',' });
            //userid,tileid,boardx,boardy,direct,flg
            if (strNumbers.Length < 6)
            {
                return;
            }

            CCS_RecordData record = new CCS_RecordData();
            record.userid = int.Parse(strNumbers[0]);
            record.tileID = int.Parse(strNumbers[1]);
            record.indexX = int.Parse(strNumbers[2]);
            record.indexY = int.Parse(strNumbers[3]);
            record.direct = int.Parse(strNumbers[4]);
            record.seq = int.Parse(strNumbers[5]);

            recordDataList.Add(record);
        }

        RootGameStart();
    }

    /// <summary>
    /// Builds a member for each entry in players and passes it to UpdateRoomMemberData. The local
    /// user is always marked online; others count as offline when onLine is 0. Nothing happens when
    /// players is null.
    /// </summary>
    void Recv_ObserverPlayers(LitJson.JsonData jsonData)
    {
        if (jsonData["players"] == null)
        {
            return;
        }

        LitJson.JsonData dataJson = jsonData["players"];
        for (int i = 0; i < dataJson.Count; i++)
        {
            RoomMemberData roomMemberData = new RoomMemberData();
            roomMemberData.nickName = (string)dataJson[i]["nickname"];
            roomMemberData.userid = (int)dataJson[i]["userid"];
            roomMemberData.iconUrl = (string)dataJson[i]["avatarurl"];
            roomMemberData.level = (int)dataJson[i]["level"];

            if (roomMemberData.userid == NetManager.Instance().userData.userid)
            {
                roomMemberData.offLine = false;
            }
            else
            {
                roomMemberData.offLine = (int)dataJson[i]["onLine"] == 0;
            }
            NetManager.Instance().userData.UpdateRoomMemberData(roomMemberData);
        }
    }

    /// <summary>
    /// A count of 0 or less stops here. Otherwise it announces a surrender if one is named and
    /// collects winner names. It builds one score row per data entry, adds exp and standings to
    /// each room member's totals and gold to the local user, and keeps the local user's exp, gold
    /// and standing as the awards.
    /// </summary>
    void Recv_ShowScores(LitJson.JsonData data)
    {
        int gameOverCount = (int)data["count"];
        if (gameOverCount <= 0)
        {
            return;
        }

        //surrender
        if (((IDictionary)data).Contains("surrenderPlayerId"))
        {
            if (data["surrenderPlayerId"] != null)
            {
                int surrenderPlayerId = (int)data["surrenderPlayerId"];
                if (NetManager.Instance().userData.userid == surrenderPlayerId)
                {
                    CommonFunc.ShowMessage("你已认输...", 2.0f, null);
                }
                else
                {
                    string nickName = NetManager.Instance().userData.GetNickNameByUserid(surrenderPlayerId);
                    if (!string.IsNullOrEmpty(nickName))
                    {
                        CommonFunc.ShowMessage(string.Format("{0}已认输，恭喜你赢了！", nickName), 2.0f, null);
                    }
                }

            }
        }

        List<string> winnerNameList = new List<string>();
        List<string> nameList = new List<string>();
        List<string> urlList = new List<string>();
        List<int> scoreList = new List<int>();

        // winner is a string: "1001,1002" yields two names, and a single id yields one.
        string userid = (string)data["winner"];

        if (userid.IndexOf(',') > -1)
        {
            string[] userIDList = userid.Split(',');
            for (int i = 0; i < userIDList.Length; i++)
            {
                string winnerName = NetManager.Instance().userData.GetNickNameByUserid(int.Parse(userIDList[i]));

                winnerNameList.Add(winnerName);
            }
        }
        else
        {
            int winnerUserid = int.Parse(userid);
            string winnerName = NetManager.Instance().userData.GetNickNameByUserid(winnerUserid);
            winnerNameList.Add(winnerName);
        }

        LitJson.JsonData dataJson = data["data"];

        int expVal = 0;
        int goldVal = 0;
        int standings = 0;
        CCS_MsgGameEnd msg = new CCS_MsgGameEnd();

        for (int i = 0; i < dataJson.Count; i++)
        {
            int userid2 = (int)dataJson[i]["userid"];
            int score = (int)dataJson[i]["score"];

            int gold = (int)dataJson[i]["gold"];
            int exp = (int)dataJson[i]["exp"];
            int standing = (int)dataJson[i]["standing"];

            CCS_MsgGameEnd.ScoreData scoreData = new CCS_MsgGameEnd.ScoreData();
            scoreData.userid = userid2;
            string avatarUrl = NetManager.Instance().userData.GetAvatarUrlByUserid(userid2);

            scoreData.url = avatarUrl;
            scoreData.score = score;
            msg.data.Add(scoreData);

            // Entries for users no longer in the room still get a score row, but no totals are
            // updated.
            RoomMemberData roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(userid2);
            if (roomMemberData != null)
            {
                roomMemberData.userGameData.exp = roomMemberData.userGameData.exp + exp;
                roomMemberData.userGameData.standings = roomMemberData.userGameData.standings + standing;
            }

            if (userid2 == NetManager.Instance().userData.userid)
            {
                NetManager.Instance().userData.gold += gold;

                expVal = exp;
                goldVal = gold;
                standings = standing;
            }
        }

        // The awards order is exp, gold, standing; all three stay 0 when the local user has no
        // entry, as for a watcher.
        List<int> awards = new List<int>();
        awards.Add(expVal);
        awards.Add(goldVal);
        awards.Add(standings);

        // Rows are sorted only when teamMode is 0; otherwise they keep the server's order.
        if (NetManager.Instance().userData.curRoomData.teamMode == 0)
        {
            msg.SortList();
        }

        for (int i = 0; i < msg.data.Count; i++)
        {
            string nickName = NetManager.Instance().userData.GetNickNameByUserid(msg.data[i].userid);

            nameList.Add(nickName);
            urlList.Add(msg.data[i].url);
            scoreList.Add(msg.data[i].score);
        }

        CCS_Data.Instance().bGameOver = true;

        ShowScores(winnerNameList, nameList, urlList, scoreList, awards);

        // Watchers leave the room once the scores are shown.
        if (CCS_Data.runMode == RunMode.Watch)
        {
            NetManager.Instance().RequestLeaveRoom();
        }
    }

    /// <summary>
    /// Activates and fills the GameEnd dialog under Canvas when it exists. Both index trackers are
    /// then reset to -1 whether or not the dialog was found, so the next game's first card and
    /// first round end are accepted.
    /// </summary>
    void ShowScores(List<string> winnerNameList, List<string> nameList, List<string> urlList, List<int> scoreList, List<int> awards)
    {
        GameObject gameobjectCanvas = GameObject.Find("Canvas");
        if (gameobjectCanvas != null)
        {
            Transform tranGameEnd = gameobjectCanvas.transform.Find("GameEnd");
            if (tranGameEnd != null)
            {
                tranGameEnd.gameObject.SetActive(true);
                CCS_GameEndDlg gameEndDlg = tranGameEnd.GetComponent<CCS_GameEndDlg>();
                gameEndDlg.RefreshScore(winnerNameList, nameList, urlList, scoreList, awards);
                gameEndDlg.MoveInsideAnim();

                tranGameEnd.GetComponent<CCS_GameEndDlg>().ResetData();
            }
        }

        this.net_roundCardTileIndex = -1;
        this.net_roundEndTileIndex = -1;
    }

    void Recv_LastIsWinner()
    {
        // Only an online client reports the game end; watchers just see the message.
        CommonFunc.ShowMessage("其他玩家掉线时间过长，您赢得了胜利", 1.0f, null);
        if (CCS_Data.runMode == RunMode.Online)
        {
            NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
        }
    }

    /// <summary>
    /// Parses like Recv_RecoverData for the local user, but forces Watch mode and loads the player
    /// list before rebuilding. It does not touch isInRecoverStatus.
    /// </summary>
    void Recv_ObserverData(LitJson.JsonData data)
    {
        int userid = (int)data["userid"];
        if (NetManager.Instance().userData.userid != userid)
        {
            return;
        }

        string strRoundCard = (string)data["roundCard"];

        string[] strNumbers = strRoundCard.Split(',');
        if (strNumbers.Length != 3)
        {
            CommonFunc.ShowMessage("ObserverData, roundCard not correct", 0, null);

            return;
        }

        CCS_Data.Instance().recoverCurUserid = int.Parse(strNumbers[0]);
        CCS_Data.Instance().recoverCurTileIndex = int.Parse(strNumbers[1]);
        CCS_Data.Instance().recoverCurTileID = int.Parse(strNumbers[2]);

        CCS_Data.runMode = RunMode.Watch;

        Recv_ObserverPlayers(data);

        string strData = (string)data["data"];
        GoRecoverData(strData);
    }

    public void RefreshMemberStatus()
    {
        GameObject gameobjectTop = GameObject.Find("Canvas/GameTop");
        if (gameobjectTop != null)
        {
            CCS_GameTopDlg gameTopDlg = gameobjectTop.GetComponent<CCS_GameTopDlg>();
            gameTopDlg.RefreshAllMembersOffLine();
        }
    }

    /// <summary>
    /// Closes the loading dialog, hides the waiting indicator, and shows StartGameFailDlg if the
    /// canvas has one.
    /// </summary>
    void Recv_GameCancel()
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);

        GameObject gameobjectTiles = GameObject.Find("TileRoot");
        if (gameobjectTiles)
        {
            CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();
            tilesMgr.SetVisibleWaitingForOthers(false);
        }

        GameObject gameobjectCanvas = GameObject.Find("Canvas");
        if (gameobjectCanvas == null)
        {
            return;
        }

        Transform tranGameEnd = gameobjectCanvas.transform.Find("StartGameFailDlg");
        if (tranGameEnd != null)
        {
            tranGameEnd.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Seconds to wait after a message during replay. Round cards and unknown codes get 3 and
    /// scores 1.5. Round ends get 2.5, or the pending flag animation time plus 1.5, so an
    /// m_nAnimFlagFly of 20 gives 3.5. The counter is only read here, not cleared.
    /// </summary>
    public float GetReplayMessageDelayTime(int code)
    {
        float fDelayTime = 3.0f;
        switch (code)
        {
            case 221://GameRoundCard
                fDelayTime = 3.0f;
                break;
            case 220://GameRoundEnd
                fDelayTime = 2.5f;

                GameObject gameobjectTiles = GameObject.Find("/TileRoot");
                if (gameobjectTiles != null)
                {
                    CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();

                    if (tilesMgr.m_nAnimFlagFly > 0)
                    {
                        //flag action duration
                        float fTime = (float)tilesMgr.m_nAnimFlagFly / 10;
                        
                        //wait
                        fDelayTime = fTime + 1.5f;
                    }
                }
                break;
            case 214://ShowScores
                fDelayTime = 1.5f;
                break;
            default:
                fDelayTime = 3.0f;
                break;
        }

        return fDelayTime;
    }

    /// <summary>
    /// Ignores message and msg and treats the already parsed JSON as recovery data, including the
    /// user-id check.
    /// </summary>
    public override void DataSync(string message, MessageBaseBean msg, LitJson.JsonData jsonData)
    {
        Recv_RecoverData(jsonData);
    }

    public override void RefreshMembersInRoom()
    {
        RefreshMemberStatus();
    }

    /// <summary>
    /// The gift's own sender plays the send animation; every other client plays the receive
    /// animation.
    /// </summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        GameObject gameobjectCanvas = GameObject.Find("Canvas");
        Transform tranGameTop = gameobjectCanvas.transform.Find("GameTop");

        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            //自己发送礼物
            tranGameTop.GetComponent<CCS_GameTopDlg>().StartCarcassonneSendGiftAnim(receiveGiftData);
        }
        else
        {
            //接收到礼物
            tranGameTop.GetComponent<CCS_GameTopDlg>().PlayCarcassonneGiftAnim(receiveGiftData);
        }
    }

    /// <summary>
    /// Starts as player or watcher, never replay, once the scene has loaded.
    /// </summary>
    public override void GameSceneLoadComplete()
    {
        NetGameStart(false);
    }
}
