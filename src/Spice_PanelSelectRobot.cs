/*
 * Shows a panel of robot-count buttons and reports the player's pick. Show copies the offered
 * items, turns on one labelled button per item and opens the panel. OnClickedItem takes a button
 * index, sends that item's robot count to the server and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Robot room: the player chooses how many robots play. Choice i is buttonItems[i].
/// </summary>
public class Spice_PanelSelectRobot : MonoBehaviour
{
    [SerializeField]
    private Button[] buttonItems;

    private List<Spice_SelectRobotItem> selectRobotItems = new List<Spice_SelectRobotItem>();

    public void Show(List<Spice_SelectRobotItem> selectRobotItems)
    {
        // The items are copied, so later changes to the caller's list do not change the choices; a
        // null list leaves no items and hides every button.
        this.selectRobotItems.Clear();
        if (selectRobotItems != null)
        {
            this.selectRobotItems.AddRange(selectRobotItems);
        }
        for (int i = 0; i < buttonItems.Length; i++)
        {
            // Buttons past the item count are hidden. Example: with 5 buttons and 3 items, only
            // buttons 0 to 2 show; items beyond the button count get no button.
            bool isShow = i < this.selectRobotItems.Count;
            buttonItems[i].gameObject.SetActive(isShow);
            if (isShow)
            {
                Text text = buttonItems[i].GetComponentInChildren<Text>();
                if (text != null)
                {
                    text.text = this.selectRobotItems[i].robotNum + "个机关人";
                }
            }
        }
        gameObject.SetActive(true);
    }

    public void OnClickedItem(int index)
    {
        // An index outside the items from the last Show call is ignored, with no sound and no
        // message.
        if (index < 0 || index >= selectRobotItems.Count)
        {
            return;
        }
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");
        // The server receives the robot count, not the button index.
        NetManager.Instance().netSendMsg.spiceRoad.SendSelectRobotComplete(selectRobotItems[index].robotNum);
        Dismiss();
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
