/*
 * Animates a coin sprite flying from one point to another, then shows a floating amount label at
 * the destination before telling Art_AnimManager the animation is done. PlayMoneyAnimStart runs
 * the flight as a coroutine on the given MonoBehaviour. AnimGoldFlyFinisehd then plays the gain or
 * loss sound, spawns the label, floats it up for 3 seconds and calls PlayAnimFinished.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Art_AnimMoneyFly
{

    public Art_AnimMoneyFly()
    {

    }

    public void PlayMoneyAnimStart(Vector3 startPosition, Vector3 endPosition, int goldNum, MonoBehaviour behaviour)
    {
        // Without a host no coroutine can run, so nothing plays and PlayAnimFinished is never
        // called.
        if (behaviour == null)
        {
            return;
        }
		behaviour.StartCoroutine (PlayGoldFlyAnim (startPosition, endPosition, goldNum));
    }

    IEnumerator PlayGoldFlyAnim(Vector3 startPosition, Vector3 endPosition, int goldNum) {
        // Identical start and end points skip the flight and show the amount at once.
        if (startPosition.x == endPosition.x && startPosition.y == endPosition.y && startPosition.z == endPosition.z) {

            AnimGoldFlyFinisehd(goldNum, endPosition);
            yield return null;
            yield break;
        }

        GameObject gold;

        Canvas Cvs = GameObject.Find("Canvas").GetComponent<Canvas>();
        // Amounts over 60 use the pocket prefab; 60 or less use the multiplier prefab, initialised
        // with the amount.
        if (goldNum > 60)
        {
            gold = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_Anim_Money_Pocket);
        }
        else
        {
            gold = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_Anim_Money_X);
            gold.GetComponent<Art_AnimMoneyX>().Init(goldNum);
        }
        gold.transform.SetParent(GameObject.Find("Canvas").transform);
        gold.transform.position = startPosition;
        // Scaled by the Canvas scale factor so the coin matches the Canvas size.
        gold.transform.localScale *= Cvs.scaleFactor;
        // The first tween jumps in place, 30 units times the scale factor high, for 1 second; the
        // sequence then moves to the end point over 2 seconds.
        Tween tw1 = gold.transform.DOJump(startPosition, 30f*Cvs.scaleFactor, 1, 1f);
        Tween tw2 = gold.transform.DOMove(endPosition,2f);
        Sequence s = DOTween.Sequence();
        s.Append(tw1);
        s.Append(tw2);
        // 3.3 seconds covers the 3-second sequence before the coin is destroyed.
        yield return new WaitForSeconds(3.3f);
        GameObject.Destroy(gold);
        AnimGoldFlyFinisehd(goldNum, endPosition);
        yield return null;
    }


	private void AnimGoldFlyFinisehd(int goldNum,Vector3 endPosition){
		// Zero counts as a loss for the sound.
		if (goldNum > 0) {
			Art_AudioManager.Instance.PlayAnimSound ("Sound_Gold_Get");
		} else {
			Art_AudioManager.Instance.PlayAnimSound ("Sound_Gold_Losed");
		}
		
		
        GameObject goldnum = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_GoldNum);
        Transform Cvs = GameObject.Find("Canvas").transform;
        goldnum.transform.localScale = new Vector3(goldnum.transform.localScale.x * Cvs.localScale.x,
                                                            goldnum.transform.localScale.y * Cvs.localScale.y,
                                                            goldnum.transform.localScale.z * Cvs.localScale.z);
        goldnum.transform.position = endPosition;
        goldnum.transform.SetParent(Cvs);
        Text gold_Text = goldnum.transform.Find("TextGoldNum").GetComponent<Text>();
        if (goldNum > 0)
        {
            // E.g. 5 shows "+5W", -3 shows "-3W" and 0 shows "0W".
            gold_Text.text = string.Format("+{0}W", goldNum);
        }
        else
        {
            gold_Text.text = string.Format("{0}W", goldNum);
        }
        // Rises 100 units, scaled by the Canvas y scale, over 3 seconds before PlayAnimFinished is
        // called.
        goldnum.transform.DOMove(new Vector3(endPosition.x, endPosition.y + 100 * Cvs.localScale.y, endPosition.z), 3).OnComplete(() =>
        {
            GameObject.Destroy(goldnum);
            Art_AnimManager.Instance.PlayAnimFinished();

        });
	}
}
