/*
 * Lets the player aim the John_H_Waston piece's arrow by clicking one of several angle buttons,
 * and works out which map tiles that arrow exposes. A click is sent to the room as the button's
 * sibling index. Applying an angle clears the old highlights, rotates the arrow, hides the button
 * group, stores the angle in the game manager and rebuilds the shared _John_H_WastonExposeList.
 * Subscribers to _johnChangeAngle are told after the list is rebuilt. A standalone in-place
 * quicksort helper sits at the end.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
public class MrJack_JohnRotateAngle : MonoBehaviour
{
    /// <summary>
    /// Degrees this button turns the arrow to; GetJohn_H_WastonExposeList handles only 330, 30, 90,
    /// 150, 210 and 270, and any other value exposes nothing.
    /// </summary>
    public int angle;
    public GameObject John_H_WastonArrow;
    void Start()
    {
        Button btn_rotateAngle = GetComponent<Button>();
        btn_rotateAngle.onClick.AddListener(AngleBtnClick);
    }
    /// <summary>
    /// Ignored while PanelMask is showing. Otherwise the room is told which button was pressed, by
    /// sibling index, unless _gullExchangeRole or GoodlayCallRole is set; CancelBtnUnable runs in
    /// both of those cases.
    /// </summary>
    public void AngleBtnClick()
    {
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            return;
        }
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf == false && !MrJack_GameDefaultManager.Instance._gullExchangeRole && !MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            JsonData jsonData = new JsonData();
            jsonData["action"] = "john_H_Waston_rotate";
            jsonData["john_H_Waston_angle_index"] = transform.GetSiblingIndex();
            NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
        }
        MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
    }
    public delegate void JohnChangeAngle();
    /// <summary>
    /// Raised at the end of ReceiveBtnClickMessage, after the new angle and exposed tiles are in
    /// place.
    /// </summary>
    public static event JohnChangeAngle _johnChangeAngle;
    /// <summary>
    /// Applies this button's angle. Old highlights are faded before the list is cleared, since
    /// afterwards those tiles can no longer be found. The rebuilt list is then tinted at half
    /// alpha, but only on its SpaceArea and Well tiles.
    /// </summary>
    public void ReceiveBtnClickMessage()
    {
        foreach (Transform child in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            Transform highLight_img = child.Find("highlight_img");
            if(highLight_img !=null)
            {
                Image highLight_Image = highLight_img.GetComponent<Image>();
                highLight_Image.color = new Color(255, 182, 182, 0);
            }
        }
        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
        // AngleAxis around Vector3.forward turns the arrow within the UI plane; hiding
        // transform.parent closes the angle buttons, and sibling index 8 sets the arrow parent's
        // drawing order.
        John_H_WastonArrow.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.parent.gameObject.SetActive(false);
        John_H_WastonArrow.transform.parent.SetSiblingIndex(8);
        MrJack_GameDefaultManager.Instance._John_H_WastonAngle = angle;
        GetJohn_H_WastonExposeList();
        foreach (Transform child in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            MrJack_MapUnit mapUnit = child.GetComponent<MrJack_MapUnit>();
            if(mapUnit.mapUnitKind == MapUnitKind.SpaceArea || 
                mapUnit.mapUnitKind == MapUnitKind.Well )
            {
                Transform highLight_img = child.Find("highlight_img");
                if(highLight_img !=null)
                {
                    Image highLight_Image = highLight_img.GetComponent<Image>();
                    highLight_Image.color = new Color(255, 182, 182, 0.5f);
                }
            }
            
        }
        if (_johnChangeAngle != null)
        {
            _johnChangeAngle();
        }
    }
    /// <summary>
    /// Same sequence as ReceiveBtnClickMessage, except that every exposed tile is tinted whatever
    /// its kind, each tile must have a highlight_img child, and _johnChangeAngle is not raised.
    /// </summary>
    public void ReceiveResetGameMessage()
    {
        foreach (Transform child in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            Transform highLight_img = child.Find("highlight_img");
            Image highLight_Image = highLight_img.GetComponent<Image>();
            highLight_Image.color = new Color(255, 182, 182, 0);
        }
        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
        John_H_WastonArrow.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.parent.gameObject.SetActive(false);
        John_H_WastonArrow.transform.parent.SetSiblingIndex(8);
        MrJack_GameDefaultManager.Instance._John_H_WastonAngle = angle;
        GetJohn_H_WastonExposeList();
        foreach (Transform child in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
        {
            Transform highLight_img = child.Find("highlight_img");
            Image highLight_Image = highLight_img.GetComponent<Image>();
            highLight_Image.color = new Color(255, 182, 182, 0.5f);
        }
    }
    /// <summary>
    /// Scans every tile of _mapTrans in child order and keeps those lying in the arrow's direction
    /// from the piece; for angle 90, for example, a tile with equal x, larger y and smaller z
    /// qualifies. Police-board holders are skipped without blocking. For 330, 30 and 90, a light
    /// holder, architecture or escape route ends the whole scan. For 150, 210 and 270 such a tile
    /// discards what was gathered and scanning goes on, so only tiles after the last blocker
    /// remain. Both callers clear the shared list first.
    /// </summary>
    void GetJohn_H_WastonExposeList()
    {
        // Relies on the button being a grandchild of the chess piece whose coordinates are the
        // scan's origin.
        MrJack_ChessUnit chessScript = transform.parent.parent.GetComponent<MrJack_ChessUnit>();
        int John_current_x = (int)chessScript.chessUnitXYZ.x;
        int John_current_y = (int)chessScript.chessUnitXYZ.y;
        int John_current_z = (int)chessScript.chessUnitXYZ.z;
        foreach (Transform child in MrJack_GameDefaultManager._mapTrans)
        {
            MrJack_MapUnit child_mapUnit = child.GetComponent<MrJack_MapUnit>();
            int child_current_x = (int)child_mapUnit.mapUnitXYZ.x;
            int child_current_y = (int)child_mapUnit.mapUnitXYZ.y;
            int child_current_z = (int)child_mapUnit.mapUnitXYZ.z;
            if (angle == 330)
            {
                if (child_current_x > John_current_x && child_current_y < John_current_y && child_current_z == John_current_z)
                {
                    // halfway
                    if (child_mapUnit.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    // tiltway
                    else if (child_mapUnit.mapUnitKind == MapUnitKind.LightHolder || 
                    child_mapUnit.mapUnitKind == MapUnitKind.Architecture || 
                    child_mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        break;
                    }
                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(child);
                }
            }
            else if (angle == 30)
            {
                if (child_current_x > John_current_x && child_current_y == John_current_y && child_current_z < John_current_z)
                {
                    // halfway
                    if (child_mapUnit.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    // tiltway
                    else if (child_mapUnit.mapUnitKind == MapUnitKind.LightHolder || 
                    child_mapUnit.mapUnitKind == MapUnitKind.Architecture || 
                    child_mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        break;
                    }
                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(child);
                }
            }
            else if (angle == 90)
            {
                if (child_current_x == John_current_x && child_current_y > John_current_y && child_current_z < John_current_z)
                {
                    // halfway
                    if (child_mapUnit.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    // tiltway
                    else if (child_mapUnit.mapUnitKind == MapUnitKind.LightHolder || 
                    child_mapUnit.mapUnitKind == MapUnitKind.Architecture || 
                    child_mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        break;
                    }
                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(child);
                }
            }
            else if (angle == 150)
            {
                if (child_current_x < John_current_x && child_current_y > John_current_y && child_current_z == John_current_z)
                {
                    // halfway
                    if (child_mapUnit.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    // tiltway
                    else if (child_mapUnit.mapUnitKind == MapUnitKind.LightHolder || 
                    child_mapUnit.mapUnitKind == MapUnitKind.Architecture || 
                    child_mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                        continue;
                    }
                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(child);
                }
            }
            else if (angle == 210)
            {
                if (child_current_x < John_current_x && child_current_y == John_current_y && child_current_z > John_current_z)
                {
                    // halfway
                    if (child_mapUnit.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    // tiltway
                    else if (child_mapUnit.mapUnitKind == MapUnitKind.LightHolder || 
                    child_mapUnit.mapUnitKind == MapUnitKind.Architecture || 
                    child_mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                        continue;
                    }
                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(child);
                }
            }
            else if (angle == 270)
            {
                if (child_current_x == John_current_x && child_current_y < John_current_y && child_current_z > John_current_z)
                {
                    // halfway
                    if (child_mapUnit.mapUnitKind == MapUnitKind.PoliceBoardHolder)
                    {
                        continue;
                    }
                    // tiltway
                    else if (child_mapUnit.mapUnitKind == MapUnitKind.LightHolder || 
                    child_mapUnit.mapUnitKind == MapUnitKind.Architecture || 
                    child_mapUnit.mapUnitKind == MapUnitKind.EscapeRoute)
                    {
                        MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Clear();
                        continue;
                    }
                    MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Add(child);
                }
            }
        }
    }
    /// <summary>
    /// Sorts array[start..end] in place, both ends inclusive, with the first element as pivot,
    /// filling holes from alternate ends. For [3,1,2] over 0..2: pivot 3, the 2 at index 2 moves to
    /// index 0, low runs up to 2, the pivot lands there giving [2,1,3], and recursion handles 0..1
    /// and the empty range 3..2.
    /// </summary>
    void QuickSortArray(int[] array, int start, int end)
    {
        if (start >= end)
            return;
        int middle = array[start]; //选择的比较基准值：数组的第一个值
        int low = start;  //左指针
        int high = end;  //右指针
        while (low < high) //当左右指针没有重合的时候
        {
            while (low < high && array[high] >= middle) //右指针从右向左进行比较
            {
                high--; //如果指向的值大于等于基准值，则向左移动一位，直到遇到比基准值小的
            }
            array[low] = array[high];  //执行到此表示右指针指向的值比基准值小，则把右指针指向的值给左指针指向位置的值（此时左指针指向的值与基准值的地址相同），到此为止，右指针指向的值给了跟基准值的地址相同的左指针
            while (low < high && array[low] <= middle) //左指针针从左向右进行比较
            {
                low++; //如果指向的值小于等于基准值，则向右移动一位，直到遇到比基准值大的
            }
            array[high] = array[low]; //执行到次表示左指针指向的值比基准值大，则把左指针的值给右指针位置上的值，此时右指针位置上的值与左指针指向的值相同，完成后左指针与右指针地址相同的那个位置就是存储左指针数据的位置

        }
        array[low] = middle; //经历了上面的右左方向的循环比较后，得到的low值就是起始值和结束值的中间值应该在的地址
        /*以重合的指针为基准，进行递归排序*/
        QuickSortArray(array, start, low - 1); //排序左指针左边的数组
        QuickSortArray(array, low + 1, end);  //排序左指针右边的数组
    }
}
