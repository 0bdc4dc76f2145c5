/*
 * Dialog for bidding on the harbour director. Show opens it with the current top bid and proposes
 * one more. The buttons change the bid but never let it go below that floor. Confirm checks the
 * player's coins and either sends the bid, offers a stock mortgage through panelHintMessage, or
 * shows that the action is impossible. Confirm registers StockLoanComplete on MNL_MainGame so
 * that, after a mortgage, the same bid is checked again.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelBidDirector : MonoBehaviour
{
    public PanelMortgageHintMessage panelHintMessage;
    public PanelUnableActionHintMessage panelUnableActionHintMessage;

    private int currentPrice;
    private int price;

    public Text textPrice;
    public Text textCurrentPrice;

    public void Show(int curPrice, int timeout)
    {
        // 防止没人报价的话，会出现负数的情况
        if (curPrice < 0)
            curPrice = 0;
        textCurrentPrice.text = curPrice.ToString();
        // The proposed bid starts one above the current price, which is also the lowest value
        // OnClickDec allows. Example: current 4 gives 5.
        price = curPrice + 1;
        currentPrice = curPrice;
        textPrice.text = price.ToString();
        gameObject.SetActive(true);

        // Outside the tutorial the dialog closes by itself after the timeout.
        if (MNL_MainGame.mode != RunMode.Tutorial)
            Invoke("Dismiss", timeout);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);

        if (MNL_MainGame.mode != RunMode.Tutorial)
            CancelInvoke("Dismiss");
    }

    public void OnClickInc()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        price++;
        textPrice.text = price.ToString();
    }

    public void OnClickDec()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        // 如果降到最低值的时候 仍然点击按钮 就不执行下一层
        if (price <= currentPrice + 1)
            return;
        price--;
        textPrice.text = price.ToString();
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        // The tutorial bypasses the coin checks and the network and reports the bid to the game
        // directly.
        if (MNL_MainGame.mode == RunMode.Tutorial && price > currentPrice)
        {
            MNL_MainGame.Instance().OnRecvBidDirectorComplete(0, price);
            MNL_GameGuide.Instance().OnStepFinish();
            Dismiss();
            return;
        }

        // The callback and loan type are set before the coin check, so a mortgage started from
        // this bid can come back to StockLoanComplete.
        MNL_MainGame.eventStockLoanComplete = StockLoanComplete;
        MNL_MainGame.temp_loan_type = 1;

        if (price > currentPrice)
        {
            BidPriceComplelte();
        }
    }

    public void Cancel()
    {
        // Passing is allowed only online, and it sends a bid of 0 with the pass flag set.
        if (MNL_MainGame.mode != RunMode.Online)
            return;
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(0, true);
        Dismiss();
    }

    #region 股份贷款完成事件
    private void StockLoanComplete(int type)
    {
        // Reacts only to loan type 1, which Confirm stored, and then checks the same price again.
        if (type == 1)
        {
            BidPriceComplelte();
        }
    }
    #endregion

    #region 投标第一名港务长

    private void BidPriceComplelte()
    {
        // Three outcomes: enough coins sends the bid and closes the dialog; enough only after
        // mortgaging opens the mortgage hint; otherwise the unable-action hint is shown.
        if (MNL_MainGame.GetPlayer().CompareCoin(price))
        {
            // 发送竞拍港务局长
            NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(price, false);
            Dismiss();
        }
        else if (MNL_MainGame.GetPlayer().CompareLoanStock(price))
        {
            panelHintMessage.Show((int)MNL_GameOper.BidDirector);
        }
        else
        {
            panelUnableActionHintMessage.Show((int)MNL_GameOper.BidDirector);
        }
    }

    #endregion
}
