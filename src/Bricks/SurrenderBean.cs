/*
 * Pairs a player id with a remaining-time count for a surrender.
 */
using UnityEngine;

namespace Bricks
{
    public class SurrenderBean
    {
        public int playerId;
        public int leftTime;
    }
}
