/*
 * Lets the player choose forward or backward steps for up to three ships. Show calls Init to fill
 * icons, zero the moves and set step limits for the type, then opens with a timer. The plus and
 * minus buttons edit the point array within those limits, and Confirm sends position and point and
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{		
	public class PanelNavigatorMoveShip:MonoBehaviour
	{
		public const int TYPE_NAVIGATOR_SMALL = 1;
		public const int TYPE_NAVIGATOR_BIG = 2;
		public Text[] textPoint;
		public Text[] textCurrentPoint;
		public GameObject[] objectTextArrivePort;
		public GameObject[] objectPoint;
		public Image iamgeTitle;
		public Image[] shipIcon;
		public Sprite[] spriteTitle;
		public Sprite[] spriteShip;
		public Text TextHint;
		int position;
		int[] point=new int[3];
		/// <summary>
		/// Defaults match the big navigator and Init overwrites them. totalPoint caps the sum of
		/// absolute moves over all three ships.
		/// </summary>
		int max=2;
		int min=-2;
		int totalPoint=2;
		public void OnClickInc(int index)
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			// A press is refused only when this ship is at max or the total is used up, and the
			// ship is not below zero, so steps back toward zero always pass. With totalPoint 2 and
			// {0,-2,0}, ship 1 goes to -1 but ship 0 is refused.
			if (point [index] >= max ||
				(Mathf.Abs (point [0]) + Mathf.Abs (point [1]) + Mathf.Abs (point [2]) >= totalPoint)) {
				if (point [index] >= 0) {
					CommonFunc.ShowMessage (string.Format ("不能超过{0}步", max));
					return;
				}
			}
			point [index]++;
			textPoint [index].text = point [index] + "";
		}
		public void OnClickDec(int index)
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			// Mirror of OnClickInc; the message is formatted with max, which equals -min for both
			// types.
			if (point [index] <= min ||
				(Mathf.Abs (point [0]) + Mathf.Abs (point [1]) + Mathf.Abs (point [2]) >= totalPoint)) {
				if (point [index] <= 0) {
					CommonFunc.ShowMessage (string.Format ("不能超过{0}步", max));
					return;
				}
			}
			point [index]--;
			textPoint [index].text = point [index] + "";
		}
		public void Confirm()
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			// position is 0 for the small navigator and 1 for the big one, set in Init.
			NetManager.Instance ().netSendMsg.manila.Send_NavigatorMoveShipComplete (position, point); 
			Dismiss ();
		}
		public void Show(Ship []ships,int []currentPoint,int type,int timeout)
		{
			Init(ships,currentPoint,type);
			gameObject.SetActive (true);
			Invoke ("Dismiss", timeout);
		}
		public void Dismiss()
		{
			gameObject.SetActive(false);
			CancelInvoke ("Dismiss");
		}
		private void Init(Ship []ships,int[] currentPoint,int type)
		{
			if (ships != null && ships.Length > 0) {
				for (int i = 0; i < ships.Length; i++) {
					SetPointVisible (i, !ships [i].isShipArrivedPort ());
					shipIcon [i].sprite = spriteShip [ships [i].GetGoods ().id];
				}
			}
			if (currentPoint != null && currentPoint.Length > 0) {
				for (int i = 0; i < currentPoint.Length; i++) {
					this.textCurrentPoint [i].text = currentPoint [i] + "";
				}
			}
			for(int i=0;i<point.Length;i++){
				point [i]=0;
				textPoint[i].text = point [i] + "";
			}
			// Any other type keeps the limits, title and position from the previous Show.
			switch (type) {
			case TYPE_NAVIGATOR_SMALL:
				max = 1;
				totalPoint = 1;
				min = -1;
				this.iamgeTitle.sprite = spriteTitle [0];
				TextHint.text = "请选择一支船只将其推进或后退一步";
				this.position= 0;
				break;
			case TYPE_NAVIGATOR_BIG:
				max = 2;
				min = -2;
				totalPoint = 2;
				this.iamgeTitle.sprite = spriteTitle [1];
				TextHint.text = "请选择一支船只将其推进或后退两步";
				this.position= 1;
				break;
			}
		}
		private void SetPointVisible(int index,bool visible)
		{
			objectTextArrivePort[index].SetActive (!visible);
			objectPoint[index].SetActive (visible);
			textCurrentPoint[index].gameObject.SetActive (visible);
		}
	}
}
