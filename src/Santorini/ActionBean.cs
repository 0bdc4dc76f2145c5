namespace Santorini
{
    /// <summary>
    /// 玩家操作 of a seat, as sent and as the server relays it: a placement puts the piece on space;
    /// a move takes it to space and builds on buildAt (-1 when the move up onto level 3 wins).
    /// </summary>
    public class ActionBean
    {
        public int playerId;
        public int seatNum;
        public int piece;//棋子序号 0-3, 每个座位两个
        public int space;//格子序号 0-24, 行*5+列
        public int buildAt = -1;
    }
}
