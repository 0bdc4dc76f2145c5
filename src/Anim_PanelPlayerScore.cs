/*
 * Shows a floating score label over a player panel. Play starts a coroutine on the supplied
 * MonoBehaviour, and after a short delay the coroutine creates a label under the panel, writes the
 * signed score and tweens it upward while fading it out. The label is destroyed only when the
 * upward move finishes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class Anim_PanelPlayerScore
{
	private GameObject scoreObject;
	private Text scoreText;
	private MonoBehaviour monoBehaviour;
	private PanelPlayer panelPlayer;
	private int score;
	
	public Anim_PanelPlayerScore(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, int score)
	{
		this.monoBehaviour = monoBehaviour;
		this.panelPlayer = panelPlayer;
		this.score = score;
	}

	public void Play()
	{
		monoBehaviour.StartCoroutine(CoinFlyStart(score));
	}

	private IEnumerator CoinFlyStart(int score)
	{
		yield return new WaitForSeconds(0.2f);
		scoreObject = GameObject.Instantiate(MNL_MainGame.Instance().resourceRoot.prefab_PanelPlayerAnimScore);
		scoreObject.transform.SetParent(this.panelPlayer.transform);
		scoreText = scoreObject.transform.Find("TextScore").GetComponent<Text>();
		Image imagebg = scoreObject.transform.Find("ImageBg").GetComponent<Image>();

		string scoreStr = string.Empty;
		// Zero and positive scores get an explicit plus sign, while negatives already carry their
		// minus: 5 becomes "+5", -3 stays "-3".
		if (score >= 0)
		{
			scoreStr = "+" + score;
		}
		else
		{
			scoreStr = string.Empty + score;
		}
		
		scoreText.text = scoreStr;
		Vector3 pos = panelPlayer.textGoldNum.transform.position;
		// The label starts 30 device-scaled units above the gold text and rises to 100 above it
		// over 4 seconds, the same duration as both fades, so it is fully transparent when
		// destroyed.
		Vector3 startPos = new Vector3(pos.x, pos.y + DeviceTools.TransformToDeviceY(30));
		scoreObject.transform.position = startPos;
		scoreObject.transform.localScale = new Vector3(1, 1, 1);
		imagebg.DOFade(0, 4);
		scoreText.DOFade(0, 4);
		Tweener tw = scoreObject.transform.DOMoveY(pos.y + DeviceTools.TransformToDeviceY(100), 4);
		tw.OnComplete(PlayFinish);
	}

	public void PlayFinish()
	{
		GameObject.Destroy(scoreObject);
	}
}
