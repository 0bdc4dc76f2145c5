/*
 * Runs a player's turn timer on a radial highlight image that drains from full to empty over the
 * given seconds. For the local player, it also schedules countdown sounds and on-screen messages
 * at ten seconds left and at each of the last five seconds. When the drain ends, it hides the
 * image and sets the shared timeout flag for the local player. Starting a new countdown or
 * stopping one kills the previous tween and sequence first, so old callbacks cannot fire.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Dominion_PlayerController : MonoBehaviour
{
    private Tweener tweener;
    private Sequence seq;

    /// <summary>
    /// Created on first read, so Kill and InsertCallback always get a sequence; setting it to null
    /// makes the next read build a new one.
    /// </summary>
    private Sequence Seq
    {
        get
        {
            if (seq == null)
            {
                seq = DOTween.Sequence();
            }
            return seq;
        }
        set
        {
            seq = value;
        }
    }

    [SerializeField]
    void Start()
    {
    }

    public void StartCountDown(int CountDownTime,int userid)
    {

        // A zero or negative time only clears any running timer.
        if (CountDownTime <= 0)
        {
            StopCountDown();
            return;
        }


        Transform lightImageTrans = transform.Find("ImageHighLight");

        Image lightImage = lightImageTrans.GetComponent<Image>();

        lightImageTrans.gameObject.SetActive(true);
        lightImage.fillAmount = 1;

        // The old timer is killed without completing, so its OnComplete does not hide the image or
        // set the timeout flag.
        tweener.Kill(false);
        Seq.Kill(false);
        Seq = null;

        //转圈动画必须在InsertCallback之前播放
        tweener = lightImage.DOFillAmount(0, CountDownTime)
            .SetEase(Ease.Linear).SetId(2).OnComplete(() =>
            {
                lightImageTrans.gameObject.SetActive(false);
                lightImage.fillAmount = 1;

                if (NetManager.Instance().CheckIsSelf(userid))
                {
                    Dominion_Data.Instance().TimeoutFlag = true;
                }
            });

        // Appending the fill tween makes the sequence last CountDownTime seconds, so callbacks
        // inserted at CountDownTime - n fire n seconds before the end.
        Seq.Append(tweener);

        if (NetManager.Instance().CheckIsSelf(userid))
        {
            // Times under ten seconds get no prompts. With 15 seconds, prompts fire at 5 s (ten
            // left) and then at 10, 11, 12, 13 and 14 s.
            if (CountDownTime >= 10)
            {




                Seq.InsertCallback(CountDownTime - 10, () =>
                {
                    //播放i号音效
                    Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown10);
                    // Shows a message that ten seconds remain.
                    CommonFunc.ShowMessage("剩余10s");

                });


                if (CountDownTime >= 5)
                {
                    Seq.InsertCallback(CountDownTime - 5, () =>
                    {
                        //播放i号音效
                        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);

                        CommonFunc.ShowMessage("5s");

                    });

                    Seq.InsertCallback(CountDownTime - 4, () =>
                    {
                        //播放i号音效
                        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);
                        CommonFunc.ShowMessage("4s");
                    });


                    Seq.InsertCallback(CountDownTime - 3, () =>
                    {
                        //播放i号音效
                        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);

                        CommonFunc.ShowMessage("3s");

                    });

                    Seq.InsertCallback(CountDownTime - 2, () =>
                    {
                        //播放i号音效
                        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);

                        CommonFunc.ShowMessage("2s");

                    });

                    Seq.InsertCallback(CountDownTime - 1, () =>
                    {
                        //播放i号音效
                        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.Countdown5);

                        CommonFunc.ShowMessage("1s");

                    });

                }

            }
        }
    }

    /// <summary>
    /// Hides the highlight, resets it to full, and kills both the tween and the sequence without
    /// completing them, so no timeout flag is set.
    /// </summary>
    public void StopCountDown()
    {
        Transform lightImageTrans = transform.Find("ImageHighLight");

        Image lightImage = lightImageTrans.GetComponent<Image>();


        lightImageTrans.gameObject.SetActive(false);
        lightImage.fillAmount = 1;

        tweener.Kill(false);
        Seq.Kill(false);
        Seq = null;
    }
}
