using UnityEngine;

/// <summary>
/// Duel sounds, found by clip name among the clips set in the scene. Button sounds play on
/// operateSource, game sounds on gameSource and the long ones (game start, new age) on
/// longSource, so they can overlap.
/// </summary>
public class Duel_AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource operateSource;
    [SerializeField]
    private AudioSource gameSource;
    [SerializeField]
    private AudioSource longSource;
    [SerializeField]
    private AudioClip[] clips;

    private static Duel_AudioManager instance = null;

    /// <summary>
    /// Found by its object name "Game/AudioManager" when none has woken yet.
    /// </summary>
    public static Duel_AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("Game/AudioManager");
                if (go != null)
                {
                    instance = go.GetComponent<Duel_AudioManager>();
                }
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

    private void PlayOneShot(AudioSource source, AudioClip clip)
    {
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            return;
        }
        if (source != null && clip != null)
        {
            source.PlayOneShot(clip, 1.0f);
        }
    }

    /// <summary>
    /// 按钮音效
    /// </summary>
    public void PlayOperateSound(string clipName)
    {
        PlayOneShot(operateSource, GetClip(clipName));
    }

    /// <summary>
    /// 游戏音效
    /// </summary>
    public void PlayGameSound(string clipName)
    {
        PlayOneShot(gameSource, GetClip(clipName));
    }

    /// <summary>
    /// 长音效，新的一段替换正在播放的
    /// </summary>
    public void PlayLongSound(string clipName)
    {
        if (!NetManager.Instance().userData.audioSwitcher)
        {
            return;
        }
        AudioClip clip = GetClip(clipName);
        if (longSource == null || clip == null)
        {
            return;
        }
        longSource.Stop();
        longSource.clip = clip;
        longSource.Play();
    }

    /// <summary>
    /// 播放调用者自带的音源，受音效开关控制
    /// </summary>
    public void PlaySelfAudioSourceOneShot(AudioSource source)
    {
        if (source != null)
        {
            PlayOneShot(source, source.clip);
        }
    }

    public void StopAllSound()
    {
        operateSource.Stop();
        gameSource.Stop();
        longSource.Stop();
    }
}
