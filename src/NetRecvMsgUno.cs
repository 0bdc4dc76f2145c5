/*
 * Receives Uno room messages and turns them into calls on the Uno_GameController singleton.
 * RecvMessageInGame filters each message by its code and passes the body string to a Recv_
 * handler. The handler parses the body with LitJson and forwards the values to the controller.
 * Cast, choose-color and doubt replies also go through RecvUnoDrawCards, which handles an optional
 * unodrawcards payload. The opening deal is unpacked into one ordered card stream before the game
 * starts, and recovery data arrives separately through DataSync and applies only to the local
 * user.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class NetRecvMsgUno : NetRecvMsgBase
{
    /// <summary>
    /// Card list for one user. In the opening deal each player has one entry, and a trailing entry
    /// with userid -1 holds the system card. The unodrawcards payload uses the same shape.
    /// </summary>
    public class Uno_NetDrawCards
    {
        public int userid;
        public List<int> cardList;
    }

    /// <summary>
    /// LitJson fills this from the recover field by member name, so the field names must match the
    /// JSON keys exactly.
    /// </summary>
    public class Uno_GameRecoverData
    {
        public int roundNum;
        public int revealCardID;
        public int color;
        public int direct;
        public int curUserID;
        public bool bUno;
        public List<Uno_NetDrawCards> playerDataList;
        public int timeLeft;
        public int curMsgCode;
    }

    /// <summary>
    /// The stage a recovered game stands at: the code of the last message of the turn.
    /// </summary>
    public enum Uno_Status
    {
        UNOSTATUS_ARRANGE_COLOR = 304,
        UNOSTATUS_DRAW_TIMEOUT = 306,
        UNOSTATUS_COLOR_CAST_TIMEOUT = 310
    }

    public NetRecvMsgUno()
    {
    }

    /// <summary>
    /// Codes outside FIRST_DRAW_7_CARDS_DATA..REQ_DATA_SYNC are dropped, except 125, which is
    /// handled as game end. Codes inside the range that have no case in the switch do nothing.
    /// </summary>
    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        if (msg.code != 125 && (msg.code < MsgCode_Uno.FIRST_DRAW_7_CARDS_DATA || msg.code > MsgCode_Uno.REQ_DATA_SYNC))
        {
            return;
        }
        switch (msg.code)
        {
            case MsgCode_Uno.FIRST_DRAW_7_CARDS_DATA:
                Recv_Draw7Cards(msg.body);
                break;
            case MsgCode_Uno.PLAYER_ACTION_START:
                Recv_PlayerActionStart(msg.body);
                break;
            case MsgCode_Uno.ACK_CAST:
                Recv_AckCast(msg.body);
                break;
            case MsgCode_Uno.ACK_DRAW:
                Recv_AckDraw(msg.body);
                break;
            case MsgCode_Uno.ACK_CHOOSECOLOR:
                Recv_AckChooseColor(msg.body);
                break;
            case MsgCode_Uno.ACK_DOUBT:
                Recv_AckDoubt(msg.body);
                break;
            case MsgCode_Uno.ACK_UNO:
                Recv_AckUno(msg.body);
                break;
            case 125:
                Recv_GameEnd(msg.body);
                break;
        }
    }

    /// <summary>
    /// The deal is pushed into game data before StartGame runs. StartGame is called even when
    /// HandleData_Draw7Cards returns early on a bad payload.
    /// </summary>
    private void Recv_Draw7Cards(string strBody)
    {
        this.HandleData_Draw7Cards(strBody);
        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.StartGame();
    }

    /// <summary>
    /// Rebuilds the card queue in dealing order. The queue is cleared, then in each of the 7 turns
    /// every room member, in room-member order, gets their i-th card, and the system card is pushed
    /// last. With 3 members that is 21 pushes plus 1, so 22 cards. A failed check part way through
    /// stops the pushes and leaves the queue partly filled.
    /// </summary>
    private void HandleData_Draw7Cards(string strBody)
    {
        List<Uno_NetDrawCards> nds = JsonMapper.ToObject<List<Uno_NetDrawCards>>(strBody);
        List<RoomMemberData> rmdList = NetManager.Instance().userData.roomMemberDataList;
        // Nothing is cleared or pushed unless nds holds exactly one entry per room member plus
        // one.
        if (nds.Count != rmdList.Count + 1) // last one is System card
        {
            Debug.LogWarningFormat("Recv_Draw7Cards : length is {0}, not {1}", nds.Count, rmdList.Count+1);
            return;
        }

        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.gameData.ClearCardIDList();
        bool bFindPlayer = false;
        for (int i = 0; i < 7; i++) // turn i
        {
            for (int j = 0; j < rmdList.Count; j++) // player j
            {
                bFindPlayer = false;
                // Entries are matched by userid, not by position, so the server's order of player
                // entries does not matter. Reading cardList[i] needs at least 7 cards per player.
                for (int k = 0; k < nds.Count; k++)
                {
                    if (nds[k].userid == rmdList[j].userid)
                    {
                        bFindPlayer = true;
                        gameController.gameData.PushOneCardFromServer(nds[k].cardList[i]);
                        break;
                    }
                }

                if (!bFindPlayer)
                {
                    Debug.LogWarningFormat("Recv_Draw7Cards : userid [{0}], Turn[{1}]", rmdList[j].userid, i);
                    return;
                }
            }
        }

        // The system entry is taken only from the last position, and only its first card is
        // pushed.
        Uno_NetDrawCards sysDCs = nds[nds.Count - 1];
        if (sysDCs.userid != -1)
        {
            Debug.LogWarning("Recv_Draw7Cards : System real card's userid is wrong");
            return;
        }
        if (sysDCs.cardList.Count < 1)
        {
            Debug.LogWarningFormat("Recv_Draw7Cards : System card length is wrong : {0}", sysDCs.cardList.Count);
            return;
        }
        gameController.gameData.PushOneCardFromServer(sysDCs.cardList[0]);
    }

    private void Recv_PlayerActionStart(string strBody)
    {
        JsonData jsonData = JsonMapper.ToObject(strBody);
        int userid = (int) jsonData["userid"];
        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerChooseWhoCurGo(userid);
    }

    private void Recv_AckCast(string strBody)
    {
        JsonData jsonData = JsonMapper.ToObject(strBody);
        int userid = (int)jsonData["userid"];
        int cardid = (int)jsonData["cardid"];
        // drawcardidlist arrives as a JSON string nested inside the body, so it is parsed a second
        // time into a list of card ids.
        string castCardDrawCards = (string)jsonData["drawcardidlist"];
        List<int> drawCardIDList = JsonMapper.ToObject<List<int>>(castCardDrawCards);

        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerCastCard(userid, cardid, drawCardIDList);

        // Runs after ServerCastCard, so any unodrawcards draw is applied after the cast itself.
        RecvUnoDrawCards(jsonData);
    }

    private void Recv_AckDraw(string strBody)
    {
        JsonData jsonData = JsonMapper.ToObject(strBody);
        int userid = (int)jsonData["userid"];
        int cardid = (int)jsonData["cardid"];
        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerDrawCard(userid, cardid);
    }

    private void Recv_AckChooseColor(string strBody)
    {
        JsonData jsonData = JsonMapper.ToObject(strBody);
        int userid = (int)jsonData["userid"];
        int color = (int) jsonData["color"];
        int cardid = (int) jsonData["cardid"];
        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerChooseColor(userid, color, cardid);

        RecvUnoDrawCards(jsonData);
    }

    private void Recv_AckDoubt(string strBody)
    {
        JsonData jsonData = JsonMapper.ToObject(strBody);
        int result = (int)jsonData["result"];
        int doubtuserid = (int)jsonData["doubtuserid"];
        int castuserid = (int)jsonData["castuserid"];
        string drawIDlist = (string)jsonData["drawcardidlist"];
        List<int> drawCardIDList = JsonMapper.ToObject<List<int>>(drawIDlist);

        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerDoubt(result, doubtuserid, castuserid, drawCardIDList);

        RecvUnoDrawCards(jsonData);
    }

    private void Recv_AckUno(string strBody)
    {
        JsonData jsonData = JsonMapper.ToObject(strBody);
        int userid = (int)jsonData["userid"];
        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerClickUno(userid);
    }

    /// <summary>
    /// Shared by the cast, choose-color and doubt replies. unodrawcards is a nested JSON string:
    /// null or empty means there is nothing to apply, otherwise it is parsed as one
    /// Uno_NetDrawCards and forwarded.
    /// </summary>
    private void RecvUnoDrawCards(JsonData jsonData)
    {
        // unodrawcards
        string strDrawUnoCards = (string) jsonData["unodrawcards"];
        if (string.IsNullOrEmpty(strDrawUnoCards))
        {
            return;
        }
        Uno_NetDrawCards jo_unoDrawCards = JsonMapper.ToObject<Uno_NetDrawCards>(strDrawUnoCards);
        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerUnoDrawCards(jo_unoDrawCards.userid, jo_unoDrawCards.cardList);
    }

    private void Recv_GameEnd(string strBody)
    {
        // An empty body ends the handler without notifying the controller.
        if (string.IsNullOrEmpty(strBody))
        {
            return;
        }
        List<PlayerGameResult> jdPGRs = JsonMapper.ToObject<List<PlayerGameResult>>(strBody);
        
        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerGameEnd(jdPGRs);
    }

    /// <summary>
    /// Reached only through DataSync, and recovery data addressed to any other user is ignored. The
    /// recover field is itself a JSON string that is parsed into Uno_GameRecoverData.
    /// </summary>
    private void Recv_RecoverData(JsonData jsonData)
    {
        int userid = (int)jsonData["userid"];
        if (userid != NetManager.Instance().userData.userid)
        {
            return;
        }
        string recoverData = (string)jsonData["recover"];
        Uno_GameRecoverData ugrd = JsonMapper.ToObject<Uno_GameRecoverData>(recoverData);

        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.ServerSyncData(ugrd);
    }

    /// <summary>
    /// Maps a message code to a fixed delay: 0 for 101, 5.5 for the opening deal, 3.3 for a doubt
    /// reply and 2 for every other code.
    /// </summary>
    public float GetReplayMessageDelayTime(int code)
    {
        float delaytime = 0;

        switch (code)
        {
            case 101: delaytime = 0; break;
            
            case MsgCode_Uno.FIRST_DRAW_7_CARDS_DATA: delaytime = 5.5f; break;
            
            case MsgCode_Uno.ACK_DOUBT: delaytime = 3.3f; break;

            default: delaytime = 2f; break;
        }
        return delaytime;
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        Recv_RecoverData(jsonData);
    }

    public override void RefreshMembersInRoom()
    {
        Uno_GameController gameController = Uno_GameController.Instance();
        gameController.RefreshAllMembersOffLine();
    }

    /// <summary>
    /// Returns quietly if there is no controller or the data is null. A gift whose userid is the
    /// local user starts the send animation; any other gift plays the gift animation.
    /// </summary>
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (Uno_GameController.Instance() == null)
        {
            return;
        }

        if (receiveGiftData == null)
        {
            return;
        }

        if (receiveGiftData.userid == NetManager.Instance().userData.userid)
        {
            Uno_GameController.Instance().StartSendGiftAnim(receiveGiftData);
        }
        else
        {
            Uno_GameController.Instance().PlayGiftAnim(receiveGiftData);
        }
    }

    public override void GameSceneLoadComplete()
    {
    }

    /// <summary>
    /// runMode is static, so it can be set without a controller instance.
    /// </summary>
    public static void ResetBeforeLoadUno(RunMode mode)
    {
        Uno_GameController.runMode = mode;
    }
}
