/*
 * Dialog for buying one share. Show loads each stock's price and remaining count into arrays
 * indexed by stock flag. Onclick records the chosen stock and highlights it. Confirm refuses a
 * sold-out stock, then either sends the purchase, offers a mortgage or shows that the player
 * cannot afford it. Confirm registers StockLoanComplete, so after a mortgage the purchase is tried
 * again with the same stock.
 */
using System.Collections.Generic;
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelBuyStock : MonoBehaviour
{
    public PanelMortgageHintMessage panelHintMessage;
    public PanelUnableActionHintMessage panelUnableActionHintMessage;

    public Image[] stocks;
    public Text[] nums;
    public Text[] prices;

    /// <summary>
    /// -1 means no stock is chosen yet, and Confirm then does nothing outside the tutorial.
    /// </summary>
    private int stock_index = -1;
    private int[] stockPrice = new int[4];
    private int[] stockNum = new int[4];

    public void Onclick(int index)
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        // 如果是新手教程，那么除了1号股票，其余都处于不可以点击状态
        if (MNL_MainGame.mode == RunMode.Tutorial && index != 0)
            return;
        // Only the chosen stock's image stays visible; all the others are hidden.
        stock_index = index;

        for (int i = 0; i < stocks.Length; i++)
        {
            if (i == index)
            {
                stocks[i].gameObject.SetActive(true);
            }
            else
            {
                stocks[i].gameObject.SetActive(false);
            }
        }
    }

    public void Show(List<StockData> list, int timeout)
    {
        // 所有股票图片都隐藏
        for (int i = 0; i < stocks.Length; i++)
        {
            stocks[i].gameObject.SetActive(false);
        }
        
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Prices of 5 or less are charged and shown as 5. Example: a stock at 0 costs 5
                // gold.
                if (list[i].price <= 5)
                {
                    stockPrice[list[i].flag] = 5;
                }
                else
                {
                    stockPrice[list[i].flag] = list[i].price;
                }
                // Flags are used as indexes into four-element arrays and the nums and prices
                // texts, so they must be 0 to 3.
                stockNum[list[i].flag] = list[i].num;
                nums[list[i].flag].text = string.Format("{0}", list[i].num);
                prices[list[i].flag].text = string.Format("{0}金", stockPrice[list[i].flag]);
            }
        }
        
        gameObject.SetActive(true);
        if (MNL_MainGame.mode != RunMode.Tutorial)
            Invoke("Dismiss", timeout);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);

        if (MNL_MainGame.mode != RunMode.Tutorial)
            CancelInvoke("Dismiss");
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        // 新手教程做特殊处理
        if (MNL_MainGame.mode == RunMode.Tutorial)
        {
            // In the tutorial only the first stock completes the step. Any other choice leaves the
            // dialog open.
            if (stock_index == 0)
            {
                MNL_MainGame.Instance().OnRecvBuyStockComplete(0, stock_index, false);
                MNL_GameGuide.Instance().OnStepFinish();
                Dismiss();
            }
            return;
        }

        if (stock_index >= 0)
        {
            // The count comes from the last Show. A sold-out stock shows a message and keeps the
            // dialog open for another choice.
            if (stockNum[stock_index] <= 0)
            {
                CommonFunc.ShowMessage("此股票已经买完，请重新选择股票种类");
                return;
            }

            MNL_MainGame.eventStockLoanComplete = StockLoanComplete;
            MNL_MainGame.temp_loan_type = 2;


            // Uses the same three-way coin check as the director bid, with loan type 2.
            if (MNL_MainGame.GetPlayer().CompareCoin(stockPrice[stock_index]))
            {
                // 发送购买股票消息
                NetManager.Instance().netSendMsg.manila.Send_BuyStockComplete(stock_index, false);
                Dismiss();
            }
            else if (MNL_MainGame.GetPlayer().CompareLoanStock(stockPrice[stock_index]))
            {
                panelHintMessage.Show((int)MNL_GameOper.BuyStock);
            }
            else
            {
                panelUnableActionHintMessage.Show((int)MNL_GameOper.BuyStock);
            }
        }
    }

    public void Cancel()
    {
        if (MNL_MainGame.mode != RunMode.Online)
            return;
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Back);
        // Online only, and it sends -1 as the stock index to pass.
        NetManager.Instance().netSendMsg.manila.Send_BuyStockComplete(-1, true);
        Dismiss();
    }

    #region 股份贷款完成事件
    private void StockLoanComplete(int type)
    {
        // After a type 2 mortgage this runs Confirm again, using the stock that is still chosen.
        if (type == 2)
        {
            Confirm();
        }
    }
    #endregion
}
