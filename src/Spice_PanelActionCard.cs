/*
 * Runs a modal card panel that shows one trader or score card to pick or discard, then reports the
 * player's choice. Show stores the action type, card id and place index. It sets the title objects
 * by action and card type, then calls UpdateCard to show the matching card widget. When a type 2
 * trader card is discarded, a repeat counter lets the player cycle how many times to apply it,
 * capped by GetTotalTransformTimes. OnClickOk builds a Spice_ActionData from the stored fields and
 * sends it, and Dismiss hides the panel and clears the cached trader card data.
 */
using UnityEngine;
using UnityEngine.UI;
public class Spice_PanelActionCard : MonoBehaviour {
	
	/// <summary>
	/// Action types passed to Show. The stored value picks both the title shown here and the
	/// actionid that OnClickOk sends: 1, 0 and 3, in that order.
	/// </summary>
	public const int TYPE_PICK_TRADER_CARD = 1;
	public const int TYPE_DISCARD_TRADER_CARD = 2;
	public const int TYPE_PICK_SCORE_CARD = 3;
	public GameObject objectTitleDiscard;
	public GameObject objectTitlePickScore;
	public GameObject objectTitlePickTraderProduce;
	public GameObject objectTitlePickTraderTransform;
	public GameObject objectTitlePickTraderUpgrade;
	public GameObject objectTraderCardRepeat;
	public GameObject objectButtonRepeat;
	
	//show card
	public Spice_TableTraderCard traderCard;
	public Spice_TableScoreCard scoreCard;
	
	private int actionType;
	private int cardid;
	private int placeIndex;
	/// <summary>
	/// Kept between calls. Show by id builds a new one only when this is null, so Dismiss must
	/// clear it or a later Show by id would display the previous card's data.
	/// </summary>
	private Spice_TableTraderCardData tableTraderCardData;
	
	//transform
	private int currentTransformTimes;
	private int totalTransformTimes;
	
	public void Show(int actionType, Spice_TableTraderCardData tableTraderCardData, int placeIndex) {
		this.tableTraderCardData = tableTraderCardData;
		Show (actionType, tableTraderCardData.ID, placeIndex);
	}
	
