/*
 * Enlarges a hero card while the pointer is held on it and restores it on release. On press it
 * backs up the position, scale and sibling index, turns off the parent HorizontalLayoutGroup,
 * shifts the card in the direction previeWard gives, brings it to the front and tweens it to
 * scaleSize. On release it tweens back only if the press was accepted. Update blocks new presses
 * for half a second after the last accepted one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 策划想要的放大英雄牌特效
public class Cita_PreviewHero : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool isClickedDown; // 被鼠标点击
    Vector3 position; // back up the liocation
    Vector3 localScale; // back up
    float clickTime;
    int sibling_index; // 当前祖父GameObject下的第几个child //

    public Cita_PrevieWard previeWard = Cita_PrevieWard.CENTER;
    public float scaleSize = 2.5f;
    public bool clickeEnlarge = true; // 是否可以长按放大
    bool isEnable = true;

    // Update is called once per frame
    void Update()
    {
        // clickTime starts at 0, so presses are refused until half a second into play; after a
        // press at 10.0s, the next is accepted after 10.5s.
        if (Time.time - clickTime <= 0.5f)
        {
            isEnable = false;
        }
        else
        {
            isEnable = true;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isEnable
            || !clickeEnlarge
            || !Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single, RunMode.Watch))
        {
            return;
        }

        // 点击音效
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

        //禁止hero列表自动layout 因为牌点击后要发生变化
        HorizontalLayoutGroup horizontalLayoutGroup = transform.GetComponentInParent<HorizontalLayoutGroup>();
        // Turned off so the layout does not snap the moving card back; OnPointerUp does not turn
        // it on again.
        if (horizontalLayoutGroup != null)
            horizontalLayoutGroup.enabled = false;


        isClickedDown = true;
        clickTime = Time.time;
        position = transform.position;
        localScale = transform.localScale;
        sibling_index = transform.GetSiblingIndex();

        Transform transCanvas = GameObject.Find("Canvas").transform;
        
        switch (previeWard)
        {
            case Cita_PrevieWard.UP:
                // Offsets are canvas units scaled by the canvas, so with canvas scale 0.5 an UP
                // press moves 20 world units. LEFT adds to x and RIGHT subtracts.
                transform.DOMoveY( position.y + 40 * transCanvas.localScale.y, 0.2f);
                break;
            case Cita_PrevieWard.DOWN:
                transform.DOMoveY( position.y - 100 * transCanvas.localScale.y, 0.2f);
                break;
            case Cita_PrevieWard.LEFT:
                transform.DOMoveX( position.x + 40 * transCanvas.localScale.x, 0.2f);
                break;
            case Cita_PrevieWard.RIGHT:
                transform.DOMoveX( position.x - 40 * transCanvas.localScale.x, 0.2f);
                break;
            case Cita_PrevieWard.CENTER:
                break;
        }

        // The last sibling draws above the other cards; the saved index puts it back on release.
        transform.SetAsLastSibling();
        transform.DOScale(new Vector3(scaleSize, scaleSize, scaleSize), 0.2f);

    }

    public void OnPointerUp(PointerEventData eventData)
    {

        // Skips releases whose press was refused, so the backed-up values are never stale.
        if (!isClickedDown)
            return;

        isClickedDown = false;
        transform.DOScale(localScale, 0.2f);
        transform.DOMove(position, 0.2f);
        transform.SetSiblingIndex(sibling_index);
    }



}
