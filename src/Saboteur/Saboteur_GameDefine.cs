/*
 * Holds shared data shapes: fixed hand-card layout values for one-row and two-row layouts, the
 * per-player game state built on room member data, and a per-player score record with a total and
 * three further score fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saboteur
{
    public class HandCardInfos
    {
        public static readonly int Hand_CARD_SPACE = 3;
        public static readonly Vector2 HAND_CARD_SIZE = new Vector2(154, 90);
        public static readonly Vector3 TWO_LINE_UP_FIRST_POSTION = new Vector3(-157, 138, 0);
        public static readonly Vector3 TWO_LINE_DOWN_FIRST_POSTION = new Vector3(-157, 45, 0);
        public static readonly Vector3 ONE_LINE_FIRST_POSTION = new Vector3(-157, 91, 0);
    }


    public class PlayerData : RoomMemberData
    {
        public int role;
        /// <summary>
        /// The card handlers match values 1 to 3 here against tool types.
        /// </summary>
        public List<int> brokenToolList;//矿工玩家破坏的工具
        public List<int> handCardList;//手牌
        public List<int> peekList;
    }


    public class PlayerScores
    {
        public int playerId;//玩家id
        public int score;//分数
        public int score1;
        public int score2;
        public int score3;
    }


}
