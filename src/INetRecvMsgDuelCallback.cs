/// <summary>
/// What NetRecvMsgDuel hands each decoded room message to; Duel_Game implements it.
/// </summary>
public interface INetRecvMsgDuelCallback
{
    void OnRecvInitGameData(int playerId, int[] wonders, int[] develops, int turn);

    void OnRecvSelectWonderCardComplete(int playerId, int turn, int confirmId, int[] wonderNos);

    void OnRecvGameStart(int playerId, int eraAge, int conflictIndicator, int[] eraData);

    void OnRecvNewEraGameStart(int playerId, int eraAge, int startType, int[] eraData);

    void OnRecvSelectedDevelopCardComplete(int playerId, int cardNo);

    void OnRecvNewEraPlayerStartAction(int playerId);

    void OnRecvBuildAbandonCardComplete(int playerId, int eraCard);

    void OnRecvAbandonOppoHandCardComplete(int playerId, int oppoPlayerId, int cardNo, int cardType);

    void OnRecvSelectedCardComplete(int playerId, int eraCard, int wonderCard, int actionType);

    void OnRecvGameTurnPlayer(int playerId);

    /// <summary>
    /// Paired with OnRecvSelectedDevelopCardComplete: the start passes an int array and a from
    /// value, while the completion passes a single cardNo.
    /// </summary>
    void OnRecvSelectedDevelopCardStart(int playerId, int[] develop, int from);

    /// <summary>
    /// Paired with OnRecvBuildAbandonCardComplete, which passes back a single eraCard.
    /// </summary>
    void OnRecvBuildAbandonCardStart(int playerId, int[] abandonEra);

    /// <summary>
    /// Paired with OnRecvAbandonOppoHandCardComplete, which adds cardNo and cardType to both player
    /// ids.
    /// </summary>
    void OnRecvAbandonOppoHandCardStart(int playerId, int oppoPlayerId, int[] eraCards, int abandonType);

    /// <summary>
    /// Game-over and restore data arrive as single objects, not as separate fields like the other
    /// events.
    /// </summary>
    void OnRecvGameOver(Duel_GameOverData gameOverData);

    void OnRecvGameDataSyn(Duel_GameRestoreData gameRestoreData);

    void OnRecvErrorMessage(int playerId, int errorCode);

    void OnRecvFlushRoomPlayers();
}
