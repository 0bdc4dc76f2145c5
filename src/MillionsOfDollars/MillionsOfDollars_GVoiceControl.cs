/*
 * Drives the voice-chat buttons and the game's sound playback. Init takes three AudioSource
 * components in order as the process, click and background channels, forces mic and speaker off,
 * then wires the buttons, whose clicks reach SwitchMic or SwitchSpeaker only while the game state
 * is Act. Open and Close toggle only when the reported status differs from the target, and each
 * toggle refreshes the button sprite: index 0 when on, 1 when off. Each Play method stops its
 * channel, loads a clip picked by enum value and can run a callback once the clip should have
 * ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MillionsOfDollars 
{
    public class MillionsOfDollars_GVoiceControl: MonoBehaviour
    {
        public AudioClip[] processAudio;
        [Space]
        public AudioClip[] clickAudio;
        [Space]
        public AudioClip[] bgAudio;
        [Space]
        public AudioClip[] bgMusic;
        [Space]
        public AudioClip countDownTip;
        [Space]
        public Transform micBtn;
        public Transform speakerBtn;
        [Space]
        public Sprite[] micBtnBgs;
        [Space]
        public Sprite[] speakerBtnBgs;

        /// <summary>
        /// Set once in Init; the mic and speaker methods all dereference it without a null check.
        /// </summary>
        GVoiceController gvoice;

        AudioSource processAudioSource;
        AudioSource clickAudioSource;
        AudioSource bgAudioSource;

        void Start() 
        {
            Init();
        }

        void Init()
        {
            gvoice = GVoiceController.Instance();

            // Needs at least three AudioSource components on this GameObject; their order on the
            // object decides which plays process, click and background sounds.
            AudioSource[] _AudioSources = GetComponents<AudioSource>();
            processAudioSource = _AudioSources[0];
            clickAudioSource = _AudioSources[1];
            bgAudioSource = _AudioSources[2];

            // The sources are assigned before this check, so sound playback still works when the
            // voice controller is missing; only the voice buttons stay unwired.
            if(gvoice == null)
            {
                Debug.LogWarning("Gvoice is null");
                return;
            }
            
            // Closing both first puts mic, speaker and their sprites in a known off state before
            // any click can arrive.
            CloseMic();
            CloseSpeaker();
            micBtn.GetComponent<Button>().onClick.AddListener(()=> OnClick_MicBtn());
            speakerBtn.GetComponent<Button>().onClick.AddListener(()=> OnClick_SpeakerBtn());
            
            GVoiceController.Instance().InitCallback(MillionsOfDollars_GameRootControl.Instance().RefreshSpeakerStatus);
        }

        void OnClick_SpeakerBtn()
        {
            // Clicks outside the Act state are only logged; the speaker state and sprite stay
            // unchanged.
            if(MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GameState.Act)
            {
                Debug.Log("现在不允许发言");
                return;
            }            

            SwitchSpeaker();
        }

        void OnClick_MicBtn()
        {
            if(MillionsOfDollars_Data.Instance().gameState != MillionsOfDollars_Data.GameState.Act)
            {
                Debug.Log("现在不允许打开语音");
                return;
            }
            SwitchMic();
        }

        void SwitchMic()
        {
            // The sprite follows the value SwitchMic returns rather than a separate status query:
            // true selects micBtnBgs[0], false micBtnBgs[1].
            bool flag = gvoice.SwitchMic();
            //切换麦克风按钮图标
            if (flag)
            {
                Debug.Log("------mic is open");
                micBtn.GetComponent<Image>().sprite = micBtnBgs[0];
            }
            else
            {
                Debug.Log("------mic is close");
                micBtn.GetComponent<Image>().sprite = micBtnBgs[1];
            }
        }

        void SwitchSpeaker()
        {
            // SwitchSpeaker's result is not read here, so the sprite is chosen by querying
            // GetSpeakerStatus after the toggle.
            gvoice.SwitchSpeaker();
            //切换扬声器按钮图标
            if (gvoice.GetSpeakerStatus())
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[0];
            }
            else
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[1];
            }
        }

        public void OpenMic()
        {
            Debug.Log("open mic before : " + gvoice.GetMicStatus());
            // When the mic is already on, only the sprite is refreshed, so repeated calls never
            // toggle it back off.
            if(gvoice.GetMicStatus())
            {
                micBtn.GetComponent<Image>().sprite = micBtnBgs[0];
                Debug.Log("open mic after : " + gvoice.GetMicStatus());
            }
            else
            {
                SwitchMic();
            }
        }

        public void CloseMic()
        {
            Debug.Log("close mic before : " + gvoice.GetMicStatus());
            // Toggles only when the mic reports on; if it is already off, neither state nor sprite
            // is touched.
            if(gvoice.GetMicStatus())
            {
                SwitchMic();
                Debug.Log("close mic after : " + gvoice.GetMicStatus());
            }
        }

        public void OpenSpeaker()
        {
            Debug.Log("open speaker before : " + gvoice.GetSpeakerStatus());
            if(gvoice.GetSpeakerStatus())
            {
                speakerBtn.GetComponent<Image>().sprite = speakerBtnBgs[0];
                Debug.Log("open speaker after : " + gvoice.GetSpeakerStatus());
            }
            else
            {
                SwitchSpeaker();
            }          
        }        

        public void CloseSpeaker()
        {
            Debug.Log("close speaker before : " + gvoice.GetSpeakerStatus());
            if(gvoice.GetSpeakerStatus())
            {
                SwitchSpeaker();
                Debug.Log("close speaker after : " + gvoice.GetSpeakerStatus());
            }
        }

        #region 音效相关

        /// <summary>
        /// 播放组队音乐
        /// </summary>
        public void PlayTeamMakeMusic()
        {
            if (bgAudioSource.isPlaying)
            {
                bgAudioSource.Stop();
            }
            // bgAudioSource is shared with PlayActionMusic and PlayerBgAudio, so whichever runs
            // last replaces the others; bgMusic needs two entries, 0 here and 1 for action.
            bgAudioSource.clip = bgMusic[0];
            bgAudioSource.Play();
        }

        /// <summary>
        /// 播放行动音乐
        /// </summary>
        public void PlayActionMusic()
        {
            if (bgAudioSource.isPlaying)
            {
                bgAudioSource.Stop();
            }
            bgAudioSource.clip = bgMusic[1];
            bgAudioSource.Play();
        }

        /// <summary>
        /// 播放按钮音效
        /// </summary>
        public void PlayClickAudio(clickAudioType type, System.Action callback = null)
        {
            if (clickAudioSource.isPlaying)
            {
                clickAudioSource.Stop();
            }
            // The enum value is used directly as an array index, so clickAudio must hold clips in
            // the same order as clickAudioType.
            clickAudioSource.clip = clickAudio[(int)type];
            clickAudioSource.Play();
            // The callback delay is the clip length plus 0.1 s, so a 2.0 s clip calls back after
            // 2.1 s. A later Play that stops this clip does not cancel this coroutine, so the
            // callback still fires on schedule.
            float length = clickAudioSource.clip.length + 0.1f;
            StartCoroutine(AudioCallback(length, callback));
        }

        /// <summary>
        /// 播放流程相关音效
        /// </summary>
        /// <param name="type">播放类型</param>
        public void PlayProcessAudio(processAudioType type, System.Action callback = null)
        {
            if(processAudioSource.isPlaying)
            {
                processAudioSource.Stop();
            }
            processAudioSource.clip = processAudio[(int)type];
            processAudioSource.Play();
            float length = processAudioSource.clip.length + 0.1f;
            StartCoroutine(AudioCallback(length, callback));
        }

        /// <summary>
        /// 播放背景音效
        /// </summary>
        /// <param name="type">播放类型</param>
        public void PlayerBgAudio(bgAudioType type, System.Action callback = null)
        {
            if (bgAudioSource.isPlaying)
            {
                bgAudioSource.Stop();
            }
            bgAudioSource.clip = bgAudio[(int)type];
            bgAudioSource.Play();
            float length = bgAudioSource.clip.length + 0.1f;
            StartCoroutine(AudioCallback(length, callback));
        }

        #endregion

        /// <summary>
        /// 音效播放完成，进行回调
        /// </summary>
        /// <param name="length">播放音效长度</param>
        /// <param name="callback">回调方法</param>
        IEnumerator AudioCallback(float length, System.Action callback)
        {
            // WaitForSeconds counts scaled time, and if this GameObject is deactivated first the
            // coroutine ends without calling back.
            yield return new WaitForSeconds(length);
            callback?.Invoke();
        }

        internal void StopBgAudio()
        {
            if (bgAudioSource.isPlaying)
            {
                bgAudioSource.Stop();
            }
            // With the clip cleared, this source holds nothing until one of the Play methods
            // assigns a new clip.
            bgAudioSource.clip = null;
        }
    }
}
