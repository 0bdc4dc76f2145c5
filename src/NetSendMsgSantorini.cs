/*
 * Sends Santorini moves to the room. Each public method fills a body with seat, piece and target
 * space and passes it, with a code from Santorini.GameControl, to SendRoomMessage. SendRoomMessage
 * adds the sender's id and wraps the body as a JSON string inside a code/body/fromserver envelope.
 */
using LitJson;

public class NetSendMsgSantorini
{
    /// <summary>
    /// 放置棋子
    /// </summary>
    public void Send_PlacePiece(int seatNum, int piece, int space)
    {
        JsonData sendbody = new JsonData();
        sendbody["seatNum"] = seatNum;
        sendbody["piece"] = piece;
        sendbody["space"] = space;
        this.SendRoomMessage(sendbody, Santorini.GameControl.MessageCode_Place);
    }

    /// <summary>
    /// 移动并建造: buildAt is -1 when the move wins.
    /// </summary>
    public void Send_MoveAndBuild(int seatNum, int piece, int space, int buildAt)
    {
        JsonData sendbody = new JsonData();
        sendbody["seatNum"] = seatNum;
        sendbody["piece"] = piece;
        sendbody["space"] = space;
        sendbody["buildAt"] = buildAt;
        this.SendRoomMessage(sendbody, Santorini.GameControl.MessageCode_MoveAndBuild);
    }

    private void SendRoomMessage(JsonData sendbody, int code)
    {
        // Every Santorini message gets the sender's id here under the key playerId, so callers
        // never set it. Because it is added last, a playerId put into the body by a caller would
        // be overwritten.
        sendbody["playerId"] = NetManager.Instance().userData.userid;

        JsonData jsonData = new JsonData();
        jsonData["code"] = code;
        jsonData["body"] = JsonMapper.ToJson(sendbody);
        jsonData["fromserver"] = false;

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(jsonData));
    }
}
