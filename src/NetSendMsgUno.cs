/*
 * Sends flat JSON messages over the room channel. The code, the user id and any fields sit at the
 * top level, with no nested body string and no fromserver flag.
 */
using LitJson;

public class NetSendMsgUno
{

    public void Send_RequestRecover()
    {
        JsonData sendData = new JsonData();
		sendData["code"] = 320;
        sendData["userid"] = NetManager.Instance().userData.userid;

        string json = JsonMapper.ToJson(sendData);
		NetManager.Instance().SendMsgByRoom(json);
    }

    public void Send_ReqCast(int cardID)
    {
        JsonData sendData = new JsonData();
        sendData["code"] = 303;
        sendData["userid"] = NetManager.Instance().userData.userid;
        // The card id is sent alongside the code, so the server knows which card is being played.
        sendData["cardid"] = cardID;

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }

    public void Send_ReqDraw()
    {
        JsonData sendData = new JsonData();
        sendData["code"] = 305;
        sendData["userid"] = NetManager.Instance().userData.userid;

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }

    public void Send_ReqChooseColor(int color, int cardID)
    {
        JsonData sendData = new JsonData();
        sendData["code"] = 307;
        sendData["userid"] = NetManager.Instance().userData.userid;
        sendData["color"] = color;
        // The card id travels with the chosen colour, tying the colour choice to the card that
        // triggered it.
        sendData["cardid"] = cardID;

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }

    public void Send_ReqDoubt(bool bDoubt)
    {
        JsonData sendData = new JsonData();
        sendData["code"] = 309;
        sendData["userid"] = NetManager.Instance().userData.userid;
        // Sends true or false as a JSON boolean.
        sendData["doubt"] = bDoubt;

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }

    public void Send_ReqUno()
    {
        // Carries only the code and the user id.
        JsonData sendData = new JsonData();
        sendData["code"] = 311;
        sendData["userid"] = NetManager.Instance().userData.userid;

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }
    
}
