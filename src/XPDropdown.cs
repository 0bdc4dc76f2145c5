/*
 * Dropdown subclass that dims the main panel while its list is open and changes the caption arrow.
 * Opening adds a translucent black mask under transMainPanel and shows an up arrow. Closing
 * removes the mask and shows a gray down arrow for option 0, or a blue one for any other choice.
 * The sprites come from an XPDropdownArrow on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class XPDropdown : Dropdown {
    protected override GameObject CreateBlocker(Canvas rootCanvas) {
        CreatMask();
        this.captionImage.sprite = this.gameObject.GetComponent<XPDropdownArrow>().blue_arrow_up;
        return base.CreateBlocker(rootCanvas);
    }

    protected override void DestroyBlocker(GameObject blocker) {
        DestroyMask();
        base.DestroyBlocker(blocker);
        if (this.value == 0) {
            this.captionImage.sprite = this.gameObject.GetComponent<XPDropdownArrow>().gray_arrow_down;
        } else {
            this.captionImage.sprite = this.gameObject.GetComponent<XPDropdownArrow>().blue_arrow_down;
        }
    }

    private void CreatMask() {
        // Returns early when a mask already exists, so repeated opens never stack masks.
        // DestroyMask finds the mask by the same name.
        if (UIRootManager.Instance.transMainPanel.Find("maskImage")) {
            return;
        }
        
        GameObject maskImage = new GameObject("maskImage",typeof(Image));
        Transform parent = UIRootManager.Instance.transMainPanel;
        maskImage.transform.SetParent(parent);
        maskImage.transform.SetAsLastSibling();
        maskImage.transform.localScale = Vector3.one;
        maskImage.GetComponent<Image>().color = new Color(0f,0f,0f,0.4f);
        RectTransform rt = maskImage.GetComponent<RectTransform>();
        // The mask is anchored along the bottom edge with its pivot at the bottom left, so
        // offsetMax.y sets how far up it reaches.
        rt.pivot = Vector3.zero;
        rt.anchorMax = Vector2.right;
        rt.anchorMin = Vector2.zero;
        rt.SetPositionAndRotation(Vector3.zero,Quaternion.identity);

        Transform filterGroup = parent.Find("UpPanel/Encyclopedia/FilterGroup");
        float pivotY = filterGroup.position.y;
        float scalerHeight = 0f;
        // Converts FilterGroup's screen y into canvas units using 750 or 1334 for a width-matched
        // (0) or height-matched (1) scaler: y 1000 on a 1500-pixel-wide screen gives 500. Any
        // other match value leaves the height at 0 and logs an error.
        float scaleValue = this.transform.root.GetComponent<CanvasScaler>().matchWidthOrHeight;
        if(scaleValue == 0f) {
            scalerHeight = pivotY * 750f/Screen.width;
        }else if (scaleValue == 1f) {
            scalerHeight = pivotY * 1334f/Screen.height;
        }
        else {
            Debug.LogError("undefined canvas scaler match mode");
        }
        float selfHeight = filterGroup.GetComponent<RectTransform>().rect.height;
        // Subtracting FilterGroup's own height sets the mask's top edge that far below
        // FilterGroup's position.
        float maskOffsetMaxY = scalerHeight - selfHeight;
        rt.offsetMax = new Vector2(0, maskOffsetMaxY);
    }

    private void DestroyMask() {
        Transform t = UIRootManager.Instance.transMainPanel.Find("maskImage");
        if (t) {
            GameObject.Destroy(t.gameObject);
        }
    }
}
