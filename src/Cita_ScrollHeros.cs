using DG.Tweening;
using UnityEngine;

/// <summary>
/// The strip of heroes on the table, scrolled to the hero whose turn it is. Hero n sits at
/// (n - 1) * heroSpace from the start of the strip.
/// </summary>
public class Cita_ScrollHeros : MonoBehaviour
{
    public delegate void EventOnAnimFinish(int heroid);

    public Transform content;
    public float heroSpace = 120f;
    public float costTime = 0.5f;

    private EventOnAnimFinish eventOnAnimFinish = null;
    private Vector3 startPosition;
    private bool isInit = false;

    /// <summary>
    /// Puts the strip back to its start. The event given here is used when PlayAnimSwitch gets none.
    /// </summary>
    public void Init(EventOnAnimFinish eventOnAnimFinish)
    {
        if (!isInit)
        {
            startPosition = content.localPosition;
            isInit = true;
        }
        this.eventOnAnimFinish = eventOnAnimFinish;
        content.localPosition = startPosition;
    }

    public void PlayAnimSwitch(int heroid, EventOnAnimFinish onAnimFinish)
    {
        EventOnAnimFinish finish = onAnimFinish != null ? onAnimFinish : eventOnAnimFinish;
        content.DOLocalMoveX(GetHeroPositionX(heroid), costTime).OnComplete(() =>
        {
            if (finish != null)
            {
                finish(heroid);
            }
        });
    }

    public void UpdateCurrentHero(int heroid)
    {
        content.localPosition = new Vector3(GetHeroPositionX(heroid), content.localPosition.y, content.localPosition.z);
    }

    private float GetHeroPositionX(int heroid)
    {
        if (!isInit)
        {
            startPosition = content.localPosition;
            isInit = true;
        }
        return startPosition.x - (heroid - 1) * heroSpace;
    }
}
