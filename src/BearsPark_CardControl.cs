/*
 * A scene card that reports clicks and drag deltas from the shared touch handling to its owner,
 * and relays its sure and cancel buttons through parameterless callbacks. Each frame it keeps the
 * score sprite over the card background, and it can pulse a highlight tint to draw attention to
 * the card.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BearsPark_CardControl : AlvaraBaseControl
{
    public Collider2D theCollider;
    public SpriteRenderer theScoreSpriteRender;
    public GameObject btn_Sure;
    public GameObject btn_Cancel;
    public System.Action<BearsPark_CardControl> clickCallBack;
    public System.Action<Vector3> dragCallBack;
    public System.Action sureCallBack;
    public System.Action cancelCallBack;

    [HideInInspector]
    public BearsPark_CardBean bean;

    Tweener tweener;

    void Update()
    {
        if (theScoreSpriteRender != null)
        {
            Vector3 pos = theScoreSpriteRender.transform.position;
            // Only x and y follow child 0's child 1, and the sprite keeps its own z. This assumes
            // that child hierarchy exists, or GetChild throws.
            Vector3 posBg = transform.GetChild(0).GetChild(1).position;
            pos.x = posBg.x;
            pos.y = posBg.y;
            theScoreSpriteRender.transform.position = pos;
        }
    }

    public override void Touch_Click(BaseEventData eventData)
    {
        // The base handling runs before the owner's callback.
        base.Touch_Click(eventData);

        if(clickCallBack != null)
        {
            clickCallBack(this);
        }
    }

    public override void Touch_Drag3D(Vector3 pDelta)
    {
        base.Touch_Drag3D(pDelta);

        if(dragCallBack != null)
        {
            dragCallBack(pDelta);
        }
    }

    public void Btn_Sure_Click()
    {
        if (sureCallBack != null)
            sureCallBack();
    }

    public void Btn_Cancel_Click()
    {
        if (cancelCallBack != null)
            cancelCallBack();
    }

    public void ShowHelpLight(bool toLight)
    {
        if (toLight)
        {
            // The null check stops repeated calls from stacking a second endless tween on the same
            // renderer.
            if(tweener == null)
            {
                // Loops of -1 with Yoyo swing the colour between its current value and (0.5, 0.5,
                // 0) forever, taking 1 second each way.
                tweener = transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(0.5f, 0.5f, 0f), 1f)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            if(tweener != null)
            {
                tweener.Kill();
                tweener = null;
                // A killed tween leaves the colour partway through, so it is set back to white.
                // This reset runs only when a highlight was active.
                transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }
}
