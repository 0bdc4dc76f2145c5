/*
 * Per-player collection: a list of beans plus a fixed 5 by 5 object grid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
    public class PlayerCollectBean
    {
        public List<BrakeBean> breakBeans = new List<BrakeBean>();
        public GameObject[,] brakeObjects = new GameObject[5, 5];
    }
}
