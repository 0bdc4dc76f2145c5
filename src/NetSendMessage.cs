/*
 * Builds the client-to-room messages shared by every game, and hands out one sender object per
 * game. Each public Send_ method puts the local user id, plus any argument, into a JSON body and
 * passes it with a MessageCode value to SendMessage. SendMessage wraps the body in an envelope
 * holding the code, fromserver set to false and the body serialized as a JSON string. It then
 * serializes the whole envelope and hands it to NetManager's room send. No state is shared between
 * calls except the per-game senders, each created on its first read and kept afterwards.
 */
using LitJson;

/// <summary>
/// 房间内发送的公共消息，以及各游戏的发送通道
/// </summary>
public class NetSendMessage
{
    // 各游戏的发送通道在第一次使用时创建（阿瓦隆、百万生辰纲、破坏者继承自本类，不能在构造时创建）
    private NetSendMsgArt _art;
    private NetSendMsgAvalon _avalon;
    private NetSendMsgCarcassonne _ccs;
    private NetSendMsgCitadels _cita;
    private NetSendMsgDominion _dominion;
    private NetSendMsgDuel _duel;
    private NetSendMsgLoveLetter _loveLetter;
    private NetSendMsgManila _manila;
    private NetSendMsgMillionsOfDollars _millionsOfDollars;
    private NetSendMsgMrJack _mrJack;
    private NetSendMsgSaboteur _saboteur;
    private NetSendMsgSantorini _santorini;
    private NetSendMsgSpiceRoad _spiceRoad;
    private NetSendMsgUno _uno;

    /// <summary>
    /// Every getter below follows the same pattern. The backing field stays null until the first
    /// read, which creates the sender; every later read returns that same object, so any state a
    /// sender holds lasts as long as this NetSendMessage.
    /// </summary>
    public NetSendMsgArt art { get { if (_art == null) _art = new NetSendMsgArt(); return _art; } }
    public NetSendMsgAvalon avalon { get { if (_avalon == null) _avalon = new NetSendMsgAvalon(); return _avalon; } }
    public NetSendMsgCarcassonne ccs { get { if (_ccs == null) _ccs = new NetSendMsgCarcassonne(); return _ccs; } }
    public NetSendMsgCitadels cita { get { if (_cita == null) _cita = new NetSendMsgCitadels(); return _cita; } }
    public NetSendMsgDominion dominion { get { if (_dominion == null) _dominion = new NetSendMsgDominion(); return _dominion; } }
    public NetSendMsgDuel duel { get { if (_duel == null) _duel = new NetSendMsgDuel(); return _duel; } }
    public NetSendMsgLoveLetter loveLetter { get { if (_loveLetter == null) _loveLetter = new NetSendMsgLoveLetter(); return _loveLetter; } }
    public NetSendMsgManila manila { get { if (_manila == null) _manila = new NetSendMsgManila(); return _manila; } }
    public NetSendMsgMillionsOfDollars millionsOfDollars { get { if (_millionsOfDollars == null) _millionsOfDollars = new NetSendMsgMillionsOfDollars(); return _millionsOfDollars; } }
    public NetSendMsgMrJack mrJack { get { if (_mrJack == null) _mrJack = new NetSendMsgMrJack(); return _mrJack; } }
    public NetSendMsgSaboteur saboteur { get { if (_saboteur == null) _saboteur = new NetSendMsgSaboteur(); return _saboteur; } }
    public NetSendMsgSantorini santorini { get { if (_santorini == null) _santorini = new NetSendMsgSantorini(); return _santorini; } }
    public NetSendMsgSpiceRoad spiceRoad { get { if (_spiceRoad == null) _spiceRoad = new NetSendMsgSpiceRoad(); return _spiceRoad; } }
    public NetSendMsgUno uno { get { if (_uno == null) _uno = new NetSendMsgUno(); return _uno; } }

    /// <summary>
    /// 通知服务器已进入游戏场景
    /// </summary>
    public void Send_AlreadyInGame()
    {
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        SendMessage(body, (int)MessageCode.AlreadyInGame);
    }

    /// <summary>
    /// 查询房间状态
    /// </summary>
    public void Send_CheckRoomStatus()
    {
        JsonData body = new JsonData();
        // This message puts the user id under the key playerid rather than userid. Key names are
        // part of the message format and must match what the receiver reads.
        body["playerid"] = NetManager.Instance().userData.userid;
        SendMessage(body, (int)MessageCode.CheckRoomStatus);
    }

    /// <summary>
    /// 查询比赛积分
    /// </summary>
    public void Send_CompetitionScore()
    {
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        SendMessage(body, (int)MessageCode.CompetitionScore);
    }

    /// <summary>
    /// 通知房间内其他人自己的语音ID
    /// </summary>
    public void Send_VoiceMemberIDChange(int memberID)
    {
        JsonData body = new JsonData();
        body["userid"] = NetManager.Instance().userData.userid;
        // memberID is sent exactly as passed; no range check is made, so a -1 value goes out
        // unchanged.
        body["memberid"] = memberID;
        SendMessage(body, (int)MessageCode.VoiceMemberIDChange);
    }

    /// <summary>
    /// The body is serialized on its own before being stored, so the envelope's body field holds a
    /// string containing JSON rather than a nested object, and a receiver must parse twice. For
    /// example, code 5 yields {"code":5,"fromserver":false,"body":"{\"userid\":...}"}.
    /// </summary>
    private void SendMessage(JsonData body, int code)
    {
        JsonData sendData = new JsonData();
        sendData["code"] = code;
        sendData["fromserver"] = false;
        sendData["body"] = JsonMapper.ToJson(body);

        NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendData));
    }
}
