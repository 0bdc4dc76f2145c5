/*
 * Fills one row of the other-player game list. ScrollCellIndex receives a row index, finds the
 * OtherPlayerDlg under the root path from CommonFunc.GetOtherPlayerRootPath, and passes that
 * dialog's unlocked game at the index to Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherPlayerItem : MonoBehaviour
{
    private void ScrollCellIndex(int idx)
    {
        string rootPath = CommonFunc.GetOtherPlayerRootPath(false);
        GameObject OtherPlayer = GameObject.Find(rootPath + "/OtherPlayer");
        OtherPlayerDlg otherPlayerDlg = OtherPlayer.GetComponent<OtherPlayerDlg>();
        // An index past the end of the list leaves the row unchanged.
        if (idx >= otherPlayerDlg.unlockGameDataList.Count)
            return;
        Refresh(otherPlayerDlg.unlockGameDataList[idx], idx);
    }

    internal void Refresh(UserGameData itemData, int itemDataIndex)
    {
        Text tNum = transform.Find("TextNum").GetComponent<Text>();
        // Row numbers start from 1, so index 0 reads "1".
        tNum.text = string.Format("{0}", itemDataIndex + 1);

        Text tName = transform.Find("TextName").GetComponent<Text>();
        tName.text = itemData.gamename;

        Text tLevel = transform.Find("TextLevel").GetComponent<Text>();
        tLevel.text = string.Format("Lv.{0}", itemData.level.ToString());

        RectangleImage imageHead = transform.Find("ImageHead").GetComponent<RectangleImage>();
        // The game icon loads asynchronously through this row's own AsyncImageDownload, not the
        // head image's.
        gameObject.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(itemData.gameiconurl, imageHead);

        Text tWin = transform.Find("TextWin").GetComponent<Text>();
        tWin.text = "全场最佳次数：" + itemData.winbout.ToString();

        Text tPlayCount = transform.Find("PlayCount").GetComponent<Text>();
        tPlayCount.text = "总场数：" + itemData.totalbout.ToString();

        Text tStandings = transform.Find("TextStandings").GetComponent<Text>();
        tStandings.text = "战力：" + itemData.standings.ToString();

        Text tScore = transform.Find("Score").GetComponent<Text>();
        tScore.text = "总积分：" + itemData.score.ToString();
    }
}
