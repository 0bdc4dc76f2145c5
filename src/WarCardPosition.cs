/// <summary>
/// Where a card lies on the table.
/// </summary>
public enum WarCardPosition
{
    Hand,//手牌
    Shown,//打出区
    Ready,//牌库
    Abandon,//弃牌堆
    Purchase,//王国卡供应区
    Cash,//钱币卡供应区
    Score,//分数卡供应区
    Window,//临时区
    Harbinger//翻看区
}
