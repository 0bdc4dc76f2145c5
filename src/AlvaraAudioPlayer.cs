/*
 * Plays one clip at a time through the assigned AudioSource, and mutes it while the user's audio
 * switch is off or rtmpSpeaking is set, rechecked at Awake and every frame.
 */
using UnityEngine;

public class AlvaraAudioPlayer : MonoBehaviour
{
    public AudioClip[] sounds;

    public AudioSource player;
    /// <summary>
    /// Starts false, so the source counts as unmuted until the first check, and mute is written
    /// only when the wanted state changes.
    /// </summary>
    private bool muteState;

    public void playSound(AudioClip theClip)
    {
        if (this.player.isPlaying)
        {
            this.player.Stop();
        }
        this.player.clip = theClip;
        this.player.Play();
    }

    private void Awake()
    {
        if (muteState != (!NetManager.Instance().userData.audioSwitcher || NetManager.Instance().userData.rtmpSpeaking))
        {
            muteState = !muteState;
            player.mute = muteState;
        }
    }

    private void Update()
    {
        if (muteState != (!NetManager.Instance().userData.audioSwitcher || NetManager.Instance().userData.rtmpSpeaking))
        {
            muteState = !muteState;
            player.mute = muteState;
        }
    }
}
