using DG.Tweening;
using UnityEngine;

/// <summary>
/// Highlight tag on a board spot: pulses between full size and the given scale while shown.
/// </summary>
public class ChooseTagControl : MonoBehaviour
{
    private Tweener scaleTweener;

    public void DoTagScale(float scale)
    {
        MoveTagScale();
        scaleTweener = this.transform.DOScale(scale, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void MoveTagScale()
    {
        if (scaleTweener != null)
        {
            scaleTweener.Kill();
            scaleTweener = null;
        }
        this.transform.localScale = Vector3.one;
    }
}
