using System.Collections.Generic;

/// <summary>
/// One action of a player. actionid: 0 plays a hand card, 1 takes a trader card from the table,
/// 2 takes the played cards back, 3 claims a score card (ActionType). tableData is the table after
/// the action.
/// </summary>
[System.Serializable]
public class Spice_ActionData
{
    public int actionid;
    public int cardid;
    public int transformTimes;  //交换卡一起使用的次数
    public int coinNo;          //拿得分卡时得到的金币（1）或银币（2）
    public List<Spice_UpgradeSpice> upgradeSpiceGroup = new List<Spice_UpgradeSpice>();
    public Spice_TableData tableData;
}
