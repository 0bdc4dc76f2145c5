/*
 * Previews placing the local player's partner on a ship. Show draws the partners already aboard,
 * picks the next free red cost button as the target and shows its cost. Confirm or Cancel then
 * reports that button through eventPutPartnerSuccess.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
	public class PanelPutPartnerToShip:MonoBehaviour
	{
		
		public Image[] imagePosition;
		public Sprite[] spritePartnerIcon;
		public Sprite[] spriteShipIcon;
		public Image imageShip;
		public Text textCostHint;
		public EventPutPartnerSuccess eventPutPartnerSuccess;
		public delegate void EventPutPartnerSuccess(RedCostButton redCostButton,bool flag);
		private RedCostButton targetRedCostButton;
		public void Confirm()
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			eventPutPartnerSuccess (this.targetRedCostButton, true);
			Dismiss ();
		}
		public void Cancel()
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			MNL_MainGame.GetPlayer ().EnableLayPartner (true);
            
            eventPutPartnerSuccess (this.targetRedCostButton, false);
			Dismiss ();
		}
		private void Dismiss()
		{
			gameObject.SetActive (false);
			CancelInvoke ("Dismiss");
		}
		public void Show(Ship ship)
		{
			foreach (Image I in imagePosition) {
				I.gameObject.SetActive (false);
			}
			// Uses += so handlers that other panels set stay attached.
			PanelSkipPutPartner.eventSkipPutpartner +=  new PanelSkipPutPartner.EventSkipPutpartner (Dismiss);
			imageShip.sprite = this.spriteShipIcon [ship.GetGoods ().id];
			RedCostButton[] rb = ship.GetGoods ().GetRedCostButtons ();
			if (imagePosition != null && rb != null && rb.Length <= imagePosition.Length) {
				// Occupied seats are packed to the front in their owners' seat colours, and rb[j]
				// is taken as the free seat, so occupied buttons are expected to lead the array.
				// Example: four buttons with two taken gives slots 0 and 1 to the owners and slot
				// 2 to the local player at rb[2].cost.
				int j = 0;
				for (int i = 0; i < rb.Length; i++) {
					if (rb [i] != null) {
						Partner partner = rb [i].GetPartner ();
						if (partner != null) {
							imagePosition[j].gameObject.SetActive (true);
							imagePosition [j].sprite = spritePartnerIcon [partner.playerSeatnum];	
							j++;
						}
					}
				}
				if (j < rb.Length) {
					imagePosition [j].gameObject.SetActive (true);
					imagePosition [j].sprite = this.spritePartnerIcon [MNL_MainGame.
						GetPlayer ().GetPlayerInfo ().seatnum];
					this.targetRedCostButton = rb [j];
					this.textCostHint.text = string.Format ("您需要为此支付{0}金币", rb [j].cost);
				}
			}
			MNL_MainGame.GetPlayer ().EnableLayPartner (false);
			gameObject.SetActive (true);
			// A timeout only hides the panel; neither the callback nor EnableLayPartner(true)
			// runs.
			Invoke ("Dismiss", MNL_MainGame.ACTION_TIMEOUT);
		}
	}
}
