/*
 * Serializable end-of-game data: a game-level record holding winner ids, plus a list of per-player
 * records with score and gains.
 */
using System.Collections.Generic;
using System;

namespace Bricks
{
    [Serializable]
    public class GameResoultBean
    {
        public int surrenderPlayerId;
        public int[] winner;
        public List<GameResultPlayerBean> playerlist;
        public int gamecosttime;
        public int countor;
    }

    [Serializable]
    public class GameResultPlayerBean
    {
        public int playerId;
        public int playerScore;
        public int addGold;
        public int addStanding;
        public int addExp;
    }
}
