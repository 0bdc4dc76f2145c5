/*
 * Plays the sounds of the LoveLetter scene through two AudioSources. Effects play as one-shots on
 * efxSource, gated by the user's audioSwitcher, and background music loops on musicSource, gated
 * by musicSwitcher. PlayExfSound maps each AudioType to its assigned clip and PlayCardSound picks
 * a clip from cardSounds by card code; both go through PlayClip, which skips unassigned clips. The
 * victory and failure tunes also go through PlayClip, so they play as one-shot effects and follow
 * the effect switch, not the music switch.
 */
using UnityEngine;

/// <summary>
/// Sound of the LoveLetter scene. Instance() returns the most recently awoken manager, null
/// before Awake and after OnDestroy.
/// </summary>
public class LLAudioManager : MonoBehaviour
{
    public enum AudioType
    {
        commonButton,       //普通按钮
        returnButtonClick,  //返回按钮
        popWindowClick,     //弹窗按钮
        faPaiShort,         //发一张牌
        faPaiLong,          //连续发牌
        Overturn,           //开局翻牌
        beOut,              //出局
        redHeart,           //得到红心
        show1,              //亮牌
        show3,              //猜中
        showWrong,          //没猜中
        gameWin,            //比牌胜
        gameLose            //比牌负
    }

    [SerializeField]
    private AudioSource efxSource;
    [SerializeField]
    private AudioSource musicSource;

    public AudioClip commonButton;
    public AudioClip returnButtonClick;
    public AudioClip popWindowClick;
    public AudioClip faPaiShort;
    public AudioClip faPaiLong;
    public AudioClip overturn;
    public AudioClip beOut;
    public AudioClip redHeart;
    public AudioClip show1;
    public AudioClip show3;
    public AudioClip showWrong;
    public AudioClip gameWin;
    public AudioClip gameLose;

    //每张牌打出时的语音，下标为 cardcode - 1
    public AudioClip[] cardSounds;

    public AudioClip bg_music_game;
    public AudioClip vectoryMusic;
    public AudioClip failureMusic;

    private static LLAudioManager instance = null;

    public static LLAudioManager Instance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void PlayExfSound(AudioType soundType)
    {
        AudioClip clip = null;
        // An AudioType with no case, or a clip field left unassigned, leaves clip null, and
        // PlayClip then plays nothing.
        switch (soundType)
        {
            case AudioType.commonButton:
                clip = commonButton;
                break;
            case AudioType.returnButtonClick:
                clip = returnButtonClick;
                break;
            case AudioType.popWindowClick:
                clip = popWindowClick;
                break;
            case AudioType.faPaiShort:
                clip = faPaiShort;
                break;
            case AudioType.faPaiLong:
                clip = faPaiLong;
                break;
            case AudioType.Overturn:
                clip = overturn;
                break;
            case AudioType.beOut:
                clip = beOut;
                break;
            case AudioType.redHeart:
                clip = redHeart;
                break;
            case AudioType.show1:
                clip = show1;
                break;
            case AudioType.show3:
                clip = show3;
                break;
            case AudioType.showWrong:
                clip = showWrong;
                break;
            case AudioType.gameWin:
                clip = gameWin;
                break;
            case AudioType.gameLose:
                clip = gameLose;
                break;
        }
        PlayClip(clip);
    }

    //打出牌的语音
    public void PlayCardSound(int cardcode)
    {
        // cardcode runs from 1 to the array length: code 1 plays cardSounds[0], while 0 or any
        // code past the end is skipped.
        if (cardSounds != null && cardcode >= 1 && cardcode <= cardSounds.Length)
        {
            PlayClip(cardSounds[cardcode - 1]);
        }
    }

    void PlayClip(AudioClip clip)
    {
        // PlayOneShot lets effects overlap instead of cutting each other off.
        if (NetManager.Instance().userData.audioSwitcher && null != clip)
            efxSource.PlayOneShot(clip, 1.0f);
    }

    public void PlayBackgroundMusic(float delay)
    {
        // With music switched off, this returns at once and leaves any music already playing
        // untouched.
        if (!NetManager.Instance().userData.musicSwitcher)
        {
            return;
        }
        // The source is stopped first so the clip can be swapped and the track starts from its
        // beginning after delay seconds.
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
        musicSource.clip = bg_music_game;
        musicSource.loop = true;
        musicSource.PlayDelayed(delay);
    }

    public void PauseBackgroundMusic()
    {
        // Pause keeps the clip and the playback position, and does nothing when no music is
        // playing.
        if (musicSource.isPlaying)
        {
            musicSource.Pause();
        }
    }

    //胜利音乐
    public void PlayVectoryMusic()
    {
        PlayClip(vectoryMusic);
    }

    //失败音乐
    public void PlayFailureMusic()
    {
        PlayClip(failureMusic);
    }
}
