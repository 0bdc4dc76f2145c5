/*
 * Holds one game's state: the current player, the table, the player list, the time left,
 * nowMsgCode and the round number.
 */
using System.Collections.Generic;

public class Spice_GameRecoverData
{
    public int currentPlayerId;
    public Spice_TableData tableData;
    public List<Spice_PlayerData> playerDataList;
    public int timeLeft;
    public int nowMsgCode;
    public int roundNum;
}
