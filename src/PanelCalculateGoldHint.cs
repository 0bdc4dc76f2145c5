/*
 * Shows or hides a hint panel, changing its text only when the hint passed in is not empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCalculateGoldHint : MonoBehaviour
{
    public Text textHint;

    public void Show(string txtHint)
    {
        // An empty hint keeps the earlier text, and a null hint throws here.
        if (txtHint.Length > 0)
        {
            textHint.text = txtHint;
        }
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
