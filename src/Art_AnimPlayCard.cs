/*
 * Animates a player's cards flying onto the table. For each card id it clones the hand-card prefab
 * at the player's "Info" child, gives the clone that card's sprite and jumps it to the table image
 * that panelTable picks for the card, starting one card every 0.1 s. Play runs this as a coroutine
 * on the constructor's MonoBehaviour. When the cards have landed, the clones are destroyed and the
 * finish callback gets the player id and the caller's card ids.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Art_AnimPlayCard
{
	MonoBehaviour monoBehaviour;
	Art_PanelTable panelTable;
	Art_PanelPlayerInfo panelPlayer;
	int[] cardIDs;

	public EventOnAnimFinish eventOnAnimFinish;
	public delegate void EventOnAnimFinish(int playerId,int[] cardNo);
	/// <summary>
	/// Holds this run's clones so that OnAnimFinish can destroy them.
	/// </summary>
	private List<GameObject> flyCardObjects = new	List<GameObject>();

	public Art_AnimPlayCard(MonoBehaviour monoBehaviour,int[] cardIDs,Art_PanelTable panelTable,Art_PanelPlayerInfo panelPlayer,EventOnAnimFinish eventOnAnimFinish){
		this.monoBehaviour = monoBehaviour;
		this.panelTable = panelTable;
		this.panelPlayer = panelPlayer;
		this.eventOnAnimFinish = eventOnAnimFinish;
		this.cardIDs = cardIDs;
	}

	public void Play(){
		monoBehaviour.StartCoroutine (CardFlyStart ());
	}

	/*
	 * 卡片飞行动画
	 */
	private IEnumerator CardFlyStart(){

		#region 卡顺序调整
		//先复制再赋值到数组上，避免对原数组产生影响.
		int[] orderCardIDs = null;
		if (cardIDs != null) {
			// The array is cloned so the swap below leaves cardIDs untouched, and the callback
			// still gets the caller's order.
			orderCardIDs = (int[])cardIDs.Clone ();
		}

		//两张牌的情况，来回显示效果
		if (orderCardIDs != null && orderCardIDs.Length == 2) {
			Art_Card_Data card = Art_CardHelper.Instance ().GetCardDataByID (cardIDs [0]);
			// Two cards swap when the player sits left and the first card's bidType is 5, or sits
			// elsewhere and it is not. For example, a left player with [a,b], where a has bidType
			// 5, flies [b,a].
			if (panelPlayer.IsLocateLeft() && card.bidType == 5) //玩家在左边的情况
			{
				orderCardIDs [0] = cardIDs [1];
				orderCardIDs [1] = cardIDs [0];
			} 
			else if (!panelPlayer.IsLocateLeft() && card.bidType != 5) 
			{
				orderCardIDs [0] = cardIDs [1];
				orderCardIDs [1] = cardIDs [0];
			}
		}
		#endregion

		flyCardObjects.Clear ();
		Vector3 startPosition = panelPlayer.gameObject.transform.Find ("Info").transform.position;
		panelTable.AdjustCardImagePos (orderCardIDs);

		for (int index = 0; index < orderCardIDs.Length; index++) {
			int posIndex = panelTable.GetCardPosIndexByCardID(orderCardIDs[index],orderCardIDs.Length);
			Image imageEndCard = panelTable.GetCardImage (posIndex);
			float imageEndCardWith = imageEndCard.rectTransform.rect.width;
			float imageEndCardHeight = imageEndCard.rectTransform.rect.height;

			GameObject flyCardObject = GameObject.Instantiate (Art_Game.Instance().resourceRoot.prefab_HandCard) as GameObject;
			flyCardObject.transform.SetParent (GameObject.Find ("Canvas").transform);
			flyCardObject.transform.position = startPosition;

			Image flyCardImage = flyCardObject.transform.Find("Card").GetComponent<Image> ();
			flyCardImage.sprite = Art_SpriteManager.Instance ().GetCardSprite (orderCardIDs [index]);

			Image imageOriginCard = flyCardObject.transform.Find ("Card").GetComponent<Image> ();
			float imageOriginCardWith = imageOriginCard.rectTransform.rect.width;
			float imageOriginCardHeight = imageOriginCard.rectTransform.rect.height;
			// The 0.4 here and the 2.5 of DOScale below multiply to 1, so the card ends at the end
			// image's size ratio.
			imageOriginCard.transform.localScale = new Vector3 (
				imageEndCardWith/imageOriginCardWith*0.4f, 
				imageEndCardHeight/imageOriginCardHeight * 0.4f, 
				1);

			flyCardObject.transform.DOJump(imageEndCard.transform.position,80f,1,1f).SetEase(Ease.OutCubic);
			flyCardObject.transform.DOScale (2.5f, 1f);

			flyCardObjects.Add (flyCardObject);
			yield return new WaitForSeconds (0.1f);
		}
		// With n cards the last one starts at 0.1(n-1) s, so this wait outlasts its 1 s jump; two
		// cards finish at 1.4 s.
		yield return new WaitForSeconds(1.2f);
		OnAnimFinish ();
	}
		
		/// <summary>
		/// 动画播放完成
		/// </summary>
	private void OnAnimFinish(){
			foreach(GameObject obj in flyCardObjects)
			{
				GameObject.Destroy (obj);
			}
			flyCardObjects.Clear ();
			if (eventOnAnimFinish != null) {
				eventOnAnimFinish (panelPlayer.GetPlayerID(), cardIDs);
			}
	}
}
