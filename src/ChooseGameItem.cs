/*
 * One cell in a scrolling list of match games: it turns its list index into a game slot, shows
 * that game's name and icon, and shows and toggles the slot's selected state in the Match dialog's
 * shared chooseGameList, with a lock sprite for games the server marks locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseGameItem : MonoBehaviour
{
    [SerializeField]
    private Text gameName;
    [SerializeField]
    private Image gameIcon;
    [SerializeField]
    private Image btnChoose;

    private int id;
    private MatchGameDlg dlg;

    public void OnClick_Choose()
    {
        // The stored id is zero-based while game ids are one-based, hence id + 1; clicks on a
        // locked game do nothing.
        if (!IsGameUnlock(id + 1))
            return;
        if (dlg != null)
        {
            dlg.chooseGameList[id] = !dlg.chooseGameList[id];
            if (dlg.chooseGameList[id])
                btnChoose.sprite = dlg.sprSelect;
            else
                btnChoose.sprite = dlg.sprEmpty;

            // Deselecting any single game also clears the dialog's choose-all state.
            if(!dlg.chooseGameList[id] && dlg.bChooseAllGame)
            {
                dlg.ResetChooseAllGameBtn();
            }
        }
    }

    void ScrollCellIndex(int idx)
    {
        // Only indexes 0 to 20 are accepted, one per cell.
        if (idx < 0 || idx >= 21)
            return;
        id = idx;

        // Slots 4 and 11 are skipped: idx 3 gives id 3, idx 4 gives id 5, idx 9 gives id 10, and
        // idx 10 gives id 12, so the 21 cells cover slots 0 to 22 without 4 and 11.
        if (id >= 4)
            id++;

        if (id >= 11)
            id++;

        int gameid = id + 1;
        gameName.text = CommonFunc.GetGameChineseName(gameid);
        gameIcon.sprite = GameIconsCache.Instance().GetGameIcon(gameid);

        if (dlg == null)
        {
            // The dialog is looked up once by its hierarchy path and then kept; until it is found
            // the selection sprite is left unchanged.
            GameObject dlgObj = GameObject.Find("/Canvas/UIRoot/ReUseUI/Match");
            if (dlgObj != null)
                dlg = dlgObj.GetComponent<MatchGameDlg>();
        }

        if (dlg != null)
        {
            if (IsGameUnlock(gameid))
            {
                if (dlg.chooseGameList[id])
                    btnChoose.sprite = dlg.sprSelect;
                else
                    btnChoose.sprite = dlg.sprEmpty;
            }
            else
            {
                btnChoose.sprite = dlg.sprLock;
            }
        }
    }

    /// <summary>
    /// 检查游戏是否解锁
    /// </summary>
    private bool IsGameUnlock(int gameid)
    {
        // A missing list, or a game id absent from it, counts as unlocked.
        var list = NetManager.Instance().netLoudspeaker.gameInfoInMatchList;
        if (list == null)
            return true;

        for(int i = 0; i < list.Count; ++i)
        {
            if(list[i].gameid == gameid)
            {
                return list[i].unlock;
            }
        }

        return true;
    }
}
