/*
 * Sends Duel room messages. Each method fills a JsonData body and calls SendRoomMessage with its
 * code; SendRoomMessage adds playerId for a positive userid and wraps the body as a JSON string.
 * The build, wonder and abandon choices share code 302 and are told apart by actionType and
 * wonderCard.
 */
using LitJson;
using UnityEngine;

public class NetSendMsgDuel
{
    public NetSendMsgDuel()
    {
    }

    public void Send_SelectWonderCardComplete(int[] cardNo, int turn)
    {
        JsonData sendbody = new JsonData();
        // The int array is round-tripped through JSON, so cardNo becomes a nested array.
        sendbody["cardNo"] = JsonMapper.ToObject(JsonMapper.ToJson(cardNo));
        sendbody["turn"] = turn;

        int code = 301;
        this.SendRoomMessage(sendbody, code);
    }

    /// <summary>
    /// actionType 0 with wonderCard -1 marks this message, and wanted is serialized as a nested
    /// object.
    /// </summary>
    public void SendBuildEarCard(int eraCard, Duel_BuildCardResourece wanted)
    {
        JsonData sendbody = new JsonData();
        sendbody["eraCard"] = eraCard;
        sendbody["wonderCard"] = -1;
        sendbody["actionType"] = 0;
        sendbody["wanted"] = JsonMapper.ToObject(JsonMapper.ToJson(wanted));

        this.SendRoomMessage(sendbody, 302);
    }

    /// <summary>
    /// actionType 2, and wonderCard carries the given wonder id instead of -1.
    /// </summary>
    public void SendBuildWonderCard(int eraCard, int wonderCard, Duel_BuildCardResourece wanted)
    {
        JsonData sendbody = new JsonData();
        sendbody["eraCard"] = eraCard;
        sendbody["wonderCard"] = wonderCard;
        sendbody["actionType"] = 2;
        sendbody["wanted"] = JsonMapper.ToObject(JsonMapper.ToJson(wanted));

        this.SendRoomMessage(sendbody, 302);
    }

    /// <summary>
    /// actionType 1. An empty Duel_BuildCardResourece is still sent, so wanted has the same shape
    /// in every 302 message.
    /// </summary>
    public void SendAbandonEraCard(int eraCard)
    {
        JsonData sendbody = new JsonData();
        sendbody["eraCard"] = eraCard;
        sendbody["wonderCard"] = -1;
        sendbody["actionType"] = 1;
        sendbody["wanted"] = JsonMapper.ToObject(JsonMapper.ToJson(new Duel_BuildCardResourece()));

        this.SendRoomMessage(sendbody, 302);
    }

    public void Send_SelectDevelopSignComplete(int develop, int from)
    {
        JsonData sendbody = new JsonData();
        sendbody["develop"] = develop;
        sendbody["from"] = from;
        int code = 303;
        this.SendRoomMessage(sendbody, code);
    }

    public void Send_AbandonOppoHandCard(int oppoPlayerId, int cardNo, int abandonType)
    {
        JsonData sendbody = new JsonData();
        // The opponent's id goes out under rivalId.
        sendbody["rivalId"] = oppoPlayerId;
        sendbody["cardNo"] = cardNo;
        sendbody["abandonType"] = abandonType;

        int code = 304;
        this.SendRoomMessage(sendbody, code);
    }

    public void Send_BuildAbandonCard(int cardNo)
    {
        JsonData sendbody = new JsonData();
        sendbody["eraCard"] = cardNo;
        int code = 305;
        this.SendRoomMessage(sendbody, code);
    }

    public void Send_ConfirmNewEraPlayerStart(int playerId)
    {
        JsonData sendbody = new JsonData();
        sendbody["choiceOne"] = playerId;
        int code = 306;
        this.SendRoomMessage(sendbody, code);
    }

    public void Send_AdmitGameDefeat()
    {
        JsonData sendbody = new JsonData();
        int code = 308;
        this.SendRoomMessage(sendbody, code);
    }

    public void Send_RequestRecover()
    {
        JsonData sendbody = new JsonData();
        int code = 307;
        this.SendRoomMessage(sendbody, code);
    }

    private void SendRoomMessage(JsonData sendbody, int code)
    {
        if (sendbody != null && NetManager.Instance().userData.userid > 0)
        {
            sendbody["playerId"] = NetManager.Instance().userData.userid;
        }

        JsonData jsonData = new JsonData();
        jsonData["code"] = code;
        jsonData["body"] = JsonMapper.ToJson(sendbody);
        jsonData["fromserver"] = false;

        string send = JsonMapper.ToJson(jsonData);
        NetManager.Instance().SendMsgByRoom(send);
    }
}
