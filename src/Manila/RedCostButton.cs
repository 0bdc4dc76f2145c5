/*
 * A clickable board spot where the local player places a partner for a coin cost. A click asks for
 * confirmation on PanelPayCoinHint. On confirm, it sends the placement if coin covers the cost,
 * offers a stock loan if stocks can cover it, or else shows an unable-action message. It registers
 * StockLoanComplete on MNL_MainGame's static loan event, so a finished loan sends the same
 * placement. Init must supply all three panels before the first click.
 */
using UnityEngine;

namespace Manila
{
    public class RedCostButton : MonoBehaviour
    {
        /// <summary>
        /// IDs run 0–23 by kind: two navigators, two pirates, ports A–C, wrecks A–C, insurance,
        /// then three seats each for nutmeg, silk and ginseng and four for jade.
        /// </summary>
        public const int ID_NAVIGATOR_SMALL = 0;
        public const int ID_NAVIGATOR_BIG = 1;
        public const int ID_PIRATE1 = 2;
        public const int ID_PIRATE2 = 3;
        public const int ID_SEA_PORT_A = 4;
        public const int ID_SEA_PORT_B = 5;
        public const int ID_SEA_PORT_C = 6;
        public const int ID_WRECK_A = 7;
        public const int ID_WRECK_B = 8;
        public const int ID_WRECK_C = 9;
        public const int ID_INSURANCE = 10;
        public const int ID_NUTMEG_1 = 11;
        public const int ID_NUTMEG_2 = 12;
        public const int ID_NUTMEG_3 = 13;
        public const int ID_SILK_1 = 14;
        public const int ID_SILK_2 = 15;
        public const int ID_SILK_3 = 16;
        public const int ID_GINSENG_1 = 17;
        public const int ID_GINSENG_2 = 18;
        public const int ID_GINSENG_3 = 19;
        public const int ID_JADE_1 = 20;
        public const int ID_JADE_2 = 21;
        public const int ID_JADE_3 = 22;
        public const int ID_JADE_4 = 23;

        /// <summary>
        /// The same spots by place: the board's navigators, pirates, ports, wrecks and insurance,
        /// then the seats of the four ships (goods 1 is the jade ship, the only one with four).
        /// </summary>
        public enum ID_Chance
        {
            PORTS_NAVIGATOR_1 = ID_NAVIGATOR_SMALL,
            PORTS_NAVIGATOR_2 = ID_NAVIGATOR_BIG,
            PORTS_PIRATE_1 = ID_PIRATE1,
            PORTS_PIRATE_2 = ID_PIRATE2,
            PORTS_PORT_1 = ID_SEA_PORT_A,
            PORTS_PORT_2 = ID_SEA_PORT_B,
            PORTS_PORT_3 = ID_SEA_PORT_C,
            PORTS_WRECK_1 = ID_WRECK_A,
            PORTS_WRECK_2 = ID_WRECK_B,
            PORTS_WRECK_3 = ID_WRECK_C,
            PORTS_INSURANCE = ID_INSURANCE,
            /// <summary>
            /// Goods 1 maps to the jade IDs 20–23, which come last among the constants, so from
            /// here on the enum's order differs from its numeric order.
            /// </summary>
            SHIP_GOODS_1_1 = ID_JADE_1,
            SHIP_GOODS_1_2 = ID_JADE_2,
            SHIP_GOODS_1_3 = ID_JADE_3,
            SHIP_GOODS_1_4 = ID_JADE_4,
            SHIP_GOODS_2_1 = ID_NUTMEG_1,
            SHIP_GOODS_2_2 = ID_NUTMEG_2,
            SHIP_GOODS_2_3 = ID_NUTMEG_3,
            SHIP_GOODS_3_1 = ID_SILK_1,
            SHIP_GOODS_3_2 = ID_SILK_2,
            SHIP_GOODS_3_3 = ID_SILK_3,
            SHIP_GOODS_4_1 = ID_GINSENG_1,
            SHIP_GOODS_4_2 = ID_GINSENG_2,
            SHIP_GOODS_4_3 = ID_GINSENG_3
        }

        /// <summary>
        /// ID is one of the constants above and is sent with the placement. cost is the coin price
        /// shown in the prompt and checked against the player's coin.
        /// </summary>
        public int ID;
        public int cost;
        public int coinnum;

        private Partner partner;
        private bool hasPartnerStayOn = false;
        private PanelPayCoinHint panelPayCoinHint;
        private PanelUnableActionHintMessage panelUnableActionHintMessage;
        private PanelMortgageHintMessage panelHintMessage;

