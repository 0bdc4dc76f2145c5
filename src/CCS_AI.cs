/*
 * Chooses and carries out a move for a computer player. For every open slot, every tried rotation
 * of the current tile and every allowed flag spot, plus one no-flag option per rotation, it scores
 * the result with the tile's own scoring call, keeps the candidates with the highest total and
 * picks one of them at random. The trial placements move the shared new tile from the tile manager
 * between slots, and the chosen candidate is then replayed onto that same tile. An AI user ID
 * above -1 sends the move over the network; otherwise the local round is closed and the next one
 * is started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One candidate move: the slot, the rotation, the flag index (-1 for no flag) and the scores used
/// to rank it.
/// </summary>
class IndexData
{
    public GameObject placeBackTile;    //上的Tile放地的地址
    public int nPlaceTileDir;			//上个Tile的方向
    public int nPlaceFlagIndex;			//正确的旗帜序列值	
    public int nCompleteScore;
    public int nUncompleteScore;
    /// <summary>
    /// Sum of nCompleteScore and nUncompleteScore; this is the only value that ranks candidates.
    /// </summary>
    public int nTotalScore;
    public float fEnemyCompleteScore;
    public float fEnemyUncompleteScore;
};

public class CCS_AI {
    public CCS_AI()
    {
    }

    //Only for City
    private float GetCompleteWeight(int round, int flagCount, CCS_FlagPosType type)
    {
        // Grass always gets 0. For other types the weight depends on the round band. Up to round
        // 20 it is 1.1. From 21 to 50 it is 0.1, or 0.2 when flagCount is at most 2. After round
        // 50 it is 0, or 1.1 when flagCount is at most 2.
        if (type == CCS_FlagPosType.Grass)
        {
            return (0.0f);
        }
        float weight = 0.0f;

        bool add1 = (flagCount <= 2);

        if (round <= 20)
        {
            weight = 1.1f;
            if (add1)
            {
                weight += 0.0f;
            }
        }
        else if (round <= 50)//20~50
        {
            weight = 0.1f;
            if (add1)
            {
                weight += 0.1f;
            }
        }
        else//>50
        {
            weight = 0.0f;
            if (add1)
            {
                weight += 1.1f;
            }
        }
        return(weight);
    }

    //UseForAll
    private float GetUncompleteWeight(int round, CCS_FlagPosType type)
    {
        // Every branch leaves the weight at 1.0, so the result is 1.0 for any round and type.
        float weight = 1.0f;

        switch (type)
        {
            case(CCS_FlagPosType.Temple):	//3
            case(CCS_FlagPosType.Grass):	//2
                break;			
            case(CCS_FlagPosType.Road):	//4
                break;
            case(CCS_FlagPosType.City):	//1
                break;
            default:
                break;			
        }
        return(weight);
    }

    /// <summary>
    /// Linear scan; returns false for an empty array.
    /// </summary>
    private bool IsExist(int[] arr, int value)
    {
        for (int i = 0; i < arr.Length; i ++)
        {
            if (arr[i] == value)
            {
                return (true);
            }
        }
        return (false);
    }

    //放下一塊磚頭跟一面旗幟
	public void PutDownTileAndFlag( int aiUserID = -1 )
    {
        
        // The color index defaults to 1 and is looked up only for a positive user ID; the index is
        // then cast directly to a flag color.
        int color_index = 1;
        if( aiUserID > 0 )
            color_index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(aiUserID);
        CCS_FlagColor placeColor = (CCS_FlagColor)color_index;

		// Requires a TileRoot object with a CCS_TilesMgr in the scene.
		GameObject goTileRoot = GameObject.Find("TileRoot");
		CCS_TilesMgr tilesMgr = goTileRoot.GetComponent<CCS_TilesMgr>();

		//获取backTileList
		List<GameObject> backTileList	= tilesMgr.GetBackTileList ();
        List<IndexData> indexDataList;
        indexDataList = new List<IndexData>();

        //最佳放置位置序列index
        List<int> verifiedIndexs;
        verifiedIndexs =new List<int>();


        // A single flag record is reused for every candidate; only its tile and position fields
        // are overwritten before each scoring call.
        CCS_FlagData flagData = new CCS_FlagData();
        flagData.flagColor = placeColor;
        flagData.tileFlagData = new CCS_TileFlagData();

        //得到所有可放旗帜的位置
        for (int i = 0; i < backTileList.Count; i ++)
        {
            CCS_BackTileController btc = backTileList[i].GetComponent<CCS_BackTileController>();
           
            for(int j = 0; j < btc.relateTileEdgeList.Count; j++)
            {
                // Places or moves the shared new tile onto this slot; passing true skips the
                // camera move. This repeats once for each entry in the slot's edge list.
                btc.PlaceNewTile( true );

                CCS_TileController tc = tilesMgr.NewTile.GetComponent<CCS_TileController>();
                int nAroundTileCount = 0;
                // Tile IDs 1, 2 and 23 are tried in a single orientation; all other tiles are
                // tried GetRotateCount times.
                if( tc.GetTileID() == 1 || tc.GetTileID() == 2 || tc.GetTileID() == 23 )
                    nAroundTileCount = 1;
                else
                    nAroundTileCount = tc.GetRotateCount();
                // Each pass scores the tile's current orientation, and RotateTile at the end
                // advances to the next one. nPlaceTileDir records GetDirect so the chosen
                // orientation can be reproduced later.
                for (int k = 0; k < nAroundTileCount; k++ )
                {
                    verifiedIndexs.Clear();
                    tc.GetAllSuitFlagBorderIndex(verifiedIndexs);
                    // Flag candidates are added only while this color has flags left (fewer than 7
                    // placed) and the tile reports at least one suitable spot.
                    if(tilesMgr.GetRemainFlagCount(placeColor) > 0
                        && verifiedIndexs.Count > 0)//有可放的旗帜
                    {
                        for(int l = 0; l < verifiedIndexs.Count; l++)
                        {
                            int placeIndex = verifiedIndexs[l];
                            // Indices at or beyond the tile's flag position list are skipped
                            // without producing a candidate.
                            if (placeIndex < tc.allFlagPosInfoList.Count)
                            {
                                FlagPosInfo placeInfo = tc.allFlagPosInfoList[placeIndex];

                                flagData.tileFlagData.tc = tc;
                                flagData.tileFlagData.flagPosInfo = placeInfo;

                                //记录到数组
                                IndexData data = new IndexData();
                                data.placeBackTile = backTileList[i]; //具体位置
                                data.nPlaceTileDir = tc.GetDirect();
                                data.nPlaceFlagIndex = placeIndex;

                                //计分策略
                                int nComplete = 0;
                                int nUncomplete = 0;
                                // Scores the board as it would stand with this trial flag,
                                // returning points for completed and uncompleted features
                                // separately.
                                tc.CalcScoreFromFlagDataIntoList(flagData, placeColor, tilesMgr.GetFlagDataList(), true, out nComplete, out nUncomplete);

                                // A completed feature earns a bonus on top of its score: a road
                                // gets +4 (a completed score of 3 becomes 7), and any other type
                                // gets +2.
                                if (nComplete != 0)
                                {
                                    //先計算自己未完成的分數
                                    data.nUncompleteScore = nUncomplete;

                                    switch ((CCS_FlagPosType)placeInfo.type)
                                    {
                                        case (CCS_FlagPosType.Road):
                                            data.nCompleteScore = nComplete + 4;  //4:完成的分數                    
                                            break;
                                        default:	//CCS_FlagPosType.City    CCS_FlagPosType.Temple
                                            data.nCompleteScore = nComplete + 2;  //2:完成的分數                     
                                            break;
                                    }
                                }
                                else	//必須計算未完成的情況下
                                {
                                   // With nothing completed, the uncompleted score is adjusted by
                                   // flag type: grass -5, temple -2 and road -2. For example, a
                                   // road with nUncomplete 3 ends at 1, while a grass spot with 3
                                   // ends at -2.
                                   switch ((CCS_FlagPosType)placeInfo.type)
                                   {
                                        case (CCS_FlagPosType.Grass):	//2
                                            {
                                                data.nUncompleteScore = nUncomplete - 5;
                                            }
                                            break;
                                        case (CCS_FlagPosType.Temple):	//3
                                            {
                                                data.nUncompleteScore = nUncomplete - 2;
                                            }
                                            break;
                                        case (CCS_FlagPosType.City):	//1
                                            {
                                                int[] cityNxN = { 3, 4, 7, 8, 9, 10, 11 };
                                                int[] cityNx2 = { 5, 6, 12, 13, 14, 15 };
                                                int[] cityNx3 = { 16, 17, 18, 19 };

                                                // City adjustments depend on the tile ID. Tile 2 and
                                                // the third list get -2, the second list gets 0, and
                                                // the first list gets +1. Any other tile ID leaves
                                                // nUncompleteScore at its default of 0, and
                                                // nCompleteScore also stays 0 in this branch.
                                                if (placeInfo.tileID == 2)	//1X3
                                                {
                                                    data.nUncompleteScore = nUncomplete - 2;
                                                }
                                                else if (IsExist(cityNx3, placeInfo.tileID))	//NX3
                                                {
                                                    data.nUncompleteScore = nUncomplete - 2;	//-2
                                                }
                                                else if (IsExist(cityNx2, placeInfo.tileID))	//NX2
                                                {
                                                    data.nUncompleteScore = nUncomplete;		//0
                                                }
                                                else if (IsExist(cityNxN, placeInfo.tileID))	//NXN
                                                {
                                                    data.nUncompleteScore = nUncomplete + 1;	//1
                                                }
                                            }
                                            break;
                                        case (CCS_FlagPosType.Road):	//4
                                            {
                                                data.nUncompleteScore = nUncomplete - 2;	//道路扣 2分
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                //Player和AI都适应这个条件
                                data.nTotalScore = data.nCompleteScore + data.nUncompleteScore;
                                indexDataList.Add(data);                                
                            }                   
                        }
                    }

                    //添加放置小帐篷
                    {
                        // The no-flag option is added for every orientation, even when no flags
                        // remain. It is scored with null flag data and gets +3 when something
                        // completes, or +1 otherwise; fakeComplete 0 with fakeUncomplete 2 gives a
                        // total of 3.
                        IndexData smallTent = new IndexData();
                        smallTent.placeBackTile = backTileList[i]; //具体位置
                        smallTent.nPlaceTileDir = tc.GetDirect();
                        smallTent.nPlaceFlagIndex = -1;

                        int fakeComplete = 0;
                        int fakeUncomplete = 0;
                        tc.CalcScoreFromFlagDataIntoList(
                            null,// flagData
                            placeColor, 
                            tilesMgr.GetFlagDataList(), 
                            true,
                            out fakeComplete, 
                            out fakeUncomplete);

                        if (fakeComplete != 0)
                        {
                            smallTent.nCompleteScore = fakeComplete + 3;
                            smallTent.nUncompleteScore = fakeUncomplete;
                        }
                        else
                        {
                            smallTent.nCompleteScore = fakeComplete;
                            smallTent.nUncompleteScore = fakeUncomplete + 1; //未占用只多一分
                        }
                        //Player和AI都适应这个条件
                        smallTent.nTotalScore = smallTent.nCompleteScore + smallTent.nUncompleteScore;
                        indexDataList.Add(smallTent);
                    }

                    // Advances the trial tile to its next orientation for the following pass.
                    tc.RotateTile();
                }
            }
        }

        // Any total above -999 can become the maximum. Candidates that tie with it are collected
        // next.
        int maxScore = -999;
        int maxScoreIndex = 0;

        //先找到最高分
        int max;
        for( int i = 0; i < indexDataList.Count; i++ )
        {
            max = indexDataList[ i ].nTotalScore;
            if( max > maxScore )
            {
                maxScore = max;
            }
        }
        //在找所有最高分
        List<int> indexs;
        indexs = new List<int>();
        for( int i = 0; i < indexDataList.Count; i ++ )
        {
            max = indexDataList[ i ].nTotalScore;
            if( max == maxScore )
            {
                indexs.Add( i );
            }
        }

        // bComComp is set to true here, so tied candidates are picked at random; the other branch
        // takes the first tied candidate.
        bool bComComp = true;

        if( bComComp )
        {
            if( indexs.Count > 0)
            {
                int ii = UnityEngine.Random.Range( 0, indexs.Count );
                maxScoreIndex = indexs[ ii ];
            }
            else
            {
                maxScoreIndex = UnityEngine.Random.Range( 0, indexDataList.Count );
            }
        }
        else
        {
            if( indexs.Count > 0)
            {
                maxScoreIndex = indexs[ 0 ];
            }
        }
        

        //放置磚頭、旗幟
        if (tilesMgr.NewTile)
        {
			GameObject goGameBottomDlg = GameObject.Find("Canvas/GameBottom");
			CCS_GameBottomDlg gameBottomDlg = goGameBottomDlg.GetComponent<CCS_GameBottomDlg>();

            // With no candidates at all, Random.Range(0, 0) returns 0 and that index is out of
            // range, so a hint is shown and nothing is placed.
            if(maxScoreIndex >= indexDataList.Count)
            {
                gameBottomDlg.UpdateHintBG(true, "Leave!");
                return;
            }

            GameObject bestPlaceTileBack = indexDataList[maxScoreIndex].placeBackTile;
            CCS_BackTileController btc = bestPlaceTileBack.GetComponent<CCS_BackTileController>();
            int rotCount = indexDataList[maxScoreIndex].nPlaceTileDir;
            CCS_TileController tc = tilesMgr.NewTile.GetComponent<CCS_TileController>();
            
			int flagSequence = -1;

			// For the no-flag option the index is -1, so flagSequence stays -1 when it is passed
			// to Net_PlaceFlag.
			if (indexDataList[maxScoreIndex].nPlaceFlagIndex > -1)
			{
				FlagPosInfo flagPos = tc.allFlagPosInfoList[indexDataList[maxScoreIndex].nPlaceFlagIndex];
				flagSequence = flagPos.sequence;			
			}

			// The trial loop left the tile at the last slot and orientation it tried, so it is
			// moved to the chosen slot, reset, and then rotated by the stored direction.
			tilesMgr.ResetNewTilePos(bestPlaceTileBack.transform.position);
			tc.SetIndex(btc.GetIndexX(), btc.GetIndexY());
			tc.ResetRotate();
			tc.Net_RotateTile(rotCount);

			// With an AI user ID, the border uses that player's color index and the result is sent
			// to the network instead of ending the round locally.
			if( aiUserID > -1 )
			{
                tc.Net_PlaceFlag(flagSequence, placeColor);
                tc.PlaceBorder(color_index);
				tc.ConfirmTile();
				
				NetManager.Instance().netSendMsg.ccs.Send_GameRoundPrepareEnd( tc, aiUserID );
			}
			else
			{			
                // The local path always uses border 1, then closes the round, starts the next one,
                // hides the buttons and resets the countdown.
                tc.Net_PlaceFlag(flagSequence, placeColor);
                tc.PlaceBorder(1);
                tc.ConfirmTile();
				tilesMgr.MoveCamera();

				tilesMgr.CalcLastRoundData(false);
				tilesMgr.RoundStart();
				gameBottomDlg.SetBtnsVisible(false, 0);
				gameBottomDlg.ResetCountdownTime();

				// The count shown excludes the starting tile: with maxTileCount 71 and a current
				// index of 10, placeCount is 9 and 61 is shown.
				int placeCount = tilesMgr.GetCurTileIndex() - 1;
        		gameBottomDlg.RefreshTileCount(tilesMgr.maxTileCount - 1 - placeCount);
			}
             
        }
    }
}
