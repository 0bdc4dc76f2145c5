/*
 * Shows a ship's seats as partner icons. Show hides every icon slot, then fills slots in order
 * with the owner icon of each seated partner and counts them in num. BoardShip previews the local
 * player's icon in the next free slot and CancelBoardShip clears it. Both act only while num is
 * below the ship's button count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    public class PirateBoardShip : MonoBehaviour
    {
        public Image[] imagePosition;
        public Sprite[] spritePartnerIcon;

        private RedCostButton[] redCostButtons;
        public int num;

        public void Dismiss()
        {
            this.gameObject.SetActive(false);
        }

        public void Show (Ship ship)
        {
            foreach (Image img in imagePosition) {
                img.gameObject.SetActive(false);
            }

            num = 0;

            redCostButtons = ship.GetGoods().GetRedCostButtons();

            // If the ship has more buttons than icon slots, nothing is filled and the panel is not
            // activated.
            if (imagePosition != null && redCostButtons != null &&
                redCostButtons.Length <= imagePosition.Length)
            {
                for (int i = 0; i < redCostButtons.Length; i++)
                {
                    if (redCostButtons[i] != null)
                    {
                        Partner partner = redCostButtons[i].GetPartner();
                        if (partner != null)
                        {
                            // Icons are packed from slot 0 whichever buttons are taken; for
                            // example partners on the first and third buttons fill slots 0 and 1,
                            // leaving num at 2.
                            imagePosition[num].gameObject.SetActive(true);
                            imagePosition[num].sprite = spritePartnerIcon[partner.playerSeatnum];
                            num++;
                        }
                    }
                }

                this.gameObject.SetActive(true);
            }
        }

        public void BoardShip()
        {
            if (redCostButtons != null && redCostButtons.Length > 0 && num < redCostButtons.Length)
            {
                imagePosition[num].gameObject.SetActive(true);
                imagePosition[num].sprite = spritePartnerIcon[MNL_MainGame.GetPlayer().GetPlayerInfo().seatnum];
            }
        }

        public void CancelBoardShip ()
        {
            if (redCostButtons != null && redCostButtons.Length > 0 && num < redCostButtons.Length)
            {
                imagePosition[num].gameObject.SetActive(false);
                imagePosition[num].sprite = null;
            }
        }
    }
}
