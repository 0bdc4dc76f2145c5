/*
 * Sends Manila room messages. Player actions go through SendRoomMessage, which adds the local
 * player's userid and seat number when MNL_MainGame has a player, then wraps the body as a JSON
 * string. The recover request skips SendRoomMessage and sends the userid itself as the body
 * string.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class NetSendMsgManila
{
    public NetSendMsgManila()
    {
    }
    #region manila socket
    public void Send_RequestRecover()
    {
        JsonData jsonData = new JsonData();
        jsonData["code"] = 99;
        // Concatenating with string.Empty turns the userid into the body text, so 42 becomes "42".
        jsonData["body"] = string.Empty + NetManager.Instance().userData.userid;

        string send = JsonMapper.ToJson(jsonData);
        NetManager.Instance().SendMsgByRoom(send);
    }
    #endregion
    #region 玩家socket
    public void Send_BidDirectorPlayerFinish(int price, bool isskip)
    {
        JsonData sendbody = new JsonData();
        sendbody["price"] = price;
        sendbody["isskip"] = isskip;
        SendRoomMessage(sendbody, 9);
    }

    public void Send_BuyStockComplete(int stockid, bool isskip)
    {
        JsonData sendbody = new JsonData();
        // The stock id is sent under the key flag.
        sendbody["flag"] = stockid;
        sendbody["isskip"] = isskip;
        SendRoomMessage(sendbody, 12);
    }

    public void Send_SelectStockComplete(int[] goods)
    {
        JsonData sendbody = new JsonData();
        // Arrays, lists and dictionaries in this class are round-tripped through JSON so they nest
        // as JSON arrays or objects.
        sendbody["goods"] = JsonMapper.ToObject(JsonMapper.ToJson(goods));
        this.SendRoomMessage(sendbody, 14);
    }

    public void Send_SetShipPointComplete(int[] steps)
    {
        JsonData sendbody = new JsonData();
        sendbody["steps"] = JsonMapper.ToObject(JsonMapper.ToJson(steps));
        this.SendRoomMessage(sendbody, 16);
    }

    public void Send_PutPartnerComplete(int position, int costcoin, bool isskip)
    {
        JsonData sendbody = new JsonData();
        sendbody["position"] = position;
        sendbody["costcoin"] = costcoin;
        sendbody["isskip"] = isskip;
        this.SendRoomMessage(sendbody, 18);
    }

    public void Send_NavigatorMoveShipComplete(int position, int[] steps)
    {
        JsonData sendbody = new JsonData();
        sendbody["position"] = position;
        sendbody["steps"] = JsonMapper.ToObject(JsonMapper.ToJson(steps));
        this.SendRoomMessage(sendbody, 23);
    }

    public void Send_PirateBoardComplete(int position, int toposition, bool isboarding)
    {
        JsonData sendbody = new JsonData();
        sendbody["position"] = position;
        sendbody["toposition"] = toposition;
        sendbody["isboarding"] = isboarding;
        this.SendRoomMessage(sendbody, 25);
    }

    public void Send_PirateRobberyComplete(Dictionary<string, bool> dicPoint)
    {
        JsonData sendbody = new JsonData();
        // position is always 2 for this message, and ships maps each string key to its bool.
        sendbody["position"] = 2;
        sendbody["ships"] = JsonMapper.ToObject(JsonMapper.ToJson(dicPoint));
        this.SendRoomMessage(sendbody, 27);
    }
    #endregion

    #region
    public void Send_LoanStart(List<Manila.StockData> loanStock)
    {
        JsonData sendbody = new JsonData();
        sendbody["loans"] = JsonMapper.ToObject(JsonMapper.ToJson(loanStock));
        SendRoomMessage(sendbody, 20);
    }
    #endregion

    private void SendRoomMessage(JsonData sendbody, int code)
    {
        // With no current player, the body goes out with neither userid nor seatnum.
        if (sendbody != null && Manila.MNL_MainGame.GetPlayer() != null)
        {
            sendbody["userid"] = Manila.MNL_MainGame.GetPlayer().GetUserid();
            sendbody["seatnum"] = Manila.MNL_MainGame.GetPlayer().GetSeatNum();
        }
        JsonData jsonData = new JsonData();
        jsonData["code"] = code;
        jsonData["body"] = JsonMapper.ToJson(sendbody);
        jsonData["fromserver"] = false;

        string send = JsonMapper.ToJson(jsonData);
        NetManager.Instance().SendMsgByRoom(send);
    }
}
