/*
 * Player view holding its PlayerBean and its UserActionBean; any click passes the object itself to
 * clickCallBack when one is assigned.
 */
using System;
using Stones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stones{
	public class Player : MonoBehaviour, IPointerClickHandler {

		public Action<Player> clickCallBack;
		public int index;
		public PlayerBean bean;
		public UserActionBean actionBean = new UserActionBean();
		
		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}
}
