using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Saboteur
{
    /// <summary>
    /// A place of the maze. While it is offered (OnClickCallback set) a click reports its index.
    /// </summary>
    public class Saboteur_PosAchor : MonoBehaviour, IPointerClickHandler
    {
        public Action<int> OnClickCallback;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClickCallback != null)
            {
                OnClickCallback(transform.GetSiblingIndex());
            }
        }
    }
}
