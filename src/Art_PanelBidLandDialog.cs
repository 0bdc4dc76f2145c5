/*
 * Runs the land-auction bid dialog. Show sets the title and which buttons are visible from the
 * auction type, caps the price scroller at the player's money, and starts it one above the
 * standing price. Confirm_BidPrice and GiveUp_BidPrice send the outcome to the server and close
 * the dialog. SetFixedPrice and ConfirmFixedPrice cover type 6, where the player sets a price for
 * chosen cards. IintPanelBidDialog has to run first so that public-bid price changes from Art_Game
 * reach UpdatePriceByPublicBid. The confirm, give-up, add and reset handlers each return at once
 * in Replay or Tutorial run mode.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Art_PanelBidLandDialog : MonoBehaviour
{

    [SerializeField]
    private Text textTitle=null;//标题
    [SerializeField]
    private Text textHint = null;//提示
    [SerializeField]
    private InfinityGridLayoutGroup scrollPrice=null;
    [SerializeField]
    private Button BtnBidPrice = null;
    [SerializeField]
    private Button BtnGiveUp = null;
    [SerializeField]
    private Button BtnFixedPrice = null;
    [SerializeField]
    private GameObject previewCard = null;

    /// <summary>
    /// Card numbers stored by SetFixedPrice; ConfirmFixedPrice reads indexes 0 and 1, so the array
    /// needs at least two entries.
    /// </summary>
    private int[] bidCardNos = null;
    /// <summary>
    /// Player's money as read by the latest Show; it caps the scroller and gates the add-20 button.
    /// </summary>
    private int maxPrice;
    /// <summary>
    /// Standing price given to Show; Confirm_BidPrice only accepts a bid strictly above it.
    /// </summary>
    private int currentPrice;
    /// <summary>
    /// Auction type from the latest Show; Confirm_BidPrice only sends for types 1, 2 and 3.
    /// </summary>
    private int bid_type = 1;

    public  void IintPanelBidDialog()
    {
        // Without this registration, public-bid price changes neither open nor reset the dialog.
        Art_Game.Instance().eventUpdatePriceByPublicBid = UpdatePriceByPublicBid;
        Dismiss();
    }
    public void Show(int type, int currentPrice)
    {
        //根据玩家剩余金钱设置价格上限
        this.maxPrice = Art_Game.Instance().GetPlayerSelfInfo().money;
        this.currentPrice = currentPrice;
              
        this.bid_type = type;
        string showTitle=string.Empty;
        // Any type other than 1, 2, 3 or 6 leaves the title empty.
        switch (type)
        {
            case 1: showTitle = "公开拍卖"; break;
            case 2: showTitle = "一轮竞拍"; break;
            case 3: showTitle = "暗标拍卖"; break;
            case 6: showTitle = "请确定拍卖价格"; break;
        }
        //指定一口定价
        if (type == 6)
        {
            // Type 6 shows only the fixed-price button; every other type shows give-up and bid
            // instead.
            BtnFixedPrice.gameObject.SetActive(true);
            BtnGiveUp.gameObject.SetActive(false);
            BtnBidPrice.gameObject.SetActive(false);
        }
        else
        {
            BtnFixedPrice.gameObject.SetActive(false);
            BtnGiveUp.gameObject.SetActive(true);
            BtnBidPrice.gameObject.SetActive(true);
        }

        textTitle.text = showTitle;
        textHint.text = string.Format("<color=#FFFFFFFF>当前标价：</color><color=#FDEA33FF>{0}W</color>", currentPrice);
        this.gameObject.SetActive(true);
        Art_GameAlphaBg.Instance().SetActive(true);
        //初始化价格  最低价格是当前价格+1
        scrollPrice.Init(this.maxPrice);
        // The starting price is current+1 unless that would pass the player's money: current 30
        // and money 50 gives 31, while current 50 gives 50, which Confirm_BidPrice then refuses as
        // not above the current price.
        scrollPrice.SetCurrentPrice((currentPrice< maxPrice)?currentPrice+1:maxPrice);
        previewCard.SetActive(false);
    }

    public  void Dismiss()
    {
        this.gameObject.SetActive(false);
        Art_GameAlphaBg.Instance().SetActive(false);
    }
    //公开拍卖情况下，有人更新价格了
    void UpdatePriceByPublicBid(int price)
    {
        int current = 0;
        // If the scroller is missing, current stays 0 and any non-negative price reopens the
        // dialog. While the dialog is open, only a price at or above the player's own pick calls
        // Show again, which resets the scroller to one above the new price.
        if(scrollPrice!=null)
            current = scrollPrice.GetCurrentPrice();
        //还在 面板显示期间 就触发事件
        if (this.gameObject.activeSelf)
        {
            //新价格高于我的竞价，我的竞价价格面板需要重置一下
            if (price >= current)
                Show(1, price);
        }
        else
        {   //竞价面板没显示，直接显示
            Show(1, price);
        }

        // Rewrites the hint after Show, this time without the W suffix. It also runs when the open
        // dialog was not reset, so the hint always shows the latest price.
        textHint.text = string.Format("<color=#FFFFFFFF>当前标价：</color><color=#FDEA33FF>{0}</color>", price);
    }
    public void Confirm_BidPrice()
    {
        int price = 0;
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");

        price = this.scrollPrice.GetCurrentPrice();
        // Equal is refused too: with a current price of 30, a pick of 30 is rejected and 31 is
        // accepted.
        if (price <= currentPrice)
        {
            CommonFunc.ShowMessage("不能低于当前价格！！！");
            return;
        }
        // Money is read again at confirm time rather than taken from maxPrice, so spending since
        // Show is taken into account.
        if (price > Art_Game.Instance().GetPlayerSelfInfo().money)
        {
            CommonFunc.ShowMessage("出价不能超过您拥有的金钱总数！！！");
            return;
        }
        // Types 1, 2 and 3 send the same message; other types send nothing, but the dialog still
        // closes below.
        switch (bid_type)
        {
            case 2:
                NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(price, true);
                break;
            case 3:
                NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(price, true);
                break;
            case 1:
                NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(price, true);
                break;
        }
        Dismiss();
    }
    public void GiveUp_BidPrice()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        // Giving up is reported as price 0 with the flag false.
        NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(0,false);
        Dismiss();
    }

    public void SetFixedPrice(int[] cardNos)
    {
        bidCardNos = cardNos;
        // Price 0 starts the scroller at 1, or at 0 when the player has no money.
        this.Show(6, 0);
    }
    public void ConfirmFixedPrice()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");
        
        // With no card numbers, nothing is sent and the dialog stays open.
        if (this.bidCardNos!=null&&this.bidCardNos.Length > 0)
        {
            int price = this.scrollPrice.GetCurrentPrice();
            // Zero passes this check, unlike in Confirm_BidPrice, which needs more than the
            // current price.
            if (price < 0)
            {
                CommonFunc.ShowMessage("定价不能小于0！！！");
                return;
            }
            if (price > Art_Game.Instance().GetPlayerSelfInfo().money)
            {
                CommonFunc.ShowMessage("定价不能超过您拥有的金钱总数！！！");
                return;
            }
            // Three cases. If the second number is -1 or less, the first card is sent with -1. If
            // only the first is -1 or less, the second card goes through the union message. If
            // both are valid, the second card is sent with the first as the last argument.
            if (bidCardNos[1] <= -1)
            {
                NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(bidCardNos[0], price, -1);
            }
            else if (bidCardNos[0] <= -1 && bidCardNos[1] > -1)
            {
                //预览的那张合成卡不在裸奔卡拍卖组里
                NetManager.Instance().netSendMsg.art.Send_UnionSelectedAutionCardComplete(bidCardNos[1], price, false);
            }
            else
            {
                NetManager.Instance().netSendMsg.art.Send_SelectedAutionCardComplete(bidCardNos[1], price, bidCardNos[0]);
            }                
            
            Dismiss();
            // Closing a fixed price also dismisses the game's buttons, which a normal bid does
            // not.
            Art_Game.Instance().DismissButton();
        }
    }

    #region 加价20W  reset
    public void OnClickBtnAdd20() {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");
        if (scrollPrice != null) {
            int price = scrollPrice.GetCurrentPrice() + 20;
            // The check uses the price before 20 is added, so one step can go past maxPrice;
            // Confirm_BidPrice still refuses prices above the player's money.
            if (scrollPrice.GetCurrentPrice() < maxPrice)
            {
               
                scrollPrice.SetCurrentPrice(price);
            }
            else
            {
                CommonFunc.ShowMessage("没有钱加价啦！");
            }
           
        }
    }
    public void OnClickBtnReset() {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");
        if (scrollPrice != null) {
            // Reset puts the scroller at zero rather than back at the starting price set by Show.
            scrollPrice.SetCurrentPrice(Art_GlobalNumValues.INT_ZERO);
        }
    }

    #endregion
}
