using System.Collections;
using UnityEngine;

namespace Saboteur
{
    /// <summary>
    /// Saboteur sounds: process and click sounds and the looping background music. The first
    /// three AudioSources of the object play them, in that order.
    /// </summary>
    public class Saboteur_GVoiceControl : MonoBehaviour
    {
        public AudioClip[] processAudio;
        public AudioClip[] clickAudio;
        public AudioClip bgMusic;

        AudioSource processAudioSource;
        AudioSource clickAudioSource;
        AudioSource bgAudioSource;

        void Awake()
        {
            AudioSource[] _AudioSources = GetComponents<AudioSource>();
            while (_AudioSources.Length < 3)
            {
                gameObject.AddComponent<AudioSource>();
                _AudioSources = GetComponents<AudioSource>();
            }
            processAudioSource = _AudioSources[0];
            clickAudioSource = _AudioSources[1];
            bgAudioSource = _AudioSources[2];
        }

        /// <summary>
        /// 播放按钮音效
        /// </summary>
        public void PlayClickAudio(clickAudioType type, System.Action callback = null)
        {
            PlayAudio(clickAudioSource, clickAudio, (int)type, callback);
        }

        /// <summary>
        /// 播放流程相关音效
        /// </summary>
        public void PlayProcessAudio(processAudioType type, System.Action callback = null)
        {
            PlayAudio(processAudioSource, processAudio, (int)type, callback);
        }

        /// <summary>
        /// 播放背景音乐，循环
        /// </summary>
        public void PlayerBgAudio()
        {
            if (!NetManager.Instance().userData.musicSwitcher)
            {
                return;
            }
            bgAudioSource.clip = bgMusic;
            bgAudioSource.loop = true;
            bgAudioSource.Play();
        }

        public void StopBgAudio()
        {
            if (bgAudioSource.isPlaying)
            {
                bgAudioSource.Stop();
            }
            bgAudioSource.clip = null;
        }

        /// <summary>
        /// The callback runs 0.1 s after the clip, also when the sound is switched off or the
        /// clip is missing (then at once).
        /// </summary>
        void PlayAudio(AudioSource source, AudioClip[] clips, int index, System.Action callback)
        {
            AudioClip clip = clips != null && index < clips.Length ? clips[index] : null;
            if (source.isPlaying)
            {
                source.Stop();
            }
            float length = 0;
            if (clip != null && NetManager.Instance().userData.audioSwitcher)
            {
                source.clip = clip;
                source.Play();
                length = clip.length + 0.1f;
            }
            StartCoroutine(AudioCallback(length, callback));
        }

        IEnumerator AudioCallback(float length, System.Action callback)
        {
            yield return new WaitForSeconds(length);
            callback?.Invoke();
        }
    }
}
