using System.Collections.Generic;

/*
 * 游戏结束数据
 */
public class Gizmos_GameOverBean : AlvaraBaseGameOverBean
{
    //玩家数据
    public List<Gizmos_PlayerBean> players;
}
