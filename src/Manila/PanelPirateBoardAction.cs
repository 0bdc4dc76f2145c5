/*
 * Asks the pirate which ship to board. Show lists the given ships, each drawn in the
 * PirateBoardShip view indexed by its goods id, and arms a timer that calls Cancel. Onclick marks
 * one goods id, and Confirm or Cancel reports the choice for currentPosition and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Manila
{
	public class PanelPirateBoardAction:MonoBehaviour
	{
		private List<Ship> list=new List<Ship>();
		public Image[] stockSelected;
		public PirateBoardShip[] pirateBoardShip;
		int currentPosition;
		int selectedIndex=-1;
		public void Show(int position,List<Ship> ships,int timeout)
		{
			
			// With no ships the panel is not opened and no timer is set, so nothing is sent.
			if (ships == null || ships.Count <= 0) {
				return;
			}
			this.currentPosition = position;
			selectedIndex = -1;
			list.Clear();
			list.AddRange(ships);
			foreach(PirateBoardShip p in pirateBoardShip)
			{
				p.Dismiss();
			}
			foreach(Image i in stockSelected)
			{
				i.gameObject.SetActive(false);
			}
			foreach(Ship ship in ships){
				pirateBoardShip[ship.GetGoods().id].Show(ship);
			}
			gameObject.SetActive (true);
			// On timeout Cancel runs and sends a refusal, just as a button press would.
			Invoke ("Cancel", timeout);

		}
		public void Onclick(int index)
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			selectedIndex = index;
			for (int i = 0; i < stockSelected.Length; i++) {
				if (i == index) {
					stockSelected [i].gameObject.SetActive (true);
				} else {
					stockSelected [i].gameObject.SetActive (false);	
				}
			}
			foreach(Ship s in list)
			{
				if (index == s.GetGoods().id) {
					pirateBoardShip [s.GetGoods ().id].BoardShip();
				} else {
					pirateBoardShip [s.GetGoods ().id].CancelBoardShip();
				}
			}
		}
		public void Confirm()
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			if (selectedIndex < 0) {
				CommonFunc.ShowMessage ("请选择登陆船只");
				return;
			}
			RedCostButton redCostButton=null;
			int id=-1;
			foreach(Ship s in list)
			{
				if (selectedIndex == s.GetGoods().id) {
					// The seat boarded is the red cost button at the index held in that view's num
					// field, and its ID is sent. If no listed ship has the selected goods id, -1
					// goes out with true.
					redCostButton=s.GetGoods().GetRedCostButtons()[
					pirateBoardShip [s.GetGoods ().id].num];
					id=redCostButton.ID;
				}
			}
			NetManager.Instance ().netSendMsg.manila.Send_PirateBoardComplete (currentPosition, id, true);
			Dismiss ();
		}
		public void Cancel()
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			NetManager.Instance ().netSendMsg.manila.Send_PirateBoardComplete (currentPosition, -1, false);
			Dismiss ();
		}
		public void Dismiss()
		{
			gameObject.SetActive (false);
			CancelInvoke ("Cancel");
		}
	}
}
