/*
 * Snapshot used to restore a game in progress: the piles and shown rows for each level, box and
 * board balls, every player's state, the active search row, and turn flags.
 */
using System.Collections.Generic;

/*
 * 断线重连数据
 */
public class Gizmos_RecoverDataBean : AlvaraBaseRecoverBean
{
    //玩家座位起始值
    public int startSeat;

    //卡片数据
    public List<Gizmos_CardBean> cards1;
    public List<Gizmos_CardBean> cards2;
    public List<Gizmos_CardBean> cards3;
    public List<Gizmos_CardBean> cards1_show;
    public List<Gizmos_CardBean> cards2_show;
    public List<Gizmos_CardBean> cards3_show;

    //盒子球数
    public List<int> boxBalls;

    //盘面展示球数
    public List<int> showBalls;

    //玩家数据
    public List<Gizmos_PlayerBean> playersData;

    //当前搜索栏
    public int nowSearchCardFrom;

    //是否需要补球
    public bool isNeedPullBall;

    //是否是刚开始还没有玩家操作
    public bool isFirstAct;
}
