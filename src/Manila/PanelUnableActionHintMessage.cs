using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// Tells the player that neither coins nor shares to mortgage are enough for the action;
    /// type is the MNL_GameOper value passed by the calling panel.
    /// </summary>
    public class PanelUnableActionHintMessage : MonoBehaviour
    {
        public Text textContent;

        private int type = -1;

        public void Show(int type)
        {
            PanelSkipPutPartner.eventSkipPutpartner = Dismiss;

            this.type = type;
            switch (type)
            {
                case (int)MNL_GameOper.BidDirector:
                    textContent.text = "金币和可抵押的股票不足，无法竞拍港务长";
                    break;
                case (int)MNL_GameOper.BuyStock:
                    textContent.text = "金币和可抵押的股票不足，无法购买股票";
                    break;
                case (int)MNL_GameOper.PutPartner:
                    textContent.text = "金币和可抵押的股票不足，无法放置仆从";
                    break;
            }
            gameObject.SetActive(true);
            // Closes by itself after ACTION_TIMEOUT.
            Invoke("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
        }

        private void Dismiss()
        {
            gameObject.SetActive(false);
            CancelInvoke("Dismiss");
        }

        public void Confirm()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

            // The player may still place a partner on a cheaper spot.
            if (type == (int)MNL_GameOper.PutPartner)
            {
                MNL_MainGame.GetPlayer().EnableLayPartner(true);
            }
            else if (type == (int)MNL_GameOper.BidDirector)
            {
                MNL_MainGame.GetPlayer().GiveupStockLoan(type);
            }

            Dismiss();
        }
    }
}
