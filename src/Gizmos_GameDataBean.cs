/*
 * Game setup data: the card pool split into three level lists, plus box ball counts.
 */
using System.Collections.Generic;

/*
 * 游戏数据
 */
public class Gizmos_GameDataBean
{
    //分级卡片数据
    public List<Gizmos_CardBean> cards1;
    public List<Gizmos_CardBean> cards2;
    public List<Gizmos_CardBean> cards3;

    //盒子球数
    public List<int> boxBalls;
}
