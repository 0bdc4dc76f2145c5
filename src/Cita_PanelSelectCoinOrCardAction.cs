/*
 * Panel where the acting player chooses two coins or asks for cards. Each button plays a click
 * sound, sends the matching player action and hides the panel. In tutorial mode the card and
 * cancel buttons do nothing, and the coin button only advances the guide step, sends nothing and
 * leaves the panel shown.
 */
using UnityEngine;

/// <summary>
/// 选择拿2枚金币或者拿牌
/// </summary>
public class Cita_PanelSelectCoinOrCardAction : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void OnClickedCoin()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        // In the tutorial the guide plays the coin pick itself.
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Cita_GameGuide.Instance().OnStepFinish();
            return;
        }
        Cita_Game_SendMessage.Instance().SendPlayerActionPickCoin();
        Dismiss();
    }

    public void OnClickedCard()
    {
        // Checked before any sound, so in the tutorial this button gives no feedback at all.
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        Cita_Game_SendMessage.Instance().SendPlayerActionPickCardAskfor();
        Dismiss();
    }

    public void OnClickedCancel()
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            return;
        }
        // Cancel uses the dialog sound and sends nothing, so the choice stays open for the next
        // showing.
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        Dismiss();
    }
}
