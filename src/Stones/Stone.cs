/*
 * Stone view that passes itself to clickCallBack on click; choosed and index_choose hold selection
 * state that this class never changes.
 */
using Stones;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stones{

	public class Stone : MonoBehaviour, IPointerClickHandler {
		
		public Action<Stone> clickCallBack;
		public int index;
		public bool choosed;
		public int index_choose;
		
		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}
}
