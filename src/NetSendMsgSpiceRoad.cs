/*
 * Sends game actions as room messages. Each body is wrapped with the user id and serialized as a
 * string inside an envelope carrying the code and fromserver set to false.
 */
using LitJson;

public class NetSendMsgSpiceRoad
{
    //作完一次行为
    public void SendPlayerActionComplete(Spice_ActionData actionData)
    {
        JsonData sendbody = new JsonData();
        // The round trip through ToJson and ToObject turns the object into a JsonData tree, so it
        // nests as an object inside the body.
        sendbody["actionData"] = JsonMapper.ToObject(JsonMapper.ToJson(actionData));

        SendRoomMessage(sendbody, 303);
    }

    /// <summary>
    /// 发送归还香料完成
    /// </summary>
    public void SendPlayerSendBackSpiceComplete(Spice_SpiceGroup spiceGroup)
    {
        JsonData sendbody = new JsonData();
        sendbody["spiceGroup"] = JsonMapper.ToObject(JsonMapper.ToJson(spiceGroup));

        SendRoomMessage(sendbody, 305);
    }

    /// <summary>
    /// 发送选择机器人数量
    /// </summary>
    /// <param name="robotNum"></param>
    public void SendSelectRobotComplete(int robotNum)
    {
        JsonData sendbody = new JsonData();
        sendbody["robotNum"] = robotNum;

        SendRoomMessage(sendbody, 311);
    }

    /// <summary>
    /// 发送认输
    /// </summary>
    public void SendPlayerAdmitDefeat()
    {
        JsonData sendbody = new JsonData();

        SendRoomMessage(sendbody, 312);
    }

    //发送请求游戏恢复信息
    public void Send_RequestRecover()
    {
        JsonData sendbody = new JsonData();

        SendRoomMessage(sendbody, 320);
    }

    #region 底层方法
    void SendRoomMessage(JsonData sendbody, int code)
    {
        if (sendbody != null)
        {
            // The user id is added only when it is positive; otherwise the body goes out without
            // it.
            if (NetManager.Instance().userData.userid > 0)
				{
					sendbody["userid"] = NetManager.Instance().userData.userid;
				}
        }

        JsonData sendData = new JsonData();
        sendData["code"] = code;
        sendData["body"] = JsonMapper.ToJson(sendbody);
        sendData["fromserver"] = false;

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }
    #endregion
}
