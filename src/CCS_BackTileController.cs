/*
 * Represents an empty slot next to the placed tiles. It stores its grid index and the edge data of
 * the tile that produced it, and when clicked it places or moves the current new tile onto itself
 * through the tile manager. A click counts only if the pointer goes down and up without leaving
 * the collider, input is enabled and the pointer is not over UI. In tutorial mode only the slot at
 * index (0, 1) accepts a click, and doing so advances the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCS_BackTileController : MonoBehaviour {
    /// <summary>
    /// Grid coordinates of this slot; the tile manager places it at 1.36 world units per cell.
    /// </summary>
    int indexX,indexY;

    int relateTileID,relateTileEdgeID,relateTileDirect;
    public List<int> relateTileEdgeList;

    bool bMouseExit;

    void Awake()
    {
        relateTileEdgeList = new List<int>();        
    }

    public void SetRelateTileInfo(int tileID,int tileEdgeID,int tileDirect,List<int> tileEdgeList)
    {
        relateTileID = tileID;
        relateTileEdgeID = tileEdgeID;
        relateTileDirect = tileDirect;
        // Appends to the existing list without clearing it, so a second call would accumulate
        // entries.
        for(int i=0;i<tileEdgeList.Count;i++)
        {       
           relateTileEdgeList.Add(tileEdgeList[i]);
        }
    }

    public void SetIndex(int x, int y)
    {
        indexX = x;
        indexY = y;
    }

    public int GetIndexX()
    {
        return indexX;
    }

    public int GetIndexY()
    {
        return indexY;
    }

    void OnMouseExit()
    {
        // Set when the pointer leaves the collider and cleared on press, so a press dragged off
        // and released elsewhere is ignored.
        bMouseExit = true;
    }
    void OnMouseDown()
    {
        bMouseExit = false;
    }

    void OnMouseUp()
    {
        if( !CCS_Data.Instance().netControllClickable )
        {
            return;
        }
        if( CCS_Data.Instance().IsPointerOverUI() )
        {
            return; 
        }
        if( bMouseExit )
        {
            return; 
        }

        // In the tutorial, every slot except (0, 1) ignores clicks; the accepted click moves the
        // tutorial to step 4 before the tile is placed.
        if (CCS_Data.runMode == RunMode.Tutorial)
        {
            if (indexX != 0 || indexY != 1)
            {
                return;
            }

            GameObject goTutorial = GameObject.Find("/Canvas/Tutorial");
            if (null != goTutorial)
            {
                CCS_Tutorial tutoiral = goTutorial.GetComponent<CCS_Tutorial>();
                tutoiral.GoNextStep(4);
            }
        }
        CCS_AudioManager.Instance().PlayExfSound(AudioType.put_tile);
        PlaceNewTile();
    }

    /// <summary>
    /// The first call in a round creates the new tile here and shows the bottom buttons; later
    /// calls only move the existing tile. Both paths set the tile's index and relation data and
    /// rotate it once. The AI passes true to skip the camera move.
    /// </summary>
    public void PlaceNewTile(bool bAI=false)
    {
		GameObject goTileRoot = GameObject.Find("TileRoot");
		if (goTileRoot)
		{			
			CCS_TilesMgr tilesMgr = goTileRoot.GetComponent<CCS_TilesMgr>();

			if (tilesMgr)
			{
                CCS_TileController tc = null;
				// NewTile is null until the first placement of the round, because the tile manager
				// clears it when the round is closed.
				if (!tilesMgr.NewTile)
				{
					tilesMgr.AddTile (gameObject);
					tc = tilesMgr.NewTile.GetComponent<CCS_TileController> ();
                    tc.SetIndex(indexX, indexY);
					
					tc.SetRelateTileInfo( tilesMgr.GetCurTileID(), relateTileID,relateTileEdgeID, relateTileDirect, relateTileEdgeList);
					tc.RotateTile();
					GameObject goBottomDlg = GameObject.Find ("/Canvas/GameBottom");
					CCS_GameBottomDlg bottomDlg = goBottomDlg.GetComponent<CCS_GameBottomDlg> ();
                    if (CCS_Data.runMode == RunMode.Tutorial)
                    {
                        GameObject goTutorial = GameObject.Find("/Canvas/Tutorial");
                        bool isBtm = goTutorial.GetComponent<CCS_Tutorial>().GetBtmBtnVisible();
                        bottomDlg.SetBtnsVisible(isBtm,0);
                    } 
                    else
                    {
					    // Outside the tutorial, the bottom buttons are always shown once the tile
					    // first appears.
					    bottomDlg.SetBtnsVisible (true,0);
                    }
				}
				else
				{
					tilesMgr.ResetNewTilePos(transform.position);
					tc = tilesMgr.NewTile.GetComponent<CCS_TileController> ();
                    tc.SetIndex(indexX, indexY);
					tc.SetRelateTileInfo( tilesMgr.GetCurTileID(), relateTileID, relateTileEdgeID, relateTileDirect, relateTileEdgeList);
					tc.RotateTile();
				}
				if (!bAI)
				{
					tilesMgr.MoveCamera();
				}
			}
		}
    }
}
