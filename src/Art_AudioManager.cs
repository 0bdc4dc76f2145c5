/*
 * Each play call first checks the user's switches in NetManager's user data: the music switch for
 * the background, the audio switch for everything else. Effects and animation sounds are
 * one-shots, so they layer on their source. A voice instead replaces the one playing on
 * voiceSource. A missing clip name plays nothing.
 */
using UnityEngine;

/// <summary>
/// Art sounds, found by clip name among the clips set on the prefab. The manager is made from
/// Art_ResourceRoot.prefab_AudioManager the first time it is asked for. Effects play on efxSource,
/// animation sounds on animSource and the bidding voices on voiceSource, so they can overlap.
/// </summary>
public class Art_AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource efxSource;
    [SerializeField]
    private AudioSource animSource;
    [SerializeField]
    private AudioSource voiceSource;
    [SerializeField]
    private AudioClip[] clips;

    private static Art_AudioManager instance = null;

    public static Art_AudioManager Instance
    {
        get
        {
            // Instantiating an active prefab runs its Awake, which already sets instance; the
            // assignment after GetComponent points at that same manager.
            if (instance == null)
            {
                GameObject go = Instantiate(Art_Game.Instance().resourceRoot.prefab_AudioManager);
                instance = go.GetComponent<Art_AudioManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        // Only the registered manager clears the field, so destroying a second copy leaves
        // Instance on the live one.
        if (instance == this)
        {
            instance = null;
        }
    }

    private AudioClip GetClip(string clipName)
    {
        if (clips == null)
        {
            return null;
        }
        // A linear search; null entries are skipped and, for two clips of one name, the first in
        // the array wins.
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i] != null && clips[i].name == clipName)
            {
                return clips[i];
            }
        }
        return null;
    }

    private void PlayOneShot(AudioSource source, string clipName)
    {
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            return;
        }
        AudioClip clip = GetClip(clipName);
        if (source != null && clip != null)
        {
            source.PlayOneShot(clip, 1.0f);
        }
    }

    /// <summary>
    /// 背景音乐
    /// </summary>
    public void PlayBackGroundSound()
    {
        if (!NetManager.Instance().userData.musicSwitcher)
        {
            return;
        }
        AudioClip clip = GetClip("Music_Background");
        // Without that clip the source keeps whatever clip it already had and loops that.
        if (clip != null)
        {
            musicSource.clip = clip;
        }
        musicSource.loop = true;
        musicSource.Play();
    }

    /// <summary>
    /// 游戏音效
    /// </summary>
    public void PlayGameSound(string clipName)
    {
        PlayOneShot(efxSource, clipName);
    }

    /// <summary>
    /// 动画音效
    /// </summary>
    public void PlayAnimSound(string clipName)
    {
        PlayOneShot(animSource, clipName);
    }

    /// <summary>
    /// 竞拍方式语音，按画家和竞拍方式
    /// </summary>
    public void PlayMusicBidType(int type, int bidType)
    {
        // For example artist 2 with auction way 3 looks up "Music_BidType_2_3".
        PlayVoice("Music_BidType_" + type + "_" + bidType);
    }

    /// <summary>
    /// 出价语音
    /// </summary>
    public void PlayMusicBidPrice()
    {
        PlayVoice("Music_BidPrice");
    }

    /// <summary>
    /// 放弃语音
    /// </summary>
    public void PlayMusicGiveUp()
    {
        PlayVoice("Music_GiveUp");
    }

    private void PlayVoice(string clipName)
    {
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            return;
        }
        AudioClip clip = GetClip(clipName);
        if (voiceSource == null || clip == null)
        {
            return;
        }
        // Stopping first makes a new voice cut off the previous one instead of overlapping it.
        voiceSource.Stop();
        voiceSource.clip = clip;
        voiceSource.Play();
    }

    public void StopAllSound()
    {
        // Stop on a source also ends the one-shots already playing on it.
        musicSource.Stop();
        efxSource.Stop();
        animSource.Stop();
        voiceSource.Stop();
    }
}
