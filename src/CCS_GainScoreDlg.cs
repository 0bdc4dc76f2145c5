/*
 * Shows a short score popup. ShowScore sets a flag sprite and a label, then slides the panel to x
 * 0 while it fades in and holds it there. OnComplete then puts the panel back at the x saved in
 * Awake and hides it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CCS_GainScoreDlg : MonoBehaviour
{
    public Sprite[] spriteFlag;

    Sequence seq = null;
    float originX;

    void Awake()
    {
        originX = transform.localPosition.x;
    }


    public void ShowScore(CCS_FlagColor fc, int flagPosType, int num, int score)
    {
        Image imageFlag = transform.Find("ImageFlag").GetComponent<Image>();
        int nFlagIndex = (int)fc;
        // The color enum value indexes spriteFlag, and an out-of-range value keeps the previous
        // sprite.
        if (nFlagIndex >= 0 && nFlagIndex < spriteFlag.Length)
        {
            imageFlag.sprite = spriteFlag[nFlagIndex];
        }

        Text textScore = transform.Find("TextScore").GetComponent<Text>();
        // Only types 1 to 4 have a label, and any other value leaves the old text in place.
        switch (flagPosType)
        {
            case 1:
                textScore.text = string.Format("寺庙：+{0}分", score);
                break;
            case 2:
                textScore.text = string.Format("土地：+{0}分", score);
                break;
            case 3:
                textScore.text = string.Format("道路：+{0}分", score);
                break;
            case 4:
                textScore.text = string.Format("城堡：+{0}分", score);
                break;
        }

        CanvasGroup cg = transform.GetComponent<CanvasGroup>();
        cg.alpha = 0f;
        // Killing a running sequence lets a quick second call restart cleanly, so the old
        // sequence's callback cannot hide the new popup early.
        if (seq != null)
        {
            seq.Kill();
        }
        float delayTime = 1.3f;
        seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutBack));
        seq.Join(cg.DOFade(1f, 0.3f));
        // The popup stays on screen for 0.3 s of movement plus a 1.3 s hold before OnComplete
        // runs.
        seq.AppendInterval(delayTime);
        seq.AppendCallback(OnComplete);
    }

    void OnComplete()
    {
        transform.localPosition = new Vector3(originX, transform.localPosition.y, transform.localPosition.z);
        CanvasGroup cg = transform.GetComponent<CanvasGroup>();
        cg.alpha = 0f;
    }
}