        public RedCostButton()
        {
        }

        public void ResetRedCostButton()
        {
            // 禁用下注
            this.SetLayPartnerEnable(false);
            // partner is left as it was, so a GeneratePartner call after a reset still returns the
            // earlier partner.
            this.hasPartnerStayOn = false;
        }

        public void Init(PanelPayCoinHint panelPayCoinHint, PanelMortgageHintMessage panelHintMessage, PanelUnableActionHintMessage panelUnableActionHintMessage)
        {
            this.panelPayCoinHint = panelPayCoinHint;
            this.panelHintMessage = panelHintMessage;
            this.panelUnableActionHintMessage = panelUnableActionHintMessage;
        }

        void OnMouseUpAsButton()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

            // In tutorial mode the click sound still plays, but nothing else happens.
            if (MNL_MainGame.mode == RunMode.Tutorial)
            {
                return;
            }

            // The prompt panel is shared, so its confirm callback is pointed at this button on
            // every click; this way the answer goes to the button that was last clicked.
            panelPayCoinHint.evetConfirmCancel = new PanelPayCoinHint.EventConfirmCancel(Callback);
            if (!hasPartnerStayOn)
            {
                // The prompt shows the cost followed by the coin word, for example "3金币" for a
                // cost of 3.
                panelPayCoinHint.Show(ID, (cost + "金币"));
            }
            else
            {
                CommonFunc.ShowMessage("不能重复放置", 0f, null);
            }
        }

        /// <summary>
        /// A false flag (cancel) does nothing. The loan event and loan type are set before the coin
        /// checks, so a loan started from panelHintMessage reports back to this button.
        /// </summary>
        public void Callback(bool flag)
        {
            if (flag)
            {
                MNL_MainGame.eventStockLoanComplete = new MNL_MainGame.EventStockLoanComplete(StockLoanComplete);
                MNL_MainGame.temp_loan_type = StockLoan.LOAN_TYPE_PUTPARTNER;

                // Three outcomes in order: enough coin sends at once; otherwise enough stock to
                // borrow against opens the mortgage prompt; otherwise the unable-action prompt
                // appears.
                if (MNL_MainGame.GetPlayer().CompareCoin(cost))
                {
                    NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(ID, cost, false);
                }
                else if (MNL_MainGame.GetPlayer().CompareLoanStock(cost))
                {
                    panelHintMessage.Show(StockLoan.LOAN_TYPE_PUTPARTNER);
                }
                else
                {
                    panelUnableActionHintMessage.Show(StockLoan.LOAN_TYPE_PUTPARTNER);
                }
            }
        }

        // 放置船员接口
        public void SetLayPartnerEnable(bool enable)
        {
            // OnMouseUpAsButton fires only while a collider is enabled, so this switches clicks on
            // or off. A button with no CircleCollider2D is left as it is.
            if (enable)
            {
                CircleCollider2D circle = this.gameObject.GetComponent<CircleCollider2D>();
                if (circle != null)
                {
                    circle.enabled = true;
                }
            }
            else
            {
                CircleCollider2D circle = this.gameObject.GetComponent<CircleCollider2D>();
                if (circle != null)
                {
                    circle.enabled = false;
                }
            }
        }

        public void RestPutFlag()
        {
            hasPartnerStayOn = false;
        }

        /// <summary>
        /// The partner is stored only when the flag is true; false clears both the partner and the
        /// flag.
        /// </summary>
        public void SetPartnerStayOn(Partner partner, bool hasPartnerStayOn)
        {
            if (hasPartnerStayOn)
            {
                this.partner = partner;
                this.hasPartnerStayOn = true;
            }
            else
            {
                this.partner = null;
                this.hasPartnerStayOn = false;
            }
        }

        public bool HasPartnerStayOn()
        {
            return hasPartnerStayOn;
        }

        private void StockLoanComplete(int type)
        {
            // Loan completions of any other type are ignored, so this button sends only after a
            // partner-placement loan.
            if (type == StockLoan.LOAN_TYPE_PUTPARTNER)
            {
                NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(ID, cost, false);
            }
        }

        // 船员逻辑
        public Partner GeneratePartner()
        {
            // Takes a free partner for this ID from the local player on the first call and caches
            // it. Later calls return the same partner until SetPartnerStayOn(…, false) clears it.
            if (partner == null)
            {
                partner = MNL_MainGame.GetPlayer().GetFreePartner(ID);
            }

            return partner;
        }

        public Partner GetPartner()
        {
            return partner;
        }

        public int GetCoinnum()
        {
            return this.coinnum;
        }
    }
}
