/*
 * Tells a tap from a long press on a UI element. Pointer down starts a timer that Update advances.
 * At 0.4 seconds the long-tap callback fires and the touch is cleared. Releasing earlier, with the
 * pointer still over the card, fires the click callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Stones
{
    public class Card : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerEnterHandler, IPointerUpHandler
    {
        const float timeLong = 0.4f;
        public Action<Card> clickCallBack;
        public Action<Card> longTapCallBack;

        public int index;
        public CardBean bean;
        public CardState state;

        bool touched = false;
        /// <summary>
        /// Set by pointer enter and exit, so a click counts only if the pointer is still over the
        /// card.
        /// </summary>
        bool inView = false;
        float touchDuration = 0;

        void Update()
        {
            if (touched)
            {
                touchDuration += Time.deltaTime;
                if (touchDuration >= timeLong)
                {
                    if (longTapCallBack != null) longTapCallBack(this);
                    // Clearing the touch makes the long tap fire once, and the later pointer up
                    // then gives no click.
                    touched = false;
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            touched = true;
            touchDuration = 0;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            inView = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            inView = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (touched && inView && touchDuration < timeLong)
            {
                if (clickCallBack != null) clickCallBack(this);
            }
            touched = false;
        }
    }
}
