/*
 * Opens the card carousel when a ShownCard child exists. It adds a full-size, half-transparent
 * black blocker as the first sibling, so it draws behind the other children, then loads the codes.
 * Clicking the blocker destroys this controller's whole GameObject, closing the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LLShowCardController : MonoBehaviour
{

    public void ShowCardStack(List<int> cardCodes)
    {
        Transform UI = transform.Find("ShownCard");
        if (null != UI)
        {
            CreateBlocker();
            UI.GetComponent<LLShowCard>().InitCardData(cardCodes);
        }
    }
    
    private GameObject CreateBlocker()
    {
        GameObject obj = new GameObject("Blocker");
        RectTransform trans = obj.AddComponent<RectTransform>();
        trans.SetParent(transform, false);
        obj.transform.SetAsFirstSibling();
        trans.anchorMin = Vector3.zero;
        trans.anchorMax = Vector3.one;
        trans.sizeDelta = Vector2.zero;
        obj.AddComponent<GraphicRaycaster>();
        Image img = obj.AddComponent<Image>();
        img.color = new Color(0, 0, 0, 0.5f);
        Button btn = obj.AddComponent<Button>();
        btn.onClick.AddListener(() => { Destroy(gameObject); });
        return obj;
    }
}
