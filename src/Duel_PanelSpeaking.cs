/*
 * Switches the mic and speaker icons between on and off sprites; each setter swaps one image's
 * sprite and needs its serialized fields assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 麦克风和扬声器的开关图标
/// </summary>
public class Duel_PanelSpeaking : MonoBehaviour
{
    [SerializeField]
    private Image imageMic;
    [SerializeField]
    private Image imageSpeaker;
    [SerializeField]
    private Sprite spriteMicOn;
    [SerializeField]
    private Sprite spriteMicOff;
    [SerializeField]
    private Sprite spriteSpeakerOn;
    [SerializeField]
    private Sprite spriteSpeakerOff;

    public void SetMicImageOn(bool isOn)
    {
        imageMic.sprite = isOn ? spriteMicOn : spriteMicOff;
    }

    public void SetSpeakerImageOn(bool isOn)
    {
        imageSpeaker.sprite = isOn ? spriteSpeakerOn : spriteSpeakerOff;
    }
}
