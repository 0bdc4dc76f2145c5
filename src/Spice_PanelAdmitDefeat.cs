/*
 * Admit-defeat panel: Confirm sends the admit-defeat message through the Spice_Game_SendMessage
 * singleton, while Cancel only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 认输
/// </summary>
public class Spice_PanelAdmitDefeat : MonoBehaviour
{
    public void OnClickConfirm()
    {
        Spice_Game_SendMessage.Instance().SendPlayerAdmitDefeat();
    }


    public void OnClickCancel()
    {
        Dismiss();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
}
