/*
 * Sends Carcassonne room messages as flat JSON objects that carry an action number and a userid,
 * without the code/body wrapper the other senders use. The round message reads the current tile
 * index from the Carcassonne receiver. The game-end message collects each player's score from
 * CCS_Data and names the winners.
 */
using LitJson;
using UnityEngine;

public class NetSendMsgCarcassonne
{
    public NetSendMsgCarcassonne()
    {
    }

    public void Send_RequestRecover()
    {
        JsonData sendbody = new JsonData();
        sendbody["action"] = 205;
        sendbody["userid"] = NetManager.Instance().userData.userid;
        string sendContent = JsonMapper.ToJson(sendbody);
        NetManager.Instance().SendMsgByRoom(sendContent);
    }

    public void Send_RequestObserverIn()
    {
        JsonData sendbody = new JsonData();
        sendbody["action"] = 206;
        sendbody["userid"] = NetManager.Instance().userData.userid;
        string sendContent = JsonMapper.ToJson(sendbody);
        NetManager.Instance().SendMsgByRoom(sendContent);
    }

    public void Send_GameRoundPrepareEnd(CCS_TileController newTc, int userid)
    {
        if (newTc == null)
        {
            return;
        }

        // Casts the active receiver to NetRecvMsgCarcassonne; any other game's receiver makes this
        // throw InvalidCastException.
        NetRecvMsgCarcassonne recvMsg = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
        JsonData sendbody = new JsonData();
        sendbody["action"] = 203;
        sendbody["userid"] = userid;
        sendbody["gameRound"] = recvMsg.GetNetRecvTileIndex();

        // roundData is comma-separated in a fixed order: userid, tile id, x, y, direction,
        // placed-flag sequence.
        string roundData = string.Format("{0},{1},{2},{3},{4},{5}", userid, newTc.GetTileID(), newTc.GetIndexX(), newTc.GetIndexY(), newTc.GetDirect(), newTc.GetPlacedFlagDataSequence());
        sendbody["roundData"] = roundData;

        string send = JsonMapper.ToJson(sendbody);
        NetManager.Instance().SendMsgByRoom(send);
    }

    public void Send_GameEnd()
    {
        // Winner tracking starts at 0 and "Draw". With scores 10:5, 20:3 and 30:5 the winner
        // becomes "10", then "10,30". It stays "Draw" only when the player list is empty.
        int playerNum = CCS_Data.Instance().playerList.Count;
        int highScoreNumber = 0;
        string winner = "Draw";
        CCS_MsgGameEnd msgGameEnd = new CCS_MsgGameEnd();
        msgGameEnd.action = 204;
        msgGameEnd.count = playerNum;
        for (int i = 0; i < playerNum; i++)
        {
            CCS_MsgGameEnd.ScoreData sd = new CCS_MsgGameEnd.ScoreData();
            sd.userid = CCS_Data.Instance().playerList[i].userid;
            sd.score = CCS_Data.Instance().playerList[i].score;
            msgGameEnd.data.Add(sd);

            // Only a strictly higher score resets the winner; a score equal to the running
            // high is appended as a co-winner.
            if (sd.score > highScoreNumber)
            {
                highScoreNumber = sd.score;
                winner = sd.userid.ToString();
            }
            else if (sd.score == highScoreNumber)
            {
                winner += "," + sd.userid;
            }
        }
        msgGameEnd.winner = winner;
        string send = JsonMapper.ToJson(msgGameEnd);
        NetManager.Instance().SendMsgByRoom(send);
    }

    public void Send_GiveUp()
    {
        JsonData sendbody = new JsonData();
        sendbody["action"] = 207;
        sendbody["userid"] = NetManager.Instance().userData.userid;
        string sendContent = JsonMapper.ToJson(sendbody);
        NetManager.Instance().SendMsgByRoom(sendContent);
    }
}
