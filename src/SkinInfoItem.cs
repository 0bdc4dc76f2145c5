/*
 * Acts as one cell of the shop's scroll list. It fills itself from the store list or the user's
 * own goods list, depending on the shop's mode, and turns clicks into buy or use requests. The id
 * field links the two: it is set when the cell is filled and read by the click handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class SkinInfoItem: MonoBehaviour
{
    [SerializeField] Button btnGive;
    [SerializeField] Button btnBuy;
    [SerializeField] Button btnUse;//使用
    [SerializeField] Button btnCancel;//取消使用
    [SerializeField] GameObject imageDiamond;
    [SerializeField] Text textDiamond;
    [SerializeField] Text textName;
    [SerializeField] Image image;
    public int id;
    /// <summary>
    /// ShopDlg found under Canvas/Shop on the first successful fill, then reused.
    /// </summary>
    private ShopDlg dlg;

    public void OnClick_Give()
    {
        
    }

    /// <summary>
    /// Opens the shared confirm panel and shows the price of the store entry with this id, or 0
    /// when none matches. It also hands the id to the Shop dialog so the confirm button buys this
    /// item.
    /// </summary>
    public void OnClick_Buy()
    {
        Transform goCanvas = GameObject.Find("Canvas").transform;
        goCanvas.Find("AskBuy").gameObject.SetActive(true);
        int diamond = 0;
        List<GoodsData> shopGoods = NetManager.Instance().userData.shopGoods;
        for (int i = 0; i < shopGoods.Count; i++)
        {
            if (shopGoods[i].id == id)
            {
                diamond = shopGoods[i].diamondNum;
                break;
            }
        }

        Transform TextNum = goCanvas.Find("AskBuy/ImageBG/TextNum");
        TextNum.GetComponent<Text>().text = diamond.ToString();
        Transform ShopDlg = goCanvas.Find("Shop");
        ShopDlg.GetComponent<ShopDlg>().skinInfoItemID = this.id;
    }
    public void OnClick_Use()
    {
        // Flips the worn flag: an item being worn is sent false, any other is sent true. Nothing
        // is sent when the id is not among the user's goods.
        GoodsData gd = NetManager.Instance().userData.GetMyGoodsDataByid(id);
        if(gd == null)
        {
            return;
        }
        WebSendMessage.Instance().SendUpdateGoodsUseService(id, !gd.isweared);
    }
    //实际数据索引值， 不是创建的对象索引


    void ScrollCellIndex(int idx)
    {
        // The dialog lookup is retried on every fill until it succeeds.
        if (dlg == null)
        {
            GameObject go = GameObject.Find("Canvas/Shop");
            if (go == null)
            {
                return;
            }
            dlg = go.GetComponent<ShopDlg>();
        }

        if (dlg == null)
        {
            return;
        }
        bool bInSkinMode = dlg.GetInSkinMode();
        btnGive.gameObject.SetActive(bInSkinMode);
        btnBuy.gameObject.SetActive(bInSkinMode);
        // btnUse is set again below once the item is known; in store mode both settings hide it.
        btnUse.gameObject.SetActive(!bInSkinMode);

        List<GoodsData> sgd;
        if (bInSkinMode)
        {
            sgd = NetManager.Instance().userData.shopGoods;
        }
        else
        {
            sgd = NetManager.Instance().userData.myGoodsDataList;
        }
        // idx is a data index, so with 3 goods, idx 2 shows sgd[2]. An idx at or past the count
        // leaves the cell's data as it was, with only the buttons above updated.
        if (idx >= sgd.Count)
        {
            return;
        }
        var shopGoodsData = sgd[idx];
        id = shopGoodsData.id;
        btnUse.gameObject.SetActive(!bInSkinMode&& !shopGoodsData.isweared);
        btnCancel.gameObject.SetActive(!bInSkinMode && shopGoodsData.isweared);
        
        imageDiamond.SetActive(bInSkinMode);
        textDiamond.gameObject.SetActive(bInSkinMode);
        // Store mode shows goodsname with a price. Bag mode shows goodsdec and hides the price,
        // though its text is still written.
        textName.text = bInSkinMode ? shopGoodsData.goodsname : shopGoodsData.goodsdec;
        textDiamond.text = shopGoodsData.diamondNum.ToString();
        this.image.GetComponent<AsyncImageDownload>().SetAsyncImage(shopGoodsData.iconurl, image);
    }
}
