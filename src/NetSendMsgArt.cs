/*
 * Builds Art room messages. Each public method fills a JsonData body with its fields and passes
 * it, with a fixed message code, to SendRoomMessage, which wraps it and sends it through
 * NetManager.
 */
using LitJson;

public class NetSendMsgArt
{
    public NetSendMsgArt()
    {
    }

    public void Send_SelectedAutionCardComplete(int cardNo, int price, int unionCardNo)
    {
        JsonData sendbody = new JsonData();
        sendbody["cardNo"] = cardNo;
        sendbody["price"] = price;
        sendbody["unionCardNo"] = unionCardNo;

        int code = 301;
        this.SendRoomMessage(sendbody, code);
    }

    public void Send_BidPriceComplete(int price, bool isBid)
    {
        int code = 302;

        JsonData sendbody = new JsonData();
        sendbody["price"] = price;
        // bidModel is 0 when isBid is true and 1 otherwise, while auctionType below is 1 for a
        // give-up and 0 otherwise.
        sendbody["bidModel"] = isBid ? 0 : 1;

        this.SendRoomMessage(sendbody, code);
    }

    public void Send_UnionSelectedAutionCardComplete(int cardNo, int price, bool isGiveup)
    {
        int code = 304;

        JsonData sendbody = new JsonData();
        sendbody["cardNo"] = cardNo;
        sendbody["price"] = price;
        sendbody["auctionType"] = isGiveup ? 1 : 0;

        this.SendRoomMessage(sendbody, code);
    }

    public void Send_RequestRecover()
    {
        JsonData sendbody = new JsonData();
        this.SendRoomMessage(sendbody, 305);
    }

    /// <summary>
    /// playerId is added only for a positive userid. The body is serialized to a string and placed
    /// inside the outer object, so it is encoded twice.
    /// </summary>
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
