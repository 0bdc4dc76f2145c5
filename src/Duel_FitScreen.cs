/*
 * Shifts and resizes named child panels under a screen root to leave room near the top and bottom
 * edges. Each panel is looked up by name, and a missing one is simply skipped. Offsets are added
 * to the current positions, so calling this twice on the same root moves the panels twice.
 */
using UnityEngine;

public class Duel_FitScreen : MonoBehaviour
{
	public static void FitiPhoneX(Transform transform)
	{
		Transform opponentInfo = transform.Find("PanelPlayerOpponentInfo");
		if (opponentInfo != null)
		{
			RectTransform rect = opponentInfo.GetComponent<RectTransform>();
			// Opponent info and the action hint move down 60 units; self info and the bottom menu
			// move up 30.
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - 60f);
		}
		Transform topMenuBg = transform.Find("TopBtnMenuBg");
		if (topMenuBg != null)
		{
			RectTransform rect = topMenuBg.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(0f, 170f);
		}
		Transform actionHint = transform.Find("PanelGameActionHint");
		if (actionHint != null)
		{
			RectTransform rect = actionHint.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y - 60f);
		}
		Transform selfInfo = transform.Find("PanelPlayerSelfInfo");
		if (selfInfo != null)
		{
			RectTransform rect = selfInfo.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y + 30f);
		}
		Transform bottomMenuBg = transform.Find("BottomBtnMenuBg");
		if (bottomMenuBg != null)
		{
			RectTransform rect = bottomMenuBg.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y + 30f);
			rect.sizeDelta = new Vector2(0f, 140f);
		}
	}
}
