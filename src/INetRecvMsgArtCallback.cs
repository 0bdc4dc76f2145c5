/*
 * Defines the receiving side of the Art game as a set of callbacks, one for each server event.
 * Each callback takes that event's data as typed arguments (ints, int arrays, lists and
 * string-keyed dictionaries) instead of raw messages. Code that delivers events needs only this
 * interface, not the concrete game class.
 */
using System.Collections.Generic;

/// <summary>
/// What NetRecvMsgArt hands each decoded room message to; Art_Game implements it.
/// </summary>
public interface INetRecvMsgArtCallback
{
    void OnRecvInitPlayerInfo(int nextPlayerId, List<Art_PlayerInfo> list, int season);

    void OnRecvSeasonAddPlayerHandCard(int nextPlayerId, int season, List<SeasonAddHandCard> list);

    void OnRecvBidStart(int nextPlayerId, int playerId, int bidType, int price, int[] auctionCard);

    void OnRecvTurnPlayerBidPriceStart(int nextPlayerId, bool isGiveUp, int lastPrice, Dictionary<string, int> bidingMap, int bidType);

    void OnRecvConfirmBidPriceByPublic(int playerId, int price, bool isGiveUp);

    void OnRecvUnionSelectedAuctionCardStart(int playerId, int cardNo);

    void OnRecvBidLandComplete(int playerId, int auctionPlayerId, int unionPlayerId, int price, int[] auctionCard, Dictionary<string, int> bidingMap, int nextPlayerId);

    void OnRecvGameOver(List<GameOverPlayerInfo> playerList);

    void OnRecvSeasonEnd(int season, int[] artRank, Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo);

    void OnRecvError(int playerId);

    void OnRecvConfirmBidCard(int playerId, int[] cardNos);

    /// <summary>
    /// The whole game state arrives as one GameRecoverData object, unlike the field-by-field events
    /// above.
    /// </summary>
    void OnRecvGameDataSyn(GameRecoverData gameData);

    void OnRecvFlushRoomPlayers();
}
