using System;
using UnityEngine;

namespace Manila
{
    /// <summary>
    /// Share data from the server; the field names match its JSON keys.
    /// </summary>
    [Serializable]
    public class StockData
    {
        public int flag;    // 股票id
        public int num;     // 股票数量，-1为不可观察（空）
        public int price;   // 价格，0为不可见, 为0用-1代替: hasshow==0
        public int loannum; // 资金贷款股票买数量
    }
}
