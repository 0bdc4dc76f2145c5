/*
 * Moves UI elements under a given root to the right to clear the iPhone X screen edge. The back
 * button and the two left player panels shift 25 units on their anchored x, and the self-info
 * panel gets a 25-unit left inset. Each child is looked up by path and skipped if it is absent.
 */
using UnityEngine;

/// <summary>
/// 适配场景
/// </summary>
public class Art_FitScene : MonoBehaviour {

    /// <summary>
    /// 适配IPhone X全面屏
    /// </summary>
    public static void FitiPhoneX(Transform transform) {
        Transform transformBtnback = transform.Find("RoomTitile/BtnBcak");
        if (transformBtnback != null) {
            RectTransform rectTransformBtnBack = transformBtnback.GetComponent<RectTransform>();
            // Each call adds 25 to the current x, so calling twice moves the element 50.
            rectTransformBtnBack.anchoredPosition = new Vector2(rectTransformBtnBack.anchoredPosition.x + 25f, rectTransformBtnBack.anchoredPosition.y);
        }

        Transform transformLeftTop = transform.Find("PanelPlayerLeftTop");
        if (transformLeftTop != null) {
            RectTransform rectTransformLeftTop = transformLeftTop.GetComponent<RectTransform>();
            rectTransformLeftTop.anchoredPosition = new Vector2(rectTransformLeftTop.anchoredPosition.x + 25f, rectTransformLeftTop.anchoredPosition.y);
        }

        Transform transformLeftDown = transform.Find("PanelPlayerLeftDown");
        if (transformLeftDown != null) {
            RectTransform rectTransformLeftDown = transformLeftDown.GetComponent<RectTransform>();
            rectTransformLeftDown.anchoredPosition = new Vector2(rectTransformLeftDown.anchoredPosition.x + 25f, rectTransformLeftDown.anchoredPosition.y);
        }

        Transform transformInfo = transform.Find("PanelPlayerSelfInfo");
        if (transformInfo != null) {
            RectTransform rectTransformInfo = transformInfo.GetComponent<RectTransform>();
            // offsetMin sets both the left and bottom insets, so this also puts the bottom inset
            // at 0 instead of adding to it.
            rectTransformInfo.offsetMin = new Vector2(25f, 0);
        }
    }
}
