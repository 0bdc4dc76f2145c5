/*
 * Snapshot for restoring a match: current player, hero and crown holder, table, players, time
 * left, message code and pickable cards.
 */
using System.Collections.Generic;


public class Cita_GameRecoverData
{
    public int currentPlayerId;
    public int currentHeroId;
    public int currentCrownPlayerID;
    public Cita_TableData tableData;
    public List<Cita_PlayerData> playerDataList;
    public int timeLeft;
    public int nowMsgCode;
    public bool isMovie = false;
    public List<int> forPickCardList;
    public int roundNum;
}
