using System.Collections.Generic;
using UnityEngine;

namespace CatanIsland
{
    /// <summary>
    /// 玩家: the seat's player and the resources in hand, wood, brick, sheep, rice and stone
    /// (resource types 1 to 5), and the ports the player's buildings reach.
    /// </summary>
    public class CatanPlayerControl : MonoBehaviour
    {
        [HideInInspector]
        public PlayerBean bean = new PlayerBean();

        [HideInInspector]
        public int wood;
        [HideInInspector]
        public int brick;
        [HideInInspector]
        public int sheep;
        [HideInInspector]
        public int rice;
        [HideInInspector]
        public int stone;

        /// <summary>
        /// Port types 1 to 5 trade that resource 2:1, port 6 trades any resource 3:1.
        /// </summary>
        [HideInInspector]
        public List<int> reachPorts = new List<int>();
    }
}
