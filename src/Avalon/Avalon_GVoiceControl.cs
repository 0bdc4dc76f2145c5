/*
 * Runs the voice-chat mic and speaker buttons and all game sound playback for one UI object. Start
 * calls Init, which takes the GVoiceController singleton and this object's first two AudioSources.
 * It then toggles a mic it finds open and a speaker it finds off, and wires the two buttons. The
 * Open/Close wrappers read the controller's status before toggling, so repeated calls change
 * nothing, and StartMic/EndMic keep mic and speaker opposite. Each clip method stops what the
 * effects source is playing, starts its clip and can run a callback once the clip has finished,
 * using a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
	public class Avalon_GVoiceControl : MonoBehaviour
	{

		public AudioClip[] fayanAudio;
		[Space]
		public AudioClip[] playerAudio;
		[Space]
		public AudioClip[] audios;
		[Space]
		public AudioClip[] bgMusic;
		[Space]
		public AudioClip countDownTip;
		[Space]
		public Transform MicBtn;
		public Transform speakerBtn;
		[Space]
		public Sprite[] micBtnBgs;
		[Space]
		public Sprite[] speakerBtnBgs;

		private GVoiceController gvoice;
		private AudioSource audioSource;
		private AudioSource bgAudioSource;

		void Start()
		{
			Init();
		}

		private void Init()
		{
			gvoice = GVoiceController.Instance();
			AudioSource[] audioss = GetComponents<AudioSource>();
			// At least two AudioSource components are required, in component order: index 0 plays
			// voice lines, effects and the countdown, and index 1 plays only background music.
			audioSource = audioss[0];
			bgAudioSource = audioss[1];

			// When there is no controller, the audio sources are already assigned so music still
			// plays, but the button listeners are never added.
			if (!gvoice)
			{
				Debug.LogWarning("Gvoice is null");
				return;
			}
			if (gvoice.GetMicStatus())
			{
				SwitchMic();
			}
			if (!gvoice.GetSpeakerStatus())
			{
				SwitchSpeaker();
			}

			MicBtn.GetComponent<Button>().onClick.AddListener(OnClick_MicBtn);
			speakerBtn.GetComponent<Button>().onClick.AddListener(OnClick_SpeakerBtn);
		}

		private void OnClick_SpeakerBtn()
		{
			SwitchSpeaker();
		}

		private void OnClick_MicBtn()
		{
			// A mic click toggles the mic only in state 5 for roles 5, 8, 6 or 2. Otherwise an
			// open mic sends the over-speak message and goes through EndMic, and a closed mic only
			// shows a refusal message.
			bool myTuernToSpeak = (Avalon_Data.Instance().myRole == 5) ||
				(Avalon_Data.Instance().myRole == 8) ||
				(Avalon_Data.Instance().myRole == 6) ||
				(Avalon_Data.Instance().myRole == 2);
			if ((Avalon_Data.Instance().state == 5) && myTuernToSpeak)
			{
				SwitchMic();
			}
			else
			{
				if (gvoice.GetMicStatus())
				{
					NetManager.Instance().netSendMsg.avalon.SendOVERSPEAK();
					EndMic();
				}
				else
				{
					CommonFunc.ShowMessage("您暂时不允许发言");
				}
			}
		}

		private void SwitchMic()
		{
			// The returned bool is taken as the new mic state: true shows micBtnBgs[0] and the
			// "speaking" label, false shows micBtnBgs[1] and "mic closed", so micBtnBgs needs two
			// sprites.
			var result = gvoice.SwitchMic();
			if (result)
			{
				Debug.Log("------mic is open");
				MicBtn.GetComponent<Image>().sprite = micBtnBgs[0];
				transform.Find("ImageBottom/TextMic").GetComponent<Text>().text = "发言中";
			}
			else
			{
				Debug.Log("------mic is close");
				MicBtn.GetComponent<Image>().sprite = micBtnBgs[1];
				transform.Find("ImageBottom/TextMic").GetComponent<Text>().text = "闭麦中";
			}
		}

		private void SwitchSpeaker()
		{
			// The toggle's result is not used; the sprite follows the status read back after the
			// toggle.
			gvoice.SwitchSpeaker();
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
			if (gvoice.GetMicStatus())
			{
				return;
			}
			SwitchMic();
		}

		public void CloseMic()
		{
			if (gvoice.GetMicStatus())
			{
				SwitchMic();
			}
		}

		public void OpenSpeaker()
		{
			if (gvoice.GetSpeakerStatus())
			{
				return;
			}
			SwitchSpeaker();
		}

		public void CloseSpeaker()
		{
			if (gvoice.GetSpeakerStatus())
			{
				SwitchSpeaker();
			}
		}

		/// <summary>
		/// Opening the mic also mutes the speaker, and EndMic reverses both, so the player's own
		/// voice is never mixed with incoming audio.
		/// </summary>
		public void StartMic()
		{
			OpenMic();
			CloseSpeaker();
		}

		public void EndMic()
		{
			CloseMic();
			OpenSpeaker();
		}

		public void PlayTeamMakeMusic()
		{
			if (bgAudioSource.isPlaying)
			{
				bgAudioSource.Stop();
			}

			// The team-making track is bgMusic[0] and the action track is bgMusic[1], played on
			// the background source so effects don't cut them off.
			bgAudioSource.clip = bgMusic[0];
			bgAudioSource.Play();
		}

		public void StopBgMusic()
		{
			if (bgAudioSource.isPlaying)
			{
				bgAudioSource.Stop();
			}
		}

		public void PlayActionMusic()
		{
			if (bgAudioSource.isPlaying)
			{
				bgAudioSource.Stop();
			}
			bgAudioSource.clip = bgMusic[1];
			bgAudioSource.Play();
		}

		public void PlayCountDownMusic()
		{
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			audioSource.clip = countDownTip;
			audioSource.Play();
		}

		public void PlayAudio(audioType type, System.Action callback = null)
		{
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			audioSource.clip = audios[(int)type];
			audioSource.Play();

			// This overload adds 0.1 s to the clip length before the callback. For example, a 2.0
			// s clip fires its callback after 2.1 s, while the player-index overload waits exactly
			// the clip length.
			var time = audioSource.clip.length + 0.1f;
			StartCoroutine(AudioCallback(time, callback));
		}

		public void PlayAudio(int playerIndex, System.Action callback = null)
		{
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			audioSource.clip = fayanAudio[playerIndex];
			audioSource.Play();
			float time = audioSource.clip.length;

			StartCoroutine(AudioCallback(time, callback));
		}

		/// <summary>
		/// Two clips are chained: playerAudio[playerIndex] plays first, the PlayAudio coroutine
		/// starts audios[type] after that clip's length, and the callback runs after the second
		/// clip's length.
		/// </summary>
		public void PlayCombineAudio(int playerIndex, audioType type, System.Action callback = null)
		{
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			audioSource.clip = playerAudio[playerIndex];
			audioSource.Play();

			var time = audioSource.clip.length;
			StartCoroutine(PlayAudio(time, audios[(int)type], callback));
		}

		IEnumerator PlayAudio(float length, AudioClip clip, System.Action callback)
		{
			yield return new WaitForSeconds(length);
			if (audioSource.isPlaying)
			{
				audioSource.Stop();
			}

			audioSource.clip = clip;
			audioSource.Play();

			var time = clip.length;
			StartCoroutine(AudioCallback(time, callback));
		}

		/// <summary>
		/// Waits the given seconds and then calls the callback; a null callback lets the coroutine
		/// simply end.
		/// </summary>
		IEnumerator AudioCallback(float length, System.Action callback)
		{
			yield return new WaitForSeconds(length);
			if (callback != null)
			{
				callback();
			}
		}
	}
}
