/*
 * Sends room messages for the LL game. SendRoomMessage stamps the userid as a string and wraps the
 * body as a JSON string. Send_DAPAI sends only in Play or AI run mode and passes the caller's body
 * through unchanged apart from the userid.
 */
using LitJson;
using UnityEngine;

public class NetSendMsgLoveLetter
{
    public NetSendMsgLoveLetter()
    {
    }

    public void Send_RequestRecover()
    {
        JsonData sendbody = new JsonData();
        SendRoomMessage(sendbody, 1010);
    }

    public void Send_Giveup()
    {
        JsonData sendbody = new JsonData();
        SendRoomMessage(sendbody, 1009);
    }

    public void Send_DAPAI(JsonData body)
    {
        if (LLData.runMode != LLRunMode.Play && LLData.runMode != LLRunMode.AI)
        {
            return;
        }
        SendRoomMessage(body, 1002);
    }

    private void SendRoomMessage(JsonData sendbody, int code)
    {
        if (sendbody != null)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid.ToString();
        }

        JsonData jsonData = new JsonData();
        jsonData["code"] = code;
        jsonData["fromserver"] = false;
        jsonData["body"] = JsonMapper.ToJson(sendbody);

        string send = JsonMapper.ToJson(jsonData);
        NetManager.Instance().SendMsgByRoom(send);
    }
}
