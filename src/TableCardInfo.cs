using System.Collections.Generic;

/// <summary>
/// One entry of the art ranking shown on the table.
/// </summary>
public class TableCardInfo
{
    /// <summary>
    /// 当前艺术品 
    /// </summary>
    public List<int> currentArts = new List<int>();
    /// <summary>
    /// 现价
    /// </summary>
    public int historyPrice;
    /// <summary>
    /// 排名
    /// </summary>
    public int ranking;
    /// <summary>
    /// 数量
    /// </summary>
    public int num;
}
