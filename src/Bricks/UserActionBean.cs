/*
 * Working state for the player's current pick: the selected dish, the objects spawned from it with
 * their beans, the placed objects and the target line.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
    public class UserActionBean
    {
        //选中的盘子
        public GameObject dish;
        //盘子中已生成的物体
        public List<GameObject> dishBrakes = new List<GameObject>();
        //盘子中已生成的物体对应bean
        public List<BrakeBean> dishBrakeBeans = new List<BrakeBean>();
        //盘子中生成砖块颜色
        public int brakeColor = -1;
        // 玩家放置的砖块
        public List<GameObject> brakes_put = new List<GameObject>();
        //选中的玩家放置行
        public int putLine = -1;
    }
}
