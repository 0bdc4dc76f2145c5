using UnityEngine;

public class Duel_FitScreen : MonoBehaviour
{
	/// <summary>
	/// Moves the top panels down 60 units and the bottom panels up 30 units, and resizes the menu
	/// backgrounds for notched screens. Missing children are skipped. Each call shifts the
	/// positions again, so call this once per screen.
	/// </summary>
	public static void FitiPhoneX(Transform transform)
	{
		Transform transform2 = transform.Find("PanelPlayerOpponentInfo");
		if (transform2 != null)
		{
			RectTransform component = transform2.GetComponent<RectTransform>();
			component.anchoredPosition = new Vector2(component.anchoredPosition.x, component.anchoredPosition.y - 60f);
		}
		Transform transform3 = transform.Find("TopBtnMenuBg");
		if (transform3 != null)
		{
			RectTransform component2 = transform3.GetComponent<RectTransform>();
			// The width delta of 0 keeps a stretch anchor at full width. The height is set to an
			// absolute value, not adjusted.
			component2.sizeDelta = new Vector2(0f, 170f);
		}
		Transform transform4 = transform.Find("PanelGameActionHint");
		if (transform4 != null)
		{
			RectTransform component3 = transform4.GetComponent<RectTransform>();
			component3.anchoredPosition = new Vector2(component3.anchoredPosition.x, component3.anchoredPosition.y - 60f);
		}
		Transform transform5 = transform.Find("PanelPlayerSelfInfo");
		if (transform5 != null)
		{
			RectTransform component4 = transform5.GetComponent<RectTransform>();
			component4.anchoredPosition = new Vector2(component4.anchoredPosition.x, component4.anchoredPosition.y + 30f);
		}
		Transform transform6 = transform.Find("BottomBtnMenuBg");
		if (transform6 != null)
		{
			RectTransform component5 = transform6.GetComponent<RectTransform>();
			component5.anchoredPosition = new Vector2(component5.anchoredPosition.x, component5.anchoredPosition.y + 30f);
			component5.sizeDelta = new Vector2(0f, 140f);
		}
	}
}
