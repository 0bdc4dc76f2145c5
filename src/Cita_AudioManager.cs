using UnityEngine;

/// <summary>
/// Citadels sounds, found by clip name among the clips set on the prefab. The manager is made from
/// Cita_ResourceRoot.prefab_AudioManager the first time it is asked for. Common effects,
/// special effects (countdown) and hero voices play on their own sources, so they can overlap.
/// </summary>
public class Cita_AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource efxSource;
    [SerializeField]
    private AudioSource specialSource;
    [SerializeField]
    private AudioSource heroSource;
    [SerializeField]
    private AudioClip[] clips;

    private static Cita_AudioManager instance = null;

    public static Cita_AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate(Cita_Game.Instance().resourceRoot.prefab_AudioManager);
                instance = go.GetComponent<Cita_AudioManager>();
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

    public void StopBackGroundSound()
    {
        musicSource.Stop();
    }

    /// <summary>
    /// 普通音效（按钮、选英雄）
    /// </summary>
    public void PlaySoundGameCommon(string clipName)
    {
        PlayOneShot(efxSource, clipName);
    }

    /// <summary>
    /// 特殊音效（倒计时）
    /// </summary>
    public void PlaySpecialSound(string clipName)
    {
        PlayOneShot(specialSource, clipName);
    }

    /// <summary>
    /// 结算音乐，背景音乐已停止
    /// </summary>
    public void PlayGameOver(string clipName)
    {
        PlayOneShot(musicSource, clipName);
    }

    /// <summary>
    /// 英雄执行动作语音
    /// </summary>
    public void PlaySoundHeroAciton(int heroid)
    {
        PlayOneShot(heroSource, "music_hero_action_" + heroid);
    }

    /// <summary>
    /// 英雄技能音效
    /// </summary>
    public void PlaySoundHeroSkill(int skillid)
    {
        PlayOneShot(heroSource, "music_hero_skill_" + skillid);
    }

    public void StopAllSound()
    {
        musicSource.Stop();
        efxSource.Stop();
        specialSource.Stop();
        heroSource.Stop();
    }
}
