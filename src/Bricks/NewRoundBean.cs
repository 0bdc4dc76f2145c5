/*
 * Serializable round-start data with tray dishes, one table dish and a player id; each DishBean
 * carries an index and its tiles.
 */
using System.Collections.Generic;
using System;

namespace Bricks
{
    [Serializable]
    public class NewRoundBean
    {
        public List<DishBean> trays;
        public DishBean table;
        public int playerId;
    }

    [Serializable]
    public class DishBean
    {
        public int index;
        public int tilingsNum;
        public List<int> tilings;
    }
}
