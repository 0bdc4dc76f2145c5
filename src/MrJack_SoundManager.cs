/*
 * Plays MrJack effects and music through two AudioSources assigned in the Inspector; code never
 * creates them. PlayExfSound maps a sound type to a clip field and plays it once, and
 * PlayBackgroundMusic loops the game track. The user's audioSwitcher and musicSwitcher settings
 * gate each of them.
 */
using UnityEngine;

/// <summary>
/// Sound of the MrJack scene. instance is the most recently awoken manager and is null once it is
/// destroyed, so callers may test it before use.
/// </summary>
public class MrJack_SoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource efxSource;
    [SerializeField]
    private AudioSource musicSource;

    public AudioClip btn_click;
    public AudioClip chess_move;
    public AudioClip choose_card;
    public AudioClip game_start;
    public AudioClip game_win;
    public AudioClip game_lose;

    public AudioClip bg_music_game;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy without checking which manager it currently holds.
    /// </summary>
    public static MrJack_SoundManager instance = null;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void PlayExfSound(MrJack_SoundType soundType)
    {
        // The chosen clip stays on efxSource, so a type not listed here replays the previous clip.
        switch (soundType)
        {
            case MrJack_SoundType.btn_click:
                efxSource.clip = btn_click;
                break;
            case MrJack_SoundType.chess_move:
                efxSource.clip = chess_move;
                break;
            case MrJack_SoundType.choose_card:
                efxSource.clip = choose_card;
                break;
            case MrJack_SoundType.game_start:
                efxSource.clip = game_start;
                break;
            case MrJack_SoundType.game_win:
                efxSource.clip = game_win;
                break;
            case MrJack_SoundType.game_lose:
                efxSource.clip = game_lose;
                break;
        }
        // A clip left unassigned in the Inspector plays nothing.
        if (NetManager.Instance().userData.audioSwitcher && null != efxSource.clip)
            efxSource.PlayOneShot(efxSource.clip, 1.0f);
    }

    public void PlayBackgroundMusic()
    {
        if (!NetManager.Instance().userData.musicSwitcher)
        {
            return;
        }
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
        musicSource.clip = bg_music_game;
        // loop is set on every call, so the music always repeats, and calling again restarts it
        // from the start.
        musicSource.loop = true;
        musicSource.Play();
    }

    public void StopBackgroundMusic()
    {
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
    }
}
