/*
 * Forwards a pointer click to clickCallBack only while clickable is true. It starts false, so the
 * owner must enable it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Stones
{
    public class CityCard : MonoBehaviour, IPointerClickHandler
    {
        public Action<CityCard> clickCallBack;

        public CityCardBean bean;
        public bool clickable = false;
        public int index;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (clickable && clickCallBack != null)
            {
                clickCallBack(this);
            }
        }
    }
}