	public void Show(int actionType, int cardid, int placeIndex = 0) {
		this.cardid = cardid;
		this.actionType = actionType;
		this.placeIndex = placeIndex;
		Spice_CardData currentCardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);
		if (tableTraderCardData == null) tableTraderCardData = new Spice_TableTraderCardData(cardid);
		// The repeat controls start hidden. Only the discard branch for a type 2 card turns them
		// back on.
		objectButtonRepeat.SetActive(false);
		objectTraderCardRepeat.SetActive(false);
		switch (actionType) {
			case TYPE_PICK_TRADER_CARD:
				objectTitleDiscard.SetActive(false);
				objectTitlePickScore.SetActive(false);
				objectTitlePickTraderProduce.SetActive(false);
				objectTitlePickTraderTransform.SetActive(false);
				objectTitlePickTraderUpgrade.SetActive(false);
				// Card types 0, 1 and 2 each turn on one title; any other type leaves every pick
				// title hidden.
				switch (currentCardData.type) {
					case 0:
						objectTitlePickTraderProduce.SetActive(true);
					break;
					case 2:
						objectTitlePickTraderTransform.SetActive(true);
					break;
					case 1:
						objectTitlePickTraderUpgrade.SetActive(true);
					break;
				}
			break;
			case TYPE_DISCARD_TRADER_CARD:
				objectTitleDiscard.SetActive(true);
				objectTitlePickScore.SetActive(false);
				objectTitlePickTraderProduce.SetActive(false);
				objectTitlePickTraderTransform.SetActive(false);
				objectTitlePickTraderUpgrade.SetActive(false);
				switch (currentCardData.type) {
					case 2:
						objectButtonRepeat.SetActive(true);
						objectTraderCardRepeat.SetActive(true);
						currentTransformTimes = 1;
						// The counter starts at 1, and UpdateUITransformTimes hides it again when
						// the cap is 1 or less.
						totalTransformTimes = GetTotalTransformTimes();
						UpdateUITransformTimes(currentTransformTimes, totalTransformTimes);
					break;
				}
				
				break;
			case TYPE_PICK_SCORE_CARD:
				objectTitleDiscard.SetActive(false);
				objectTitlePickScore.SetActive(true);
				objectTitlePickTraderProduce.SetActive(false);
				objectTitlePickTraderTransform.SetActive(false);
				objectTitlePickTraderUpgrade.SetActive(false);
			break;
		}
		// The title objects must be set before the panel itself is activated, so it never appears
		// with stale titles.
		UpdateCard(cardid);
		gameObject.SetActive(true);
	}
	
	public void UpdateCard(int cardid) {
		switch (actionType) {
			case TYPE_PICK_TRADER_CARD:
				traderCard.InitCommonCard(tableTraderCardData);
				traderCard.gameObject.SetActive(true);
				scoreCard.gameObject.SetActive(false);
			break;
			case TYPE_DISCARD_TRADER_CARD:
				traderCard.InitCommonCard(tableTraderCardData);
				traderCard.gameObject.SetActive(true);
				scoreCard.gameObject.SetActive(false);
			break;
			case TYPE_PICK_SCORE_CARD:
				scoreCard.InitCommonCard(cardid);
				scoreCard.gameObject.SetActive(true);
				traderCard.gameObject.SetActive(false);
			break;
		}
	}
	
	private void UpdateUITransformTimes(int times, int totalTimes) {

		// Finds the two digit images by child name, so both children must exist under the repeat
		// object.
		Image Image_10 = objectTraderCardRepeat.transform.Find("Image_10").GetComponent<Image>();
		Image Image_1 = objectTraderCardRepeat.transform.Find("Image_1").GetComponent<Image>();
		if (totalTimes > 1) {
			// Two digits are shown, with the tens capped at 9. For example, 23 shows 2 and 3,
			// while 150 shows 9 and 0.
			if (times >= 10 ) {
				Image_10.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times / 10 > 9 ? 9 : times / 10);
				Image_1.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times % 10);
				Image_1.gameObject.SetActive(true);
				Image_10.gameObject.SetActive(true);
				objectTraderCardRepeat.SetActive(true);
				objectButtonRepeat.SetActive(true);
			} else if (times > 0) {
				Image_1.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times % 10);
				Image_1.gameObject.SetActive(true);
				Image_10.gameObject.SetActive(false);
				objectTraderCardRepeat.SetActive(true);
				objectButtonRepeat.SetActive(true);
			}
		} else {
			objectTraderCardRepeat.SetActive(false);
			objectButtonRepeat.SetActive(false);
		}
	}
	
	public void Dismiss() {
		gameObject.SetActive(false);
		// Cleared so the next Show by id builds fresh data.
		tableTraderCardData = null;
	}

	public void OnClickOk() {
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");
		// In the tutorial the guide is advanced and nothing is sent, and the panel is not
		// dismissed here.
		if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial)) {
			Spice_GameGuide.Instance().OnStepFinish();
			return;
		}
		Spice_CardData currentCardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);
		Spice_PlayerData currentLocalPlayerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
		Spice_ActionData actionData = new Spice_ActionData();
		actionData.cardid = cardid;
		switch (actionType) {
			case TYPE_PICK_TRADER_CARD:
				actionData.actionid = 1;
				// Takes one spice per placeIndex step from a copy, trying yellow, red, green and
				// then brown. The player's real counts are left untouched. If the spices run out
				// first, a message is shown and nothing is sent.
				if (placeIndex > 0) {
					Spice_SpiceGroup spiceGroupCopy = new Spice_SpiceGroup();
					spiceGroupCopy.yellow_num = currentLocalPlayerData.spiceGroup.yellow_num;
					spiceGroupCopy.red_num = currentLocalPlayerData.spiceGroup.red_num;
					spiceGroupCopy.green_num = currentLocalPlayerData.spiceGroup.green_num;
					spiceGroupCopy.brown_num = currentLocalPlayerData.spiceGroup.brown_num;
					for (int i = 0; i < placeIndex; i ++) {
						if (spiceGroupCopy.yellow_num > 0) {
							spiceGroupCopy.yellow_num -- ;
						} else if (spiceGroupCopy.red_num > 0) {
							spiceGroupCopy.red_num --;
						} else if (spiceGroupCopy.green_num > 0) {
							spiceGroupCopy.green_num --;
						} else if (spiceGroupCopy.brown_num > 0) {
							spiceGroupCopy.brown_num --;
						} else {
							CommonFunc.ShowMessage("没有香料，不能拿这个卡哦", 0f);
							return;
						}
					}
				}
				break;
			case TYPE_DISCARD_TRADER_CARD:
				actionData.actionid = 0;
				// The chosen repeat count is attached only for type 2 cards.
				if (currentCardData.type == 2 && currentTransformTimes > 0) {
					actionData.transformTimes = currentTransformTimes;
				}
				break;
			case TYPE_PICK_SCORE_CARD:
				actionData.actionid = 3;
				break;
		}
		Spice_Game_SendMessage.Instance().SendPlayerActionComplete(actionData);
		Dismiss();
	}
	
	public void OnClickCancel() {
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
		if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial)) {
			Spice_GameGuide.Instance().ShowStepNumObject();
		}
		Dismiss();
	}
	
	public void OnClickRepeat() {
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
		// The count cycles within 1..total. With a total of 3 it goes 1, 2, 3, 1. With a total of
		// 0 it stays at 1.
		currentTransformTimes ++;
		if (currentTransformTimes > totalTransformTimes) {
			currentTransformTimes = 1;
		}
		UpdateUITransformTimes(currentTransformTimes, totalTransformTimes);
	}
	
	private int GetTotalTransformTimes() {
		// 1000 marks "no spice colour required", and it becomes 0 after the checks.
		int result = 1000;
		Spice_CardData currentCardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);
		if (currentCardData.type == 2) {
			Spice_SpiceGroup from = Spice_CardHelper.Instance().GetSpiceGroup(currentCardData.content1);
			Spice_PlayerData currentLocalPlayerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
			Spice_SpiceGroup to = currentLocalPlayerData.spiceGroup;
			// Integer division gives how many full applications each colour can afford, and the
			// smallest one wins. For example, a cost of 2 yellow and 1 red against holdings of 5
			// yellow and 1 red gives min(2, 1) = 1.
			if (from.yellow_num > 0 && result > to.yellow_num/from.yellow_num) {
				result = to.yellow_num/from.yellow_num;
			}
			if (from.red_num > 0 && result > to.red_num/from.red_num) {
				result = to.red_num/from.red_num;
			}
			if (from.green_num > 0 && result > to.green_num/from.green_num) {
				result = to.green_num/from.green_num;
			}
			if (from.brown_num > 0 && result > to.brown_num/from.brown_num) {
				result = to.brown_num/from.brown_num;
			}
			// A cost with no positive colour counts ends as 0. Any card that is not type 2 keeps
			// 1000.
			if (result == 1000) result = 0;
		}
		return result;
	}
	
}
