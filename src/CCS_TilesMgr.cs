/*
 * Runs the board for a tile-laying game. It holds the match's queue of tile IDs, the placed tiles,
 * the empty back-tile slots where the next tile may go and the placed flags, and it drives each
 * round. RoundStart takes the next ID, shows its image and creates back tiles beside checked tiles
 * wherever the current tile can fit its neighbours. A back-tile click or the AI then places the
 * tile, and CalcLastRoundData records flags and scores, removes the back tiles and drops enclosed
 * tiles from the checked list. The camera's bounds come from the back tiles and placed tiles, and
 * the scoring animation for flags is a looping DOTween sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class CCS_TilesMgr : MonoBehaviour {
    /// <summary>
    /// The tile being placed this round; it is null from CalcLastRoundData until the next AddTile.
    /// </summary>
    private GameObject newTile;
    private GameObject curArrangeImg;
    /// <summary>
    /// Set to -1 once the queue is exhausted.
    /// </summary>
    private int curTileID;

    public GameObject flagBorder_Prefab;
    public GameObject circle_Prefab;
    public GameObject completeTileBorder_Prefab;
    public GameObject[] flag_Prefab;

    public GameObject tileModel;
    public GameObject backTileModel;
    public Sprite[] sprTiles;
    public GameObject imageTiles_Prefab;
    public GameObject[] lastStep_borders;
    public Sprite[] sprCompleteBorders;

    /// <summary>
    /// Number of IDs already taken from tileIndexList, which is also the index of the next one.
    /// </summary>
    private int nCurTileIndex;
    private int[] tileIndexList;

    /// <summary>
    /// IDs whose placement next to each other removes one edge option in GenFinalTileEdgeList.
    /// </summary>
    private int [] curveRiverTileID = new int[]{26, 28, 30, 34};

    /// <summary>
    /// Empty slots offered this round; they are destroyed when the round is closed and rebuilt by
    /// the next RoundStart.
    /// </summary>
    private List<GameObject> backTileList;
    private List<GameObject> allTileList;
    private List<GameObject> completeBorderList;
    /// <summary>
    /// Placed tiles that may still have an empty neighbour; only these are scanned for new back
    /// tiles.
    /// </summary>
    private List<CCS_TileController> checkTileList;
    /// <summary>
    /// One entry per placed flag; remaining flag counts are derived from it by color.
    /// </summary>
    private List<CCS_FlagData> flagDataList;
    [HideInInspector]
    public List<List<CCS_TileFlagData>> cityCompleteTileList;
    [HideInInspector]
    public List<CCS_FlagData> needDelFlagDataList;
    private int m_needDelFlagDataIndex;
    /// <summary>
    /// Animation time budget in tenths of a second: each flag's scoring loop lasts 0.2+0.6+0.8 =
    /// 1.6 s, so 16 is added per flag (18 in the final round, where the loop lasts 1.8 s).
    /// </summary>
    [HideInInspector]
    public int m_nAnimFlagFly;
    Vector2 mapRangeMax;
    Vector2 mapRangeMin;

    public int maxTileCount;

    CCS_AI ai;

    /// <summary>
    /// Stays -1 until SendMatchAIMsg supplies the matched AI's user ID.
    /// </summary>
    int aiUserID = -1;

    public CCS_AI GetAI()
    {
	    return ai;
    }

    void Awake()
    {
        nCurTileIndex = 0;

        backTileList = new List<GameObject> ();
        allTileList = new List<GameObject> ();
        checkTileList = new List<CCS_TileController> ();
        flagDataList = new List<CCS_FlagData> ();
        completeBorderList = new List<GameObject> ();
        cityCompleteTileList = new List<List<CCS_TileFlagData>>();

        mapRangeMin = new Vector2 (0, 0);
        mapRangeMax = new Vector2 (0, 0);

        m_nAnimFlagFly = 0;
        needDelFlagDataList = new List<CCS_FlagData> ();

        CCS_Data.Instance().ResetData();
        CCS_Data.Instance().InitNewTilemap(out tileIndexList);

        // Game mode 0 uses 71 tiles and starts from tile 3; any other mode uses 83 tiles and
        // starts from tile 24.
        if (CCS_Data.Instance().gameMode == 0)
        {
            maxTileCount = 71;
            InitMapData(3);
        }
        else
        {
            maxTileCount = 83;
            InitMapData(24);
        }

        GameObject bottom = GameObject.Find("/Canvas/GameBottom");
        CCS_GameBottomDlg bottomDlg = bottom.GetComponent<CCS_GameBottomDlg>();
        bottomDlg.SetBtnsVisible(false, 0);
    }

    private void InitMapData(int nStartTileID)
    {
        // The starting tile sits at the world origin and joins both tile lists, so the first
        // back-tile scan has a tile to grow from.
        GameObject tile = Instantiate(tileModel, Vector3.zero, Quaternion.identity, transform);
        tile.GetComponent<SpriteRenderer>().sprite = sprTiles[nStartTileID];
        CCS_TileController tileController = tile.GetComponent<CCS_TileController>();
        tileController.Init();
        tileController.SetTileID(nStartTileID);
        tileController.InitAllFlagPosList();

        checkTileList.Add(tileController);
        allTileList.Add(tile);
    }

    private void PrepareData()
    {
        switch (CCS_Data.runMode)
        {
            case RunMode.Online:
            {
                // When reconnect, needn't show this popUp
                if (CCS_Data.Instance().recoverCurUserid <= 0)
                {
                    SetVisibleWaitingForOthers(true);
                }
                // If do not match staff AI, crash when reconnect happen
                // here match with AI or not only need match staff.
                // So recover data needn't judge whether AI assign to game or not.
                if (CCS_Data.Instance().GetMatchModeAIUserID() > 0)
                {
                    ai = new CCS_AI();
                }
                CCS_Data.Instance().InitPlayersFromNet();
                break;
            }
            case RunMode.Watch:
            {
                CCS_Data.Instance().InitPlayersFromNet();
                CCS_Data.Instance().SetClickable(false);
                break;
            }
            case RunMode.Single:
            case RunMode.Tutorial:
            {
                ai = new CCS_AI();
                CCS_Data.Instance().InitPlayersFromAI();
                CCS_Data.Instance().SetClickable(true);
                break;
            }
            case RunMode.Test:
            {
                // Test mode starts a one-player game with the user ID -111.
                List<int> l = new List<int>();
                l.Add(-111);
                CCS_Data.Instance().InitPlayers(-111, l);
                break;
            }
        }
    }
    
    private void PrepareToStart()
    {
        PrepareData();

        GameObject top = GameObject.Find("/Canvas/GameTop");
        CCS_GameTopDlg topDlg = top.GetComponent<CCS_GameTopDlg>();
        topDlg.Refresh();
        
        GameObject bottom = GameObject.Find("/Canvas/GameBottom");
        CCS_GameBottomDlg bottomDlg = bottom.GetComponent<CCS_GameBottomDlg>();
        bottomDlg.RefreshChatVoice();
    }

    //
    // 游戏开始调用函数
    //
    public void GameStart()
    {
        // Players and UI are prepared before the first round, so the round code can read the
        // current player and the player list.
        PrepareToStart();

        switch (CCS_Data.runMode)
        {
            case RunMode.Online:
            case RunMode.Watch:
            {
                CCS_Data.Instance().PlayRecordData();
                break;
            }
            case RunMode.Single:
            {
                RoundStart();
                break;
            }
            case RunMode.Tutorial:
            {
                // The tutorial always begins with tile 15 regardless of the generated queue.
                tileIndexList[0] = 15;
                RoundStart();
                break;
            }
            case RunMode.Test:
            {
                RoundStart();
                break;
            }
        }

        ResetGiveUpStartTime();

        // Stopping first clears the recorded music type, so the following game-music request is
        // not ignored as a repeat.
        CCS_AudioManager.Instance().StopBackgroundMusic();
        CCS_AudioManager.Instance().PlayBackgroundMusic(BgAudioType.game);

    }

    void OnDestroy()
    {
        CCS_Data.Instance().Destroy();
    }

    private void ResetGiveUpStartTime()
    {
        GameObject top = GameObject.Find("/Canvas/GameTop");
        CCS_GameTopDlg topDlg = top.GetComponent<CCS_GameTopDlg>();
        topDlg.RefreshGiveUpStartTime(nCurTileIndex);
    }

    private void ShowNextTileImg()
    {
        // Only one preview image exists at a time; the previous one is destroyed before the new
        // one is created.
        if (curArrangeImg != null)
        {
            Destroy(curArrangeImg);
        }

        GameObject g = GameObject.Find("Canvas/GameBottom/ImageTile");
        curArrangeImg = Instantiate(imageTiles_Prefab, Vector3.zero, Quaternion.identity, g.transform);
        curArrangeImg.GetComponent<Image>().sprite = sprTiles[curTileID];
        curArrangeImg.transform.localPosition = Vector3.zero;
    }

    private bool AddBackTileInfo(int indexX, int indexY)
    {
        for (int i = 0; i < backTileList.Count; i++)
        {
            CCS_BackTileController controller = backTileList[i].GetComponent<CCS_BackTileController>();
            // Returns true when a back tile already occupies the index, which AddBackTile uses to
            // avoid duplicates.
            if (controller.GetIndexX() == indexX && controller.GetIndexY() == indexY)
            {
                return true;
            }
        }

        return false;
    }

    private void AddBackTile(int indexX, int indexY, CCS_TileController tc, int relateTileEdgeID, List<int> relateTileEdgeList)
    {
        if (!AddBackTileInfo(indexX, indexY))
        {
            // Grid cells are 1.36 world units apart; back tiles sit at z 1, behind placed tiles at
            // z 0 from the camera at z -10.
            float locationX = indexX * 1.36f;
            float locationY = indexY * 1.36f;
            GameObject backTile = Instantiate(backTileModel, new Vector3(locationX, locationY, 1), Quaternion.identity, transform);
            backTileList.Add(backTile);

            CCS_BackTileController controller = backTile.GetComponent<CCS_BackTileController>();
            if(controller)
            {
                controller.SetRelateTileInfo(tc.GetTileID(), relateTileEdgeID, tc.GetDirect(), relateTileEdgeList);
                controller.SetIndex(indexX, indexY);
            }
        }
    }

    //
    // 回合结束后调用接口
    //
    public void AddTile(GameObject backTile)
    {
        // The new tile enters both tile lists as soon as it is created, before the player confirms
        // it.
        Vector3 tilePos = new Vector3(backTile.transform.position.x, backTile.transform.position.y, 0);
        newTile = Instantiate(tileModel, tilePos, Quaternion.identity, transform);
        newTile.GetComponent<SpriteRenderer>().sprite = sprTiles[curTileID];
        CCS_TileController controller = newTile.GetComponent<CCS_TileController>();
        controller.SetTileID(curTileID);
        controller.AddCircle();
        controller.InitAllFlagPosList();

        allTileList.Add(newTile);
        checkTileList.Add(controller);
    }

    public void ResetNewTilePos(Vector3 backTilePos)
    {
        newTile.transform.position = new Vector3(backTilePos.x, backTilePos.y, 0);
    }

    public int GetCurTileID()
    {
        return curTileID;
    }

    public int GetCurTileIndex()
    {
        return nCurTileIndex;
    }

    public bool IsAnimFlagFlying()
    {
        return needDelFlagDataList != null && needDelFlagDataList.Count > 0;
    }

    public List<GameObject> GetBackTileList()
    {
        return backTileList;
    }

    public List<CCS_FlagData> GetFlagDataList()
    {
        return flagDataList;
    }

    public List<GameObject> GetCompleteBorderList()
    {
        return completeBorderList;
    }

    public int GetAllTileCount()
    {
        return allTileList.Count;
    }

    public Vector2 GetMapRangeMax()
    {
        return mapRangeMax;
    }

    public Vector2 GetMapRangeMin()
    {
        return mapRangeMin;
    }

    public GameObject NewTile
    {
        get
        {
            return newTile;
        }

        set
        {
            newTile = value;
        }
    }

    public CCS_TileController GetTile(int indexX, int indexY)
    {
        for (int index = 0; index < allTileList.Count; index++)
        { 
            CCS_TileController controller = allTileList[index].GetComponent<CCS_TileController>();
            if (indexX == controller.GetIndexX() && indexY == controller.GetIndexY())
            {
                return controller;
            }
        }

        return null;
    }

    public CCS_BackTileController GetBackTile(int indexX, int indexY)
    {
        for (int index = 0; index < backTileList.Count; index++)
        { 
            CCS_BackTileController controller = (CCS_BackTileController)backTileList[index].GetComponent<CCS_BackTileController>();
            if (indexX == controller.GetIndexX() && indexY == controller.GetIndexY())
            {
                return controller;
            }
        }

        return null;
    }

    private bool IsExistTile(int indexX, int indexY)
    {
        for (int index = 0; index < allTileList.Count; index++)
        { 
            CCS_TileController controller = allTileList[index].GetComponent<CCS_TileController>();
            if (indexX == controller.GetIndexX() && indexY == controller.GetIndexY())
            {
                return true;
            }
        }

        return false;
    }

    private bool IsExistBackTile(int indexX, int indexY)
    {
        for (int index = 0; index < backTileList.Count; index++)
        { 
            CCS_BackTileController controller = backTileList[index].GetComponent<CCS_BackTileController>();
            if (indexX == controller.GetIndexX() && indexY == controller.GetIndexY())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Converts a board-facing edge into the tile's own edge numbering for its rotation: edge 0
    /// with direction 1 gives (0+4-1)%4 = 3.
    /// </summary>
    public int ModifyEdgeByDirect(int edge, int direct)
    {
        return (edge + 4 - direct) % 4;
    }

    private void GetNeighbourTileEdgeList(CCS_TileController tc, int edgeOrder, ref List<int> tileEdgeList)
    {
        // Fills tileEdgeList from the tile info manager, using the neighbour's tile ID, its
        // own-frame edge and the current tile ID.
        int resultEdge = ModifyEdgeByDirect(edgeOrder, tc.GetDirect());
        CCS_Data.Instance().tileInfoMgr.GetTileEdgeList(tc.GetTileID(), resultEdge, curTileID, ref tileEdgeList, CCS_Data.Instance().maxTileCategory);
    }

    /// <summary>
    /// Finds the candidate cell next to tc in direction tileOrder (0: x-1, 1: y-1, 2: x+1, 3: y+1).
    /// It then gathers an edge list from each existing neighbour of that cell, using the
    /// neighbour's edge that faces the cell, and combines them into the orientations allowed there.
    /// The result is left empty when no neighbour contributes anything.
    /// </summary>
    private void GenFinalTileEdgeList(CCS_TileController tc, int tileOrder, ref List<int> tileEdgeList)
    {
        tileEdgeList.Clear();

        List<bool> tileExistList = new List<bool>();
        List<int> frontTileEdgeList = new List<int>();
        List<int> rightTileEdgeList = new List<int>();
        List<int> backTileEdgeList = new List<int>();
        List<int> leftTileEdgeList = new List<int>();

        int tcIndexX = tc.GetIndexX();
        int tcIndexY = tc.GetIndexY();

        switch (tileOrder)
        {
            case 0:
                tcIndexX--;
                break;

            case 1:
                tcIndexY--;
                break;

            case 2:
                tcIndexX++;
                break;

            case 3:
                tcIndexY++;
                break;
        }

        int tcExistCount = 0;
        int noneAdjoinTileCount = 0;
        for (int i = 0; i < 4; i++)
        {
            int indexX = tcIndexX;
            int indexY = tcIndexY;
            int nextEdge = 0;
            List<int> tmpTileEdgeList = frontTileEdgeList;
            switch (i)
            {
                case 0:
                {
                    indexX--;
                    nextEdge = 2;
                    tmpTileEdgeList = frontTileEdgeList;
                    break;
                }

                case 1:
                {
                    indexY--;
                    nextEdge = 3;
                    tmpTileEdgeList = rightTileEdgeList;
                    break;
                }

                case 2:
                {
                    indexX++;
                    nextEdge = 0;
                    tmpTileEdgeList = backTileEdgeList;
                    break;
                }

                case 3:
                {
                    indexY++;
                    nextEdge = 1;
                    tmpTileEdgeList = leftTileEdgeList;
                    break;
                }
            }
            CCS_TileController ctrl = GetTile(indexX, indexY);
            if (ctrl != null)
            {
                GetNeighbourTileEdgeList(ctrl, nextEdge, ref tmpTileEdgeList);
                if (ctrl == tc)
                {
                    // tc always lies on the side opposite tileOrder, so this records
                    // (tileOrder+2)%4; for example tileOrder 0 gives side 2.
                    tcExistCount = i;
                }

                tileExistList.Add(true);
            }
            else
            {
                tileExistList.Add(false);
            }

            // An empty list counts both a missing neighbour and a neighbour that offers no
            // matching edge.
            if (tmpTileEdgeList.Count == 0)
            {
                noneAdjoinTileCount++;
            }
        }

        if (noneAdjoinTileCount == 4)
        {
            return;
        }

        List<List<int>> allList = new List<List<int>>();
        allList.Add(frontTileEdgeList);
        allList.Add(rightTileEdgeList);
        allList.Add(backTileEdgeList);
        allList.Add(leftTileEdgeList);
        CalPlacedTileEdge(allList, tileExistList, 0, tcExistCount, ref tileEdgeList);

        // Only for current tiles above ID 24 that are in the curved-river set. The relative
        // direction (tileOrder - direction + 4) % 4 decides which value to drop: 1 drops one 2 and
        // 2 drops one 1. For example, tileOrder 1 with direction 0 gives 1, so one 2 is removed.
        if (curTileID > 24)
        {
            if (IsExistInCurveRiver(curTileID))
            {
                if (IsExistInCurveRiver(tc.GetTileID()))
                {
			        int curveRiverDirect = tileOrder - tc.GetDirect();
                    curveRiverDirect = curveRiverDirect + 4;
                    curveRiverDirect %= 4;

                    if (curveRiverDirect == 1)
                    {
                        RemoveRiverEdgeValue(tileEdgeList, 2);
                    }

                    if (curveRiverDirect == 2)
                    {
                        RemoveRiverEdgeValue(tileEdgeList, 1);
                    }
                }
                else
                {
                    if (allTileList.Count >= 3)
                    {
                        // When tc is not a curved-river tile, the second-to-last entry of
                        // allTileList is checked instead.
                        int previoueIndex = allTileList.Count - 2;
			            CCS_TileController previously  = allTileList[previoueIndex].GetComponent<CCS_TileController>();

                        if (IsExistInCurveRiver(previously.GetTileID()))
                        {
			                int curveRiverDirect = tileOrder - previously.GetDirect();
                            curveRiverDirect = curveRiverDirect + 4;
                            curveRiverDirect %= 4;

                            if (curveRiverDirect == 1)
                            {
                                RemoveRiverEdgeValue(tileEdgeList, 2);
                            }

                            if (curveRiverDirect == 2)
                            {
                                RemoveRiverEdgeValue(tileEdgeList, 1);
                            }
                        }
                    }
                }
            }
        }
    }

    private bool IsExistInCurveRiver(int tileID)
    {
        for (int i = 0; i < curveRiverTileID.Length; i++)
        {
            if (curveRiverTileID[i] == tileID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes only the first matching entry.
    /// </summary>
    private void RemoveRiverEdgeValue(List<int> edgeList, int v)
    {
        for (int i = 0; i < edgeList.Count; i++)
        {
            if (edgeList[i] == v)
            {
                edgeList.RemoveAt(i);

                return;
            }
        }
    }

    /// <summary>
    /// Starts at the first existing side, skipping missing sides from 0 upward. Each edge on that
    /// side is kept only if CheckPlaceTileNextEdge accepts the following sides, and is then
    /// converted relative to tc's side: index 0, edge 2 and tcOrder 2 give (2-0+2+4)%4 = 0. If side
    /// 3 is the first existing one, tc must be there, so tcOrder is 3 and adding the edges
    /// unchanged equals the same formula.
    /// </summary>
    private void CalPlacedTileEdge(List<List<int>> allList, List<bool> tileExistList, int index, int tcOrder, ref List<int> edgeList)
    {
        if (index >= allList.Count)
        {
            return;
        }

        if (tileExistList[index])
        {
            List<int> edges = allList[index];
            if (edges.Count > 0)
            {
                if (index == 3)
                {
                    for (int i = 0; i < edges.Count; i++)
                    {
                        edgeList.Add(edges[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < edges.Count; i++)
                    {
                        if (CheckPlaceTileNextEdge(allList, tileExistList, index + 1, edges[i] + 1))
                        {
                            edgeList.Add((edges[i] - index + tcOrder + 4) % 4);
                        }
                    }
                }
            }
            else
            {
                return;
            }
        }
        else if (index != 3)
        {
            CalPlacedTileEdge(allList, tileExistList, index + 1, tcOrder, ref edgeList);
        }
    }

    // index is adjoin tile index and nValue is edge value of input tile
    // parameter nValue and List<int> edges which want to check are all in input tile's coordinate.
    private bool CheckPlaceTileNextEdge(List<List<int>> allList, List<bool> tileExistList, int index, int nValue)
    {
        // The value rises by 1 for each later side, so one orientation is tested against every
        // side. A missing side accepts any value, and a present side must contain it; for example,
        // value 3 on side 1 needs 0 on side 2 and 1 on side 3.
        nValue %= 4;
        if (tileExistList[index])
        {
            List<int> edges = allList[index];
            if (edges.Count > 0)
            {
                if (edges.Contains(nValue))
                {
                    if (index == 3)
                    {
                        return true;
                    }
                    else
                    {
                        return CheckPlaceTileNextEdge(allList, tileExistList, index + 1, nValue + 1);
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (index == 3)
            {
                return true;
            }
            else
            {
                return CheckPlaceTileNextEdge(allList, tileExistList, index + 1, nValue + 1);
            }
        }
    }

    //
    // 根据这个标记以及地块的方向生成一个新后背景模块
    // edgeOrder 0,1,2,3,按方位角顺时针
    //
    private void GenNextBackTile(CCS_TileController tc, int edgeOrder)
    {
        // A back tile is created only when at least one orientation fits. The map range is
        // recomputed either way.
        List<int> Edgelist = new List<int> ();
        GenFinalTileEdgeList(tc, edgeOrder, ref Edgelist);
        if (Edgelist.Count > 0)
        {
            int newIndexX = tc.GetIndexX();
            int newIndexY = tc.GetIndexY();

            // tc's own edge that faces the new slot, stored on the back tile for later placement.
            int relateTileEdgeID = ModifyEdgeByDirect(edgeOrder, tc.GetDirect());
            switch (edgeOrder)
            {
                case 0:
                {
                    AddBackTile(newIndexX - 1, newIndexY, tc, relateTileEdgeID, Edgelist);
                    break;
                }

                case 1:
                {
                    AddBackTile(newIndexX, newIndexY - 1, tc, relateTileEdgeID, Edgelist);
                    break;
                }

                case 2:
                {
                    AddBackTile(newIndexX + 1, newIndexY, tc, relateTileEdgeID, Edgelist);
                    break;
                }

                case 3:
                {
                    AddBackTile(newIndexX, newIndexY + 1, tc, relateTileEdgeID, Edgelist);
                    break;
                }
            }
        }

        CalcMapRange();
    }

    //
    // 添加背景模块
    //
    private void GoNextStepBackTile()
    {
        // Once the game is over, no new slots are offered.
        if (CCS_Data.Instance().bGameOver) {
            return;
        }

        for (int i = 0; i < checkTileList.Count; i++)
        {
            CCS_TileController tc = checkTileList[i];

            //
            // 判断四个方向
            //
            for (int j = 0; j < 4; j++)
            {
                int nIndexX = tc.GetIndexX();
                int nIndexY = tc.GetIndexY();
                switch (j)
                {
                    case 0:
                    {
                        nIndexX--;
                        break;
                    }

                    case 1:
                    {
                        nIndexY--;
                        break;
                    }

                    case 2:
                    {
                        nIndexX++;
                        break;
                    }

                    case 3:
                    {
                        nIndexY++;
                        break;
                    }
                }

                // A neighbour cell gets a slot only if it holds neither a tile nor an existing
                // back tile.
                if (!IsExistBackTile(nIndexX, nIndexY) && !IsExistTile (nIndexX, nIndexY)) {
                    GenNextBackTile(tc, j);
                }
            }
        }
    }

    // 有些地块没有作用了，因此不需要进入判断
    private void RemoveTileInCheckTileList(CCS_TileController tc)
    {
        //
        // 判断四个方向
        //
        for (int j = 0; j < 4; j++)
        {
            int curIndexX = tc.GetIndexX();
            int curIndexY = tc.GetIndexY();
            switch (j)
            {
                case 0:
                {
                    curIndexX--;
                    break;
                }

                case 1:
                {
                    curIndexY--;
                    break;
                }

                case 2:
                {
                    curIndexX++;
                    break;
                }

                case 3:
                {
                    curIndexY++;
                    break;
                }
            }

            // For each neighbour of the placed tile, the neighbour's four sides are counted as
            // closed when they hold the placed tile or any tile. With all four closed, every
            // checkTileList entry at that index is removed. The placed tile itself is not removed
            // here.
            CCS_TileController adjoinCtrl = GetTile(curIndexX, curIndexY);
            if (adjoinCtrl != null)
            {
                int notUseCount = 0;
                for (int k = 0; k < 4; k++)
                {   
                    int indexX = curIndexX;
                    int indexY = curIndexY;

                    switch (k)
                    {
                        case 0:
                        {
                            indexX--;
                            break;
                        }

                        case 1:
                        {
                            indexY--;
                            break;
                        }

                        case 2:
                        {
                            indexX++;
                            break;
                        }

                        case 3:
                        {
                            indexY++;
                            break;
                        }
                    }

                    if (tc.GetIndexX() == indexX && tc.GetIndexY() == indexY)
                    {
                        notUseCount++;
                    }
                    else if(IsExistTile (indexX, indexY))
                    {
                        notUseCount++;
                    }
                }

                if (notUseCount == 4)
                {
                    for (int index = checkTileList.Count - 1; index >= 0; index--)
                    {
                        if (checkTileList[index].GetIndexX() == adjoinCtrl.GetIndexX() && checkTileList[index].GetIndexY() == adjoinCtrl.GetIndexY())
                        {
                            checkTileList.RemoveAt(index);
                        }
                    }
                }
            }
        }
    }

    private void DestroyBackTile()
    {
        // Destroying the slots shrinks the map range back to the placed tiles.
        foreach(GameObject g in backTileList)
        {
            Destroy(g);
        }

        backTileList.Clear();

        CalcMapRange();
    }

    private void SetBackTileVisible(bool visible)
    {
        foreach (GameObject g in backTileList)
        {
            g.SetActive(visible);
        }
    }

    //
    // 检查该角色是不是已经占领了
    //
    public  bool IsTileFlagOccupied(CCS_TileController tc, FlagPosInfo flagPos) 
    {
        // Matches by reference on both the tile controller and the flag position object.
        for (int i = 0; i < flagDataList.Count; i++) 
        { 
            if (flagDataList[i].tileFlagData.tc == tc && flagDataList[i].tileFlagData.flagPosInfo == flagPos) 
            {
                return true;
            }
        } 

        return false;
    }

    //
    // 没有找到一个合适的地块放置,则撤销该地块,恢复到初始状态
    //
    public void RevertToPlaceNewTile()
    {
        // Clears the tile's flag and flag borders and shows the slots and buttons again; newTile
        // itself is kept.
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        tc.RevertToPlaceMode();
        tc.DestroyFlagBorder();
        tc.DestroyFlag();
        SetBackTileVisible(true);

        GameObject buttom = GameObject.Find("Canvas/GameBottom");
        CCS_GameBottomDlg dlg = buttom.GetComponent<CCS_GameBottomDlg>();
        dlg.SetBtnsVisible(true, 0);
    }

    public int GetRemainFlagCount(CCS_FlagColor fc) 
    {
        int count = 0;
        for (int i = 0; i < flagDataList.Count; i++) 
        {
            if (flagDataList[i].flagColor == fc) 
            {
                count++;
            }
        }

        // Each color has 7 flags; with 8 recorded the count is clamped to 0.
        int remainFlagCount = 7 - count;
        if (remainFlagCount < 0) 
        {
            remainFlagCount = 0;
        }

        return remainFlagCount;
    }

    public void CalcLastRoundData(bool bFinalRound = false) 
    {
        // 确认地块位置，放置成功      
        if (newTile == null) 
        {
            // Returns at once when called again in the same round, because newTile is cleared at
            // the end.
            return;
        }

        // Consuming the last queued ID forces final-round handling even when the caller passed
        // false.
        if (nCurTileIndex == tileIndexList.Length)
        {   
            bFinalRound = true;
        }

        HideImageTile(bFinalRound);
        HideHintBG(bFinalRound);

		// The flag list is updated before RefreshFlagCount, so the counts read the list including
		// this round's flag; the complete-city list is updated before the scores.
		CCS_TileController controller = newTile.GetComponent<CCS_TileController>();
        controller.UpdateFlagDataList(flagDataList);

        // 刷新旗子数目
        RefreshFlagCount();

        controller.UpdateCompleteCityList(cityCompleteTileList);
        controller.UpdateFlagDataScore(flagDataList, bFinalRound);

        // 删除范围圈
        controller.DestroyCircle();
        // 删除旗子边框
        controller.DestroyFlagBorder();
        // 当地图背景板消失
        DestroyBackTile();

        // 当地图没有提示框时,更新地块没有作用的情况
        RemoveTileInCheckTileList(controller);

        newTile = null;
    }

    private void HideHintBG(bool bFinalRound) 
    {
        if (bFinalRound) 
        {
            // On the final round, board input is switched off along with hiding the hint.
            CCS_Data.Instance().netControllClickable = false;

            GameObject bottom = GameObject.Find("Canvas/GameBottom");
            if (bottom != null)
            {
                CCS_GameBottomDlg dlg = bottom.GetComponent<CCS_GameBottomDlg>();
                dlg.UpdateHintBG(false, string.Empty);
            }
        }
    }

    private void HideImageTile(bool bFinalRound)
    {
        if (!bFinalRound)
        {
            return;
        }

        GameObject bottom = GameObject.Find("Canvas/GameBottom");
        if (bottom != null)
        {
            CCS_GameBottomDlg dlg = bottom.GetComponent<CCS_GameBottomDlg>();
            dlg.StopCountdownTime();
        }
    }

    /// <summary>
    /// The bottom panel always shows the current player's count, or 0 when there is no current
    /// player. In single mode the top panel shows that count in slot 0 and purple in slot 1;
    /// otherwise it shows one count per player in list order.
    /// </summary>
    public void RefreshFlagCount() 
    {
        GameObject bottom = GameObject.Find("Canvas/GameBottom");
        CCS_GameBottomDlg dlg = bottom.GetComponent<CCS_GameBottomDlg>();

        int remainBlueFlagCount = 0;
        if(CCS_Data.Instance().curPlayer != null)
        {
            remainBlueFlagCount = GetRemainFlagCount(CCS_Data.Instance().curPlayer.flagColor);
        }
        dlg.UpdateFlagCount(remainBlueFlagCount);

        GameObject top = GameObject.Find("Canvas/GameTop");
        CCS_GameTopDlg topDlg = top.GetComponent<CCS_GameTopDlg>();
        
        if (CCS_Data.runMode == RunMode.Single)
        {
            topDlg.UpdateFlagCount(0, remainBlueFlagCount);

            int remainPurpleFlagCount = GetRemainFlagCount(CCS_FlagColor.Purple);
            topDlg.UpdateFlagCount(1, remainPurpleFlagCount);

        }
        else
        {
            List<CCS_Player> list = CCS_Data.Instance().playerList;

            for(int i = 0; i < list.Count; i++) 
            {
                int remainFlagCount = GetRemainFlagCount(list[i].flagColor);
                topDlg.UpdateFlagCount(i, remainFlagCount);
            }
        }
    }

    /// <summary>
    /// Reads the ID at the current index and then advances; past the end it sets curTileID to -1
    /// without advancing.
    /// </summary>
    public void moveToNextTileIndex()
    {
        if (nCurTileIndex >= tileIndexList.Length)
        {
            curTileID = -1;
            return;
        }

        curTileID = tileIndexList[nCurTileIndex];
        nCurTileIndex++;
    }

    //
    // 开始一轮回合
    //
    public void RoundStart()
    {   
        moveToNextTileIndex();

        if (curTileID > -1)
        {
            ShowNextTileImg();
            GoNextStepBackTile();

            if (nCurTileIndex < tileIndexList.Length)
            {
                int nBackupTileIndex = nCurTileIndex;
                int nPreTileIndex = nCurTileIndex - 1;
                // While no slot fits the current tile, the next queued ID is swapped into its
                // place and tried instead. For example, with A current and B next, the queue
                // becomes B, A; if B also fails, C is swapped in and B moves back one position.
                // Reaching the end with no slot ends the game.
                while (backTileList.Count == 0)
                {
                    curTileID = tileIndexList[nBackupTileIndex];

                    tileIndexList[nBackupTileIndex] = tileIndexList[nPreTileIndex];
                    tileIndexList[nPreTileIndex] = curTileID;

                    ShowNextTileImg();
                    GoNextStepBackTile();
                    nBackupTileIndex++;

                    if (tileIndexList.Length == nBackupTileIndex && backTileList.Count == 0)
                    {
                        CCS_Data.Instance().bGameOver = true;
                        break;
                    }
                }
            }

            if (CCS_Data.runMode == RunMode.Single)
            {
                // Counts how many times each tile ID has been dealt in single mode.
                CCS_Data.Instance().usedTileIDArray[curTileID]++;

                // When the advanced index is even, the AI plays this round and board input is
                // disabled until it finishes.
                if (nCurTileIndex % 2 == 0)
                {
                    CCS_Data.Instance().netControllClickable = false;
                    float fDelay = 0.5f;
                    // The AI waits 0.5 s plus any remaining flag animation: a budget of 32 adds
                    // 3.2 s, for 3.7 s in total. The budget is cleared once it has been used.
                    if (m_nAnimFlagFly > 0) {
                        fDelay += m_nAnimFlagFly / 10f;
                        m_nAnimFlagFly = 0;
                    }
                    Invoke("AI_Go", fDelay);
                } else {
                    if (m_nAnimFlagFly > 0) {
                        m_nAnimFlagFly = 0;
                    }
                }
            }
        }
        else
        {
            CCS_Data.Instance().bGameOver = true;
        }

		// In single mode, the end screen waits for the same animation delay.
		if (CCS_Data.Instance().bGameOver && CCS_Data.runMode == RunMode.Single) 
        {
            float fDelay = 0.5f;
            if (m_nAnimFlagFly > 0) {
                fDelay += m_nAnimFlagFly / 10f;
                m_nAnimFlagFly = 0;
            }
            Invoke("AI_GameOver", fDelay);
		}
    }

    //
    // AI操作一轮回合
    //
    private void AI_Go()
    {
        // -1 selects the AI's local path, which closes this round and starts the player's round.
        ai.PutDownTileAndFlag(-1);

        CCS_Data.Instance().netControllClickable = true; // 轮到玩家放置地块
    }

    //
    // 游戏结束
    //
    public void AI_GameOver()
    {
        // Only the first player gets the user's icon URL. maxScore starts at 0, so when every
        // score is 0 every player is listed as top; scores of 12 and 12 also list both.
        List<string> nameList = new List<string>();
        List<string> urlList = new List<string>();
        List<int> scoreList = new List<int>();
        List<string> maxScoreNameList = new List<string>();//冠军玩家的名字

        int count = CCS_Data.Instance().playerList.Count;
        int maxScore = 0;
        
        CCS_MsgGameEnd endData = new CCS_MsgGameEnd();
        for (int i = 0; i < count; i++)
        {
            int userid = CCS_Data.Instance().playerList[i].userid;
            int score = CCS_Data.Instance().playerList[i].score;
            
            CCS_MsgGameEnd.ScoreData data = new CCS_MsgGameEnd.ScoreData();
            data.userid = userid;
            if (i == 0)
            {
                data.url = NetManager.Instance().userData.iconurl;
            }
            else
            {
                data.url = string.Empty;
            }
            data.score = score;

            endData.data.Add(data);

            if (score > maxScore)
            {
                maxScore = score;
            }
        }

        endData.SortList();
        
        for(int i = 0; i < endData.data.Count; i++)
        {
            int userid = endData.data[i].userid;
            string nickname = null;
            if (userid == NetManager.Instance().userData.userid) 
            {
                nickname = NetManager.Instance().userData.nickname;
            }
            else
            {
                // Any user ID other than the local user's gets this fixed computer nickname.
                nickname = "聪明的电脑";
            }

            int score = endData.data[i].score;
            if (score == maxScore) 
            {
                maxScoreNameList.Add(nickname);
            }

            nameList.Add(nickname);
            urlList.Add(endData.data[i].url);
            // This list holds scores in ranking order.
            scoreList.Add(score);
        }
        
        GameObject go = GameObject.Find("Canvas");
        if (go != null)
        {
            Transform trans = go.transform.Find("GameEnd");
            if (trans != null)
            {
                // show
                trans.gameObject.SetActive(true);

                CCS_GameEndDlg dlg = trans.GetComponent<CCS_GameEndDlg>();
                dlg.RefreshScore(maxScoreNameList, nameList, urlList, scoreList, null);
                
                // play animation
                dlg.MoveInsideAnim();
            }
        }
    }

    //
    // 回合结束
    //
    public void FinishNewTile()
    {
        // The slots are only hidden here; CalcLastRoundData destroys them later.
        if (newTile)
        {
            CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
            tc.ConfirmTile();

            SetBackTileVisible(false);
        }
    }

    //
    // 考虑玩家拿插旗，插旗的submode
    //
    public bool GoNextStepFlag() 
    {
        // no flag
        if (CCS_Data.Instance().curPlayer != null 
            && GetRemainFlagCount(CCS_Data.Instance().curPlayer.flagColor) <= 0) 
        {
            // Returns false when the current player has no flags left or when the tile could not
            // add any flag border.
            return false;
        }

        // 没有有效（可取放位置）
        // 插上就不能再取啦
        CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        if (tc.AddAllFlagBorders()) 
        {
            return true;
        }

        return false;
    }

    //
    // 计算地图范围
    //
    private void CalcMapRange() 
    {
        // Both corners start at (0, 0), so the range always includes the origin.
        mapRangeMin.Set(0, 0);
        mapRangeMax.Set(0, 0);
        for (int i = 0; i < backTileList.Count; i++) 
        {
            if (backTileList[i].transform.position.x > mapRangeMax.x) 
            {
                mapRangeMax.x = backTileList[i].transform.position.x;
            }

            if (backTileList[i].transform.position.y > mapRangeMax.y) 
            {
                mapRangeMax.y = backTileList[i].transform.position.y;
            }

            if (backTileList[i].transform.position.x < mapRangeMin.x) 
            {
                mapRangeMin.x = backTileList[i].transform.position.x;
            }

            if (backTileList[i].transform.position.y < mapRangeMin.y) 
            {
                mapRangeMin.y = backTileList[i].transform.position.y;
            }
        } 

        for (int i = 0; i < allTileList.Count; i++) 
        {
            if (allTileList[i].transform.position.x > mapRangeMax.x) 
            {
                mapRangeMax.x = allTileList[i].transform.position.x;
            }

            if (allTileList[i].transform.position.y > mapRangeMax.y) 
            {
                mapRangeMax.y = allTileList[i].transform.position.y;
            }

            if (allTileList[i].transform.position.x < mapRangeMin.x) 
            {
                mapRangeMin.x = allTileList[i].transform.position.x;
            }

            if (allTileList[i].transform.position.y < mapRangeMin.y) 
            {
                mapRangeMin.y = allTileList[i].transform.position.y;
            }
        }
    }

    public void MoveCamera() {
        GameObject cameraObj = GameObject.Find("Main Camera");
        CCS_CameraController controller = cameraObj.GetComponent<CCS_CameraController>();
		// Requires newTile to be set; the same holds for ZoomInCamera.
		CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        controller.MoveToTile(tc);
    }

    public void ZoomInCamera() {
        GameObject cameraObj = GameObject.Find("Main Camera");
        CCS_CameraController controller = cameraObj.GetComponent<CCS_CameraController>();
		CCS_TileController tc = newTile.GetComponent<CCS_TileController>();
        controller.ZoomInTile(tc);
    }

    public void ZoomOutCamera() {
        GameObject cameraObj = GameObject.Find("Main Camera");
        CCS_CameraController controller = cameraObj.GetComponent<CCS_CameraController>();
        controller.ZoomOutTile();
    }

    /// <summary>
    /// Only the first player with the matching color receives the points.
    /// </summary>
    public void RefreshUIPlayerScore(CCS_FlagColor color, int addValue) 
    {
        int count = CCS_Data.Instance().playerList.Count;
        for (int i = 0; i < count; i++) 
        {
            if (CCS_Data.Instance().playerList[i].flagColor == color) 
            {
                CCS_Data.Instance().playerList[i].score += addValue;
                GameObject go = GameObject.Find("Canvas/GameTop");
                CCS_GameTopDlg dlg = go.GetComponent<CCS_GameTopDlg>();
                dlg.UpdateScore(i, CCS_Data.Instance().playerList[i].score);
                break;
            }
        }
	}

    private void FocusOnTile() {
        // Each animation step checks the current index, since the looping sequence calls the steps
        // by position.
        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count) {
            return;
        }

        CCS_FlagData flagData = needDelFlagDataList[m_needDelFlagDataIndex];
		GameObject cameraObj = GameObject.Find("Main Camera");
		CCS_CameraController controller = cameraObj.GetComponent<CCS_CameraController>();
		controller.MoveToTile(flagData.tileFlagData.tc);

        GameObject dlgObj = GameObject.Find("Canvas/GainScore");
        CCS_GainScoreDlg dlg = dlgObj.GetComponent<CCS_GainScoreDlg>();
        dlg.ShowScore(flagData.flagColor, flagData.tileFlagData.flagPosInfo.type, flagData.tileList.Count, flagData.score);
    }

    // 显示已经完成的边
    private void ShowAllCompleteTileBorder() {
        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count) {
            return;
        }

        CCS_FlagData flagData = needDelFlagDataList[m_needDelFlagDataIndex];
        GameObject backGroundGo = GameObject.Find("TileRoot/Background");  
        // Border objects are created only when this flag covers more tiles than any earlier one,
        // and are then reused across flags.
        int addCompleteBorderCount = flagData.tileList.Count - completeBorderList.Count;
        for (int i = 0; i < addCompleteBorderCount; i++) {
            GameObject completeBorder = GameObject.Instantiate<GameObject>(completeTileBorder_Prefab);
            completeBorder.transform.SetParent(backGroundGo.transform);
            completeBorderList.Add(completeBorder);
        }

        int flagColor = (int)flagData.flagColor;
        for (int i = 0; i < flagData.tileList.Count; i++) {
            completeBorderList[i].SetActive(true);
            completeBorderList[i].transform.position = flagData.tileList[i].transform.position;
            completeBorderList[i].GetComponent<SpriteRenderer>().sprite = sprCompleteBorders[flagColor];
        } 
    }

    private void HideAllCompleteTileBorder() {
        for (int i = 0; i < completeBorderList.Count; i++) {
            completeBorderList[i].SetActive(false);
        }
    }

    private void GoFlagFly() {
        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count) {
            return;
        }

        CCS_FlagData flagData = needDelFlagDataList[m_needDelFlagDataIndex];
        GameObject flagGo = flagData.tileFlagData.tc.GetFlag();

        Sequence seq = DOTween.Sequence();
        seq.OnStart(delegate() {
            CCS_AudioManager.Instance().PlayExfSound(AudioType.settle_account);
        });

        seq.Append(flagGo.transform.DOScale(3f, 0.2f));
        seq.Append(flagGo.transform.DOScale(1f, 0.2f));
        // Pop to 3x, back to 1x, then rise 10 units: 0.8 s in total, which matches the interval
        // that follows in AnimFlagFly.
        seq.Append(flagGo.transform.DOMoveY(10 + flagGo.transform.position.y, 0.4f));
    }

    private void AnimDestroyFlag() {
        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count) {
            return;
        }

        CCS_FlagData flagData = needDelFlagDataList[m_needDelFlagDataIndex];
        flagData.tileFlagData.tc.DestroyFlag();
        this.HideAllCompleteTileBorder();
        
        // 显示增加的分数
        RefreshUIPlayerScore(flagData.flagColor, flagData.score);

        // After the last flag the counts are refreshed and the budget cleared; otherwise 16 tenths
        // are taken off the budget, so a later RoundStart delay covers only the time still to
        // play.
        if (m_needDelFlagDataIndex == needDelFlagDataList.Count - 1) {
            // 刷新旗子的个数
            RefreshFlagCount();
            m_nAnimFlagFly = 0;
        } else {
            m_nAnimFlagFly-=16;
        }

        // Advancing the index here makes the next loop of the sequence handle the next flag.
        m_needDelFlagDataIndex++;
    }

    public void AnimFlagFly(bool bFinalRound) {
        m_needDelFlagDataIndex = 0;

        if (m_needDelFlagDataIndex >= needDelFlagDataList.Count) {
            return;
        }
        
        // GetComponentInParent searches this object first, so this resolves to this same
        // component.
        CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();
        float showBorderInt = 0.6f;
        if (bFinalRound) {
            showBorderInt = 0.8f;
            tilesMgr.m_nAnimFlagFly = 18*needDelFlagDataList.Count;
        } else {
            tilesMgr.m_nAnimFlagFly = 16*needDelFlagDataList.Count;
        }
        
        Sequence seq = DOTween.Sequence();

        /// 选择镜头焦点
        seq.AppendCallback(FocusOnTile);

        seq.AppendInterval(0.2f);

        /// 图案闪一闪
        seq.AppendCallback(ShowAllCompleteTileBorder);
        seq.AppendInterval(showBorderInt);      // 最后一轮为了爆金旗地动画，需要播放时间不能少于0.5秒

        // 旗子飞
        seq.AppendCallback(GoFlagFly);
        seq.AppendInterval(0.8f);

        // 旗子消失
        seq.AppendCallback(AnimDestroyFlag);

        // One loop per flag; camera input stays off from the start of the sequence until it is
        // killed.
        seq.SetLoops(needDelFlagDataList.Count);

        seq.OnStart(delegate () {
            CCS_CameraController.bCameraIsON = false;
        });
        seq.OnKill(delegate () {
            CCS_CameraController.bCameraIsON = true;
        });
    }

    //
    // 等待别人
    //
    public void SetVisibleWaitingForOthers(bool visible)
    {
        GameObject go = GameObject.Find("/Canvas");
        if (go == null)
        {
            return;
        }

        // transform.Find also locates inactive children, unlike GameObject.Find, so a hidden panel
        // can be shown.
        Transform trans = go.transform.Find("WaitingForOthers");
        if (trans != null)
        {
            trans.gameObject.SetActive(visible);
        }
    }
    
    public void Net_GameBeginRound(int nCurTileID)
    {
        // Online, the tile ID comes from the network instead of the queue, and the index is
        // advanced separately through Net_PlusCurTileIndex.
        curTileID = nCurTileID;
        
        ShowNextTileImg();
        GoNextStepBackTile();
    }

    public void Net_SetCurTileID(int tileID)
    {
        curTileID = tileID;
    }

    public void Net_PlusCurTileIndex()
    {
        nCurTileIndex++;
    }

    // anim call back
    public void GameRoundCardAfterAnim()
    {
        NetRecvMsgCarcassonne msg = null;
        // msg is set only when the received game message is a NetRecvMsgCarcassonne.
        if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
        {
            msg = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
        }
        
        msg.GoGameRoundCard_RefreshUI();
    }
    
    // anim call back
    public void GameEndAfterAnim()
    {
        if (CCS_Data.runMode == RunMode.Online)
        {
            NetManager.Instance().netSendMsg.ccs.Send_GameEnd();
        }
    }

    public void prepareReplayTileIDList()
    {
    }

    public void SendMatchAIMsg(int userid)
    {
        aiUserID = userid;
        // The matched AI answers after a random 3.5 to 6 second wait.
        float f = Random.Range(3.5f, 6.0f);
        Invoke ("NetAIMsg_SendGameRoundPrepareEnd", f);
    }

	void NetAIMsg_SendGameRoundPrepareEnd()
	{
        // Uses the AI object that PrepareData creates for a positive matched AI user ID.
        ai.PutDownTileAndFlag(aiUserID);
	}
}
