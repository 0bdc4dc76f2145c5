/*
 * Plays the table's background music and short sound effects. On start, the music source is
 * stopped if the user's music switch is off; otherwise its volume goes from 0 to 0.6 over four
 * seconds with DOTween. Each effect goes to the first of three effect sources that is idle, so up
 * to three can overlap and a request made while all three are busy is dropped. The clips array is
 * indexed by ClipType value, so its order must match the enum.
 */
using UnityEngine;
using DG.Tweening;

public class Uno_AudioManager : MonoBehaviour
{
	[SerializeField]
	private AudioSource musicSource;
	[SerializeField]
	private AudioSource efxSource;
    [SerializeField]
    private AudioSource efxSource2;
    [SerializeField]
    private AudioSource efxSource3;
    [SerializeField]
	private AudioClip[] clips;

	/// <summary>
	/// 音效
	/// </summary>
	public enum ClipType
	{
		eFirstDraw = 0,
		eCast,
		eDraw,
		eReverse,
		eSkip,
		eDraw2,
		eGeneral,
		eKing,
		eChooseColor,
		eYourTurn,
		eWin,
		eLose,
		eCountdown5,
		eCountdown10,
		eUno,
		eNoUno,
		eChanllenge,
		eNoChanllenge,
		eRevealCard,
		eNone
	}
	
	void Start() 
	{
        if (!NetManager.Instance().userData.musicSwitcher)
        {
			musicSource.Stop();
        }
        else
        {
            musicSource.volume = 0;
		    musicSource.DOFade(0.6f, 4f);
		}
	}

	/// <summary>
	/// 暂停播放背景音乐
	/// </summary>
	public void StopBackgroundMusic()
	{
		musicSource.Stop();
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="clipType"></param>
	public void PlaySound(ClipType clipType)
	{
		// eNone marks the end of the clip list and is never played.
		if (clipType < ClipType.eFirstDraw || clipType >= ClipType.eNone)
			return;

        if (!efxSource.isPlaying)
        {
			efxSource.clip = clips[(int)clipType];
			efxSource.Play();
		}
		else if (!efxSource2.isPlaying)
		{
			efxSource2.clip = clips[(int)clipType];
			efxSource2.Play();
		}
        else if (!efxSource3.isPlaying)
        {
			efxSource3.clip = clips[(int)clipType];
			efxSource3.Play();
		}
    }

}
