using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CatanIsland
{
    /// <summary>
    /// 玩家: the seat's player and the resources in hand, wood, brick, sheep, rice and stone
    /// (resource types 1 to 5), and the ports the player's buildings reach.
    /// </summary>
    public class CatanPlayerControl : MonoBehaviour
    {
        public Text text_nickname;
        public Text text_score;
        public Text text_resourceNum;//手里的资源数
        public Text text_knight;//用过的骑士
        public GameObject flag_turn;//轮到他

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

        /// <summary>
        /// The seat's name, score, the number of its resource cards and knights used, and whether
        /// it is awaited.
        /// </summary>
        public void RefreshView(int resourceNum, bool isTurn)
        {
            text_nickname.text = bean.nickname;
            text_score.text = bean.score.ToString();
            text_resourceNum.text = resourceNum.ToString();
            text_knight.text = bean.usedKnight.ToString();
            flag_turn.SetActive(isTurn);
        }
    }
}
