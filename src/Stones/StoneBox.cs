/*
 * Box view that reports its own index, not itself, to clickCallBack on click; Start and Update are
 * empty.
 */
using System;
using Stones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stones{
	public class StoneBox : MonoBehaviour, IPointerClickHandler {

		public Action<int> clickCallBack;
		public int index;

		void Start () {
			
		}

		void Update () {
			
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(index);
			}
		}
	}
}
