/*
 * Sends room messages under a given code, wrapping the body with the user id and fromserver set to
 * false.
 */
using LitJson;

//破坏者使用的消息通道，Tcp通道
public class NetSendMsgSaboteur : NetSendMessage
{
    /// <summary>
    /// 发送请求游戏恢复信息
    /// </summary>
    public void Send_RequestRecover()
    {
        JsonData body = new JsonData();
        SendRoomMessage(body, 1991);
    }
	
	
    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="sendbody">发送的body数据.</param>
    /// <param name="code">Message code.</param>
    public void SendRoomMessage(JsonData sendbody, int code)
    {
        if (sendbody != null)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid;
        }

        JsonData sendData = new JsonData();
        sendData["code"] = code;
        sendData["fromserver"] = false;
        // The body is stored as serialized text inside the envelope.
        sendData["body"] = JsonMapper.ToJson(sendbody);

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }
}
