/*
 * Click target for the pirate ship. In tutorial mode a click only advances the guide step.
 * Otherwise it offers the first free pirate seat through the pay-coin hint panel, trying seat 1
 * before seat 2, and passes the player's confirm or cancel to that seat's RedCostButton. Init must
 * supply the hint panel before any click outside the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    public class Pirates : MonoBehaviour
    {
        public RedCostButton redCostButton_Pirate1;
        public RedCostButton redCostButton_Pirate2;
        private RedCostButton targetRedCostButton;

        private PanelPayCoinHint panelPayCoinHint;

        public void Init(PanelPayCoinHint panelPayCoinHint)
        {
            this.panelPayCoinHint = panelPayCoinHint;
        }

        void OnMouseUpAsButton()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
            if (MNL_MainGame.mode == RunMode.Tutorial) {
                MNL_GameGuide.Instance().OnStepFinish();
                return;
            }
            // Assigned on every click, before a seat is chosen, so the panel's answer reaches
            // SelectResultCallback.
            panelPayCoinHint.evetConfirmCancel = SelectResultCallback;
            if (!isFullPartners())
            {
                if (redCostButton_Pirate1 != null && !redCostButton_Pirate1.HasPartnerStayOn())
                {
                    // The hint text is the seat's cost with the coin label appended.
                    panelPayCoinHint.Show(redCostButton_Pirate1.ID, redCostButton_Pirate1.cost + "金币");
                    targetRedCostButton = redCostButton_Pirate1;
                }
                else if (redCostButton_Pirate2 != null && !redCostButton_Pirate2.HasPartnerStayOn())
                {
                    panelPayCoinHint.Show(redCostButton_Pirate2.ID, redCostButton_Pirate2.cost + "金币");
                    targetRedCostButton = redCostButton_Pirate2;
                }
            }
            else
            {
                // Both seats are taken, so only a message is shown and no target is chosen.
                CommonFunc.ShowMessage("海盗船满员啦。"); 
            }
        }

        public void SelectResultCallback(bool flag)
        {
            // Uses the seat chosen by the latest click; it is unset until a non-tutorial click
            // finds a free seat.
            targetRedCostButton.Callback(flag);
        }

        /// <summary>
        /// OnMouseUpAsButton needs this collider, so disabling it turns off clicks on the pirate
        /// ship.
        /// </summary>
        public void SetStayOnEnable(bool enable)
        {
            if (enable)
            {
                BoxCollider2D boxCollider = this.gameObject.GetComponent<BoxCollider2D>();
                boxCollider.enabled = true;
            }
            else
            {
                BoxCollider2D boxCollider = this.gameObject.GetComponent<BoxCollider2D>();
                boxCollider.enabled = false;
            }
        }

        /// <summary>
        /// True only when both seats exist and are occupied; a missing seat counts as not full.
        /// </summary>
        public bool isFullPartners()
        {
            if (redCostButton_Pirate1 != null && redCostButton_Pirate1.HasPartnerStayOn() &&
                redCostButton_Pirate2 != null && redCostButton_Pirate2.HasPartnerStayOn())
            {
                return true;
            }

            return false;
        }
    }
}
