/*
 * Lets the player decide, ship by ship, whether each listed ship goes to port or to the wreck.
 * Show fills one slot per ship and defaults every slot to port, and OnClick toggles a slot.
 * Confirm sends a map from ship id to that choice, through the network or, in the tutorial,
 * straight to the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
	public class PanelPirateRobberyAction:MonoBehaviour
	{
		public Image[] imageSeaport;
		public Image[] imageWreck;
		public GameObject[] gameObjectShip;
		public Image[] shipIcon;

		public Sprite[] spriteShip;

		private int[]shipid;
		/// <summary>
		/// true means port and false means wreck; index i matches shipid[i] and slot i.
		/// </summary>
		private bool[]flag;
		public void Show(List<Ship> ships,int timeout)
		{
			foreach(GameObject ship in gameObjectShip)
			{
				ship.SetActive (false);
			}
			foreach(Image i in imageSeaport)
			{
				i.gameObject.SetActive (true);
			}
			foreach(Image i in imageWreck)
			{
				i.gameObject.SetActive (false);
			}
			if (ships != null && ships.Count > 0) {
				shipid=new int[ships.Count];
				flag=new bool[ships.Count];
				for(int i=0;i<ships.Count;i++){
					gameObjectShip[i].SetActive (true);
					shipIcon[i].sprite=spriteShip[ships[i].GetGoods().id];
					shipid[i]=ships[i].id;
					flag[i]=true;
				}
			}
			gameObject.SetActive (true);
			if (MNL_MainGame.mode != RunMode.Tutorial) {
				// The tutorial has no timeout; elsewhere a timeout only hides the panel and sends
				// nothing.
				Invoke ("Dismiss", timeout);
			}
		}
		public void OnClick(int index)
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			// The visible marker holds the state, and flag is kept in step with it.
			if (imageSeaport [index].gameObject.activeInHierarchy) {
				imageSeaport [index].gameObject.SetActive (false);
				imageWreck [index].gameObject.SetActive (true);
				flag[index]=false;
			} else {
				imageSeaport [index].gameObject.SetActive (true);
				imageWreck [index].gameObject.SetActive (false);
				flag[index]=true;
			}
		}
		public void Dismiss()
		{
			gameObject.SetActive (false);
			if (MNL_MainGame.mode != RunMode.Tutorial) {
				CancelInvoke ("Dismiss");
			}
		}
		public void Confirm()
		{
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			Dictionary<string,bool> shipFlags=new Dictionary<string, bool>();
			for(int i=0;i<shipid.Length;i++){
				// Keys are ship ids as strings; a repeated id would make Dictionary.Add throw
				// ArgumentException.
				shipFlags.Add(string.Format("{0}",shipid[i]),flag[i]);
			}
			Dismiss();
			if (MNL_MainGame.mode == RunMode.Tutorial) {
				MNL_MainGame.Instance().OnRecvPirateRobberyComplete(
					0,
					shipFlags);
				MNL_GameGuide.Instance().OnStepFinish();
			}else{
				NetManager.Instance().netSendMsg.manila.Send_PirateRobberyComplete(shipFlags);
			}
		}
	}
}
