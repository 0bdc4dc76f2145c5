/*
 * Turns server messages for the Manila game into calls on a NetRecvMsgManilaCallback.
 * RecvMessageInGame switches on the numeric message code, parses the JSON body with LitJson and
 * passes typed values to the matching callback method. The callback is the MNL_MainGame component
 * on the "Game" object, looked up when the object is built. A message can also be stored with
 * SetDelayRecvMessage and dispatched later through the parameterless RecvMessageInGame, and
 * GetReplayMessageDelayTime gives a per-code delay for replay. Until the static
 * MNL_MainGame.gameScenceFine flag is true, only DataSync messages get through;
 * ResetBeforeLoadManila sets that flag.
 */
using LitJson;
using Manila;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The base-class overrides (DataSync, RefreshMembersInRoom, ReceiveGift, GameSceneLoadComplete)
/// all route into this class's own dispatch or gift handling.
/// </summary>
public class NetRecvMsgManila : NetRecvMsgBase
{
    /// <summary>
    /// Stays null when no "Game" object with MNL_MainGame exists at construction; while null, every
    /// message is dropped without error.
    /// </summary>
    private NetRecvMsgManilaCallback recvMessageCallback = null;
    /// <summary>
    /// Holds one pending message for deferred dispatch. Each SetDelayRecvMessage call overwrites
    /// it.
    /// </summary>
    public MessageBaseBean msg;

    public NetRecvMsgManila()
    {
        // The search happens once, here. If the scene is not loaded yet, setNetRecvMessageCallback
        // must be called later or nothing is delivered.
        GameObject gameScene = GameObject.Find("Game");
        if(gameScene != null)
        {
            MNL_MainGame mainGame = gameScene.GetComponent<MNL_MainGame>();
            if (mainGame != null)
                setNetRecvMessageCallback(mainGame);
        }
    }

    public void setNetRecvMessageCallback(NetRecvMsgManilaCallback recvMessageCallback)
    {
        // Replaces any earlier callback. Passing null turns off all dispatch.
        this.recvMessageCallback = recvMessageCallback; 
    }

    public void SetDelayRecvMessage(MessageBaseBean msg)
    {
        // Only stores the message. Nothing runs until the parameterless RecvMessageInGame is
        // called.
        this.msg = msg;
    }

