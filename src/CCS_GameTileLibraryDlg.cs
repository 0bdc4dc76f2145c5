/*
 * Fills a portrait tile-library panel showing how many of each of 24 tile kinds remain. Enabling
 * it forces portrait orientation, writes the overall counter, writes each kind's count and then
 * fits the grid to the panel. Disabling it restores the previous orientation. The overall counter
 * comes from the local tile manager in Normal run mode and from the latest network game message
 * otherwise. The return handler hides the panel and shows the game bars and tile root again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CCS_GameTileLibraryDlg : MonoBehaviour
{
    public Transform tileRoot;
    [SerializeField]
    GridLayoutGroup cardContent;
    public CCS_GameTileLibraryDlg()
    {
    }

    /// <summary>
    /// The width is capped at 0.7 of the height, and 80% of it goes to the columns; cells shrink by
    /// 10% until the gap between columns reaches 5. With width 700, 4 columns and 180-wide cells,
    /// the gap goes -53.3, -29.3, -7.7, then 11.7 at about 131 wide, where it stops. The smaller
    /// size is written back to the grid, so later calls start from it.
    /// </summary>
    void RefreshTileLib()
    {
        Vector2 v2 = GetComponent<RectTransform>().rect.size;
		float dlgWitdh = v2.x <= v2.y * 0.7 ? v2.x : v2.y * 0.7f;
        float spaceX = (dlgWitdh * 0.8f - cardContent.constraintCount * cardContent.cellSize.x) / (cardContent.constraintCount - 1); 
        while (spaceX < 5f)
        {
            cardContent.cellSize = cardContent.cellSize * 0.9f;
            spaceX = (dlgWitdh * 0.8f - cardContent.constraintCount * cardContent.cellSize.x) / (cardContent.constraintCount - 1);
        }
		// Screens wider than 0.7 get no vertical gap; narrower ones get 0.7 of the horizontal gap.
		if (Screen.width / (float)Screen.height > 0.7f) {
            cardContent.spacing = new Vector2(spaceX, 0f);
		} else {
			cardContent.spacing = new Vector2(spaceX, spaceX * 0.7f);
		}
    }

    void OnEnable()
    {
        SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        RefreshTotal();
        RefreshTilesCount();
        RefreshTileLib();
    }

    void OnDisable()
    {
        SysInfo.SetLastScreenOrientation();
    }

    void RefreshTotal()
    {
        int count = 0;
        if (CCS_Data.runMode == RunMode.Normal)
        {
            GameObject tileRootGo = GameObject.Find("TileRoot");
            if (tileRootGo != null)
            {
                CCS_TilesMgr tilesMgr = tileRootGo.GetComponent<CCS_TilesMgr>();
                count = tilesMgr.GetCurTileIndex() - 1;
            }
        }
        else
        {
            NetRecvMsgCarcassonne msg = null;
            if (NetManager.Instance().netRecvMsg.gameRecvMsg is NetRecvMsgCarcassonne)
            {
                msg = (NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg;
            }
            count = msg.GetNetRecvTileIndex();
        }
        Text text = transform.Find("ImageTop/Number").GetComponent<Text>();
        // A count of 10 shows 60/72; a missing TileRoot leaves the count at 0, which shows 70/72.
        text.text = string.Format("{0}/72",70 - count);
    } 

    void RefreshTilesCount()
    { 
        string parentName = string.Empty;
        string imagePath = string.Empty;
        Text countText = null;
        Image imgShow = null;
        for (int i = 0; i < 24; i++)
        {
            //used count
            int usedCount = CCS_Data.Instance().usedTileIDArray[i];
            //total count
            int totalCount = CCS_Data.Instance().tileInfoMgr.tileCountArray[i];
            // In standard mode the kind at index 3 counts one more tile than the tile table gives.
            if (i == 3 && CCS_Data.Instance().gameMode == CarcassonneGameMode.GAMEMODE_STANDARD)
            {
                totalCount++;
            }
            parentName = string.Format("CardContent/CardInfo ({0})/Text", i);
            imagePath = string.Format("CardContent/CardInfo ({0})/Image", i);
            countText = transform.Find(parentName).GetComponent<Text>();
            imgShow = transform.Find(imagePath).GetComponent<Image>();
            int remainingCount = totalCount - usedCount;
            // The shown remainder is clamped at 0, but the branch below tests the raw difference,
            // so both used == total and overuse are drawn red with a grey image; for example,
            // total 4 and used 5 shows 0/4 in red.
            string strNum = string.Format("{0}/{1}",remainingCount < 0 ? 0 : remainingCount, totalCount);
            if (totalCount - usedCount > 0)
            {
                countText.text = strNum;
                imgShow.color = Color.white;
            }
            else
            {
                countText.text = "<color=#ff0000ff>" + strNum + "</color>";
                imgShow.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
        }
    }
    
    void SetGameTopAndBottomVisible(bool visible)
    {
        Transform trans = GameObject.Find ("Canvas").transform;
        Transform tf = trans.Find ("GameTop");
        tf.gameObject.SetActive (visible);
        tf = trans.Find ("GameBottom");
        tf.gameObject.SetActive (visible);
    }
     
    void SetTileRootVisible(bool visible)
    {
        tileRoot.gameObject.SetActive(visible);
    }
    public void OnClick_Return()
    {
        gameObject.SetActive(false);
        SetGameTopAndBottomVisible(true);
        SetTileRootVisible(true);
    }
}
