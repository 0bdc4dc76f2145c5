/*
 * Holds the fields of one choice result, including the acting and next player ids, with no
 * behaviour of its own.
 */
using UnityEngine;

namespace Bricks
{
    public class ChooseResultBean
    {
        public int choiceFrom;
        public int choiceTiling;
        public int choiceLine;
        public int playerId;
        public int nextPlayerId;
        public GameObject dish;
        //是否是机器人的选择
        public bool isRobort;
    }
}
