/*
 * Shows a toast that slides from below the screen to the centre while fading in and stays 1 +
 * stayTime seconds. It then slides up off screen while fading out, destroys itself and runs the
 * completion callback once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MessageBoxDlg : MonoBehaviour {

    public delegate void CompleteFunc();

    DG.Tweening.Sequence seq;

    public void ShowMessage(string strContent, float stayTime, CompleteFunc completefunc)
    {
        _func = completefunc;

        Text text = GetComponentInChildren<Text>();
        text.text = strContent;

        Transform caTran = GameObject.Find("Canvas").transform;
        RectTransform recTransform = transform.GetComponent<RectTransform>();

        // Offset that puts the box fully off screen. Example: a height of 1920 and a 200 box give
        // 960 + 100 + 10 = 1070.
        float descY  = Screen.height * 0.5f + recTransform.rect.height * 0.5f + 10;
        transform.localPosition     = new Vector3(0, -descY, caTran.localPosition.z);

        var pos1 = new Vector3(0, 0, caTran.localPosition.z);
        var pos2 = new Vector3(0, descY, caTran.localPosition.z);

        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;

        // Killing the old sequence lets a repeat call restart the animation from the bottom.
        if (seq != null)
            seq.Kill();
        seq = DG.Tweening.DOTween.Sequence();
        seq.Append(transform.DOLocalMove(pos1, 0.5f).SetEase(DG.Tweening.Ease.OutBack));
        seq.Join(cg.DOFade(1, 0.5f));
        seq.AppendInterval(1.0f + stayTime);
        seq.Append(transform.DOLocalMove(pos2, 0.5f));
        seq.Join(cg.DOFade(0, 0.5f));
        seq.AppendCallback(OnComplete);
    }

    private event CompleteFunc _func;

    void OnComplete()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
        if (_func != null)
        {
            _func();
            _func = null;
        }
    }

    /// <summary>
    /// Killing here means a box disabled mid-sequence never reaches OnComplete, so its callback is
    /// not called.
    /// </summary>
    void OnDisable()
    {
        if (seq != null)
            seq.Kill();
    }
}
