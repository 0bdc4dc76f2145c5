/*
 * Offers one take-it-or-leave-it price. Show stores and displays the price. Confirm_BidPrice sends
 * it only if the player can afford it. GiveUp_BidPrice sends a refusal and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Art_PanelFixedBidDialog : MonoBehaviour
{

    [SerializeField]
    private Text textHint = null;//提示

    private int curPrice;

    public void Show(int price) {
        curPrice = price;
        textHint.text = string.Format("<color=#FFFFFFFF>当前标价：</color><color=#FDEA33FF>{0}W</color>", price);
        this.gameObject.SetActive(true);
        Art_GameAlphaBg.Instance().SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
        Art_GameAlphaBg.Instance().SetActive(false);
    }

    public  void Confirm_BidPrice()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BidPrice");
        // Without player info nothing is sent. Confirm never dismisses the dialog here, unlike
        // GiveUp_BidPrice.
        if (Art_Game.Instance().GetPlayerSelfInfo() != null)
        {
            if (curPrice > Art_Game.Instance().GetPlayerSelfInfo().money)
            {
                CommonFunc.ShowMessage("出价不能超过您拥有的金钱总数！！！");
                return;
            }
            NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(curPrice, true);
        }
    }
    public void GiveUp_BidPrice()
    {
        if (Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        NetManager.Instance().netSendMsg.art.Send_BidPriceComplete(0, false);
        Dismiss();
    }
}
