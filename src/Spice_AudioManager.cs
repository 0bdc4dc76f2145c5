using UnityEngine;

/// <summary>
/// Spice Road sounds, found by clip name among the clips set on the prefab. The manager is made
/// from Spice_PrefabsManager.audioManager the first time it is asked for. Clicks, two channels of
/// game sounds and the cartoon voices play on their own sources, so they can overlap.
/// </summary>
public class Spice_AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource clickSource;
    [SerializeField]
    private AudioSource game1Source;
    [SerializeField]
    private AudioSource game2Source;
    [SerializeField]
    private AudioSource cartoonSource;
    [SerializeField]
    private AudioClip[] clips;

    private static Spice_AudioManager instance = null;

    public static Spice_AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate(Spice_PrefabsManager.Instance().audioManager);
                instance = go.GetComponent<Spice_AudioManager>();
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
        AudioClip clip = GetClip("music_game_bg");
        if (clip != null)
        {
            musicSource.clip = clip;
        }
        musicSource.loop = true;
        musicSource.Play();
    }

    /// <summary>
    /// 按钮点击音效
    /// </summary>
    public void PlayClickAudioSource(string clipName)
    {
        PlayOneShot(clickSource, clipName);
    }

    /// <summary>
    /// 游戏音效
    /// </summary>
    public void PlayGame1AudioSource(string clipName)
    {
        PlayOneShot(game1Source, clipName);
    }

    /// <summary>
    /// 游戏音效，可与PlayGame1AudioSource同时播放
    /// </summary>
    public void PlayGame2AudioSource(string clipName)
    {
        PlayOneShot(game2Source, clipName);
    }

    /// <summary>
    /// 拿得分卡的卡通语音
    /// </summary>
    public void PlayCartoonGetScoreCardAudio()
    {
        PlayOneShot(cartoonSource, "music_cartoon_get_score_card");
    }

    /// <summary>
    /// 点击交易卡的卡通语音
    /// </summary>
    public void PlayCartoonClickTraderCardAudio()
    {
        PlayOneShot(cartoonSource, "music_cartoon_click_trader_card");
    }

    public void StopAllSound()
    {
        musicSource.Stop();
        clickSource.Stop();
        game1Source.Stop();
        game2Source.Stop();
        cartoonSource.Stop();
    }
}
