/*
 * Defines the handlers for Manila's server events, most of them in pairs. A Start method names the
 * acting seat and carries a timeout, and a Complete method carries that seat's result. Events
 * cover director bidding, buying shares, choosing goods, setting ship start points, placing
 * partners, rolling dice, navigator moves, and pirate boarding and robbery, followed by round and
 * game results. Separate handlers take loan results, a full data sync and a room player refresh.
 */
using System.Collections.Generic;

namespace Manila
{
    /// <summary>
    /// What the game screen does with each server event of Manila; NetRecvMsgManila calls it.
    /// </summary>
    public interface NetRecvMsgManilaCallback
    {
        void OnRecvInitPlayerInfoData(InitGameData initGameData);
        void OnRecvBidDirectorPlayerStart(int seatnum, int price, int timeout);
        void OnRecvBidDirectorPlayerFinish(int seatnum, int price);
        void OnRecvBidDirectorComplete(int seatnum, int coinnum);
        void OnRecvBuyStockStart(int seatnum, List<StockData> list, int timeout);
        void OnRecvBuyStockComplete(int seatnum, int stockflag, bool isskip);
        void OnRecvSelectStockStart(int seatnum, int timeout);
        void OnRecvSelectStockComplete(int seatnum, int[] goodids);
        void OnRecvSetShipPointStart(int seatnum, int timeout);
        /// <summary>
        /// steps holds one start offset per ship, built by PanelShipSetPoint; in the tutorial that
        /// panel calls a method of this name on MNL_MainGame with seat 0 instead of sending to the
        /// server.
        /// </summary>
        void OnRecvSetShipPointComplete(int seatnum, int[] steps);
        void OnRecvPutPartnerStart(int seatnum, int timeout);
        void OnRecvPutPartnerComplete(int seatnum, bool isskip, int positionflag, int coinnum);
        void OnRecvRockDiceStart(int[] nums);
        void OnNavigatorMoveShipStart(int seatnum, int positionflag, int timeout);
        void OnNavigatorMoveShipComplete(int seatnum, int[] steps);
        void OnRecvPirateStartBoard(int seatnum, int position, int timeout);
        void OnRecvPirateBoardComplete(int seatnum, int position, int toposition, bool isboarding);
        void OnRecvPirateStartRobbery(int seatnum, int position, int timeout);
        void OnRecvPirateRobberyComplete(int seatnum, Dictionary<string, bool> dictionary);
        void OnRecvGameRoundOver(List<PlayerScore> list);
        void OnRecvGameOver(List<MNL_GameOverData> list);
        void OnRecvLoanComplete(PlayerInfoData infodata);
        void OnRecvDataSyn(GameAllData data);
        void OnRecvFlushRoomPlayers();
    }
}
