/*
 * Shifts a fixed set of named UI children by constant offsets to fit a tall screen. FitiPhoneX is
 * static and takes the root transform of a screen. It looks up each child by path under that root
 * and skips any child it can't find, so one call suits screens that hold only some of these
 * elements.
 */
using UnityEngine;

public class MNL_FItScreen : MonoBehaviour {
	// Use this for initialization
	public MNL_FItScreen () {
	}
	
	public static void FitiPhoneX(Transform transform)
	{
		// 自己的坐标
		{
			Transform player1 = transform.Find("PlayerInfo");

			if (player1 != null)
			{
				RectTransform p1RectTransform = player1.GetComponent<RectTransform>();
				// The offset is added to the current position, so each call moves the element
				// again: two calls move PlayerInfo down 120 units, not 60.
				p1RectTransform.anchoredPosition = new Vector2(p1RectTransform.anchoredPosition.x, p1RectTransform.anchoredPosition.y - 60);
			}

		}

		// 房间标题
		{
			Transform roomTitleBg = transform.Find("RoomTop/RoomTitleBg");

			if (roomTitleBg != null)
			{
				RectTransform roomTitleBgRectTransform = roomTitleBg.GetComponent<RectTransform>();
				// Unlike the other steps, this sets an absolute size, so repeating the call
				// changes nothing more. A zero x in sizeDelta leaves the width equal to the span
				// between the anchors.
				roomTitleBgRectTransform.sizeDelta = new Vector2( 0,160);
			}
		}
		
		// 房间标题文字信息
		{
			Transform content = transform.Find("RoomTop/Content");

			if (content != null)
			{
				RectTransform contentRectTransform = content.GetComponent<RectTransform>();
				contentRectTransform.anchoredPosition = new Vector2(contentRectTransform.anchoredPosition.x, contentRectTransform.anchoredPosition.y - 60);
			}
		}
		
		// 市场价
		{
			Transform marketStockPrice = transform.Find("MarketStockPrice");

			if (marketStockPrice != null)
			{
				RectTransform rectTransformMarket = marketStockPrice.GetComponent<RectTransform>();
				rectTransformMarket.anchoredPosition = new Vector2(rectTransformMarket.anchoredPosition.x, rectTransformMarket.anchoredPosition.y - 60);
			}
		}
		
		// 用户信息
		{
			Transform UserInfo = transform.Find("UserInfo");
			if (UserInfo != null)
			{
				RectTransform UserInfoRectTransform = UserInfo.GetComponent<RectTransform>();
				// UserInfo, PanelGoods and PanelSpeaker move up by 30, while PlayerInfo,
				// RoomTop/Content and MarketStockPrice move down by 60.
				UserInfoRectTransform.anchoredPosition = new Vector2(UserInfoRectTransform.anchoredPosition.x, UserInfoRectTransform.anchoredPosition.y + 30);
			}
		}
		
		{
			Transform PanelGoods = transform.Find("PanelGoods");
			if (PanelGoods != null)
			{
				RectTransform rectTransformPanelGoods = PanelGoods.GetComponent<RectTransform>();
				rectTransformPanelGoods.anchoredPosition = new Vector2(rectTransformPanelGoods.anchoredPosition.x, rectTransformPanelGoods.anchoredPosition.y + 30);
			}
		}
		
		
		
		

       {
			Transform PanelSpeaker = transform.Find("PanelSpeaker");
			if (PanelSpeaker != null)
			{
				RectTransform rectTransformPanelSpeaker = PanelSpeaker.GetComponent<RectTransform>();
				rectTransformPanelSpeaker.anchoredPosition = new Vector2(rectTransformPanelSpeaker.anchoredPosition.x, rectTransformPanelSpeaker.anchoredPosition.y + 30);
			}
		}
		
	}
}
