/*
 * Lists the player's game records and lets them watch, store or put a record on the list, paying
 * diamonds for the last two. On enable it clears the shared record list in NetManager's userData
 * and requests page 1. Refresh then rebuilds every item from that list, sizing each by its player
 * count, and asks for the next page after an overscroll at the bottom. RecordInfoItem children
 * call back into ShowAskDlg and ShowOnListDlg. recordID holds the record those confirm dialogs act
 * on. RefreshItemStatus updates one item's store button, relying on child order matching list
 * order.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class RecordInfoDlg : MonoBehaviour {
	public GameObject recordInfoItemPrefab;

	[SerializeField]
	private Sprite win;

	[SerializeField]
	private Sprite lose;

	[SerializeField]
	private Sprite mid;

	[SerializeField]
	private Sprite outstanding;

	[SerializeField]
	private Sprite unstore;

	[SerializeField]
	private Sprite stored;

	[SerializeField]
	private GameObject askDlg;

	[SerializeField]
	private GameObject onListDlg;

	/// <summary>
	/// Set by ShowAskDlg or ShowOnListDlg and read when the matching confirm button is pressed.
	/// </summary>
	private int recordID;

	/// <summary>
	/// Refresh sets it from the loaded record count. OnDragEnd requests page + 1.
	/// </summary>
	private int page = 1;

	private float scrollViewY;

	/// <summary>
	/// Costs are fetched only while the stored buy cost is not positive, because ShowAskDlg does
	/// nothing without a cost. Clearing the list before requesting page 1 keeps pages from earlier
	/// openings out of the view. The content is scrolled back to the top.
	/// </summary>
	void OnEnable () {
		RefreshGameName ();
		if (NetManager.Instance ().userData.buyRecordDiamondCost <= 0) {
			WebSendMessage.Instance ().SendGetGameCostItems ();
		}
		NetManager.Instance ().userData.recordItemDataList.Clear ();
		WebSendMessage.Instance ().SendGetUserGameRecordService (1);

		Transform content = this.transform.Find ("Scroll View/Viewport/Content");
		RectTransform rectContent = content.GetComponent<RectTransform> ();
		rectContent.anchoredPosition = new Vector2 (rectContent.anchoredPosition.x, 0);
	}

	public void OnClick_Return () {
		AudioManager.Instance ().PlayBtnClick ();
		Transform canvas = GameObject.Find ("Canvas").transform;
		Transform personal = canvas.Find ("Personal");
		personal.gameObject.SetActive (true);
		Transform recordInfo = canvas.Find ("RecordInfo");
		recordInfo.gameObject.SetActive (false);
	}

	public void OnClick_ConfirmBuy () {
		if (!NetManager.Instance ().systemConfigData.isOpenGame) {
			CommonFunc.ShowMessage ("暂时不可收藏");
			return;
		}
		AudioManager.Instance ().PlayBtnClick ();
		askDlg.SetActive (false);
		WebSendMessage.Instance ().SendBuyGameReport (recordID);
	}

	public void OnClick_CancelBuy () {
		AudioManager.Instance ().PlayBtnClick ();
		askDlg.SetActive (false);
	}

	public void OnClick_ConfirmOnList () {
		if (!NetManager.Instance ().systemConfigData.isOpenGame) {
			CommonFunc.ShowMessage ("暂时不可上榜");
			return;
		}
		AudioManager.Instance ().PlayBtnClick ();
		Transform recordName = onListDlg.transform.Find ("InputField");
		string strRecordName = recordName.GetComponent<InputField> ().text;
		if (string.IsNullOrEmpty (strRecordName)) {
			CommonFunc.ShowMessage ("录像标题不能为空");
			return;
		}
		onListDlg.SetActive (false);
		WebSendMessage.Instance ().SendRecommendGameReport (recordID, strRecordName);
	}

	public void OnClick_CancelOnList () {
		AudioManager.Instance ().PlayBtnClick ();
		onListDlg.SetActive (false);
	}

	public void OnScrollRectChange (Vector2 pos) {
		scrollViewY = pos.y;
	}
	/// <summary>
	/// pos.y is the scroll rect's vertical normalized position, which drops below zero when dragged
	/// past the bottom. The threshold narrows as page grows. scrollViewY is reset so one drag sends
	/// a single request.
	/// </summary>
	public void OnDragEnd () {
		if (scrollViewY < -0.1f / page) {
			scrollViewY = 0;
			WebSendMessage.Instance ().SendGetUserGameRecordService (page + 1);
		}
	}

	private void RefreshGameName () {
		GameObject gameCache = GameObject.Find ("/Canvas/GameTitleCache");
		if (null != gameCache) {
			Sprite sprite = gameCache.GetComponent<GameTitleCache> ().GetGameRecord (NetManager.Instance ().userData.gameid);
			Transform imgTitle = this.transform.Find ("ImageBG/ImageTitle");
			imgTitle.GetComponent<Image> ().sprite = sprite;
		}
	}

	/// <summary>
	/// Destroy only takes effect at frame end, so DetachChildren removes the old items at once.
	/// That keeps childCount and GetChild indices in Refresh and RefreshItemStatus aligned with the
	/// new items.
	/// </summary>
	private void ClearScrollViewContent () {
		Transform recordContent = this.transform.Find ("Scroll View/Viewport/Content");
		
		int cnt= recordContent.childCount;
		for(int i=cnt-1; i>=0; --i){
			Transform child = recordContent.GetChild(i);
			GameObject.Destroy(child.gameObject);
		}
		
		recordContent.DetachChildren ();
	}

	private void RefreshItem (Transform trans, RecordItemData data) {
		int userid = NetManager.Instance ().userData.userid;

		Transform trasRows = trans.Find ("Rows");
		for (int index = 0; index < trasRows.childCount; ++index) {
			Transform row = trasRows.GetChild (index);
			// Rows beyond the record's player count are left untouched; Refresh hides them.
			if (data.recordPlayerList.Count > index) {
				Transform TextName = row.Find ("TextName");
				TextName.GetComponent<Text> ().text = data.recordPlayerList [index].nickname;

				Transform TextScore = row.Find ("TextScore");
				TextScore.GetComponent<Text> ().text = data.recordPlayerList [index].score.ToString ();

				// The status image reflects only the logged-in player's finishing order among the
				// players listed.
				if (data.recordPlayerList [index].userid == userid) {
					Transform ImageMe = row.Find ("ImageMe");
					ImageMe.gameObject.SetActive (true);

					Transform imgStatusTrans = trans.Find ("ImageStatus");
					Image imgStatus = imgStatusTrans.GetComponent<Image> ();
					imgStatus.sprite = ChooseSprite (data.recordPlayerList [index].sortnum, data.recordPlayerList.Count);
				}
			}
		}

		Transform date = trans.Find ("TextDate");
		DateTime dt = CommonFunc.ConvertJavaLongtimeToDatetime (data.dateTime);
		date.GetComponent<Text> ().text = string.Format ("{0}/{1}/{2}", dt.Year, dt.Month, dt.Day);

		// Negative newSort shows nothing and 1 to 49 shows the position. Zero or 50 and above show
		// the not-ranked text. The hot list below follows the same rule.
		Transform newList = trans.Find ("TextNewList");
		string strText = "新榜：未上榜";
		if (data.newSort < 0) {
			strText = string.Empty;
		} else if (data.newSort < 50 && data.newSort > 0) {
			strText = string.Format ("新榜：{0}", data.newSort);
		}
		newList.GetComponent<Text> ().text = strText;

		Transform hotList = trans.Find ("TextHotList");
		strText = "热榜：未上榜";
		if (data.hotSort < 0) {
			strText = string.Empty;
		} else if (data.hotSort < 50 && data.hotSort > 0) {
			strText = string.Format ("热榜：{0}", data.hotSort);
		}
		hotList.GetComponent<Text> ().text = strText;
	}

	/// <summary>
	/// Order 0 always gets win. With an even count, orders below count/2 are outstanding and the
	/// rest lose: with count 4, order 1 is outstanding and 2 and 3 lose. With an odd count the
	/// middle order is mid: with count 5, order 1 is outstanding, 2 is mid, and 3 and 4 lose.
	/// </summary>
	private Sprite ChooseSprite (int order, int count) {
		if (order == 0) {
			return win;
		}
		if (count % 2 == 0) {
			int comp = count / 2;
			if (order < comp) {
				return outstanding;
			} else {
				return lose;
			}
		}

		int comp1 = (count - 1) / 2;
		if (order == comp1) {
			return mid;
		}
		if (order < comp1) {
			return outstanding;
		}
		return lose;
	}
	
	public void Refresh () {
		ClearScrollViewContent ();
		
		Transform scrollView = this.transform.Find ("Scroll View");
		scrollView.GetComponent<ScrollRect> ().StopMovement ();

		Transform content= this.transform.Find ("Scroll View/Viewport/Content");
		List<RecordItemData> recordList = NetManager.Instance ().userData.recordItemDataList;
		int size = recordList.Count;
		float contentHeight = 0;
		if ( size >= 0)
		{
			page = size / 10;
		}
		else
		{
			page = 1;
		}
		float fixedHeight = 760;

		for(int i = 0; i < size; ++i)
		{
			GameObject recordItem = GameObject.Instantiate (recordInfoItemPrefab);
			recordItem.transform.SetParent (content);
			recordItem.transform.localScale = new Vector3 (1, 1, 1);
			
			Transform rows = recordItem.transform.Find("Rows");
			RecordItemData recordData = recordList [i];
			int visableRowCount = recordData.recordPlayerList.Count;
			// Each row that has no player removes 64 from the 760 base height. For example, 4 row
			// slots and 2 players give reduceHeight 128, an item height of 632 and a rows height
			// of 192.
			float reduceHeight = 64 * (rows.childCount - visableRowCount);
			recordItem.GetComponent<RectTransform> ().sizeDelta = new Vector2 (706, fixedHeight - reduceHeight);
			contentHeight += fixedHeight - reduceHeight;
			
			// Stores the list position so the item's click handlers and RefreshItemStatus can find
			// its data again.
			recordItem.GetComponent<RecordInfoItem> ().index = i;
			
			Transform imageBtnStore = recordItem.transform.Find ("ButtonStore");
			// The store button appears only for records the server has saved, meaning a positive
			// id and a non-empty url. Its sprite shows whether the record is already owned.
			bool isShow = (recordData.recordID > 0 && !string.IsNullOrEmpty (recordData.recordUrl));
			imageBtnStore.gameObject.SetActive (isShow);
			if (isShow) {
				if (recordData.isOwn) {
					imageBtnStore.GetComponent<Image> ().sprite = stored;
				} else {
					imageBtnStore.GetComponent<Image> ().sprite = unstore;
				}
			}
			
			float rowsHeight = 320 - reduceHeight;
			if (rowsHeight < 0) {
				rowsHeight = 0;
			}
			rows.GetComponent<RectTransform>().sizeDelta = new Vector2(500, rowsHeight);
			for (int index = visableRowCount; index < rows.childCount; ++index) {
				rows.GetChild(index).gameObject.SetActive(false);
			}
			
			RefreshItem(recordItem.transform, recordData);
		}

		// Adds a 10-unit gap between consecutive items to the content height.
		contentHeight += (size - 1) * 10;
		content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, contentHeight);
	}

	public void ShowAskDlg (int recordid) {
		// Without a positive cost, read from the fetched cost items, the dialog stays hidden and
		// recordID is unchanged.
		int consume = NetManager.Instance ().userData.buyRecordDiamondCost;
		if (consume <= 0) {
			return;
		}
		recordID = recordid;
		askDlg.SetActive (true);

		Text askText = askDlg.transform.Find ("TextContent").GetComponent<Text> ();
		askText.text = string.Format ("收藏此录像需要花费{0}钻石", consume);
	}

	public void ShowOnListDlg (int recordid) {
		int consume = NetManager.Instance ().userData.onListRecordDiamondCost;
		if (consume <= 0) {
			return;
		}
		recordID = recordid;
		onListDlg.SetActive (true);

		Text textTip = onListDlg.transform.Find ("TextTip").GetComponent<Text> ();
		textTip.text = string.Format ("此操作每次花费{0}钻石", consume);
	}

	/// <summary>
	/// Rejects indexes outside either the content children or the data list. It then redraws only
	/// that item's store button, e.g. after a purchase changes isOwn.
	/// </summary>
	public void RefreshItemStatus (int index) {
		if (index < 0) {
			return;
		}

		Transform content = this.transform.Find ("Scroll View/Viewport/Content");
		if (index >= content.childCount) {
			return;
		}

		List<RecordItemData> recordList = NetManager.Instance ().userData.recordItemDataList;
		if (index >= recordList.Count) {
			return;
		}

		RecordItemData recordData = recordList [index];

		Transform recordItem = content.GetChild (index);
		Transform imageBtnStore = recordItem.transform.Find ("ButtonStore");
		bool isShow = (recordData.recordID > 0 && !string.IsNullOrEmpty (recordData.recordUrl));
		imageBtnStore.gameObject.SetActive (isShow);
		if (isShow) {
			if (recordData.isOwn) {
				imageBtnStore.GetComponent<Image> ().sprite = stored;
			} else {
				imageBtnStore.GetComponent<Image> ().sprite = unstore;
			}
		}
	}
}
