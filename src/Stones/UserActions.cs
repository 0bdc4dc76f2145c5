/*
 * Holds the action state kept on each Player.actionBean: the clicked card and position, the stone
 * lists, and the fortress and colour fields. It also defines a delete control that passes itself,
 * with the stone it refers to, to clickCallBack.
 */
using System;
using System.Collections.Generic;
using Stones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stones{

	public class UserActionBean{
		public bool hasPost;
		public bool boxOpened;
		public bool isWanted;
		public GameObject card_click;
		public Vector3 position_click;
		public GameObject stone_gold;
		public int cardIndex_fortress;
		/// <summary>
		/// -1 marks no selection here and in the fortress and colour fields below;
		/// cardIndex_fortress starts at 0.
		/// </summary>
		public int index_click = -1;
		public List<GameObject> stones_click = new List<GameObject>();
		public List<GameObject> stones_pull = new List<GameObject>();
		public int handleFortressAction = -1;
		public int removefortressid = -1;
		public int pasteColor = -1;
	}

	public class DeleteStone : MonoBehaviour, IPointerClickHandler {
		public Action<DeleteStone> clickCallBack;
		public GameObject stone;
		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}
}
