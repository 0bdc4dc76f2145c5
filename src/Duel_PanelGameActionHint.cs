/*
 * Shows a one-line hint in the child Text and ignores null or empty messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelGameActionHint : MonoBehaviour
{
    public void Show(string msg)
    {
        if (msg == null || msg.Length <= 0)
            return;
        Text textContent = transform.Find("Text").GetComponent<Text>();
        textContent.text = msg;
        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
}
