/*
 * Skill card view that tells a tap from a long press. OnPointerDown starts a timer that Update
 * advances each frame, and the long-press callback fires once the hold reaches timeLong. A release
 * counts as a click only if it comes earlier while the pointer is still over the card.
 */
using System;
using Stones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stones{
	public class SkillCard : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
		private const float timeLong = 0.6f;	// 点击和长按的分界时间
		public SkillCardBean bean;
		public int index;

		public Action<SkillCard> clickCallBack;
		public Action<SkillCard> longTapCallBack;			// 长按显示

		private bool touched;
		private bool inView;
		private float touchDuration;
		// Use this for initialization
		void Start () {
			
		}

		// Update is called once per frame
		void Update () {
			if (touched) {
				touchDuration += Time.deltaTime;
				if (touchDuration >= timeLong) {
					if (longTapCallBack != null) {
						longTapCallBack (this);
					}
					// Clearing touched stops a second long-press call and makes the later release
					// skip the click; for example, a 0.7 s hold gives only the long press.
					touched = false;
				}
			}
		}

		public void OnPointerDown(PointerEventData eventData){
			touched = true;
			touchDuration = 0;
		}

		public void OnPointerExit(PointerEventData eventData){
			inView = false;
		}

		public void OnPointerEnter(PointerEventData eventData){
			inView = true;
		}

		public void OnPointerUp(PointerEventData eventData){
			if (touched && inView && touchDuration < timeLong) {
				if (clickCallBack != null) {
					clickCallBack (this);
				}
			}
			touched = false;
		}
	}
}
