/*
 * Routes in-game server messages for the art game to a callback, picks replay pacing for each
 * message, and sets game flags before and after the scene loads. Incoming messages carry a numeric
 * code and a JSON body. RecvMessageInGame parses the body and calls one callback method per code,
 * deferring some codes to the animation manager while an animation runs. GetReplayMessageDelayTime
 * reads the same codes to decide how long a replay waits. ResetBeforeLoadArt runs before the scene
 * loads and GameSceneLoadComplete runs after it, because the flag they set gates message handling.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class NetRecvMsgArt : NetRecvMsgBase
{

    public INetRecvMsgArtCallback recvMessageCallback = null;

    /// <summary>
    /// Binds the Art_Game component on a GameObject named Game when one exists; otherwise the
    /// callback stays null until setNetRecvMessageCallback is called.
    /// </summary>
    public NetRecvMsgArt() : base()
    {
        GameObject obj = GameObject.Find("Game");
        if (obj != null)
        {
            Art_Game art_Game = obj.GetComponent<Art_Game>();
            if (art_Game != null)
                setNetRecvMessageCallback(art_Game);
        }
    }
    public void setNetRecvMessageCallback(INetRecvMsgArtCallback recvMessageCallback)
    {
        this.recvMessageCallback = recvMessageCallback;
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // Until the scene reports it is ready, every message except a data sync is dropped, so the
        // sync is how state missed during loading is recovered.
        if (!Art_Game.gameScenceFine && msg.code != (int)MessageCode.DataSync)
            return;
        // The body is parsed once here, and each case then reads and casts only the fields it
        // needs.
        JsonData dataJson = LitJson.JsonMapper.ToObject(msg.body);

        switch (msg.code)
        {
            case 201:
                {// 初始化玩家信息
                    recvMessageCallback.OnRecvInitPlayerInfo((int)dataJson["nextPlayerId"], JsonMapper.ToObject<List<Art_PlayerInfo>>(dataJson["initHand"].ToJson()), (int)dataJson["season"]);
                }
                break;
            case 202:
                {// 当前赛季结束，玩家补牌
                    // 需要播放发牌动画的
                    if (Art_AnimManager.Instance.isAnimPlaying())
                    {
                        // While an animation is playing, the refill goes to the animation manager
                        // to run next instead of being reported to the callback now.
                        Art_AnimManager.Instance.NextActionHandoutCard((int)dataJson["nextPlayerId"], (int)dataJson["season"], JsonMapper.ToObject<List<SeasonAddHandCard>>(dataJson["supplement"].ToJson()));
                    }
                    else
                    {
                        recvMessageCallback.OnRecvSeasonAddPlayerHandCard((int)dataJson["nextPlayerId"], (int)dataJson["season"], JsonMapper.ToObject<List<SeasonAddHandCard>>(dataJson["supplement"].ToJson()));
                    }
                }
                break;
            case 203:
                {// 竞标开始
                    recvMessageCallback.OnRecvBidStart((int)dataJson["nextPlayerId"], (int)dataJson["playerId"], (int)dataJson["auctionWay"], (int)dataJson["auctionPrice"], JsonMapper.ToObject<int[]>(dataJson["auctionCard"].ToJson()));
                }
                break;
            case 204:
                {// 轮到玩家出价刚开始
                    recvMessageCallback.OnRecvTurnPlayerBidPriceStart((int)dataJson["nextPlayerId"], (bool)dataJson["isGiveUp"], (int)dataJson["lastPrice"], JsonMapper.ToObject<Dictionary<string, int>>(dataJson["biddingMap"].ToJson()), (int)dataJson["auctionWay"]);
                }
                break;
            case 205:
                {
                    // 确认玩家竞标
                    recvMessageCallback.OnRecvConfirmBidPriceByPublic((int)dataJson["playerId"], (int)dataJson["price"], (bool)dataJson["isGiveUp"]);
                }
                break;
            case 206:
                {
                    // 发起联盟选竞标牌
                    recvMessageCallback.OnRecvUnionSelectedAuctionCardStart((int)dataJson["nextPlayerId"], (int)dataJson["auctionCard"]);
                }
                break;
            case 207:
                {
                    // 竞标地皮完成--本赛季的竞标流程已经结束
                    recvMessageCallback.OnRecvBidLandComplete((int)dataJson["playerId"], (int)dataJson["auctionPlayerId"], (int)dataJson["unionPlayerId"], (int)dataJson["price"], JsonMapper.ToObject<int[]>(dataJson["auctionCard"].ToJson()), JsonMapper.ToObject<Dictionary<string, int>>(dataJson["biddingMap"].ToJson()), (int)dataJson["nextPlayerId"]);
                }
                break;
            case 208:
                {
                    // 游戏结束
                    if (Art_AnimManager.Instance.isAnimPlaying())
                    {
                        // Game over uses the same deferral as the refill, so results wait for the
                        // running animation.
                        Art_AnimManager.Instance.NextActionGameOver(JsonMapper.ToObject<List<GameOverPlayerInfo>>(dataJson["playerlist"].ToJson()));
                    }
                    else
                    {
                        recvMessageCallback.OnRecvGameOver(JsonMapper.ToObject<List<GameOverPlayerInfo>>(dataJson["playerlist"].ToJson()));
                    }
                }
                break;
            case 209:
                {
                    // 赛季结算，不能发出其余动画了
                    recvMessageCallback.OnRecvSeasonEnd((int)dataJson["season"], JsonMapper.ToObject<int[]>(dataJson["currentArtRankingInfo"].ToJson()), JsonMapper.ToObject<Dictionary<string, int>>(dataJson["playerInfo"].ToJson()), JsonMapper.ToObject<Dictionary<string, int>>(dataJson["artRankingInfo"].ToJson()));
                }
                break;
            case 500:
                {
                    // 错误异常
                    recvMessageCallback.OnRecvError((int)dataJson["playerId"]);
                }
                break;
            case 210:
                {// 收到，自己选择竞标牌成功
                    recvMessageCallback.OnRecvConfirmBidCard((int)dataJson["playerId"], JsonMapper.ToObject<int[]>(dataJson["card"].ToJson()));
                }
                break;

            // The data sync passes the whole body rather than single fields, so the full game
            // state can be rebuilt from it.
            case (int)MessageCode.DataSync:
                {
                    // 数据同步回包
                    recvMessageCallback.OnRecvGameDataSyn(JsonMapper.ToObject<GameRecoverData>(dataJson.ToJson()));
                }
                break;
        }
    }

    /// <summary>
    /// Forwards a room-member refresh and skips it while no callback is bound.
    /// </summary>
    public void RecvFlushRoomPlayers()
    {
        if (recvMessageCallback != null)
            recvMessageCallback.OnRecvFlushRoomPlayers();
    }

    /// <summary>
    /// Returns how many seconds a replay should pause after the given raw message, parsing the
    /// outer message and its body the same way live handling does. A null or empty message, or an
    /// unknown code, gives 0.
    /// </summary>
    public float GetReplayMessageDelayTime(string msg)
    {
        float delay = 0;
        if (msg == null || msg.Length <= 0)
            return delay;
        //根据不同网络协议，获取数据类库
        MessageBaseBean recvMsgData = JsonMapper.ToObject<MessageBaseBean>(msg);
        JsonData recvJsonData = JsonMapper.ToObject(recvMsgData.body);
        switch (recvMsgData.code)
        {
            //根据名画协议判定
            case 201:
                {// 初始化玩家信息
                    int count = JsonMapper.ToObject<List<Art_PlayerInfo>>(recvJsonData["initHand"].ToJson()).Count;
                    // The delay grows with the number of players in initHand: 3 players give 10
                    // seconds, 4 give 13, and any other count gives 15.
                    if (count == 3)
                    {
                        delay = 10f;

                    }
                    else if (count == 4)
                    {
                        delay = 13f;
                    }
                    else
                    {
                        delay = 15f;
                    }
                }
                break;
            case 202:
                {
                    int season = (int)recvJsonData["season"];
                    // Season 4 gives 3 seconds, and every other season gives 7.
                    if (season == 4)
                    {
                        delay = 3;
                    }
                    else
                    {
                        delay = 7;
                    }
                }
                break;
            case 203:
                {
                    delay = 5;
                }
                break;
            case 204:
                {
                    delay = 3;
                }
                break;
            case 205:
                {
                    delay = 3;
                }
                break;
            case 206:
                {
                    delay = 3;
                }
                break;
            case 207:
                {
                    int playerId = (int)recvJsonData["playerId"];
                    int auctionPlayerId = (int)recvJsonData["auctionPlayerId"];
                    int unionPlayerId = (int)recvJsonData["unionPlayerId"];
                    // The shorter 9 seconds applies when the reporting player is the auction
                    // player and no union partner is set (unionPlayerId of -1 or less). For
                    // example, playerId 2, auctionPlayerId 2 and unionPlayerId -1 give 9, while
                    // any union partner gives 12.
                    if (playerId == auctionPlayerId && unionPlayerId <= (-1))
                    {
                        delay = 9f;
                    }
                    else
                    {
                        delay = 12f;
                    }
                }
                break;
            case 208:
                {
                    delay = 3;
                }
                break;
            case 209:
                {
                    // Without a live Art_Game instance the delay stays 0.
                    if (Art_Game.Instance() != null)
                    {
                        int arraySize = JsonMapper.ToObject<int[]>(recvJsonData["currentArtRankingInfo"].ToJson()).Length;
                        // The delay is the base season-end animation time plus 3 seconds per
                        // ranking entry; 5 entries add 15 seconds.
                        delay = Art_Game.Instance().SeasonEndGetAnimTime() + arraySize * 3f;
                    }

                }
                break;
            case 210:
                {
                    delay = 4f;
                }
                break;
        }
        return delay;
    }
    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // RecvMessageInGame does not read the raw string, so an empty one is passed and the parsed
        // bean carries the data; a sync also passes the scene gate before loading completes.
        RecvMessageInGame(string.Empty, msg);
    }
    public override void RefreshMembersInRoom()
    {
        //刷新房间内的成员
        RecvFlushRoomPlayers();
    }
    public override void ReceiveGift(ReceiveGiftData receiveGiftData) // 接受到赠送礼物
    {
        if (receiveGiftData != null)
        {
            if (Art_Game.Instance() == null)
                return;
            // Comparing the sender with the local user picks the animation: the sender sees their
            // own sending effect, and everyone else sees the receiving effect.
            if (receiveGiftData.userid == NetManager.Instance().userData.userid)
            {
                // 播放自己赠送礼物动画
                Art_Game.Instance().PlaySendGiftAnim(receiveGiftData);
            }
            else
            {
                // 播放别人赠送礼物动画
                Art_Game.Instance().PlayReceiveGiftAnim(receiveGiftData);
            }
        }

    }

    public override void GameSceneLoadComplete()
    {
        Art_Game.gameScenceFine = true;
    }

    public static void ResetBeforeLoadArt(RunMode mode)
    {
        // 加载art前的准备
        Art_Game.gameScenceFine = false;
        // Replay marks the scene ready at once, so replayed messages are not dropped by the gate
        // in RecvMessageInGame.
        if (mode == RunMode.Replay)
        {
            Art_Game.gameScenceFine = true;
            Art_Game.SetRunMode(RunMode.Replay);
        }
        else
        {
            UserData userData = NetManager.Instance().userData;
            // A user found among the room members plays online; anyone else in the room only
            // watches.
            if (userData.GetIndexOfRoomMemberDataByUserID(userData.userid) >= 0)
            {
                Art_Game.SetRunMode(RunMode.Online);
            }
            else
            {
                Art_Game.SetRunMode(RunMode.Watch);
            }
        }
    }
}
