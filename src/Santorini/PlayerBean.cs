namespace Santorini
{
    /// <summary>
    /// 玩家信息 of one seat.
    /// </summary>
    public class PlayerBean
    {
        public int playerId;
        public string nickname;
        public string iconurl;
        public int seatNum;
        public bool isonline;
        public bool isvip;
    }
}
