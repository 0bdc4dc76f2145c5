/*
 * Confirm dialog for conceding a duel: Show tells the game a panel is open, and Confirm sends the
 * concede message, then closes through Cancel.
 */
using UnityEngine;

public class Duel_PanelAdmitGameDefeat : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    /// <summary>
    /// Only hides the panel. Cancel also tells the game the panel is closed.
    /// </summary>
    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void Confirm()
    {
        NetManager.Instance().netSendMsg.duel.Send_AdmitGameDefeat();
        Cancel();
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
