/*
 * Adjusts two top bars of the screen for a taller top inset: each bar grows 60 units in height,
 * and the game top bar also gets wider gaps in its player grid.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCS_FitScreen : MonoBehaviour
{
    public static void FitiPhoneX(Transform transform)
    {
        Transform gameTopBgTransform = transform.Find("GameTop/ImageBg");
        SetIphoneXTop(gameTopBgTransform);
        Transform playerTransform = gameTopBgTransform.Find("Player");
        playerTransform.GetComponent<GridLayoutGroup>().spacing = new Vector2(5, 20);

        Transform libraryTopBgTransform = transform.Find("TileLibrary/ImageTop");
        SetIphoneXTop(libraryTopBgTransform);
    }

    private static void SetIphoneXTop(Transform parentTransfrom)
    {
        RectTransform rtTransform = parentTransfrom.GetComponent<RectTransform>();
        // The width delta is forced to 0 while the height grows. When the bar has more than one
        // child, its default image is swapped for the alternate one.
        rtTransform.sizeDelta = new Vector2(0, rtTransform.sizeDelta.y + 60);
        if (parentTransfrom.childCount > 1)
        {
            parentTransfrom.Find("ImageDefault").gameObject.SetActive(false);
            parentTransfrom.Find("Image_X").gameObject.SetActive(true);
        }
    }
}
