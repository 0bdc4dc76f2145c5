/*
 * Handles pointer input on one hand card. A short click reports the card's index through the
 * callback given to Init, while a hold longer than durationTime enlarges and lifts the card for
 * preview until release puts it back. OnPointerDown records the time, position and sibling index
 * and disables the nearest HorizontalLayoutGroup found from the parent upward so the card can move
 * freely. In Tutorial mode, only the card at index 0 responds, and clicking it also finishes the
 * current guide step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 手中卡牌脚本
/// DOTween插件：动画播放
/// </summary>
public class Cita_HandCard : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// Stays -1 until Init sets it, and is reset to -1 after a tutorial click so that card cannot
    /// fire again.
    /// </summary>
    private int card_index = -1;
    /// <summary>
    /// Hold time in seconds before a press counts as long.
    /// </summary>
    public float durationTime = 0.5f;   //长按时间
    private EventOnClickedSelect eventOnClickedSelect = null;
    public delegate void EventOnClickedSelect(int cardid);

    public Transform transformCard = null;
    private bool isPointerDown;
    private bool longPressTriggered;
    private float pressDownTime = 0;
    private float pressUpTime = 0;

    private Vector3 position;
    private int sibling_index;

    public void Init(int index, EventOnClickedSelect eventOnClickedSelect) {
        this.card_index = index;
        this.eventOnClickedSelect = eventOnClickedSelect;
    }

    /// <summary>
    /// Triggers the preview once per press, in the first frame after the hold passes durationTime.
    /// </summary>
    private void Update()
    {
        if (isPointerDown && !longPressTriggered)
        {
            if (Time.time - pressDownTime > durationTime)
            {
                longPressTriggered = true;
                if (longPressTriggered)
                {
                    AnimPreviewCard();
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressDownTime = Time.time;
        //按下即起边界问题
        if (longPressTriggered && pressDownTime - pressUpTime <= 0.1f)
        {
            return;
        }

        isPointerDown = true;
        longPressTriggered = false;

        HorizontalLayoutGroup layout = transform.parent.GetComponentInParent<HorizontalLayoutGroup>();
        if (layout != null)
        {
            layout.enabled = false;
        }

        // Saved so OnPointerUp can put the card back after a preview.
        position = this.transform.position;
        sibling_index = this.transform.GetSiblingIndex();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
        pressUpTime = Time.time;

        // Only a long press moved the card; zero-length tweens restore its position, scale and
        // draw order at once.
        if (longPressTriggered)
        {
            transform.DOMove(position, 0, false);
            transform.DOScale(new Vector3(1f, 1.0f, 1.0f), 0);
            this.transform.SetSiblingIndex(sibling_index);
        }
    }

    /// <summary>
    /// 选择动画
    /// </summary>
    public void AnimPreviewCard()
    {
        // No preview appears in Tutorial mode, though the long-press flag is still set.
        if (longPressTriggered && Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single, RunMode.Watch))
        {
            Transform canvasTF = GameObject.Find("Canvas").transform;
            // The 300 lift is scaled by the Canvas scale: at 0.5 the card rises 150 world units.
            // SetAsLastSibling then draws it above the other cards.
            transform.DOMoveY(position.y + 300 * canvasTF.localScale.y, 0, false);
            transform.DOScale(new Vector3(2f, 2f, 2f), 0);
            this.transform.SetAsLastSibling();    
        }
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        //新手时第一针卡牌才能点击
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial) && card_index == 0)
        {
            if (eventOnClickedSelect != null)
            {
                eventOnClickedSelect(card_index);
                Cita_GameGuide.Instance().OnStepFinish();
            }
            card_index = -1;
            return;
        }

        // A click after a long press selects nothing, and Watch mode never selects.
        if (!longPressTriggered 
            && Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
        {
            if (eventOnClickedSelect != null)
            {
                eventOnClickedSelect(card_index);
            }
            else
            {
                Debug.Log("无初始化点击事件");
            }
        }
    }

    public int GetCardId()
    {
        return card_index;
    }
}
