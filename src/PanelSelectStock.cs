/*
 * Lets a player pick exactly three goods. Onclick toggles markers and the selectedIndex list,
 * capped at three. Confirm reports the picks to the game directly in the tutorial, or to the
 * server otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;
using System.Collections.Generic;
	
public class PanelSelectStock : MonoBehaviour
{

	public Image[]stockStatus;
	public Image[] stockSelected;

	private List<int>selectedIndex=new List<int>();

	public void Onclick(int index)
	{
		// In the tutorial the fourth goods cannot be picked, and the click makes no sound.
		if (MNL_MainGame.mode == RunMode.Tutorial && index == 3) {
			return;
		}
		AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
		// With three picked, a click can only undo a pick.
		if (selectedIndex!=null&&selectedIndex.Count>=3) {
			if (stockSelected [index].gameObject.activeInHierarchy) {
				stockSelected [index].gameObject.SetActive (false);
				stockStatus [index].gameObject.SetActive (true);
				selectedIndex.Remove (index);
			}
			return;	
		}
		if (stockSelected [index].gameObject.activeInHierarchy) {
			stockSelected [index].gameObject.SetActive (false);
			stockStatus [index].gameObject.SetActive (true);
			selectedIndex.Remove (index);
		} else {
			stockSelected [index].gameObject.SetActive (true);
			stockStatus [index].gameObject.SetActive (false);
			selectedIndex.Add (index);
		}
	}
	public void Show(int timeout)
	{
		selectedIndex.Clear ();
		for (int i = 0; i < stockSelected.Length; i++) {
			stockSelected [i].gameObject.SetActive (false);
			stockStatus [i].gameObject.SetActive (true);
		}
		gameObject.SetActive (true);
		// The tutorial waits without a timer; elsewhere a timeout hides the panel without sending.
		if (MNL_MainGame.mode != RunMode.Tutorial) {
			Invoke ("Dismiss", timeout);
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
		if (MNL_MainGame.mode == RunMode.Tutorial) {
			// In the tutorial, fewer than three picks does nothing and shows no message.
			if (selectedIndex != null && selectedIndex.Count == 3) {
				int[] stock = new int[selectedIndex.Count];
				for (int i = 0; i < selectedIndex.Count; i++) {
					stock [i] = selectedIndex [i];
				}
				// The tutorial result is sorted, but the online path sends click order, so clicks
				// 2, 0, 1 give [0,1,2] here and [2,0,1] to the server.
				System.Array.Sort (stock);
				MNL_MainGame.Instance ().OnRecvSelectStockComplete (0, stock);
                MNL_GameGuide.Instance().OnStepFinish();
				Dismiss ();
			}
		} else {
			if (selectedIndex != null && selectedIndex.Count == 3) {
				int[] stock = new int[selectedIndex.Count];
				for (int i = 0; i < selectedIndex.Count; i++) {
					stock [i] = selectedIndex [i];
				}
				NetManager.Instance ().netSendMsg.manila.Send_SelectStockComplete (stock);
				Dismiss ();
			} else {
				CommonFunc.ShowMessage ("请选择三种货物");
			}
		}
	}
}
