/*
 * Noble card view that passes itself to clickCallBack, but only while clickable is set and a
 * callback is assigned.
 */
using Stones;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stones{

	public class Noble : MonoBehaviour, IPointerClickHandler {
		public Action<Noble> clickCallBack;
		public NobleCardBean bean;
		public bool clickable;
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
