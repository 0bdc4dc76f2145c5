/*
 * Describes one player as the client shows them: identity, avatar, VIP flag, server seat, and
 * counts of money, partners, stocks and loans, plus stock lists. PlayerPanelStockInfo pairs a
 * stock flag with whether that stock is mortgaged.
 */
using System.Collections.Generic;

namespace Manila
{
    public class PlayerInfoData
    {
        public int userid;       // 用户id
        public string nickname = string.Empty;
        public string iconurl = string.Empty; // 用户头像
        public bool isvip;     // true-vip,false-非vip
        public int seatnum;    // --座位号,服务端提供0~3四种，每个客户端需要根据自己的userid和seatnum计算出相对自己的座位坐标。
        
        /// <summary>
        /// 货量
        /// </summary>
        public int money;
        /// <summary>
        /// 船员
        /// </summary>
        public int partnernum;
        /// <summary>
        /// 股票
        /// </summary>
        public int stocknum;

        /// <summary>
        /// 这个字段对当前用户无效
        /// </summary>
        public int loannum;

        /// <summary>
        /// Both lists start empty, not null, so code can add to them or loop over them without a
        /// null check.
        /// </summary>
        public List<StockData> stocks = new List<StockData>();
        public List<int> initstocks = new List<int>();
    }

    public class PlayerPanelStockInfo
    {
        public int flag;
        public bool isMortgage;
    }
}
