/*
 * Holds the one pending game step to run once the current animation ends, and runs it from
 * PlayAnimFinished. The NextAction methods record the step kind and its data and mark an animation
 * as playing. Animation code then calls PlayAnimFinished, which forwards the data to Art_Game,
 * moves to any follow-up step, and clears the playing flag that isAnimPlaying exposes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Art_AnimManager
{
    private static Art_AnimManager instance = null;
    /// <summary>
    /// Guards lazy creation of the instance with double-checked locking.
    /// </summary>
    private static readonly object lockHeler = new object();
	private int price;
    /// <summary>
    /// -1 means no player.
    /// </summary>
    private int nextPlayerId = -1;
    private int bidWay = 1;
    /// <summary>
    /// Set when a step is recorded; cleared by PlayAnimFinished, ResetAnimData or
    /// SetPlayStatus(false).
    /// </summary>
    private bool isPlaying = false;
    private NextActoin_Type type = NextActoin_Type.NONE;
    private int season = 1;
    private List<SeasonAddHandCard> listCards = null;
    private List<GameOverPlayerInfo> playerList = null;

    public static Art_AnimManager Instance
    {
        get 
        {
            if (instance == null)
            {
                lock (lockHeler)
                {
                    if(instance == null)
                        instance = new Art_AnimManager();
                }
            }
            return instance;
        }
    }

    /// <summary>
    ///  从Game 那里获取下一步动作
    /// </summary>
    /// <param name="nextPlayerId">下一步操作的玩家ID</param>
    public void NextActionHitCard(int nextPlayerId)
    {
        // Ids of -1 or below leave the current step and the flag untouched.
        if (nextPlayerId <= -1)
        {
            return;
        }
        this.nextPlayerId = nextPlayerId;
        type = NextActoin_Type.HIT_CARD;
        isPlaying = true;
    }

    /// <summary>
    /// Unlike NextActionHitCard, this accepts any player id.
    /// </summary>
    public void NextActionBidPrice(int nextPlayerId, int bidWay, int price)
    {
        this.nextPlayerId = nextPlayerId;
        type = NextActoin_Type.BID_PRICE;
        this.bidWay = bidWay;
		this.price = price;
        isPlaying = true;
    }

    /// <summary>
    /// 每个人添加卡牌动作
    /// </summary>
    /// <param name="season">轮数</param>
    /// <param name="list">每个人的卡牌</param>
    public void NextActionHandoutCard(int nextPlayerId, int season, List<SeasonAddHandCard> list)
    { 
        this.nextPlayerId = nextPlayerId;
        type = NextActoin_Type.HANDOUT_CARD;
        this.season = season;
        listCards = list;
        isPlaying = true;
    }
    /// <summary>
    /// 解析结算信息
    /// </summary>
    /// <param name="playerList">结算消息</param>
    public void NextActionGameOver(List<GameOverPlayerInfo> playerList)
    {
        this.playerList = playerList;
        type = NextActoin_Type.GAMEOVER;
        isPlaying = true;
    }

    /// <summary>
    /// 重置动画数据
    /// </summary>
    public void ResetAnimData()
    {
        type = NextActoin_Type.NONE;
        nextPlayerId = -1;
        isPlaying = false;
    }

    /// <summary>
    /// 动画是否正在播放
    /// </summary>
    /// <returns>true 动画正在执行，</returns>
    public bool isAnimPlaying()
    {
        return isPlaying;
    }

    public void SetPlayStatus(bool status)
    {
        isPlaying = status;
    }

    /// <summary>
    /// 播放动画结束后调用执行
    /// </summary>
    public void PlayAnimFinished()
    {
        // When Art_Game.Instance() is unavailable, nothing runs and the playing flag stays set.
        if (Art_Game.Instance())
        {
            switch (type)
            {
                case NextActoin_Type.HIT_CARD:
                    // After the hit card runs, the step and player are cleared, so a repeated
                    // PlayAnimFinished only clears the flag.
                    Art_Game.Instance().ActionHitCard(nextPlayerId);//开始下一步 命中卡牌
                    type = NextActoin_Type.NONE;
                    nextPlayerId = -1;
                    break;
                case NextActoin_Type.BID_PRICE:
                    Art_Game.Instance().ShowPanelBidPriceDialog(nextPlayerId, bidWay, price);
                    // Shows the bid dialog, then queues a hit-card step for the same player. Since
                    // isPlaying is cleared below, that step waits for the next PlayAnimFinished
                    // call.
                    NextActionHitCard(nextPlayerId);
                    break;
                case NextActoin_Type.HANDOUT_CARD:
                    Art_Game.Instance().OnRecvSeasonAddPlayerHandCard(nextPlayerId, season, listCards);
                    // nextPlayerId is kept, so the next PlayAnimFinished runs a hit card for the
                    // same player.
                    type = NextActoin_Type.HIT_CARD;
                    break;
                case NextActoin_Type.GAMEOVER:
                    Art_Game.Instance().OnRecvGameOver(playerList);
                    type = NextActoin_Type.NONE;
                    break;
            }
            isPlaying = false;
        }
    }
	public void Destroy()
    {
        // Only drops the cached instance; the next Instance access creates a fresh one with
        // default state.
        instance = null;
    }
}
