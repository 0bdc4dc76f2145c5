/*
 * Builds outgoing room messages for one game over the room channel. SendRoomMessage adds the user
 * id, then wraps the body as a JSON string inside an envelope with the message code and fromserver
 * set to false. Each action method sends the player's own seat index, looked up by user id, plus
 * its own fields under a distinct code.
 */
using LitJson;
//百万富翁发消息通道，TCP
public class NetSendMsgMillionsOfDollars : NetSendMessage
{

    // Use this for initialization
    void Start()
    {

    }
	
    /// <summary>
    /// 发送请求游戏恢复信息
    /// </summary>
    public void Send_RequestRecover() {

        JsonData body = new JsonData();
        SendRoomMessage(body, 1791);
    }

    /// <summary>
    /// Sends the room message.
    /// </summary>
    /// <param name="sendbody">发送的body数据.</param>
    /// <param name="code">Message code.</param>
    void SendRoomMessage(JsonData sendbody, int code)
    {
        // A null body skips the user id, and it is serialized into the envelope as is.
        if (sendbody != null)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid;
        }
        
        JsonData sendData = new JsonData();
        sendData["code"] = code;
        sendData["fromserver"] = false;
        // The body is embedded as serialized text, not as a nested object, so the receiver must
        // parse it a second time.
        sendData["body"] = JsonMapper.ToJson(sendbody);

        string json = JsonMapper.ToJson(sendData);
        NetManager.Instance().SendMsgByRoom(json);
    }

    /// <summary>
    /// 发送准备开始
    /// </summary>
    public void Send()
    {
        // The empty body still gains a userid field in SendRoomMessage.
        JsonData sendbody = new JsonData();
        SendRoomMessage(sendbody, 1302);
    }

    /// <summary>
    /// 选择角色
    /// </summary>
    /// <param name="index">Role.</param>
    public void CHOOSE_ROLE(int index)
    {
        JsonData jsb = new JsonData();
        // The index is this player's seat, looked up from the user id, while the role argument is
        // the value being chosen.
        jsb["index"] = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        jsb["role"] = index;
        SendRoomMessage(jsb, 1703);
    }

    /// <summary>
    /// 交易
    /// </summary>
    public void DEAL_SEND( int index, int dealNum ){
        JsonData jsb = new JsonData();
        jsb["index"] = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        // index is this player's seat and toindex is the target seat passed in.
        jsb["toindex"] = index;
        jsb["dealnum"] = dealNum;
        SendRoomMessage(jsb, 1707);
    }

    /// <summary>
    /// 威胁
    /// </summary>
    public void THREATEN_SEND(int index)
    {
        JsonData jsb = new JsonData();
        jsb["index"] = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        jsb["toindex"] = index;
        SendRoomMessage(jsb, 1709);
    }

    public void ACTION_SEND( int playerState )
    {
        JsonData jsb = new JsonData();
        jsb["index"] = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        jsb["playerstate"] = playerState;
        SendRoomMessage( jsb, 1711 );
    }

    public void DECLARE_ROLE_SEND(int role)
    {
        JsonData jsb = new JsonData();
        jsb["index"] = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        jsb["role"] = role;
        SendRoomMessage(jsb, 1714);
    }

    public void DECLARE_ATTITUDE_SEND(int attitude)
    {
        JsonData jsb = new JsonData();
        jsb["index"] = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        jsb["attitude"] = attitude;
        SendRoomMessage(jsb, 1716);
    }

    public void ROB_GAOMIZHE_SEND(int role)
    {
        JsonData jsb = new JsonData();
        jsb["index"] = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid);
        jsb["role"] = role;
        SendRoomMessage(jsb, 1718);
    }
}