    public void RecvMessageInGame()
    {
        // The stored message is not cleared, so each call dispatches the same message again.
        if(msg != null)
            RecvMessageInGame(string.Empty, msg);
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        // Most cases parse msg.body into this generic tree first and then read fields by key. Some
        // also map the whole body string straight to a typed class.
        JsonData body = null;

        //游戏没有加场景完成，不处理请求
        if (!MNL_MainGame.gameScenceFine && msg.code != (int)MessageCode.DataSync)
        {
            // Messages that arrive before the scene is ready are dropped, not queued. DataSync is
            // let through so a full state sync can still be applied.
            return;
        }

        if (recvMessageCallback == null)
        {
            // Checked after the scene gate, so a message that passes the gate is still lost when
            // no callback is set.
            return;
        }

        // Codes missing from this switch fall through and do nothing.
        switch(msg.code)
        {
            case 6://开始游戏(荷兰人)
                CommonFunc.ShowMessage("游戏开始", 0, null);
                break;
            case 7://游戏数据 (荷兰人)
                body = JsonMapper.ToObject(msg.body);
                InitGameData initGameData = JsonMapper.ToObject<InitGameData>(msg.body);
                recvMessageCallback.OnRecvInitPlayerInfoData(initGameData);
                break;
               
            case 8://开始拍卖->竞标总监权(男孩)
                body = JsonMapper.ToObject(msg.body);
                // The timeout is optional. For a body like {"seatnum":2,"price":5}, the timeout
                // comes from MNL_MainGame.GetPlayerActionTimeout(2). With "timeout":15 it is 15.
                // The later start messages use the same fallback.
                recvMessageCallback.OnRecvBidDirectorPlayerStart((int)body["seatnum"], (int)body["price"], body.Keys.Contains("timeout") ? (int)body["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)body["seatnum"]));
                break;
            case 9://拍卖回合->竞标总监权(男孩)
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvBidDirectorPlayerFinish((int)body["seatnum"], (int)body["price"]);
                break;
            case 10://拍卖完成->竞标总监权(男孩)
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvBidDirectorComplete((int)body["seatnum"], (int)body["price"]);
                break;
            case 11://开始购买商品->购买商品 (男孩)
                body = JsonMapper.ToObject(msg.body);
                // The "stocks" node is turned back into JSON text so LitJson can map it to a typed
                // List<StockData>.
                recvMessageCallback.OnRecvBuyStockStart((int)body["seatnum"], JsonMapper.ToObject<List<StockData>>(body["stocks"].ToJson()), body.Keys.Contains("timeout") ? (int)body["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)body["seatnum"]));
                break;
            case 12://购买商品完成->购买商品 (男孩)
                body = JsonMapper.ToObject(msg.body);
                // "flag" and "isskip" must both be present. A missing key or a wrong type throws
                // during the cast.
                recvMessageCallback.OnRecvBuyStockComplete((int)body["seatnum"], (int)body["flag"], (bool)body["isskip"]);
                break;
            case 13://开始选择条件牌->选择货物(男孩)
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvSelectStockStart((int)body["seatnum"], body.Keys.Contains("timeout") ? (int)body["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)body["seatnum"]));
                break;
            case 14://选择条件牌完成->选择货(男孩)
                body = JsonMapper.ToObject(msg.body);
                // "goods" is mapped to an int array the same way, through re-serialization.
                recvMessageCallback.OnRecvSelectStockComplete((int)body["seatnum"], JsonMapper.ToObject<int[]>(body["goods"].ToJson()));
                break;
            case 15:
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvSetShipPointStart((int)body["seatnum"], body.Keys.Contains("timeout") ? (int)body["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)body["seatnum"]));
                break;
            case 16:
                body = JsonMapper.ToObject(msg.body);
                // The ship step values arrive as an int array under "steps".
                recvMessageCallback.OnRecvSetShipPointComplete((int)body["seatnum"], JsonMapper.ToObject<int[]>(body["steps"].ToJson()));
                break;
            case 17://移动后可购买开始 (男孩)
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvPutPartnerStart((int)body["seatnum"], body.Keys.Contains("timeout") ? (int)body["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)body["seatnum"]));
                break;
            case 18://移动后可购买结束 (男孩)
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvPutPartnerComplete((int)body["seatnum"], (bool)body["isskip"], (int)body["position"], (int)body["costcoin"]);
                break;
            case 19://摇骰子
                body = JsonMapper.ToObject(msg.body);
                // Without "nums", the dice message is ignored and no callback fires.
                if(body.Keys.Contains("nums"))
                {
                    recvMessageCallback.OnRecvRockDiceStart(JsonMapper.ToObject<int[]>(body["nums"].ToJson()));
                }
                break;
            case 21://荷兰人借贷
                // The whole body maps directly to PlayerInfoData, so no generic parse is needed.
                recvMessageCallback.OnRecvLoanComplete(JsonMapper.ToObject<PlayerInfoData>(msg.body));
                break;
            case 22:
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnNavigatorMoveShipStart((int)body["seatnum"], (int)body["position"], body.Keys.Contains("timeout") ? (int)body["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)body["seatnum"]));
                break;
            case 23:
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnNavigatorMoveShipComplete((int)body["seatnum"], JsonMapper.ToObject<int[]>(body["steps"].ToJson()));
                break;
            case 24:
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvPirateStartBoard((int)body["seatnum"], (int)body["position"], body.Keys.Contains("timeout") ? (int)body["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)body["seatnum"]));
                break;
            case 25:
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvPirateBoardComplete((int)body["seatnum"], (int)body["position"], (int)body["toposition"], (bool)body["isboarding"]);
                break;
            case 26:
                body = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvPirateStartRobbery((int)body["seatnum"], (int)body["position"], body.Keys.Contains("timeout") ? (int)body["timeout"] : MNL_MainGame.GetPlayerActionTimeout((int)body["seatnum"]));
                break;
            case 27:
                body = JsonMapper.ToObject(msg.body);
                // Ship keys stay as strings here. The callback receives them unconverted, each
                // with its bool value.
                Dictionary<string, bool> ships = JsonMapper.ToObject<Dictionary<string, bool>>(body["ships"].ToJson());
                recvMessageCallback.OnRecvPirateRobberyComplete((int)body["seatnum"], ships);
                break;
            case 28://一局游戏结束，留用
                body = JsonMapper.ToObject(msg.body);
                List<PlayerScore> playerScores = null;
                // For an empty body, the callback receives null instead of a score list.
                if (!msg.body.Equals(string.Empty))
                {
                    playerScores = JsonMapper.ToObject<List<PlayerScore>>(msg.body);
                }
                recvMessageCallback.OnRecvGameRoundOver(playerScores);
                break;
            case 29://全部结束
                body = JsonMapper.ToObject(msg.body);
                // The body itself is expected to be a JSON array of game-over entries.
                List<MNL_GameOverData> gameOverDatas = JsonMapper.ToObject<List<MNL_GameOverData>>(msg.body);
                recvMessageCallback.OnRecvGameOver(gameOverDatas);
                break;
                  
            case (int)MessageCode.DataSync://房间信息
                body = JsonMapper.ToObject(msg.body);
                GameAllData dataBean = null;
                // Without a "gameinfo" key, OnRecvDataSyn is still called, but with null.
                if (body.Keys.Contains("gameinfo"))
                {
                    dataBean = JsonMapper.ToObject<GameAllData>(msg.body);
                }
                recvMessageCallback.OnRecvDataSyn(dataBean);
                break;
            case 31://更新玩家列表
                // Player-list updates arrive through RefreshMembersInRoom and RecvFlushRoomPlayers
                // instead of through this code.
                break;
        }
    }

    public void RecvFlushRoomPlayers()
    {
        // Uses the same null guard as dispatch, so a refresh before a callback is set is ignored.
        if(recvMessageCallback != null)
        {
            recvMessageCallback.OnRecvFlushRoomPlayers();
        }
    }

    //获取重放每条消息的延时时间
    public float GetReplayMessageDelayTime(int code)
    {
        // Any code not listed, such as 20 or 31, keeps this 0 and so gets no delay.
        float delayTime = 0;
        switch (code)
        {
            case 6://开始游戏(荷兰人)
                delayTime = 2f;
                break;
            case 7://游戏数据 (荷兰人)
                delayTime = 2;
                break;
            case 8://开始拍卖->竞标总监权(男孩)
                delayTime = 4;
                break;
            case 9://拍卖回合->竞标总监权(男孩)
                delayTime = 0.5f;
                break;
            case 10://拍卖完成->竞标总监权(男孩)
                delayTime = 2;
                break;
            case 11://开始购买商品->购买商品 (男孩)
                delayTime = 4;
                break;
            case 12://购买商品完成->购买商品 (男孩)
                delayTime = 2;
                break;
            case 13://开始选择条件牌->选择货物(男孩)
                delayTime = 4;
                break;
            case 14://选择条件牌完成->选择货(男孩)
                delayTime = 2;
                break;
            case 15:
                delayTime = 4;
                break;
            case 16:
                delayTime = 2;
                break;
            case 17://移动后可购买开始 (男孩)
                delayTime = 4;
                break;
            case 18://移动后可购买结束 (男孩)
                delayTime = 4;
                break;
            case 19://摇骰子
                // The dice roll gets 9, one of the longest waits, second only to round over.
                delayTime = 9;
                break;
            case 21://荷兰人借贷
                delayTime = 2;
                break;
            case 22:
                delayTime = 4;
                break;
            case 23:
                delayTime = 3;
                break;
            case 24:
                delayTime = 4;
                break;
            case 25:
                delayTime = 3;
                break;
            case 26:
                delayTime = 4;
                break;
            case 27:
                delayTime = 3;
                break;
            case 28://一局游戏结束，留用
                // Round over (code 28) has the largest value, 12.
                delayTime = 12;
                break;
            case 29:
                delayTime = 3;
                break;
        }
        return delayTime;
    }

    public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
    {
        // The extra jsonData is ignored. The message goes through normal dispatch, where the
        // DataSync code passes the scene-ready gate.
        RecvMessageInGame(string.Empty, msg);
    }

    public override void RefreshMembersInRoom()
    {
        // Delegates to the guarded refresh, so nothing happens without a callback.
        RecvFlushRoomPlayers();
    }

    //收到礼物
    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        // A null gift is ignored. Every missing object or component further down also just skips
        // the animation.
        if (receiveGiftData == null)
            return;

        // Gifts whose userid matches the local user play on the Canvas/ImageGift dialog.
        if (receiveGiftData.userid == NetManager.Instance().userData.userid)//自己的礼物动画
        {
            GameObject giftObj = GameObject.Find("Canvas/ImageGift");
            if (giftObj != null)
            {
                GiftDlg giftDlg = giftObj.GetComponent<GiftDlg>();
                if (giftDlg != null)
                {
                    giftDlg.StartManilaSendGiftAnim(receiveGiftData);
                }
            }
        }
        else//其他玩家给的礼物
        {
            // Gifts from other players are animated by the main game component, which is found
            // again here by name.
            GameObject gameObj = GameObject.Find("Game");
            if (gameObj != null)
            {
                MNL_MainGame mainGame = gameObj.GetComponent<MNL_MainGame>();
                if (mainGame != null)
                {
                    mainGame.PlayManilaGiftAnim(receiveGiftData);
                }
            }
        }
    }

    /// <summary>
    /// Nothing to do here; scene readiness is tracked by the static MNL_MainGame.gameScenceFine
    /// flag.
    /// </summary>
    public override void GameSceneLoadComplete()
    {
    }

    //重置加载Manila游戏场景前的状态数据
    public static void ResetBeforeLoadManila(RunMode mode)
    {  
        // Setting the flag to true means RecvMessageInGame processes every code, not only
        // DataSync.
        MNL_MainGame.mode = mode;
        MNL_MainGame.gameScenceFine = true;
    }

}
