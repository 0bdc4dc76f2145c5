/*
 * Holds the shared table state for the current era and moves the conflict indicator when a player
 * gains conflict.
 */
using System.Collections.Generic;
using UnityEngine;

public class Duel_TableGameData
{
	public int earAge;

	public int conflictIndicator;

	public int[] eraGameTable;

	public int[] activeDevelop;

	public int[] abandonDevelop;

	public List<int> abandonEra = new List<int>();

	/// <summary>
	/// Gains by the self player raise the indicator, and gains by the other player lower it. A
	/// player who owns develop 408 and plays an era card adds one more point, which also goes into
	/// their forcePoint. Example: at 0, an opponent with 408 plays an era card with conflict 2, and
	/// the indicator returns -3.
	/// </summary>
	public int UpdateConflictIndicator(int playerId, int conflictNum, bool isEraCard)
	{
		Duel_PlayerInfo playerInfoById = Duel_Game.Instance().GetPlayerInfoById(playerId);
		Duel_PlayerInfo selfPlayerInfo = Duel_Game.Instance().GetSelfPlayerInfo();
		if (playerInfoById.HasDevelopCard(408) && isEraCard)
		{
			conflictNum++;
			playerInfoById.forcePoint++;
		}
		if (selfPlayerInfo.playerId == playerId)
		{
			this.conflictIndicator += conflictNum;
		}
		else
		{
			this.conflictIndicator -= conflictNum;
		}
		return this.conflictIndicator;
	}
}
