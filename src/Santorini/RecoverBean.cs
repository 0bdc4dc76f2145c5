using System.Collections.Generic;

namespace Santorini
{
    /// <summary>
    /// 恢复游戏: the board for the player it is meant for (playerId), the seat to act.
    /// </summary>
    public class RecoverBean : AlvaraBaseRecoverBean
    {
        public List<int> levels;//每个格子的层数, 4 为圆顶
        public List<int> pieces;//每个棋子所在格子, -1 未放置
    }
}
