/*
 * Shows the names of spectators in a fixed set of slots, and hides all slots again when the dialog
 * closes.
 */
using UnityEngine;
using System.Collections.Generic;
public class WatchSubDlg : MonoBehaviour {

	public GameObject[] giftObject;
	
	void InitView()
	{
		foreach (GameObject i in giftObject)
			i.SetActive(false);
	}
	
	public void OnClick_Close()
	{
		AudioManager.Instance().PlayBtnClick();
		InitView();
		transform.gameObject.SetActive(false);
	}
	
	public void ShowLookerData(List<RoomLookerData> lookerList)
	{
		if (lookerList == null || lookerList.Count <= 0)
			return;
		
		// At most 5 names are shown, so giftObject needs at least that many slots when 5 or more
		// lookers are passed.
		for (int i = 0; i < lookerList.Count && i < 5; i++)
		{
			giftObject[i].SetActive(true);
			UnityEngine.UI.Text name = giftObject[i].transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
			name.text = lookerList[i].nickname;
		}
	}
}
