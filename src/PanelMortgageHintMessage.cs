/*
 * Asks whether to mortgage stock to pay for an action. type records which action, using the
 * MNL_GameOper values. Confirm passes that type to panelMortgageStock. Cancel re-enables partner
 * placing or gives up a director bid. The panel closes itself after MNL_MainGame.ACTION_TIMEOUT.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelMortgageHintMessage : MonoBehaviour
{
    public PanelMortgageStock panelMortgageStock;

    private int type = -1;

    public void Show(int type)
    {
        // 股票抵押发了放置伙伴的技能点消息返回，点击关闭时根据返回的message作恢复技能点的处理
        PanelSkipPutPartner.eventSkipPutpartner = Dismiss;

        this.type = type;
        gameObject.SetActive(true);
        Invoke("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
    }

    private void Dismiss()
    {
        gameObject.SetActive(false);
        CancelInvoke("Dismiss");
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(Manila.MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        panelMortgageStock.Show(type);
        Dismiss();
    }

    public void Cancel()
    {
        AudioManager_Manila.Instance.PlayExfSound(Manila.MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        // 1.，竞拍港务局长
        // 2.，购买股票
        if (type == (int)MNL_GameOper.PutPartner)
        {
            // Declining a mortgage for partner placement reopens placement so the player can
            // choose another spot.
            MNL_MainGame.GetPlayer().EnableLayPartner(true);
        }
        else if (type == (int)MNL_GameOper.BidDirector)
        {
            // For a director bid, the type is passed to GiveupStockLoan. A refused purchase only
            // closes the panel.
            MNL_MainGame.GetPlayer().GiveupStockLoan(type);
        }

        Dismiss();
    }
}
