/*
 * Carries a player list and a stock list, built from the same record types that GameAllData and
 * GameInfo use.
 */
using System.Collections.Generic;

namespace Manila
{
    public class InitGameData
    {

        public List<PlayerInfoData> playerlist;
        public List<StockData> stocks;
    }
}
