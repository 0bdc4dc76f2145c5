/*
 * Shows and hides a background panel, and separately a trader card widget. ShowTraderCard builds
 * new card data from the id on each call, so no card state carries over between calls.
 */
using UnityEngine;
public class Spice_PanelDiscardCard : MonoBehaviour {
	
	public Spice_TableTraderCard tableTraderCard;
	
	public void ShowBackground() {
		transform.gameObject.SetActive(true);
	}
	
	public void DismissBackground() {
		transform.gameObject.SetActive(false);
	}
	
	public void ShowTraderCard(int cardid) {
		Spice_TableTraderCardData tableTraderCardData = new Spice_TableTraderCardData(cardid);
		tableTraderCard.InitCommonCard(tableTraderCardData);
		tableTraderCard.gameObject.SetActive(true);
	}
	
	public void DismissTraderCard() {
		tableTraderCard.gameObject.SetActive(false);
	}
	
	
	
	
	
}
