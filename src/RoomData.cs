//当前所在房间的数据
public class RoomData
{
    public int roomid = -1; //-1表示不在房间中
    public int gameid;
    public string title;
    public int nowNum;
    public int maxNum;
    public int timeOut;
    public int gameMode;
    public int teamMode;
    public int status; //0 等待中，大于0 游戏中
    /// <summary>
    /// Starts at -1 like roomid; RoomItemData.bountyID has no initializer and starts at 0.
    /// </summary>
    public int bountyID = -1;
    public string password;

    //房间聊天服务器
    public string chatid;
    public string host;
    public int port;
    public string domain;
    public string nickName;
    public string chatService;
}
