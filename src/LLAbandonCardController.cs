/*
 * Shows the last played card on the discard pile's top image and runs a per-second countdown.
 * ChangeAbandonTopImage reads LLData's chupaicards and clears the image when the pile is empty.
 * StartCountDown keeps at most one countdown coroutine running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The discard pile: its top image shows the last played card, and its countdown shows the time
/// left for the player to act.
/// </summary>
public class LLAbandonCardController : MonoBehaviour
{
    private Coroutine countDownCoroutine;

    //牌顶显示最后打出的牌
    public void ChangeAbandonTopImage()
    {
        // An empty pile hides the image, so Count - 1 is never used as an index.
        if (LLData.Instance().chupaicards.Count == 0)
        {
            ClearAbandonTopImage();
            return;
        }
        ChangeAbandonTopImageWithCardCode(LLData.Instance().chupaicards[LLData.Instance().chupaicards.Count - 1]);
    }

    public void ChangeAbandonTopImageWithCardCode(int cardCode)
    {
        Image topImage = transform.Find("TopImage").GetComponent<Image>();
        // Card codes start at 1, so code 3 takes the sprite of cardsList[2].
        topImage.sprite = LLGame.GetLLGameScript().cardsList[cardCode - 1].GetComponent<Image>().sprite;
        topImage.enabled = true;
    }

    public void ClearAbandonTopImage()
    {
        Image topImage = transform.Find("TopImage").GetComponent<Image>();
        topImage.sprite = null;
        topImage.enabled = false;
    }

    //倒计时
    public void StartCountDown(int timenum)
    {
        // Stops the running countdown, so two coroutines never write the same text.
        if (countDownCoroutine != null)
        {
            StopCoroutine(countDownCoroutine);
        }
        countDownCoroutine = StartCoroutine(CountDown(timenum));
    }

    IEnumerator CountDown(int timenum)
    {
        Transform countDown = transform.Find("CountDown");
        Text countDownText = countDown.Find("Text").GetComponent<Text>();
        countDown.gameObject.SetActive(true);
        // With timenum 3, the countdown shows 3, 2 and 1 for a second each, then hides. A value of
        // zero or less hides it at once.
        while (timenum > 0)
        {
            countDownText.text = timenum.ToString();
            yield return new WaitForSeconds(1f);
            timenum--;
        }
        countDown.gameObject.SetActive(false);
        // Marks that no countdown is running.
        countDownCoroutine = null;
    }
}
