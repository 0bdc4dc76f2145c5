/*
 * Drives the shop screen, which switches between the store's goods list and the user's own goods
 * list and feeds the chosen list's count to a looping scroll view. Enabling the screen shows the
 * diamond total, requests the goods list when none is cached, and enters store mode. bInSkinMode
 * is shared state: ShowSkins and each list cell read it to pick a list. A cell's buy click sets
 * skinInfoItemID, and the confirm button sends it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SG;

public class ShopDlg : MonoBehaviour
{
    [SerializeField] Button buttonSkin;
    [SerializeField] Button buttonBag;

    [SerializeField] Sprite skinOff;
    [SerializeField] Sprite skinOn;

    [SerializeField] Sprite bagOff;
    [SerializeField] Sprite bagOn;

    /// <summary>
    /// Goods id stored by a cell's OnClick_Buy; OnClick_ConfirmAskBuy sends it with quantity 1.
    /// </summary>
    public int skinInfoItemID;

    bool bInSkinMode = true;

    [Space]
    [SerializeField] Text TextDiamond;
    
    /// <summary>
    /// Static, so it can be set without an instance. Values other than Login or Hall make
    /// OnClick_Return do nothing.
    /// </summary>
    public static CallScene callScene;

    public bool GetInSkinMode()
    {
        return bInSkinMode;
    }
    
    public void OnEnable()
    {
        Transform td = transform.Find("Top/Diamond/TextDiamond");
        td.GetComponent<Text>().text = NetManager.Instance().userData.diamond.ToString();
        // With an empty cache a request is sent, but OnClick_Skin below still runs at once on the
        // empty list.
        if (NetManager.Instance().userData.shopGoods.Count == 0)
        {
            WebSendMessage.Instance().SendGetGoodsListService();
        }

        OnClick_Skin();
    }
    public void OnClick_Return()
    {
        switch (callScene)
        {
            case CallScene.Login:
                SceneManager.LoadScene("Login");
                break;
            case CallScene.Hall:
                SceneManager.LoadScene("Hall");
                break;
        }
    }
    public void OnClick_AddDiamond()
    {
        AudioManager.Instance().PlayBtnClick();

        CommonFunc.ShowChargeDlg();
    }
    public void OnClick_CloseTip()
    {
        Transform child = transform.Find("ImageTip");
        child.gameObject.SetActive(false);
    }

    public void OnClick_Skin()
    {
        bInSkinMode = true;
        buttonSkin.GetComponent<Image>().sprite = skinOn;
        buttonBag.GetComponent<Image>().sprite = bagOff;

        ShowSkins();
    }
    public void OnClick_Bag()
    {
        bInSkinMode = false;
        buttonSkin.GetComponent<Image>().sprite = skinOff;
        buttonBag.GetComponent<Image>().sprite = bagOn;

        // Unlike OnClick_Skin, no ShowSkins call follows; the bag list is only requested here.
        WebSendMessage.Instance().SendGetMyGoodsListService();
    }

    public void OnClick_ConfirmAskBuy()
    {
        AudioManager.Instance().PlayBtnClick();

        WebSendMessage.Instance().SendBuyGoodsService(skinInfoItemID,1);
    }
    public void OnClick_CloseAskBuy()
    {
        AudioManager.Instance().PlayBtnClick();

        Transform goCanvas = GameObject.Find("Canvas").transform;
        goCanvas.Find("AskBuy").gameObject.SetActive(false);
    }

    public void ShowSkins()
    {
        List<GoodsData> sgd;
        if (bInSkinMode)
        {
            sgd = NetManager.Instance().userData.shopGoods;
        }
        else
        {
            sgd = NetManager.Instance().userData.myGoodsDataList;
        }
        Transform scroll = transform.Find("Loop Vertical Scroll Rect");
        // The scroll view only gets a count. Cells read the list themselves through GetInSkinMode,
        // so bInSkinMode must be set before this runs.
        scroll.GetComponent<InitOnStart>().ClearScrollView();
        scroll.GetComponent<LoopVerticalScrollRect>().totalCount = sgd.Count;
        scroll.GetComponent<InitOnStart>().Refresh();
    }


    internal void SendRefreshUserDataRequest()
    {
        GameObject goCanvas = GameObject.Find("Canvas");
        // Sends no request when no object named Canvas exists.
        if (goCanvas == null)
            return;
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    internal void RefreshDiamond()
    {
        TextDiamond.text = NetManager.Instance().userData.diamond.ToString();
    }
}
