/*
 * Drives one tile on a grid. Clicks turn it through a list of allowed orientations, it shows
 * candidate flag spots, places a flag, and scores the connected features that flag sits on.
 * Neighbours are found through the parent CCS_TilesMgr by grid index, and the tile's direct
 * (quarter turns) maps its local edges to world sides so features can be followed across tile
 * borders. Placement checks and scoring share one breadth-first walk: a flag position's sub-edges
 * are matched to the mirrored sub-edge of the neighbour, visited (tile, position) pairs are
 * recorded, and the neighbour's remaining sub-edges form the next frontier. allFlagPosInfoList
 * must be filled by InitAllFlagPosList before border, placement or score queries, since those
 * queries only see positions in that list, on this tile and on its neighbours.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCS_TileController : MonoBehaviour {

	/// <summary>
	/// Grid column and row, set by SetIndex; neighbour lookups add or subtract one from these.
	/// </summary>
	private int indexX;
	private int indexY;
    /// <summary>
    /// Current orientation in quarter turns, 0 to 3. A local edge e faces world side (e + direct) %
    /// 4, where side 0 is x-1, side 1 is y-1, side 2 is x+1 and side 3 is y+1.
    /// </summary>
    private int direct;
    /// <summary>
    /// Stays -1 until SetTileID or SetRelateTileInfo sets it; InitAllFlagPosList and CalcCityScore
    /// read it.
    /// </summary>
    private int tileID = -1;
    private GameObject circle;
    private GameObject flag;
    /// <summary>
    /// Candidate-spot objects created by AddFlagBorder and destroyed together by DestroyFlagBorder.
    /// </summary>
    private List<GameObject> flagBorderList;

	/// <summary>
	/// Sum of the angles applied by RotateTile; Init and ResetRotate set it back to zero.
	/// </summary>
	private float fRotate;
	/// <summary>
	/// Local edge IDs that this tile may turn to face the related tile, copied in by
	/// SetRelateTileInfo; RotateTile steps through them in order.
	/// </summary>
	private List<int> tileEdgeRotateList;
    private int nEdgeRotateIndex;
	/// <summary>
	/// Orientation left by the previous RotateTile, or -100 as a marker that the next RotateTile is
	/// the first one since ResetRotate.
	/// </summary>
	private int nLastValue;
    /// <summary>
    /// Orientation and edge of the neighbouring tile this tile must join; their sum modulo 4
    /// selects the table in GetRotateValue.
    /// </summary>
    private int relateTileDirect;
    private int relateTileEdgeID;
    /// <summary>
    /// Data of the flag on this tile, tied to one of its flag positions; null when no flag is
    /// placed.
    /// </summary>
    private CCS_FlagData placedFlagData;

	/// <summary>
	/// Flag positions of this tile. Border, placement and score walks look positions up here,
	/// including on neighbouring tiles.
	/// </summary>
	public  List<FlagPosInfo> allFlagPosInfoList;

    /// <summary>
    /// Set when the pointer leaves the collider after a press, so that dragging off the tile does
    /// not count as a click.
    /// </summary>
    private bool bMouseExit;
    
    private void Awake() {
		Init();
	}
	
    /// <summary>
    /// Creates the lists only when they are missing, so calling it again keeps any entries already
    /// collected.
    /// </summary>
    public void Init() {
        fRotate = 0.0f;

        if (tileEdgeRotateList == null) {
            tileEdgeRotateList = new List<int>();
        }
		if(flagBorderList == null) {
			flagBorderList = new List<GameObject>();
		}
		if (allFlagPosInfoList == null) {
			allFlagPosInfoList = new List<FlagPosInfo>();
		}
    }

    /// <summary>
    /// Returns the tile to zero rotation. The -100 marker makes the next RotateTile search for an
    /// orientation from scratch instead of turning relative to the previous one.
    /// </summary>
    public void ResetRotate() {
        transform.rotation = Quaternion.Euler(Vector3.zero);

        nEdgeRotateIndex = 0;
        nLastValue = -100;
        fRotate = 0.0f;
    }

    private void OnMouseExit() {
        bMouseExit = true;
    }

    /// <summary>
    /// A new press clears the flag, so only a drag off the tile during this same press cancels the
    /// click.
    /// </summary>
    private void OnMouseDown() {
        bMouseExit = false;
    }

    /// <summary>
    /// A click rotates the tile only when network play allows input, the pointer is not over UI,
    /// and the pointer stayed on the tile since OnMouseDown.
    /// </summary>
    private void OnMouseUp() {
		if(!CCS_Data.Instance().netControllClickable) { //Online room2 invoke.
			return;
		}

        if (CCS_Data.Instance().IsPointerOverUI()) {
            return;
        }

        if (bMouseExit) {
            return;
        }

		// In the tutorial the click goes on only when indexX is 0 or indexY is 1. If the tutorial
		// object exists, it must also accept advancing with step 5.
		if(CCS_Data.runMode == RunMode.Tutorial) {
			if(indexX != 0 && indexY != 1) {
				return;
			}

			GameObject gTutorial = GameObject.Find("/Canvas/Tutorial");
			if(gTutorial != null) {
				if(!gTutorial.GetComponent<CCS_Tutorial>().GoNextStep(5)) {
					return;
				}
			}
		}

        RotateTile();
    }
	
	/// <summary>
	/// Fills allFlagPosInfoList from the tile info manager by tileID, so tileID must be set first.
	/// </summary>
	public void InitAllFlagPosList() {
		CCS_Data.Instance().tileInfoMgr.GetFlagPosByTileID(tileID, allFlagPosInfoList);
	}

    public int GetRotateCount() {
        return tileEdgeRotateList.Count;
    }

    // -1:后退 1:前进 2:不变
    private int GetRotateValue() {
        // Returns the quarter turns, from -1 to 2, that bring local edge
        // tileEdgeRotateList[nEdgeRotateIndex] to world side (nValue + 2) % 4, the side facing the
        // related tile; each table holds exactly that offset. Example: related edge 0 with direct
        // 0 gives nValue 0 and selects flipRight; for idx 0 it returns 2, and 0 + 2 = 2.
        int nRet = 0;

        int[] flipRight = {2, 1, 0, -1}; // x:0, y:1, dir:0
        int[] flipBottom = {-1, 2, 1, 0}; // x:0, y:1, dir:1
        int[] flipLeft = {0, -1, 2, 1}; // x:0, y:1, dir:2
        int[] flipTop = {1, 0, -1, 2}; // x:0, y:1, dir:3

        // nEdgeRotateIndex must be a valid index into a non-empty tileEdgeRotateList; RotateTile
        // wraps it back to 0 after each step.
        int idx = tileEdgeRotateList[nEdgeRotateIndex];
        int nValue = (relateTileEdgeID + relateTileDirect) % 4;
        switch(nValue) {
            case 0:
            nRet = flipRight[idx];
            break;

            case 1:
            nRet = flipBottom[idx];
            break;

            case 2:
            nRet = flipLeft[idx];
            break;

            case 3:
            nRet = flipTop[idx];
            break;
        }

        return nRet;
    }

    /// <summary>
    /// Each call turns the tile to the next allowed orientation and records it in direct. The first
    /// call after ResetRotate leaves the tile unrotated if a listed edge already faces the related
    /// tile; otherwise it turns to the first listed edge. Later calls turn by the difference
    /// between the new and the previous quarter-turn counts.
    /// </summary>
    public void RotateTile() {
        if (tileEdgeRotateList.Count > 0) {
            float fAngle = 0.0f;

            if (nLastValue == -100) {
                bool bFound = false;
                int nValue = (relateTileEdgeID + relateTileDirect) % 4;
                // Looks for a listed edge equal to (nValue + 2) % 4, which already faces the
                // related tile at direct 0; the switch spells this out case by case.
                for(int i = 0; i < tileEdgeRotateList.Count; i++) {
                    switch(nValue) {
                        case 0:
                        bFound = (tileEdgeRotateList[i] == 2);
                        break;

                        case 1:
                        bFound = (tileEdgeRotateList[i] == 3);
                        break;

                        case 2:
                        bFound = (tileEdgeRotateList[i] == 0);
                        break;

                        case 3:
                        bFound = (tileEdgeRotateList[i] == 1);
                        break;
                    }

                    if(bFound) {
                        // Jumps to this entry so that the increment below makes the next click
                        // move on to the entry after it.
                        nEdgeRotateIndex = i;

                        direct = 0;

                        break;
                    }
                }

                // With no match, nEdgeRotateIndex is still 0 from ResetRotate, so the first listed
                // edge is used.
                if(!bFound) {
                    int nValue2 = GetRotateValue();
                    fAngle = nValue2 * 90.0f;
                    // Adding 4 before the modulo turns -1 into 3, which keeps direct in the range
                    // 0 to 3.
                    direct = (nValue2 + 4) % 4;
                }
            } else {
				int nValue = GetRotateValue();
                // The turn is relative because transform.Rotate adds to the current rotation.
                // Example: a previous direct of 3 (from -1) and a new value of 0 give (0 - 3) * 90
                // = -270 degrees, the same end orientation as +90.
                fAngle = (nValue - nLastValue) * 90;
                direct = (((nValue) + 4) % 4);
            }

            transform.Rotate(Vector3.forward * fAngle);

            fRotate += fAngle;

            // Stored as the normalised direct, which the next relative turn subtracts.
            nLastValue = direct;

            // Advances cyclically, so repeated clicks loop through every listed orientation.
            nEdgeRotateIndex += 1;
            if (nEdgeRotateIndex >= tileEdgeRotateList.Count) {
                nEdgeRotateIndex = 0;
            }
        }
    }

    /// <summary>
    /// Fixes the tile in place: it hides the circle, disables the collider so no more mouse events
    /// arrive, and disables this component. The circle must exist, as created by AddCircle.
    /// </summary>
    public void ConfirmTile() {
        circle.GetComponent<SpriteRenderer>().enabled = false;
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        enabled = false;
    }

	/// <summary>
	/// Undoes ConfirmTile with the same three steps, and likewise needs the circle.
	/// </summary>
	public void RevertToPlaceMode() {
		circle.GetComponent<SpriteRenderer>().enabled = true;
		gameObject.GetComponent<BoxCollider2D>().enabled = true;
		enabled = true;
	}

    /// <summary>
    /// Creates the circle marker once, as a child centred on the tile, from the prefab on the
    /// parent CCS_TilesMgr; later calls do nothing while the marker exists.
    /// </summary>
    public void AddCircle() {
        if(circle != null) {
            return;
        }

        CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();
        circle = Instantiate(tilesMgr.circle_Prefab);
        circle.transform.parent = gameObject.transform;
        circle.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Destroys the circle but leaves the field set. Unity compares the destroyed object equal to
    /// null once destruction completes at the end of the frame.
    /// </summary>
    public void DestroyCircle() {
        if(circle != null) {
            Destroy(circle);
        }
    }

	/// <summary>
	/// Appends to indexList the index in allFlagPosInfoList of each position that IsFlagPlaceable
	/// accepts, and returns the same list. Unlike AddAllFlagBorders, it does not skip type 5
	/// positions.
	/// </summary>
	public List<int> GetAllSuitFlagBorderIndex(List<int> indexList) {
		for(int i = 0; i < allFlagPosInfoList.Count; i++) {
			CCS_FlagData flagData;
			bool bRet = IsFlagPlaceable(allFlagPosInfoList[i], out flagData);
			if(bRet) {
				indexList.Add(i);
			}
		}

		return indexList;
	}

	/// <summary>
	/// Adds a border object for each placeable position other than type 5, and returns true if at
	/// least one border was added.
	/// </summary>
	public bool AddAllFlagBorders() {
		CCS_FlagData flagData;
		bool bRet = false;
		for (int i = 0; i < allFlagPosInfoList.Count; i++) {
			if (allFlagPosInfoList[i].type != 5) {
				bool bAdd = IsFlagPlaceable(allFlagPosInfoList[i], out flagData);
				if (bAdd) {
					AddFlagBorder(allFlagPosInfoList[i], flagData);
					bRet = true;
				}
			}
		}

		return bRet;
	}

	/// <summary>
	/// Places the border in tile-local space at the position's pos scaled by 0.01, at z -1 and
	/// sorting order 2, so it draws over the tile. The border keeps flagData so that PlaceFlag can
	/// read it back.
	/// </summary>
	private void AddFlagBorder(FlagPosInfo flagPos, CCS_FlagData flagData) {
		CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();
		GameObject borderObj = Instantiate(tilesMgr.flagBorder_Prefab);
		borderObj.transform.parent = transform;
		borderObj.transform.localPosition = new Vector3(flagPos.pos.x * 0.01f, flagPos.pos.y * 0.01f, -1);
		SpriteRenderer renderer = borderObj.GetComponent<SpriteRenderer>();
		renderer.sortingOrder = 2;

		CCS_FlagBorderController ctrl = borderObj.GetComponent<CCS_FlagBorderController>();
		ctrl.flagData = flagData;

		flagBorderList.Add(borderObj);
	}
	
	/// <summary>
	/// Destroys every border and empties the list, so a later AddAllFlagBorders starts with none.
	/// </summary>
	public void DestroyFlagBorder() {
		if(flagBorderList.Count > 0) {
			foreach(var item in flagBorderList) { //  遍历 对象.
				Destroy(item);
			}

			flagBorderList.Clear();
		}
	}

    /// <summary>
    /// Clears both the flag object and its data, so UpdateFlagDataList and the score walks no
    /// longer see a flag here.
    /// </summary>
    public void DestroyFlag() {
        if(flag != null) {
            Destroy(flag);
            flag = null;

            placedFlagData = null;
        }
    }

	/// <summary>
	/// Puts the current player's flag onto the chosen border. The flag object is created only on
	/// the first call, and later calls move it, so the player can change the spot. Its data is
	/// replaced by the border's flagData on every call.
	/// </summary>
	public void PlaceFlag(Transform flagBorderTranform) {
        if (flag == null) {
            CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();

            if (CCS_Data.Instance().curPlayer != null) {
                int index = 0;
                // Colours map to prefab slots 0 to 4; any other colour leaves index at 0.
                switch (CCS_Data.Instance().curPlayer.flagColor) {
                    case CCS_FlagColor.Blue: index = 0; break;
                    case CCS_FlagColor.Purple: index = 1; break;
                    case CCS_FlagColor.Red: index = 2; break;
                    case CCS_FlagColor.Yellow: index = 3; break;
                    case CCS_FlagColor.Green: index = 4; break;
                }

                flag = Instantiate(tilesMgr.flag_Prefab[index]);
            }
        }

        // If curPlayer is null and there is no marker yet, there is nothing to place.
        if (flag == null) {
            return;
        }
        flag.transform.parent = transform;
		// Copying local position and rotation works because the border is also a child of this
		// tile.
		flag.transform.localPosition = flagBorderTranform.localPosition;
        flag.transform.localRotation = flagBorderTranform.localRotation;

		// The border must carry a CCS_FlagBorderController. The border's flagData object itself
		// becomes placedFlagData, so the colour written next goes into that shared object.
		placedFlagData = flagBorderTranform.gameObject.GetComponent<CCS_FlagBorderController>().flagData;
		if(CCS_Data.Instance().curPlayer != null) {
			placedFlagData.flagColor = CCS_Data.Instance().curPlayer.flagColor;
		}
    }

    /// <summary>
    /// Stores this tile's ID and the related tile's edge and orientation. It copies the allowed
    /// edges so that later changes to the caller's list have no effect here, then resets rotation
    /// so the next RotateTile starts a fresh search. rTileID is not stored.
    /// </summary>
    public void SetRelateTileInfo(int oTileID, int rTileID, int rTileEdgeID, int rTileDirect, List<int> rTileEdgeList) {
        tileID = oTileID;

        relateTileEdgeID = rTileEdgeID;
        relateTileDirect = rTileDirect;
        tileEdgeRotateList.Clear();
        for (int i = 0; i < rTileEdgeList.Count; i++) {
            tileEdgeRotateList.Add(rTileEdgeList[i]);
        }

        ResetRotate();
    }

	public void SetIndex(int x, int y) {
		indexX = x;
		indexY = y;
	}

    public void SetTileID(int nTileID) {
        tileID = nTileID;
    }

    public int GetTileID() {
        return tileID;
    }

	public int GetIndexX() {
		return indexX;
	}

	public int GetIndexY() {
		return indexY;
	}

    public int GetDirect() {
        return direct;
    }

    public GameObject GetFlag() {
        return flag;
    }

    #region Score

	/// <summary>
	/// Decides whether a flag may go on flagPosInfo by walking, breadth first, every position of
	/// the same type connected to it across tile borders. It fails if any connected position on
	/// another tile is occupied, or if an existing neighbour has no matching position. Open edges
	/// without a neighbour do not block. flagData is filled even when the result is false.
	/// </summary>
	private bool IsFlagPlaceable(FlagPosInfo flagPosInfo, out CCS_FlagData flagData) {
        flagData = new CCS_FlagData();

        flagData.tileFlagData = new CCS_TileFlagData();
        flagData.tileFlagData.tc = this;
        flagData.tileFlagData.flagPosInfo = flagPosInfo;

        // The frontier is kept in parallel lists, so index i of each list belongs to the same
        // (tile, sub-edge) entry.
        List<CCS_TileController> tcList = new List<CCS_TileController>();
        List<int> subEdgeList = new List<int>();
        List<int> grassEdgeTypeList = new List<int>();
        for (int i = 0; i < flagPosInfo.subEdgeList.Count; i++) {
            tcList.Add(this);
            subEdgeList.Add(flagPosInfo.subEdgeList[i]);
            if (flagPosInfo.type == 2) {   // grass
                grassEdgeTypeList.Add(flagPosInfo.grassEdgeTypeList[i]);
            }
        }

		List<CCS_TileController> nextTcList = new List<CCS_TileController>();
		List<int> nextSubEdgeList = new List<int>();
		List<int> nextGrassEdgeTypeList = new List<int>();
        // Holds the visited (tile, position) pairs. Without it, a ring of connected tiles would be
        // walked forever.
        List<CCS_TileFlagData> recordAllTileFlagDataList = new List<CCS_TileFlagData>();
        recordAllTileFlagDataList.Add(flagData.tileFlagData);
        
        int sz = subEdgeList.Count;
        // Each pass checks the whole frontier, then the sub-edges queued by CheckFlagPosPlaceable
        // become the next frontier. The loop ends when no new position was reached.
        while (sz > 0) {
            // 检查是否可放置
            for (int i = 0; i < sz; i++) {
                if (!CheckFlagPosPlaceable(tcList[i], subEdgeList[i], flagPosInfo.type, recordAllTileFlagDataList, nextTcList, nextSubEdgeList, nextGrassEdgeTypeList)) {
                    return false;
                }
            }

            // 保存数据
            tcList.Clear();
            subEdgeList.Clear();
            grassEdgeTypeList.Clear();
            for (int i = 0; i < nextTcList.Count; i++) {
                tcList.Add(nextTcList[i]);
                subEdgeList.Add(nextSubEdgeList[i]);
                if (flagPosInfo.type == 2) {
                    grassEdgeTypeList.Add(nextGrassEdgeTypeList[i]);
                }
            }

            nextTcList.Clear();
            nextSubEdgeList.Clear();
            nextGrassEdgeTypeList.Clear();
            
            sz = subEdgeList.Count;
        }

        return true;
    }
    
    /// <summary>
    /// Follows one sub-edge into the neighbouring tile. Sub-edges 0 to 11 come three per edge, with
    /// edge = subEdge / 3; values of 12 or more cross no edge and pass. A missing neighbour passes,
    /// and a visited position passes without expanding. An occupied position, or a neighbour with
    /// no matching position, fails.
    /// </summary>
    private bool CheckFlagPosPlaceable(CCS_TileController tc, int subEdge, int subEdgeType, List<CCS_TileFlagData> recordAllTileFlagDataList, List<CCS_TileController> nextTcList, List<int> nextSubEdgeList, List<int> nextGrassEdgeTypeList) {
        if (subEdge >= 12) {
            return true;
        }

		CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();

        int nEdgeID = subEdge / 3;
		// World side this edge faces; the switch then steps one tile in that direction. Example:
		// subEdge 7 is edge 2, and with direct 1 it faces side 3, the tile at y+1.
		int nDirect = (nEdgeID + tc.GetDirect()) % 4;
		int indexX2 = tc.GetIndexX();
		int indexY2 = tc.GetIndexY();
		switch(nDirect) {
			case 0:
			indexX2 -= 1;
			break;

			case 1:
			indexY2 -= 1;
			break;

			case 2:
			indexX2 += 1;
			break;

			case 3:
			indexY2 += 1;
			break;
		}

		CCS_TileController relateTC = tilesMgr.GetTile(indexX2, indexY2);
		if(relateTC != null) {
            int relateTileEdgeID = -1;
			// Neighbour's local edge on the opposite world side, equal to (nDirect + 2 - neighbour
			// direct) mod 4; starting from 6 and 8 keeps the result non-negative. Example: nDirect
			// 1 with neighbour direct 3 gives (8 - 1 - 3) % 4 = 0.
			switch(nDirect) {
			case 0:
			case 2:
                relateTileEdgeID = (6 - nDirect - relateTC.GetDirect()) % 4;
				break;

			case 1:
			case 3:
                relateTileEdgeID = (8 - nDirect - relateTC.GetDirect()) % 4;
				break;
			}

            // Sub-positions along two touching edges run in opposite directions, so position p
            // maps to 2 - p. Example: subEdge 3 (edge 1, position 0) meets position 2 on the
            // neighbour's edge.
            int targetSubEdge = relateTileEdgeID * 3 + (2 - subEdge % 3);

            List<int> subEdgeList = new List<int>();
            List<int> grassEdgeTypeList = new List<int>();
            int nRet = GetFlagPosRemainSubEdgeList(subEdgeType, targetSubEdge, relateTC.allFlagPosInfoList, subEdgeList, grassEdgeTypeList);
            if (nRet >= 0) {
                FlagPosInfo _flagPosInfo = relateTC.allFlagPosInfoList[nRet];

                // This position was already reached by another path, so nothing new is queued.
                for (int i = 0; i < recordAllTileFlagDataList.Count; i++) {
                    if (recordAllTileFlagDataList[i].tc == relateTC && recordAllTileFlagDataList[i].flagPosInfo == _flagPosInfo) {
                        return true;
                    }
                }

				if(tilesMgr.IsTileFlagOccupied(relateTC, _flagPosInfo)) {
					return false;
				}

                CCS_TileFlagData tileFlagData = new CCS_TileFlagData();
                tileFlagData.tc = relateTC;
                tileFlagData.flagPosInfo = _flagPosInfo;
                recordAllTileFlagDataList.Add(tileFlagData);

                // Queues the neighbour's remaining sub-edges; grass edge types are carried only
                // for type 2.
                for (int i = 0; i < subEdgeList.Count; i++) {
                    nextTcList.Add(relateTC);
                    nextSubEdgeList.Add(subEdgeList[i]);
                    if (subEdgeType == 2) {
                        nextGrassEdgeTypeList.Add(grassEdgeTypeList[i]);
                    }
                }

                return true;
            }
            return false;
		}
        
        return true;
    }

    private int GetFlagPosIndex(int type, int targetSubEdge, List<FlagPosInfo> list) {
        for (int i = 0; i < list.Count; i++) {
            if (list[i].type == type) {
                for (int j = 0; j < list[i].subEdgeList.Count; j++) {
                    if (list[i].subEdgeList[j] == targetSubEdge) {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Finds a position of the given type on the neighbour that contains targetSubEdge and returns
    /// its index, or -1 if there is none. It appends the sub-edges through which the walk goes on:
    /// for roads, all other sub-edges; for cities, one sub-edge per other edge; for grass, all
    /// other grass sub-edges plus one road-type sub-edge per other edge.
    /// </summary>
    private int GetFlagPosRemainSubEdgeList(int type, int targetSubEdge, List<FlagPosInfo> list, List<int> subEdgeList, List<int> grassEdgeTypeList) {
        int index = -1;

        for (int i = 0; i < list.Count; i++) {
            if (list[i].type == type) {
                for (int j = 0; j < list[i].subEdgeList.Count; j++) {
                    if (list[i].subEdgeList[j] == targetSubEdge) {
                        index = i;

                        // grassEdgeTypeList runs in step with subEdgeList and tags each grass
                        // sub-edge 0 for grass or 1 for road.
                        if (type == 2) { // CCS_TYPE_GRASS
                            List<int> subEdgeIDList = new List<int>();
                            for (int j2 = 0; j2 < list[i].subEdgeList.Count; j2++) {
								
                                if (list[i].grassEdgeTypeList[j2] == 0) {//Grass.
                                    if (j2 != j) {
                                        subEdgeList.Add(list[i].subEdgeList[j2]);
                                        grassEdgeTypeList.Add(0);
                                    }
                                } else if (list[i].grassEdgeTypeList[j2] == 1) { //Road.
                                    // Road-type sub-edges on the entry edge are skipped, and
                                    // subEdgeIDList keeps one per edge. Example: entering at 4
                                    // with road-type sub-edges 6 and 8 queues only 6.
                                    if (list[i].subEdgeList[j2] / 3 != list[i].subEdgeList[j] / 3) {
                                        bool bFound = false;
                                        for (int k = 0; k < subEdgeIDList.Count; k++) {
                                            if (subEdgeIDList[k] == (list[i].subEdgeList[j2] / 3)) {
                                                bFound = true;
                                                break;
                                            }
                                        }

                                        if (!bFound) {
                                            subEdgeList.Add(list[i].subEdgeList[j2]);
                                            grassEdgeTypeList.Add(1);
                                            subEdgeIDList.Add(list[i].subEdgeList[j2] / 3);
                                        }
                                    }
                                }

                            }
                        } else if (type == 3) { // CCS_TYPE_ROAD
                            for (int j2 = 0; j2 < list[i].subEdgeList.Count; j2++) {
                                if (j2 != j) {
                                    subEdgeList.Add(list[i].subEdgeList[j2]);
                                }
                            }
                        } else if (type == 4) { // CCS_TYPE_CITY
                            // Cities use the same rule: the entry edge is skipped, and only the
                            // first sub-edge of each other edge is queued.
                            List<int> subEdgeIDList = new List<int>();
                            for (int j2 = 0; j2 < list[i].subEdgeList.Count; j2++) {
                                if (list[i].subEdgeList[j2] / 3 != list[i].subEdgeList[j] / 3) {
                                    bool bFound = false;
                                    for (int k = 0; k < subEdgeIDList.Count; k++) {
                                        if (subEdgeIDList[k] == (list[i].subEdgeList[j2] / 3)) {
                                            bFound = true;
                                            break;
                                        }
                                    }

                                    if (!bFound) {
                                        subEdgeList.Add(list[i].subEdgeList[j2]);
                                        subEdgeIDList.Add(list[i].subEdgeList[j2] / 3);
                                    }
                                }
                            }
                        }

                        // Stops scanning this entry's sub-edges; later entries in the list are
                        // still checked.
                        break;
                    }
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Estimates the score of colour fc in AI mode, in which CalcScoreForAllTileFlagData sets no
    /// score status. It adds the pre-placed flag, if any, and every flag in flagDataList of colour
    /// fc, split into completed and uncompleted totals.
    /// </summary>
    public void CalcScoreFromFlagDataIntoList(CCS_FlagData preplacedFlagData, CCS_FlagColor fc, List<CCS_FlagData> flagDataList, bool bFinalRound, out int nCompleteScore, out int nUnCompleteScore) {
        nCompleteScore = 0;
        nUnCompleteScore = 0;

        // 给当前玩家预放置的旗子记分
        if (preplacedFlagData != null) {
            bool bCompleted;
            int score = GetScoreFromFlagData(preplacedFlagData, bFinalRound, out bCompleted, true);
            if (bCompleted) {
                nCompleteScore += score;
            } else {
                nUnCompleteScore += score;
            }
        }

        for (int i = flagDataList.Count - 1; i >= 0; i--) {
            // 给当前玩家的旗子记分
            if (flagDataList[i].flagColor != fc) {
                continue;
            }

            bool bCompleted;
            int score = GetScoreFromFlagData(flagDataList[i], bFinalRound, out bCompleted, true);
            if (bCompleted) {
                nCompleteScore += score;
            } else {
                nUnCompleteScore += score;
            }
        }
    }

    /// <summary>
    /// Adds this tile's flag data only while both the flag object and its data exist.
    /// </summary>
    public void UpdateFlagDataList(List<CCS_FlagData> flagDataList) {
        if (flag != null) {
            if(placedFlagData != null) {
                flagDataList.Add(placedFlagData);
            }
        }
    }

    /// <summary>
    /// Finds flags whose feature now scores. It either queues them on the manager for the fly
    /// animation or, during record playback, applies the score to the UI and removes the flag at
    /// once. Scored entries are removed from flagDataList in both cases.
    /// </summary>
    public void UpdateFlagDataScore(List<CCS_FlagData> flagDataList, bool bFinalRound) {
        List<int> needRemoveList = new List<int>();

        // Indices are gathered from the end, so needRemoveList is descending and RemoveAt below
        // never shifts an index that is still waiting to be removed.
        for (int i = flagDataList.Count - 1; i >= 0; i--) {
            if (UpdateAllFlagScore(flagDataList[i], bFinalRound)) {
                needRemoveList.Add(i);
            }
        }
        
		// A non-empty record list marks playback of a recording.
		bool bRecordPlay = CCS_Data.Instance().recordDataList.Count > 0;

        CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();
        // Cleared first so that the animation handles only this call's flags.
        tilesMgr.needDelFlagDataList.Clear();

        for(int i = 0; i < needRemoveList.Count; i++) {
			int index = needRemoveList[i];
			CCS_FlagData flagData = flagDataList[index];

			if (!bRecordPlay) {  // 记分在录像模式时不用下旗子
				tilesMgr.needDelFlagDataList.Add(flagData);
            } else {
                tilesMgr.RefreshUIPlayerScore(flagData.flagColor, flagData.score);

                CCS_TileController tc_ = flagData.tileFlagData.tc;
                tc_.DestroyFlag();
            }

            flagDataList.RemoveAt(index);
        }

		if (!bRecordPlay) {  // 记分在录像模式时不用下旗子
			tilesMgr.AnimFlagFly(bFinalRound);
		}
    }

    /// <summary>
    /// A flag is released when its feature scored, is complete, or the final round is being scored.
    /// </summary>
    private bool UpdateAllFlagScore(CCS_FlagData flagData, bool bFinalRound) {
        if (flagData != null) {
            bool bCompleted;
            int score = GetScoreFromFlagData(flagData, bFinalRound, out bCompleted);
            if (score > 0 || bCompleted || bFinalRound) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scores one flag by feature type: 1 temple, 2 grass, 3 road, 4 city. A flag whose score
    /// status is not 0 returns its stored score and counts as completed. Roads, cities and grass
    /// pass their raw score to CalcScoreForAllTileFlagData, which gives it only to the leading
    /// colours; temples skip that step. flagData.tileList is cleared and refilled with the
    /// feature's tiles.
    /// </summary>
    public int GetScoreFromFlagData(CCS_FlagData flagData, bool bFinalRound, out bool bComplete, bool bInAICalcMode = false) {
        if(flagData.scoreStatus != 0) { // CCS_FlagScoreStatus.None
            bComplete = true;
            return flagData.score;
        }
        
		CCS_TileController tc = flagData.tileFlagData.tc;
        List<CCS_TileController> tileList = flagData.tileList;
        tileList.Clear();

		int nFlagType = flagData.tileFlagData.flagPosInfo.type;
        bComplete = false;
		switch(nFlagType) {
			case 1://TEMPLE
			tc.GetScoreFromTemple(tileList);
			// The list holds this tile plus its existing neighbours among the 8 around it.
			// Example: 5 tiles score 5 in the final round and 0 before it.
			bComplete = (tileList.Count == 9);

			int nNum = 0;
			if(bComplete) {
				//完成得分
				nNum = 9;
			} else if(bFinalRound) {
				//未完成按实际得分
				nNum = tileList.Count;
			}
            flagData.score = nNum;
			return nNum;

			case 2://GRASS
			// Fields score only in the final round, and bComplete stays false.
			if(bFinalRound) {
				int nScore = tc.GetScoreFromGrass(flagData, bInAICalcMode);
				return nScore;
			}
			break;

			case 3://ROAD
			List<CCS_TileFlagData> tileFlagDataList = new List<CCS_TileFlagData>();
			// The score is the tile count if the road is complete or the final round is being
			// scored, otherwise 0. Example: a road over 4 tiles gives 4.
			bComplete = tc.GetCompleteFromRoad(flagData.tileFlagData, tileList, tileFlagDataList, bFinalRound);

			int nNum2 = 0;
			if(bComplete) {
				//完成得分
				nNum2 = tileList.Count;
			} else if(bFinalRound) {
				//未完成按实际得分
				nNum2 = tileList.Count;
			}
            
			nNum2 = CalcScoreForAllTileFlagData(flagData, tileFlagDataList, nNum2, bInAICalcMode);
			return nNum2;

			case 4://CITY
			List<CCS_TileFlagData> tileFlagDataList2 = new List<CCS_TileFlagData>();
			// Complete cities score twice CalcCityScore, and unfinished ones score it once in the
			// final round. Example: 3 tiles, one of them with a bonus ID, give 4, or 8 when
			// complete.
			bComplete = tc.GetCompleteFromCity(flagData.tileFlagData, tileList, tileFlagDataList2, bFinalRound);

			int nCityScore = CalcCityScore(tileList);
			int nNum3 = 0;
			if(bComplete) {
				//完成得分
				nNum3 = 2 * nCityScore;
			} else if(bFinalRound) {
				//未完成按实际得分
				nNum3 = nCityScore;
			}
			nNum3 = CalcScoreForAllTileFlagData(flagData, tileFlagDataList2, nNum3, bInAICalcMode);
			return nNum3;
		}

		return 0;
	}

    /// <summary>
    /// Walks the whole field in final-round mode, so gaps do not stop the walk, and gives 3 points
    /// for each complete city in the manager's list that borders the field. Example: two bordering
    /// cities give 6 before the majority check.
    /// </summary>
    private int GetScoreFromGrass(CCS_FlagData flagData, bool bInAICalcMode) {
        List<CCS_TileController> tileList = new List<CCS_TileController>();
        List<CCS_TileFlagData> recordAllTileFlagDataList = new List<CCS_TileFlagData>();
        // The positions visited here become the field used for both the city check and the
        // majority count.
        flagData.tileFlagData.tc.GetCompleteFromGrass(flagData.tileFlagData, tileList, recordAllTileFlagDataList, true);

        CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();

        int nComSum = 0;
        int cnt = tilesMgr.cityCompleteTileList.Count;
        for(int i = 0; i < cnt; i++) {
            List<CCS_TileFlagData> tfdList_city = tilesMgr.cityCompleteTileList[i];
            if (IsCompleteCityTileInList(tfdList_city, recordAllTileFlagDataList)) {
                nComSum += 1;
            }
        }
        int nNum3 = 3 * nComSum;
        nNum3 = CalcScoreForAllTileFlagData(flagData, recordAllTileFlagDataList, nNum3, bInAICalcMode);

        return nNum3;
    }

    /// <summary>
    /// Counts flags per colour on the positions in recordAllTileFlagDataList; a tile's flag counts
    /// only when it sits on the listed position of that tile. Every colour at the highest count
    /// shares the score. Example: flags Blue, Blue, Red give Blue 2 and Red 1, so the Red flag is
    /// marked uncompleted with 0. A score of 0 or less returns 0 and changes nothing.
    /// </summary>
    private int CalcScoreForAllTileFlagData(CCS_FlagData flagData, List<CCS_TileFlagData> recordAllTileFlagDataList, int score, bool bInAICalcMode) {
        if (score <= 0) {
            return 0;
        }

        int[] flagTypeCount = new int[8];
        CCS_FlagData fd = null;
        FlagPosInfo fpi = null;
		int nTypeIndex = 0;
        int nMaxCount = 0;
        
        for (int i = 0; i < recordAllTileFlagDataList.Count; i++) {
            fd = recordAllTileFlagDataList[i].tc.placedFlagData;

			// 只有根据当前遍历到的该Tile放置的这个FlagPsotType，才算数
			if (fd == null || (int)fd.flagColor >= 5) {
				continue;
            }

            fpi = fd.tileFlagData.flagPosInfo;
            if(recordAllTileFlagDataList[i].flagPosInfo != fpi) {
                continue;
            }

            nTypeIndex = (int)fd.flagColor;
            flagTypeCount[nTypeIndex]++;

            if (nMaxCount < flagTypeCount[nTypeIndex]) {
                nMaxCount = flagTypeCount[nTypeIndex];
            }
        }

        // AI mode only reports whether flagData's colour is among the leaders, and writes nothing.
        if(bInAICalcMode) {
            nTypeIndex = (int)flagData.flagColor;
            if (nMaxCount == flagTypeCount[nTypeIndex]) {
                return score;
            } else {
                return 0;
            }
        }

        nTypeIndex = (int)flagData.flagColor;

        // When flagData's colour leads, it and every other leading flag are marked complete
        // (status 2), and trailing flags get status 1 and score 0. If flagData's colour does not
        // lead, nothing is written and the stored score is returned.
        if(nMaxCount == flagTypeCount[nTypeIndex]) {
            int[] flagTypeCount2 = new int[8];
            flagData.scoreStatus = 2; // CCS_FlagScoreStatus.Complete
            flagData.score = score;

            // Marks flagData's colour as paid. Other flags of that colour get status 2 but keep
            // their existing score, and for each other leading colour only its first flag receives
            // the score.
            flagTypeCount2[nTypeIndex]++;
            for(int j = 0; j < recordAllTileFlagDataList.Count; j++) {
                fd = recordAllTileFlagDataList[j].tc.placedFlagData;

				// 只有根据当前遍历到的该Tile放置的这个FlagPsotType，才算数
				if (fd == null || (int)fd.flagColor >= 5) {
					continue;
				}

                fpi = fd.tileFlagData.flagPosInfo;
                if(recordAllTileFlagDataList[j].flagPosInfo != fpi) {
                    continue;
                }

                if(flagData == fd) {
                    continue;
                }

                nTypeIndex = (int)fd.flagColor;
                if (nMaxCount == flagTypeCount[nTypeIndex]) {
                    fd.scoreStatus = 2; // CCS_FlagScoreStatus.Complete
                    if (flagTypeCount2[nTypeIndex] == 0) {
                        flagTypeCount2[nTypeIndex]++;
                        fd.score = score;
                    }
                } else {
                    fd.scoreStatus = 1; // CCS_FlagScoreStatus.UnCompleted
                    fd.score = 0;
                }

		        // Every other counted flag receives a copy of flagData's tile list.
		        fd.tileList.Clear();
                for(int k = 0; k < flagData.tileList.Count; k++) {
                    fd.tileList.Add(flagData.tileList[k]);
                }
            }
        }

        return flagData.score;
    }

    /// <summary>
    /// True when the city and the field share a tile, the city position on that tile has more than
    /// one sub-edge, and one of that position's cityOwnGrassSubEdgeList entries belongs to the
    /// field's position there.
    /// </summary>
    private bool IsCompleteCityTileInList(List<CCS_TileFlagData> tfdList, List<CCS_TileFlagData> grassTileList) {
        for (int i = 0; i < tfdList.Count; i++) {
            for(int j2 = 0; j2 < grassTileList.Count; j2++) {
                if (tfdList[i].tc == grassTileList[j2].tc) {
                    int nSubSz = tfdList[i].flagPosInfo.subEdgeList.Count;
                    if (nSubSz > 1) {
                        for (int k = 0; k < tfdList[i].flagPosInfo.cityOwnGrassSubEdgeList.Count; k++) {
                            int edgeID = tfdList[i].flagPosInfo.cityOwnGrassSubEdgeList[k];
                            if (grassTileList[j2].flagPosInfo.subEdgeList.Contains(edgeID)) {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

	/// <summary>
	/// Adds to cityCompleteTileList each complete city reached from this tile's city positions. The
	/// walk runs in non-final mode, so it stops at the first open edge. Only positions whose tileID
	/// is 8 are checked against existing entries with CompareCityList; all others are added as
	/// found.
	/// </summary>
	public void UpdateCompleteCityList(List<List<CCS_TileFlagData>> cityCompleteTileList) {
        for (int i = 0; i < allFlagPosInfoList.Count; i++) {
            FlagPosInfo flagPosInfo = allFlagPosInfoList[i];
            if (flagPosInfo.type == 4) { // CITY
                List<CCS_TileController> tileList = new List<CCS_TileController>();
                List<CCS_TileFlagData> tileFlagDataList = new List<CCS_TileFlagData>();

                CCS_TileFlagData tileFlagData = new CCS_TileFlagData();
                tileFlagData.tc = this;
                tileFlagData.flagPosInfo = flagPosInfo;
                
                bool bRet = GetCompleteFromCity(tileFlagData, tileList, tileFlagDataList, false);
                if (bRet) {
					if (flagPosInfo.tileID == 8) {
						bool bFound = false;
						for (int j = 0; j < cityCompleteTileList.Count; j++) {
							bool bRet2 = CompareCityList(cityCompleteTileList[j], tileFlagDataList);
							if (bRet2) {
								bFound = true;
								break;
							}
						}

						if (!bFound) {
							cityCompleteTileList.Add(tileFlagDataList);
						}
					} else {
						cityCompleteTileList.Add(tileFlagDataList);
					}
                }
            }
        }
    }

    private void DebugPrintCompleteCity(int index, int x, int y, List<CCS_TileFlagData> srcList, List<CCS_TileFlagData> destList) {
        if (indexX == x && indexY == y) {
            string str = string.Format(">> [{0}] ", index);
            for (int i = 0; i < srcList.Count; i++) {
                str += string.Format("[{0},{1}] ", srcList[i].tc.indexX, srcList[i].tc.indexY);
            }

            str += "\n-- ";
            for (int i = 0; i < destList.Count; i++) {
                str += string.Format("[{0},{1}] ", destList[i].tc.indexX, destList[i].tc.indexY);
            }

            Debug.Log(str);
        }
    }

    /// <summary>
    /// The lists are equal when they have the same length and each source tile appears in the
    /// destination; positions are not compared. Example: [A, B] and [B, A] match.
    /// </summary>
    private bool CompareCityList(List<CCS_TileFlagData> srcList, List<CCS_TileFlagData> destList) {
        if (srcList.Count != destList.Count) {
            return false;
        }

        int nNum = 0;
        for (int i = 0; i < srcList.Count; i++) {
            for (int j2 = 0; j2 < destList.Count; j2++) {
                if (srcList[i].tc == destList[j2].tc) {
                    nNum += 1;
                    break;
                }
            }
        }

        return nNum == srcList.Count;
    }

    /// <summary>
    /// The score is the tile count plus one for each tile whose tileID is in the listed set.
    /// Example: three tiles, one with ID 5, give 4.
    /// </summary>
    private int CalcCityScore(List<CCS_TileController> tileList) {
        int score = 0;
        for (int i = 0; i < tileList.Count; i++) {
            int _id = tileList[i].tileID;
            if (_id == 2 || _id == 5 || _id == 12 || _id == 14 || _id == 16 || _id == 18) {
                score += 1;
            }
        }
        score += tileList.Count;

        return score;
    }

	/// <summary>
	/// Adds this tile and every existing tile of the 3 by 3 block around it, so a count of 9 means
	/// the tile is fully surrounded.
	/// </summary>
	private void GetScoreFromTemple(List<CCS_TileController> tileList) {
		tileList.Add(this);

		CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();

		for(int i = 0; i < 8; i++) {
			int x2 = indexX;
			int y2 = indexY;
			switch(i) {
				case 0:
				x2 -= 1;
				y2 += 1;
				break;

				case 1:
				x2 -= 1;
				break;

				case 2:
				x2 -= 1;
				y2 -= 1;
				break;

				case 3:
				y2 -= 1;
				break;

				case 4:
				x2 += 1;
				y2 -= 1;
				break;

				case 5:
				x2 += 1;
				break;

				case 6:
				x2 += 1;
				y2 += 1;
				break;

				case 7:
				y2 += 1;
				break;
			}

			CCS_TileController relateTC = tilesMgr.GetTile(x2, y2);
			if(relateTC != null) {
				tileList.Add(relateTC);
			}
		}
	}
	
	/// <summary>
	/// Breadth-first walk of a field through GetPairSubEdge. It fills tileList with distinct tiles
	/// and recordAllTileFlagDataList with visited positions. Outside the final round it returns
	/// false at the first open or unmatched edge; in the final round it keeps walking to collect
	/// the whole field and returns false at the end.
	/// </summary>
	private bool GetCompleteFromGrass(CCS_TileFlagData tfd, List<CCS_TileController> tileList, List<CCS_TileFlagData> recordAllTileFlagDataList, bool bFinalRound) {
        List<int> subEdgeList = tfd.flagPosInfo.subEdgeList;
        List<int> grassEdgeTypeList = tfd.flagPosInfo.grassEdgeTypeList;
        int nFlagType = tfd.flagPosInfo.type;

        CCS_TileController curTC = null;
        List<CCS_TileController> tcList = new List<CCS_TileController>();
        List<int> tcSubEdgeList = new List<int>();
        List<int> mGrassEdgeTypeList = new List<int>();
        for (int i = 0; i < subEdgeList.Count; i++) {
            tcList.Add(this);
            tcSubEdgeList.Add(subEdgeList[i]);
            mGrassEdgeTypeList.Add(grassEdgeTypeList[i]);
        }
        
        bool bRet = true;
		int subEdge = 0;
        int _edgeID = 0;
        int _grassEdgeType = 0;
        CCS_TileController tempTC = null;
		int tempEdgeID = -1;
        List<CCS_TileController> nextTcList = new List<CCS_TileController>();
        List<int> nextSubEdgeList = new List<int>();
        List<int> nextGrassEdgeTypeList = new List<int>();
        
        recordAllTileFlagDataList.Add(tfd);
		tileList.Add(this);

		int sz = tcSubEdgeList.Count;
		while(sz > 0) {
            for (int i = 0; i < sz; i++) {
                curTC = tcList[i];
                subEdge = tcSubEdgeList[i];
				_grassEdgeType = mGrassEdgeTypeList[i];

				// For road-type entries, a run of frontier entries on the same tile and edge is
				// walked only once. Only the directly previous entry is compared, and tempTC and
				// tempEdgeID carry over between passes.
				if (_grassEdgeType == 1) {
					_edgeID = subEdge / 3;

					if (tempTC == curTC && _edgeID == tempEdgeID) {
						continue;
					} else {
						tempTC = curTC;
						tempEdgeID = _edgeID;
					}
				}

                bool bRet2 = curTC.GetPairSubEdge(subEdge, nFlagType, tileList, recordAllTileFlagDataList, nextTcList, nextSubEdgeList, nextGrassEdgeTypeList);
				if (!bRet2) {
					if (!bFinalRound) {
						return false;
					} else {
						bRet = false;
					}
				}
			}
            
            tcList.Clear();
            tcSubEdgeList.Clear();
			mGrassEdgeTypeList.Clear();
            for (int i = 0; i < nextTcList.Count; i++) {
                tcList.Add(nextTcList[i]);
                tcSubEdgeList.Add(nextSubEdgeList[i]);
				mGrassEdgeTypeList.Add(nextGrassEdgeTypeList[i]);
            }

            nextTcList.Clear();
            nextSubEdgeList.Clear();
			nextGrassEdgeTypeList.Clear();
            
            sz = tcSubEdgeList.Count;
		}

		return bRet;
	}

    /// <summary>
    /// The same walk as GetCompleteFromGrass, for a road and without edge types or duplicate
    /// skipping. True means no step met an open or unmatched edge.
    /// </summary>
    private bool GetCompleteFromRoad(CCS_TileFlagData tfd, List<CCS_TileController> tileList, List<CCS_TileFlagData> recordAllTileFlagDataList, bool bFinalRound) {
        List<int> subEdgeList = tfd.flagPosInfo.subEdgeList;
        int nFlagType = tfd.flagPosInfo.type;

        CCS_TileController curTC = null;
        List<CCS_TileController> tcList = new List<CCS_TileController>();
        List<int> tcSubEdgeList = new List<int>();
        for (int i = 0; i < subEdgeList.Count; i++) {
            tcList.Add(this);
            tcSubEdgeList.Add(subEdgeList[i]);
        }

        bool bRet = true;
        int subEdge = 0;
        List<CCS_TileController> nextTcList = new List<CCS_TileController>();
        List<int> nextSubEdgeList = new List<int>();

        recordAllTileFlagDataList.Add(tfd);
        tileList.Add(this);

        int sz = tcSubEdgeList.Count;
        while (sz > 0) {
            for (int i = 0; i < sz; i++) {
                subEdge = tcSubEdgeList[i];
                curTC = tcList[i];
                bool bRet2 = curTC.GetPairSubEdge(subEdge, nFlagType, tileList, recordAllTileFlagDataList, nextTcList, nextSubEdgeList);
                if (!bRet2) {
                    if (!bFinalRound) {
                        return false;
                    } else {
                        bRet = false;
                    }
                }
            }
            
            tcList.Clear();
            tcSubEdgeList.Clear();
            for (int i = 0; i < nextTcList.Count; i++) {
                tcList.Add(nextTcList[i]);
                tcSubEdgeList.Add(nextSubEdgeList[i]);
            }

            nextTcList.Clear();
            nextSubEdgeList.Clear();
            
            sz = tcSubEdgeList.Count;
        }

        return bRet;
    }
    
    /// <summary>
    /// The same walk for a city; true means no step met an open or unmatched edge.
    /// </summary>
    private bool GetCompleteFromCity(CCS_TileFlagData tfd, List<CCS_TileController> tileList, List<CCS_TileFlagData> recordAllTileFlagDataList, bool bFinalRound) {
        List<int> subEdgeList = tfd.flagPosInfo.subEdgeList;
        int nType = tfd.flagPosInfo.type;

        CCS_TileController curTC = null;
        List<CCS_TileController> tcList = new List<CCS_TileController>();
        List<int> tcSubEdgeList = new List<int>();
        for(int i = 0; i < subEdgeList.Count; i++) {
            tcList.Add(this);
            tcSubEdgeList.Add(subEdgeList[i]);
        }
        
        bool bRet = true;
		int subEdge = 0;
        int edgeID = 0;
        CCS_TileController tempTC = null;
        int tempEdge = -1;
        List<CCS_TileController> nextTcList = new List<CCS_TileController>();
        List<int> nextSubEdgeList = new List<int>();
        
        recordAllTileFlagDataList.Add(tfd);
		tileList.Add(this);

		int sz = tcSubEdgeList.Count;
		while(sz > 0) {
            for (int i = 0; i < sz; i++) {
                curTC = tcList[i];
                subEdge = tcSubEdgeList[i];

                // 相邻连接的是边的话，同样的 tileID 和 edgeID 只进入第一次，即使是在循环中
                edgeID = subEdge / 3;
                // Only the directly previous entry is compared, and tempTC and tempEdge persist
                // across passes of the while loop.
                if (tempTC == curTC && edgeID == tempEdge) {
                    continue;
                } else {
                    tempTC = curTC;
                    tempEdge = edgeID;
                }
                
                bool bRet2 = curTC.GetPairSubEdge(subEdge, nType, tileList, recordAllTileFlagDataList, nextTcList, nextSubEdgeList);
				if (!bRet2) {
					if (!bFinalRound) {
						return false;
					} else {
						bRet = false;
					}
				}
			}
            
            tcList.Clear();
            tcSubEdgeList.Clear();
            for (int i = 0; i < nextTcList.Count; i++) {
                tcList.Add(nextTcList[i]);
                tcSubEdgeList.Add(nextSubEdgeList[i]);
            }

            nextTcList.Clear();
            nextSubEdgeList.Clear();
            
            sz = tcSubEdgeList.Count;
		}

		return bRet;
	}

	/// <summary>
	/// Crosses one sub-edge into the neighbour, using the same side and mirrored-position maths as
	/// CheckFlagPosPlaceable, but it ignores occupation and adds the neighbour to tileList only
	/// once. Returns false when there is no neighbour or it has no matching position; a visited
	/// position returns true without queuing. nextGrassEdgeTypeList must be passed when subEdgeType
	/// is 2.
	/// </summary>
	private bool GetPairSubEdge(int subEdge, int subEdgeType, List<CCS_TileController> tileList, List<CCS_TileFlagData> recordAllTileFlagDataList,
        List<CCS_TileController> nextTcList, List<int> nextSubEdgeList, List<int> nextGrassEdgeTypeList = null) {
		int nEdgeID = subEdge / 3;
		int nDirect = (nEdgeID + direct) % 4;
		int indexX2 = indexX;
		int indexY2 = indexY;
		switch(nDirect) {
			case 0:
			indexX2 -= 1;
			break;
			
			case 1:
			indexY2 -= 1;
			break;
			
			case 2:
			indexX2 += 1;
			break;
			
			case 3:
			indexY2 += 1;
			break;
		}

		CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();
		CCS_TileController relateTC = tilesMgr.GetTile(indexX2, indexY2);
		if(relateTC != null) {
            int relateTileEdgeID = -1;
			switch(nDirect) {
			case 0:
			case 2:
                relateTileEdgeID = (6 - nDirect - relateTC.GetDirect()) % 4;
				break;

			case 1:
			case 3:
                relateTileEdgeID = (8 - nDirect - relateTC.GetDirect()) % 4;
				break;
			}
            
            int targetSubEdge = relateTileEdgeID * 3 + (2 - subEdge % 3);

            List<int> subEdgeList = new List<int>();
            List<int> grassEdgeTypeList = new List<int>();
            int nRet = GetFlagPosRemainSubEdgeList(subEdgeType, targetSubEdge, relateTC.allFlagPosInfoList, subEdgeList, grassEdgeTypeList);
            if (nRet >= 0) {
                FlagPosInfo _flagPosInfo = relateTC.allFlagPosInfoList[nRet];

                for (int i = 0; i < recordAllTileFlagDataList.Count; i++) {
                    if (recordAllTileFlagDataList[i].tc == relateTC && recordAllTileFlagDataList[i].flagPosInfo == _flagPosInfo) {
                        return true;
                    }
                }

                CCS_TileFlagData tileFlagData = new CCS_TileFlagData();
                tileFlagData.tc = relateTC;
                tileFlagData.flagPosInfo = _flagPosInfo;
                recordAllTileFlagDataList.Add(tileFlagData);

                for (int i = 0; i < subEdgeList.Count; i++) {
                    nextTcList.Add(relateTC);
                    nextSubEdgeList.Add(subEdgeList[i]);
                    if (subEdgeType == 2) {
                        nextGrassEdgeTypeList.Add(grassEdgeTypeList[i]);
                    }
                }

                if (!tileList.Contains(relateTC)) {
                    tileList.Add(relateTC);
                }

                return true;
            }
		}

	    return false;
	}

    #endregion

    #region Record

    /// <summary>
    /// Returns the sequence of the position the flag sits on, or -1 without flag data.
    /// Net_PlaceFlag takes such a number as an index into the tile info manager's flagPosInfoList.
    /// </summary>
    public int GetPlacedFlagDataSequence() {
        if (placedFlagData == null || placedFlagData.tileFlagData == null) {
            return -1;
        }

        return placedFlagData.tileFlagData.flagPosInfo.sequence;
    }
    
    /// <summary>
    /// Returns CCS_FlagColor.None when no flag data is set.
    /// </summary>
    public CCS_FlagColor GetPlacedFlagDataFlagColor() {
        if (placedFlagData == null) {
            return CCS_FlagColor.None;
        }

        return placedFlagData.flagColor;
    }

    #endregion
    
    #region Net

    /// <summary>
    /// Applies a remote orientation. transform.Rotate is relative, so the tile ends at dir quarter
    /// turns only if it starts unrotated. Example: dir 3 turns it by 270 degrees.
    /// </summary>
    public void Net_RotateTile(int dir) {
        direct = dir;

        float fAngle = direct * 90;
        transform.Rotate(Vector3.forward * fAngle);
    }

    /// <summary>
    /// Places a remote flag by position index; -1, or an index past the end of the manager's list,
    /// is ignored. The flag object is created once and moved on later calls. placedFlagData is
    /// rebuilt each time with colour fc and this tile. Unlike PlaceFlag, no rotation is set.
    /// </summary>
    public void Net_PlaceFlag(int seq, CCS_FlagColor fc) {
        if (seq == -1 || seq >= CCS_Data.Instance().tileInfoMgr.flagPosInfoList.Count) {
            return;
        }

        if (flag == null) {
            CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();

            int index = 0;
            switch (fc) {
                case CCS_FlagColor.Blue: index = 0; break;
                case CCS_FlagColor.Purple: index = 1; break;
                case CCS_FlagColor.Red: index = 2; break;
                case CCS_FlagColor.Yellow: index = 3; break;
                case CCS_FlagColor.Green: index = 4; break;
            }

            flag = Instantiate(tilesMgr.flag_Prefab[index]);
        }

        FlagPosInfo flagPosInfo = CCS_Data.Instance().tileInfoMgr.flagPosInfoList[seq];
        flag.transform.parent = transform;
        // Uses the same 0.01 scale and z -1 as AddFlagBorder.
        flag.transform.localPosition = new Vector3(flagPosInfo.pos.x * 0.01f, flagPosInfo.pos.y * 0.01f, -1);

        placedFlagData = new CCS_FlagData();
        placedFlagData.flagColor = fc;

        placedFlagData.tileFlagData = new CCS_TileFlagData();
        placedFlagData.tileFlagData.tc = this;
        placedFlagData.tileFlagData.flagPosInfo = flagPosInfo;
    }
	
	/// <summary>
	/// Moves the manager's preset border object nIndex to the centre of this tile and shows it; an
	/// index outside lastStep_borders is ignored.
	/// </summary>
	public void PlaceBorder(int nIndex) {
		CCS_TilesMgr tilesMgr = gameObject.GetComponentInParent<CCS_TilesMgr>();

		if(nIndex >= 0 && nIndex < tilesMgr.lastStep_borders.Length) {
			GameObject borderObj = tilesMgr.lastStep_borders[nIndex];
			borderObj.SetActive(true);
			borderObj.transform.SetParent(this.transform);
			borderObj.transform.localPosition = Vector3.zero;
		}
	}
    #endregion
}
