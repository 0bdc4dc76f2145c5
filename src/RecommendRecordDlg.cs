/*
 * Hosts the recommended game record list with Newest and Hottest tabs. Each tab restyles both
 * buttons and requests records: type 2 for newest, type 1 for hottest. Refresh rebuilds the scroll
 * view from recommendRecordList. The row items read the sprites and lastClickTime from this
 * component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecommendRecordDlg : MonoBehaviour
{
    [SerializeField]
    Sprite spriteBtnActive;
    [SerializeField]
    Sprite spriteBtnUnactive;
    [SerializeField]
    Button btnNew;
    [SerializeField]
    Button btnHot;
    public Sprite[] spriteBg;
    public Sprite spriteWin;
    public Sprite spriteLose;
    Color grey;

    /// <summary>
    /// Read by RecommendRecordItem to limit watch clicks to one per two seconds of real time.
    /// </summary>
    public float lastClickTime = 0;

    void Awake()
    {
        grey = CommonFunc.HexToColor("a4a4a4FF");
    }

    /// <summary>
    /// Each time the dialog is shown, it switches back to the Newest tab and requests that list
    /// again.
    /// </summary>
    void OnEnable()
    {
        OnClick_Newest();
    }

    public void OnClick_Newest()
    {       
        btnNew.GetComponent<Image>().sprite = spriteBtnActive;
        btnHot.GetComponent<Image>().sprite = spriteBtnUnactive;
        btnNew.transform.Find("Text").GetComponent<Text>().color = Color.white;
        btnHot.transform.Find("Text").GetComponent<Text>().color = grey;
        WebSendMessage.Instance().SendGetRecommendGameRecordService(2);
    }

    public void OnClick_Hottest()
    {
        btnNew.GetComponent<Image>().sprite = spriteBtnUnactive;
        btnHot.GetComponent<Image>().sprite = spriteBtnActive;
        btnNew.transform.Find("Text").GetComponent<Text>().color = grey;
        btnHot.transform.Find("Text").GetComponent<Text>().color = Color.white;
        WebSendMessage.Instance().SendGetRecommendGameRecordService(1);
    }

    /// <summary>
    /// Hides the dialog, then shows the PK panel and the bottom panel again, skipping either one if
    /// it is not found.
    /// </summary>
    public void OnClick_Return()
    {
        gameObject.SetActive(false);


        GameObject MainPanel = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel");
        if (MainPanel != null)
        {
            Transform objPK = MainPanel.transform.Find("PK");
            if (objPK != null)
            {
                objPK.gameObject.SetActive(true);
            }
        }

        Transform transFoot = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
        if (transFoot != null)
        {
            transFoot.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the cells before setting totalCount, so the rebuild matches the current list length;
    /// an empty list gives zero cells.
    /// </summary>
    public void Refresh()
    {
        List<RecommendRecord> list = NetManager.Instance().userData.recommendRecordList;

        Transform transScroll = transform.Find("Loop Vertical Scroll Rect");
        transScroll.GetComponent<SG.InitOnStart>().ClearScrollView();
        transScroll.GetComponent<UnityEngine.UI.LoopVerticalScrollRect>().totalCount = list.Count;
        transScroll.GetComponent<SG.InitOnStart>().Refresh();
    }
}
