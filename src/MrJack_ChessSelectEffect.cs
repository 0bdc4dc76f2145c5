using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loops the attached Image's alpha: fade out over 1s, fade back in over 0.5s, then repeat.
/// </summary>
public class MrJack_ChessSelectEffect : MonoBehaviour
{
    Tweener tw;

    public Image _effectImage;

    // Use this for initialization
    void Awake()
    {
        _effectImage = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        // Without an Image nothing blinks; OnDisable still writes to _effectImage, so the
        // component expects one to be present.
        if (_effectImage)
        {
            tw = null;
            SlowBlink();
        }
        else
        {
            return;
        }
    }

    private void OnDisable()
    {
        if (tw != null)
        {
            // tw holds whichever fade (out or in) is currently running, so killing it stops the
            // loop.
            tw.Kill(false);
            tw = null;
        }
        // Restores full opacity so the next enable starts from a visible image.
        _effectImage.color = new Color(1f, 1f, 1f, 1f);
    }

    private void SlowBlink()
    {
        tw = _effectImage.DOFade(0f, 1f).OnComplete(() => { tw = _effectImage.DOFade(1f, 0.5f).OnComplete(SlowBlink); });
    }
}
