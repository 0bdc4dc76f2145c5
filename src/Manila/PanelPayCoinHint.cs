/*
 * A confirm dialog for paying to place a partner. Show sets the place name from its index and the
 * cost text, blocks further partner placing and opens. Confirm and Cancel hide it and report
 * through evetConfirmCancel, which must be assigned before either runs outside the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
	public class PanelPayCoinHint:MonoBehaviour
	{
		
		public Text textCostNum;
		public Text textPositionName;
		private string positionname=string.Empty;
		public EventConfirmCancel evetConfirmCancel;
		public delegate void EventConfirmCancel(bool flag);


		public void Confirm()
		{
			Manila.AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			Dismiss();
			if (MNL_MainGame.mode == RunMode.Tutorial) {
				// The tutorial skips the callback, feeds a fixed placement result straight to the
				// game, then advances the guide.
				MNL_MainGame.Instance ().OnRecvPutPartnerComplete (0, false, 
					2, 5);
				MNL_GameGuide.Instance ().OnStepFinish ();
				Dismiss ();
			} else {
				evetConfirmCancel (true);
			}
		}
		public void Cancel()
		{
			// Outside online mode Cancel does nothing and the dialog stays open.
			if (MNL_MainGame.mode != RunMode.Online) {
				return;
			}
			Manila.AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			MNL_MainGame.GetPlayer ().EnableLayPartner (true);
			evetConfirmCancel (false);
			Dismiss ();
		}
		private void Dismiss()
		{
			gameObject.SetActive (false);
		}
		public void Show(int position,string content)
		{
			
			// Assignment replaces every handler on the static event, so only this panel reacts to
			// the skip.
			PanelSkipPutPartner.eventSkipPutpartner = new PanelSkipPutPartner.EventSkipPutpartner (Dismiss);
			switch(position){
			case 0:
				positionname="小领航员";
				break;
			case 1:
				positionname="大领航员";
				break;
			case 2:
				positionname="海盗船长";
				break;
			case 3:
				positionname="海盗";
				break;
			case 4:
				positionname="码头A";
				break;
			case 5:
				positionname="码头B";
				break;
			case 6:
				positionname="码头C";
				break;
			case 7:
				positionname="修理厂A";
				break;
			case 8:
				positionname="修理厂B";
				break;
			case 9:
				positionname="修理厂C";
				break;
			case 10:
				positionname="保险公司";
				break;
			}
			if (positionname != null && positionname.Length > 0) {
				textPositionName.text = positionname;
			}
			if (content != null && positionname.Length > 0) {
				textCostNum.text = content;
			}
			gameObject.SetActive (true);
			MNL_MainGame.GetPlayer ().EnableLayPartner (false);
		}
	}
}
