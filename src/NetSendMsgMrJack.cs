/*
 * Sends game messages under the fixed code 300, with the body serialized as a JSON string.
 */
using LitJson;

public class NetSendMsgMrJack
{
    public void SendRoomMessage(JsonData sendbody)
    {
        if (sendbody != null)
        {
            // The room, user and message-type fields are added only when a room id other than -1
            // is set, and they are stored as strings.
            int roomId = NetManager.Instance().userData.curRoomData.roomid;
            if (roomId != -1)
            {
                sendbody["msg_type"] = 2;
                sendbody["room_id"] = roomId.ToString();
                sendbody["userid"] = NetManager.Instance().userData.userid.ToString();
            }
        }

        JsonData sendData = new JsonData();
        sendData["code"] = 300;
        sendData["body"] = JsonMapper.ToJson(sendbody);

        string json = JsonMapper.ToJson(sendData);
        UnityEngine.Debug.Log("客户端发送jsonStr = " + json);
        NetManager.Instance().SendMsgByRoom(json);
    }

    public void Send_RequestRecover()
    {
        UnityEngine.Debug.Log("======request_gameinfo======");
        // Builds its own envelope without room_id or msg_type, and here the userid stays numeric.
        JsonData body = new JsonData();
        body["action"] = "request_gameinfo";
        body["userid"] = NetManager.Instance().userData.userid;

        JsonData sendData = new JsonData();
        sendData["code"] = 300;
        sendData["body"] = JsonMapper.ToJson(body);

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }
}
