/*
 * Plays sound effects and background music through two serialized AudioSources and is reached
 * through a static instance that is set in Awake and cleared in OnDestroy. An effect request maps
 * an AudioType to a clip and plays only while the user's audio switch is on. A music request
 * honors the music switch, ignores a request for the type already playing and starts after a
 * two-second delay.
 */
using UnityEngine;

public class CCS_AudioManager : MonoBehaviour {
    [SerializeField]
    private AudioSource efxSource;
    [SerializeField]
    private AudioSource musicSource;

    public AudioClip btn_click;
    public AudioClip put_tile;
    public AudioClip put_flag;
    public AudioClip game_lose;
    public AudioClip game_win;
    public AudioClip game_start;
    public AudioClip your_round;
    public AudioClip conut_down;
    public AudioClip settle_account;

    public AudioClip bg_music_game;

    private static CCS_AudioManager instance=null;    

    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;

    BgAudioType playingBgAudioType;

    /// <summary>
    /// Returns null before Awake has run or after the object is destroyed.
    /// </summary>
    public static CCS_AudioManager Instance()
    {
        return instance;
    }

    void Awake ()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void PlaySingle(AudioClip clip)
    {
        efxSource.clip = clip;
        efxSource.Play();
    }   

    /// <summary>
    /// A type with no matching case keeps whichever clip was assigned before.
    /// </summary>
    public void PlayExfSound( AudioType soundType )
    {
        switch( soundType )
        {
            case( AudioType.btn_click ):
                efxSource.clip = btn_click;
                break;
            case( AudioType.put_tile ):
                efxSource.clip = put_tile;
                break;
            case( AudioType.put_flag ):
                efxSource.clip = put_flag;
                break;
            case( AudioType.game_lose ):
                efxSource.clip = game_lose;
                break;
            case( AudioType.game_win ):
                efxSource.clip = game_win;
                break;
            case( AudioType.game_start ):
                efxSource.clip = game_start;
                break;
            case( AudioType.your_round ):
                efxSource.clip = your_round;
                break;
            case( AudioType.count_down ):
                efxSource.clip = conut_down;
                break;
            case( AudioType.settle_account ):
                efxSource.clip = settle_account;
                break;
            default:
                break;
        }
        // The clip is assigned even while the switch is off; PlayOneShot lets repeated effects
        // overlap instead of cutting each other off.
        if( NetManager.Instance().userData.audioSwitcher && null != efxSource.clip )
            efxSource.PlayOneShot( efxSource.clip, 1.0f );
    }

    public void PlayBackgroundMusic( BgAudioType bgAudioType )
    {
        if( !NetManager.Instance().userData.musicSwitcher )
        {
            return;
        }
        // A request for the recorded type returns early, so the music is not restarted.
        if( bgAudioType == playingBgAudioType )
        {
            return;
        }
        if (musicSource.isPlaying)
        {
            musicSource.Stop();
        }
        // The hall case records its type but does not change the clip, so the clip already on
        // musicSource is replayed.
        switch( bgAudioType )
        {
            case( BgAudioType.hall ):
                playingBgAudioType = BgAudioType.hall;
                break;
            case ( BgAudioType.game ):
                musicSource.clip = bg_music_game;
                playingBgAudioType = BgAudioType.game;
                break;
        }
        musicSource.PlayDelayed( 2.0f );
    }

    public void StopBackgroundMusic()
    {
        // The type is reset to unknow only when music is playing. If it has already stopped, the
        // old type stays recorded and a later request for that type is ignored.
        if (musicSource.isPlaying)
        {
            playingBgAudioType = BgAudioType.unknow;
            musicSource.Stop();
        }
    }

    public void RandomizeSfx(params AudioClip[] clips)
    {
        // The random pitch stays on efxSource and also applies to later PlaySingle and
        // PlayExfSound calls.
        int randomIndex = Random.Range(0, clips.Length);
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);
        efxSource.pitch = randomPitch;
        efxSource.clip = clips[randomIndex];
        efxSource.Play();
    }

    public void PauseBackgroundMusic()
    {
        if (musicSource.isPlaying)
        {
            musicSource.Pause();
        }
    }
    public void UnPauseBackgroundMusic()
    {
        // UnPause is attempted only while nothing is playing.
        if (!musicSource.isPlaying)
        {
            musicSource.UnPause();
        }
    }
}
