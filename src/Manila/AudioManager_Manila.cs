/*
 * Keeps one AudioManager_Manila alive. The Instance getter builds a GameObject with the component
 * when none exists, and Awake destroys any later copy. Each manager owns three AudioSources added
 * in Awake: one for overlapping one-shot effects, one looping source for a single repeating
 * effect, and one looping source for the music. Effects are gated by CommonFunc.EnablePlayAudio
 * and music by the user's musicSwitcher.
 */
using UnityEngine;

namespace Manila
{
    /// <summary>
    /// Sound of the Manila scene: one-shot effects, one looping effect (the dice) and the
    /// background music. The clips come from MNL_MainGame's resource root.
    /// </summary>
    public class AudioManager_Manila : MonoBehaviour
    {
        /// <summary>
        /// Read by Instance, and cleared by OnDestroy only while it still points at the manager
        /// being destroyed.
        /// </summary>
        public static AudioManager_Manila instance = null;

        private AudioSource efxSource;
        private AudioSource longSource;
        private AudioSource musicSource;

        public AudioClip bg_music_game;

        public static AudioManager_Manila Instance
        {
            get
            {
                // AddComponent runs Awake at once, so the new manager already has its AudioSources
                // when it is returned.
                if (instance == null)
                {
                    GameObject go = new GameObject("AudioManager_Manila");
                    instance = go.AddComponent<AudioManager_Manila>();
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                // A second manager removes itself and returns before adding sources, so only the
                // first one plays anything.
                Destroy(gameObject);
                return;
            }
            efxSource = gameObject.AddComponent<AudioSource>();
            longSource = gameObject.AddComponent<AudioSource>();
            longSource.loop = true;
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.loop = true;
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public void PlayExfSound(AudioClip clip)
        {
            if (!CommonFunc.EnablePlayAudio() || clip == null)
            {
                return;
            }
            // PlayOneShot lets effects overlap instead of cutting each other off.
            efxSource.PlayOneShot(clip, 1.0f);
        }

        //循环播放的音效（摇骰子）
        public void PlayLongSound(AudioClip clip)
        {
            if (!CommonFunc.EnablePlayAudio() || clip == null)
            {
                return;
            }
            // Replaces whatever the looping source was playing and starts the new clip from the
            // beginning; it runs until StopLongSound.
            longSource.clip = clip;
            longSource.Play();
        }

        public void StopLongSound()
        {
            if (longSource.isPlaying)
            {
                longSource.Stop();
            }
        }

        public void PlayBackgroundMusic()
        {
            if (!NetManager.Instance().userData.musicSwitcher)
            {
                return;
            }
            // Calling again restarts the music from the start.
            if (musicSource.isPlaying)
            {
                musicSource.Stop();
            }
            musicSource.clip = bg_music_game;
            musicSource.Play();
        }

        public void StopBackgroundMusic()
        {
            if (musicSource.isPlaying)
            {
                musicSource.Stop();
            }
        }

        public void StopAllSound()
        {
            // Music stops here even when musicSwitcher is off, because none of the stop calls is
            // gated.
            efxSource.Stop();
            StopLongSound();
            StopBackgroundMusic();
        }
    }
}
