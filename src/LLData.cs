/*
 * Keeps one shared LoveLetter game state: every player's data, the draw pile, the played and
 * removed cards, whose turn it is and which player a watcher follows. isOpenInteraction combines
 * the run mode with NowActionUserid to decide whether the local user may act now, and ResetData
 * returns all instance fields to empty or zero.
 */
using System.Collections.Generic;

/// <summary>
/// State of one LoveLetter game as the server last sent it. runMode is static so it survives
/// ResetData and scene reloads.
/// </summary>
public class LLData
{
    private static LLData instance;

    public static LLRunMode runMode = LLRunMode.Net;

    public List<LLPlayerData> allPlayerData = new List<LLPlayerData>();

    public List<int> paiduicards = new List<int>();         //牌堆
    public List<int> chupaicards = new List<int>();         //已打出的牌
    public List<int> removecard = new List<int>();          //开局移除的暗牌
    public List<int> removecardfortwo = new List<int>();    //两人局移除的明牌

    public int NowActionUserid;     //当前行动的玩家
    public int watchUserid;         //观战/回放时跟随的玩家
    public int nextwatchUserid;
    public bool isRecoverGame;

    public static LLData Instance()
    {
        if (instance == null)
        {
            instance = new LLData();
        }
        return instance;
    }

    //轮到自己操作，且自己在打牌（网络或人机）
    public bool isOpenInteraction
    {
        get
        {
            // Only Net and AI modes allow input, and then only when NowActionUserid is the local
            // user; any other run mode always yields false.
            return (runMode == LLRunMode.Net || runMode == LLRunMode.AI)
                && NetManager.Instance().CheckIsSelf(NowActionUserid);
        }
    }

    public void ResetData()
    {
        allPlayerData.Clear();
        paiduicards.Clear();
        chupaicards.Clear();
        removecard.Clear();
        removecardfortwo.Clear();
        NowActionUserid = 0;
        watchUserid = 0;
        nextwatchUserid = 0;
        isRecoverGame = false;
    }

    public LLPlayerData GetPlayerDataWithUserid(int userid)
    {
        // Returns the first match, or the type's default when no player has that userid.
        return allPlayerData.Find(p => p.userid == userid);
    }

    //玩家在座位中的序号，即 PlayerRoot 下的子物体名；不在游戏中返回 -1
    public static int GetPlayerIndex(int userid)
    {
        return Instance().allPlayerData.FindIndex(p => p.userid == userid);
    }
}
