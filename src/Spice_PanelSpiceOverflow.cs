/*
 * Lets the player choose spices to give back when their holding is over the limit of 10 shown in
 * the title. Show copies the incoming counts into two separate groups. One stays fixed for
 * OnClickReset, and OnClickSpiceButton lowers the other by one unit per click. Each change
 * rewrites the title and the four count labels and calls UpdateArrows. OnClickOk sends the lowered
 * group once its total is at most 10, then hides the panel. Show must run first, since it looks up
 * the child labels and images and creates both groups the other handlers use.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Spice_PanelSpiceOverflow : MonoBehaviour
{
    #region Set in Inspector
    public Text textTitle;
    public Transform transYellowNum;
    public Transform transRedNum;
    public Transform transGreenNum;
    public Transform transBrownNum;
    #endregion

    #region CommonObject
    private Text textYellowNum;
    private Text textRedNum;
    private Text textGreenNum;
    private Text textBrownNum;
    private Image imageYellowSendBack;
    private Image imageRedSendBack;
    private Image imageGreenSendBack;
    private Image imageBrownSendBack;
    #endregion

    #region Class Variable
    /// <summary>
    /// Fixed copy of the counts passed to Show; only OnClickReset reads it, to restore the working
    /// group.
    /// </summary>
    private Spice_SpiceGroup beforeSendBackSpice;
    /// <summary>
    /// Working counts that clicks lower and that OnClickOk sends.
    /// </summary>
    private Spice_SpiceGroup afterSendBackSpice;
    #endregion

    public void Show(Spice_SpiceGroup beforeSendBackSpice)
    {
        // Field values are copied into new groups, so the panel never changes the caller's object
        // and the two groups stay independent of each other.
        this.beforeSendBackSpice = new Spice_SpiceGroup();
        this.beforeSendBackSpice.yellow_num = beforeSendBackSpice.yellow_num;
        this.beforeSendBackSpice.red_num = beforeSendBackSpice.red_num;
        this.beforeSendBackSpice.green_num = beforeSendBackSpice.green_num;
        this.beforeSendBackSpice.brown_num = beforeSendBackSpice.brown_num;
        // Each count holder must have children named Text and ImageSendBack; otherwise Find
        // returns null and the GetComponent call on it throws.
        textYellowNum = transYellowNum.Find("Text").GetComponent<Text>();
        textRedNum = transRedNum.Find("Text").GetComponent<Text>();
        textGreenNum = transGreenNum.Find("Text").GetComponent<Text>();
        textBrownNum = transBrownNum.Find("Text").GetComponent<Text>();
        imageYellowSendBack = transYellowNum.Find("ImageSendBack").GetComponent<Image>();
        imageRedSendBack = transRedNum.Find("ImageSendBack").GetComponent<Image>();
        imageGreenSendBack = transGreenNum.Find("ImageSendBack").GetComponent<Image>();
        imageBrownSendBack = transBrownNum.Find("ImageSendBack").GetComponent<Image>();

        afterSendBackSpice = new Spice_SpiceGroup();
        afterSendBackSpice.yellow_num = beforeSendBackSpice.yellow_num;
        afterSendBackSpice.red_num = beforeSendBackSpice.red_num;
        afterSendBackSpice.green_num = beforeSendBackSpice.green_num;
        afterSendBackSpice.brown_num = beforeSendBackSpice.brown_num;
        // Example: counts 4,3,3,2 give a total of 12 and a title of (12/10).
        int totalSpice = beforeSendBackSpice.yellow_num + beforeSendBackSpice.red_num + beforeSendBackSpice.green_num + beforeSendBackSpice.brown_num;
        textTitle.text = string.Format("<color=#09FFFFFF>{0}</color>", "(" + totalSpice + "/10)");

        textYellowNum.text = beforeSendBackSpice.yellow_num.ToString();
        textRedNum.text = beforeSendBackSpice.red_num.ToString();
        textGreenNum.text = beforeSendBackSpice.green_num.ToString();
        textBrownNum.text = beforeSendBackSpice.brown_num.ToString();

        gameObject.SetActive(true);
        UpdateArrows(beforeSendBackSpice);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <param name="index">0 yellow 1 red 2 green 3 brown </param>
    public void OnClickSpiceButton(int index)
    {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_put_spice");
        // The total is computed before the decrement, so a click is refused once the total has
        // come down to exactly 10. Tracing 4,3,3,2: two yellow clicks reach 2,3,3,2, and a third
        // shows the message.
        int totalSpice = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        if (totalSpice == 10)
        {
            CommonFunc.ShowMessage("满10啦");
            return;
        }
        // Each colour check applies only to its own index; an index outside 0 to 3 passes them
        // all, matches no case below, and only refreshes the labels.
        if (index == 0 && afterSendBackSpice.yellow_num <= 0)
        {
            CommonFunc.ShowMessage("抱歉，没有黄色礼物");
            return;
        }
        if (index == 1 && afterSendBackSpice.red_num <= 0)
        {
            CommonFunc.ShowMessage("抱歉，没有红色礼物");
            return;
        }
        if (index == 2 && afterSendBackSpice.green_num <= 0)
        {
            CommonFunc.ShowMessage("抱歉，没有绿色礼物");
            return;
        }
        if (index == 3 && afterSendBackSpice.brown_num <= 0)
        {
            CommonFunc.ShowMessage("抱歉，没有棕色礼物");
            return;
        }
        switch (index)
        {
            case 0:
                afterSendBackSpice.yellow_num--;
                break;
            case 1:
                afterSendBackSpice.red_num--;
                break;
            case 2:
                afterSendBackSpice.green_num--;
                break;
            case 3:
                afterSendBackSpice.brown_num--;
                break;
        }

        totalSpice = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        textTitle.text = string.Format("<color=#09FFFFFF>{0}</color>", "(" + totalSpice + "/10)");
        textYellowNum.text = afterSendBackSpice.yellow_num.ToString();
        textRedNum.text = afterSendBackSpice.red_num.ToString();
        textGreenNum.text = afterSendBackSpice.green_num.ToString();
        textBrownNum.text = afterSendBackSpice.brown_num.ToString();
        UpdateArrows(afterSendBackSpice);
    }

    /// <summary>
    /// Shows a colour's send-back image only while that colour still has at least one unit, so an
    /// empty colour offers no give-back.
    /// </summary>
    private void UpdateArrows(Spice_SpiceGroup spiceGroup)
    {
        imageYellowSendBack.gameObject.SetActive(spiceGroup.yellow_num > 0);
        imageRedSendBack.gameObject.SetActive(spiceGroup.red_num > 0);
        imageGreenSendBack.gameObject.SetActive(spiceGroup.green_num > 0);
        imageBrownSendBack.gameObject.SetActive(spiceGroup.brown_num > 0);
    }

    public void OnClickOk(int index)
    {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");
        int totalSpice = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        // Rejects only while the total is above 10; a total of 10 or less, including one the panel
        // was opened with, is sent as is.
        if (totalSpice > 10)
        {
            CommonFunc.ShowMessage("抱歉，您需要退还礼物。");
            return;
        }
        Spice_Game_SendMessage.Instance().SendPlayerSendbackSpiceComplete(afterSendBackSpice);
        Dismiss();
    }

    public void OnClickReset()
    {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
        // Restores the working group from the fixed copy, undoing every click since Show; the
        // fixed copy is never changed, so reset can be repeated.
        afterSendBackSpice.yellow_num = beforeSendBackSpice.yellow_num;
        afterSendBackSpice.red_num = beforeSendBackSpice.red_num;
        afterSendBackSpice.green_num = beforeSendBackSpice.green_num;
        afterSendBackSpice.brown_num = beforeSendBackSpice.brown_num;
        int totalSpice = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        textTitle.text = string.Format("<color=#09FFFFFF>{0}</color>", "(" + totalSpice + "/10)");
        textYellowNum.text = afterSendBackSpice.yellow_num.ToString();
        textRedNum.text = afterSendBackSpice.red_num.ToString();
        textGreenNum.text = afterSendBackSpice.green_num.ToString();
        textBrownNum.text = afterSendBackSpice.brown_num.ToString();
        UpdateArrows(afterSendBackSpice);
    }
}
