/*
 * Holds one shared instance, made by the first Instance() call and dropped by Destroy, so the next
 * call starts fresh. InitPlayers and its two helpers fill playerList before a game. InitNewTilemap
 * then picks the mode and deals a shuffled deck. For a reconnect or a watched game, the recorded
 * rounds and current-round fields are filled, and PlayRecordData replays them onto the TileRoot
 * board, counting each tile kind. ResetData starts a new game but keeps the records;
 * ResetAllRecordData clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// State of one Carcassonne game: the players and their flag colours, the deck, the tile
/// database, whether the local player may act, and the recorded rounds a reconnect or a watcher
/// replays. runMode is static so the lobby can set it before the scene loads.
/// </summary>
public class CCS_Data
{
    private static CCS_Data instance;

    public static RunMode runMode = RunMode.Online;

    //基础版地块种类数
    private const int STANDARD_TILE_CATEGORY = 24;
    //基础版起始地块
    private const int STANDARD_START_TILE = 3;
    //河流版起始地块
    private const int RIVER_START_TILE = 24;

    public List<CCS_Player> playerList = new List<CCS_Player>();
    public CCS_Player curPlayer;        //本机玩家

    public bool netControllClickable;   //本机玩家当前是否可以操作
    public bool bGameOver;

    public CarcassonneGameMode gameMode = CarcassonneGameMode.GAMEMODE_STANDARD;
    public BigMapInfoParse tileInfoMgr;
    public int[] usedTileIDArray;       //每种地块已翻出的数量

    //断线重连时当前回合：谁的回合、第几张、哪种地块
    public int recoverCurUserid;
    public int recoverCurTileIndex;
    public int recoverCurTileID;

    public List<CCS_RecordData> recordDataList = new List<CCS_RecordData>();

    public static CCS_Data Instance()
    {
        if (instance == null)
        {
            instance = new CCS_Data();
        }
        return instance;
    }

    private CCS_Data()
    {
        tileInfoMgr = new BigMapInfoParse();
        // Sized for the larger of the base kinds and all kinds in the tile database, so either
        // mode can count into it.
        usedTileIDArray = new int[Mathf.Max(STANDARD_TILE_CATEGORY, tileInfoMgr.tileCountArray.Length)];
    }

    //当前玩法用到的地块种类数
    public int maxTileCategory
    {
        get
        {
            // Standard mode uses the first 24 kinds; any other mode uses every kind in the
            // database.
            if (gameMode == CarcassonneGameMode.GAMEMODE_STANDARD)
            {
                return STANDARD_TILE_CATEGORY;
            }
            return tileInfoMgr.tileCountArray.Length;
        }
    }

    public void Destroy()
    {
        // Only the static reference is dropped: the next Instance() builds a new object with a
        // fresh tile database, while holders of the old object keep it.
        instance = null;
    }

    //新的一局
    public void ResetData()
    {
        // Records and the reconnect round are kept here; ResetAllRecordData clears those.
        playerList.Clear();
        curPlayer = null;
        bGameOver = false;
        for (int i = 0; i < usedTileIDArray.Length; i++)
        {
            usedTileIDArray[i] = 0;
        }
    }

    public void ResetAllRecordData()
    {
        recordDataList.Clear();
        recoverCurUserid = 0;
        recoverCurTileIndex = 0;
        recoverCurTileID = 0;
    }

    public void SetClickable(bool clickable)
    {
        netControllClickable = clickable;
    }

    //点击是否落在UI上，落在UI上时不操作地图
    public bool IsPointerOverUI()
    {
        if (EventSystem.current == null)
        {
            return false;
        }
        // On touch devices the first touch's finger id is checked; with no touch, the mouse
        // pointer is checked.
        if (Input.touchCount > 0)
        {
            return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }
        return EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Builds the player list in the given order; flag colours follow that order (Blue, Purple,
    /// ...), and curPlayer is the one with curUserid.
    /// </summary>
    public void InitPlayers(int curUserid, List<int> userids)
    {
        playerList.Clear();
        curPlayer = null;
        for (int i = 0; i < userids.Count; i++)
        {
            CCS_Player player = new CCS_Player();
            player.userid = userids[i];
            // The colour is the seat index cast to CCS_FlagColor, so seat 0 gets value 0, seat 1
            // gets value 1, and so on.
            player.flagColor = (CCS_FlagColor)i;
            player.score = 0;
            playerList.Add(player);

            // If curUserid is not in the list, curPlayer stays null.
            if (player.userid == curUserid)
            {
                curPlayer = player;
            }
        }
    }

    //房间成员按房间顺序入座
    public void InitPlayersFromNet()
    {
        List<int> userids = new List<int>();
        foreach (RoomMemberData rmd in NetManager.Instance().userData.roomMemberDataList)
        {
            userids.Add(rmd.userid);
        }
        InitPlayers(NetManager.Instance().userData.userid, userids);
    }

    //单机：自己先手，电脑（userid 0）后手
    public void InitPlayersFromAI()
    {
        List<int> userids = new List<int>();
        userids.Add(NetManager.Instance().userData.userid);
        userids.Add(0);
        InitPlayers(NetManager.Instance().userData.userid, userids);
    }

    //匹配模式中由本机代为操作的电脑玩家，没有时返回 0
    public int GetMatchModeAIUserID()
    {
        // Returns the first robot in room order; any later robot is not returned.
        foreach (RoomMemberData rmd in NetManager.Instance().userData.roomMemberDataList)
        {
            if (rmd.isRobot)
            {
                return rmd.userid;
            }
        }
        return 0;
    }

    /// <summary>
    /// Shuffles the deck of the game mode. Online and watched games take the mode from the room;
    /// in the river mode the river tiles (kinds from RIVER_START_TILE on, less the start tile)
    /// come first.
    /// </summary>
    public void InitNewTilemap(out int[] tileIndexList)
    {
        gameMode = CarcassonneGameMode.GAMEMODE_STANDARD;
        // Offline modes, or a missing room, always play the standard mode.
        if ((runMode == RunMode.Online || runMode == RunMode.Watch) && NetManager.Instance().userData.curRoomData != null)
        {
            gameMode = (CarcassonneGameMode)NetManager.Instance().userData.curRoomData.gameMode;
        }

        int[] tileCount = tileInfoMgr.tileCountArray;
        List<int> basicTiles = new List<int>();
        List<int> riverTiles = new List<int>();
        // Stops at the mode's kind count, so in standard mode kinds 24 and up are never dealt.
        for (int id = 0; id < tileCount.Length && id < maxTileCategory; id++)
        {
            int count = tileCount[id];
            // One copy of kind 24 is left out of the deck; e.g. a count of 2 deals 1.
            if (id == RIVER_START_TILE)
            {
                count--;
            }
            for (int n = 0; n < count; n++)
            {
                // Kinds below 24 go to the main pile and all higher kinds to the river pile.
                if (id < STANDARD_TILE_CATEGORY)
                {
                    basicTiles.Add(id);
                }
                else
                {
                    riverTiles.Add(id);
                }
            }
        }

        Shuffle(riverTiles);
        Shuffle(basicTiles);
        // Each pile is shuffled on its own, so no main tile comes before the last river tile; in
        // standard mode the river pile is empty.
        riverTiles.AddRange(basicTiles);
        tileIndexList = riverTiles.ToArray();
    }

    private void Shuffle(List<int> list)
    {
        // Each position swaps with a random one at or below it; Random.Range with ints excludes
        // its upper bound, hence i + 1.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// Puts the recorded rounds on the board at once (flags score without the fly animation while
    /// records exist), then hands the current round of a reconnect to the message handler.
    /// </summary>
    public void PlayRecordData()
    {
        GameObject gameobjectTiles = GameObject.Find("TileRoot");
        if (gameobjectTiles == null)
        {
            return;
        }
        CCS_TilesMgr tilesMgr = gameobjectTiles.GetComponent<CCS_TilesMgr>();
        // Taken before the loop because the list is cleared below.
        bool bPlayed = recordDataList.Count > 0;

        for (int i = 0; i < recordDataList.Count; i++)
        {
            CCS_RecordData record = recordDataList[i];

            // Each record repeats the live round in order: begin the round with the tile, find the
            // back tile, set the tile id, add the tile, rotate, place the flag and border, advance
            // the index and score.
            tilesMgr.Net_GameBeginRound(record.tileID);
            CCS_BackTileController backTile = tilesMgr.GetBackTile(record.indexX, record.indexY);
            // A record with no back tile at its position stops the replay; the remaining records
            // are still cleared below.
            if (backTile == null)
            {
                break;
            }

            // Stays None if the record's user is not among the players.
            CCS_FlagColor roundColor = CCS_FlagColor.None;
            for (int k = 0; k < playerList.Count; k++)
            {
                if (playerList[k].userid == record.userid)
                {
                    roundColor = playerList[k].flagColor;
                    break;
                }
            }

            tilesMgr.Net_SetCurTileID(record.tileID);
            tilesMgr.AddTile(backTile.gameObject);

            CCS_TileController newTile = tilesMgr.NewTile.GetComponent<CCS_TileController>();
            newTile.SetIndex(record.indexX, record.indexY);
            newTile.Net_RotateTile(record.direct);
            newTile.Net_PlaceFlag(record.seq, roundColor);

            int idx = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(record.userid);
            newTile.PlaceBorder(idx);

            tilesMgr.Net_PlusCurTileIndex();
            tilesMgr.CalcLastRoundData(false);

            // Out-of-range ids are placed but not counted.
            if (record.tileID >= 0 && record.tileID < usedTileIDArray.Length)
            {
                usedTileIDArray[record.tileID]++;
            }
        }
        // Cleared so a second call does not place the same tiles again.
        recordDataList.Clear();

        tilesMgr.RefreshFlagCount();
        //没有录像时还没有新地块，镜头不动
        if (bPlayed)
        {
            tilesMgr.MoveCamera();
        }

        // Play resumes only for a reconnect with a current round (userid above 0) while the
        // Carcassonne message handler is active.
        if (recoverCurUserid > 0 && NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
        {
            NetRecvMsgCarcassonne msg = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
            msg.GoGameRoundCard(recoverCurUserid, recoverCurTileIndex, recoverCurTileID);
        }
    }
}
