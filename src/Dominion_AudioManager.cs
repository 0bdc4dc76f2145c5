/*
 * Plays all Dominion sound through one AudioSource on this object, which Awake adds if it is
 * missing. Effects come from efxClips by AudioType value and card sounds by clip name; both need
 * userData.audioSwitcher, while music needs musicSwitcher. Awake sets the singleton, and OnDestroy
 * clears it only if it still points here.
 */
using UnityEngine;

/// <summary>
/// Dominion sounds. Effects are played one-shot so they can overlap; the start, victory and
/// failure music replaces whatever music is playing. Instance() finds the manager by its object
/// name "Dominion_AudioManager" when none has woken yet.
/// </summary>
public class Dominion_AudioManager : MonoBehaviour {

    /// <summary>
    /// 音效，即efxClips的下标
    /// </summary>
    public enum AudioType
    {
        /// <summary>
        /// Order matters: each value is an efxClips index, so commonButton is element 0 and
        /// Countdown10 element 9.
        /// </summary>
        commonButton,
        finishButton,
        getCard,
        TurnCard,
        deleteCard,
        playOutActionCard,
        playOutAttackCard,
        StartTurn,
        Countdown5,
        Countdown10
    }

    [SerializeField]
    private AudioClip[] efxClips;
    /// <summary>
    /// 卡牌音效，按卡牌英文名（Dominion_Func.GetCardEnName）查找
    /// </summary>
    [SerializeField]
    private AudioClip[] cardClips;
    [SerializeField]
    private AudioClip gameStartMusic;
    [SerializeField]
    private AudioClip victoryMusic;
    [SerializeField]
    private AudioClip failureMusic;

    private static Dominion_AudioManager instance = null;

    private AudioSource efxSource;

    public static Dominion_AudioManager Instance()
    {
        if (instance == null)
        {
            GameObject go = GameObject.Find("Dominion_AudioManager");
            if (go != null)
            {
                instance = go.GetComponent<Dominion_AudioManager>();
            }
        }
        return instance;
    }

    void Awake()
    {
        instance = this;
        efxSource = gameObject.GetComponent<AudioSource>();
        if (efxSource == null)
        {
            efxSource = gameObject.AddComponent<AudioSource>();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void PlayExfSound(AudioType type)
    {
        // A type at or beyond the array length plays nothing.
        if (efxClips == null || (int)type >= efxClips.Length)
        {
            return;
        }
        PlayOneShot(efxClips[(int)type]);
    }

    /// <summary>
    /// 打出卡牌时的卡牌音效
    /// </summary>
    public void PlayCardSound(int cardCode)
    {
        if (cardClips == null)
        {
            return;
        }
        string cardName = Dominion_Func.GetCardEnName(cardCode);
        // Linear search on each play; the first clip whose name matches exactly wins, and no match
        // is silent.
        foreach (AudioClip clip in cardClips)
        {
            if (clip != null && clip.name == cardName)
            {
                PlayOneShot(clip);
                return;
            }
        }
    }

    public void PlayGameStartMusic()
    {
        PlayMusic(gameStartMusic);
    }

    public void PlayVectoryMusic()
    {
        PlayMusic(victoryMusic);
    }

    public void PlayFailureMusic()
    {
        PlayMusic(failureMusic);
    }

    private void PlayOneShot(AudioClip clip)
    {
        if (NetManager.Instance().userData.audioSwitcher && clip != null)
        {
            efxSource.PlayOneShot(clip, 1.0f);
        }
    }

    private void PlayMusic(AudioClip clip)
    {
        if (!NetManager.Instance().userData.musicSwitcher || clip == null)
        {
            return;
        }
        // Music occupies the source's clip slot, so a new piece replaces the current one.
        if (efxSource.isPlaying)
        {
            efxSource.Stop();
        }
        efxSource.clip = clip;
        efxSource.Play();
    }
}
