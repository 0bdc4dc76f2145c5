/*
 * Shows the user's achievement progress: enabling the panel sends a request for all user
 * achievements, Refresh counts finished entries in the stored list, shows that tally and sizes the
 * scrolling list to the entry count, and OnClick_Return hides the panel and shows the Hall and
 * HallBottom objects under Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SG;

public class AchievementDlg : MonoBehaviour {

	[SerializeField]
	private Text total;

	public Sprite undraw;
	public Sprite drawn;
	public Sprite undone;
	public Sprite gold;
	public Sprite diamond;
	public Sprite meili;
	public Sprite honor;

	void OnEnable()
	{
		WebSendMessage.Instance().SendGetAllUserAchievementService();
	}

	public void OnClick_Return()
	{
		AudioManager.Instance().PlayBtnClick();
		gameObject.SetActive(false);
		var canvas = GameObject.Find("Canvas").transform;
		var lobby = canvas.Find("Hall");
		lobby.gameObject.SetActive(true);
		var BottomBar = canvas.Find("HallBottom");
		BottomBar.gameObject.SetActive(true);
	}
	
	public void Refresh()
	{
		List<AchievementItemData> list = NetManager.Instance().userData.achievementItemDataList;

		int temp = 0;
		for(int i=0 ; i<list.Count ; i++)
		{
			if(list[i].isfinished)
				temp++;
		}
		// For example, 3 finished out of 5 entries shows 3/5, and an empty list shows 0/0.
		total.text = string.Format ("达成的成就：<color=#00FF2AFF>{0}/{1}</color>" ,temp , list.Count);
		var content = transform.Find("ImageBg/Loop Vertical Scroll Rect");
		// The total count is set before InitOnStart.Refresh is called.
		content.GetComponent<LoopVerticalScrollRect>().totalCount = list.Count;
		content.GetComponent<InitOnStart>().Refresh();
		
	}
}
