/*
 * Dialog for buying room cards with gold: on open it resets the count to 1 and shows the unit
 * price, Refresh recomputes the total, and Buy sends a request for the room card goods id.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyRoomCardDlg : MonoBehaviour {
	[SerializeField]
	private Text textGold;	// 金币
	[SerializeField]
	private Text textDetail;
	[SerializeField]
	private InputField inputField;

	//-----------------------------
	private void OnEnable()
	{
		inputField.text = "1";
		textDetail.text = string.Format("价格：{0}金币", NetManager.Instance().userData.roomCardData.goldnum);
	}

	public void OnClick_Close()
	{
		gameObject.SetActive(false);
	}

	public void OnClick_Buy()
	{
		int nGoodsID = NetManager.Instance().userData.roomCardData.id;
		int nCount = 0;
		if(!string.IsNullOrEmpty(inputField.text))
		{
			nCount = int.Parse(inputField.text);
		}

		// Empty input counts as 0, so it is refused here along with negative counts.
		if (nCount <= 0)
		{
			CommonFunc.ShowMessage("输入的局卡数量需要大于0！");
			return;
		}

		WebSendMessage.Instance().SendBuyGoodsService(nGoodsID, nCount);
	}

	// 播放广告
	public void OnClick_PlayAd()
	{
		gameObject.SetActive(false);
		CommonFunc.PlayAdsInHall();
	}

	public void Refresh()
	{
		int nCount = 0;
		if(!string.IsNullOrEmpty(inputField.text))
		{
			nCount = int.Parse(inputField.text);
		}

		// The total is count times unit price, e.g. 3 cards at 20 gold shows 60.
		textGold.text = string.Format("需要消耗的金币：{0}\u0003",
			nCount * NetManager.Instance().userData.roomCardData.goldnum);
	}
}
