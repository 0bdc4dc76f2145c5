/*
 * Drives one row in the hall's room list: Refresh fills its texts, lock icon, status colours and
 * stake from room data, and a click asks to join that room. Clicks share a timestamp on the hall
 * dialog, so quick taps on any row are rejected. Joining first leaves the current room. It then
 * either sends the join request or, for a room with a password, opens the password prompt and
 * stores the room id on the dialog for that prompt.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class RoomItem : MonoBehaviour {
	[HideInInspector]
	public string roomTitle;
	public int roomID;
	HallDlg dlg;
	
	public void OnClick_EnterRoom()
	{		
		AudioManager.Instance().PlayBtnClick();
		Transform hallt = GameObject.Find("Canvas/Hall").transform;		
		HallDlg hallClass = hallt.GetComponent<HallDlg>();
		// A tap within 2.5 seconds of the last accepted click is rejected. For example, a click at
		// 10.0s after one at 8.0s is turned away, while one at 10.6s goes ahead.
		if (Time.time - hallClass.lastClickTime < 2.5f)   //添加点击过快处理是避免用户双击屏幕导致重复进入房间
		{
			CommonFunc.ShowMessage("进出房间速度过快，请稍等再进", 0);
			return;
		}
		
		hallClass.lastClickTime = Time.time;
		NetManager.Instance().RequestLeaveRoom();
		RequestEnterRoom();
	}

	void RequestEnterRoom()
	{
		RoomItemData data = NetManager.Instance().userData.GetRoomItemDataByID(roomID);
		// A room id of 0 or less means the entry no longer refers to a live room.
		if (data.roomid <= 0)
		{
			CommonFunc.ShowMessage("此房间已销毁，无法加入",0);
			return;
		}
		
		Transform hallt = GameObject.Find("/Canvas/Hall").transform;
		dlg = hallt.GetComponent<HallDlg>();
		
		if (!string.IsNullOrEmpty(data.password)) //如果房间有密码，则阻断点击的房间ID,弹出框输入密码后进入
		{
			hallt.Find("AskInputPwd").gameObject.SetActive(true);
			dlg.clickedRoomID = roomID;
		}
		else
		{
			dlg.SendCanJoinService(roomID, string.Empty);
		}
	}

	//刷新房间
	public void Refresh(int roomid, string strTitle, int gameMode,int teamMode, int nowNum, int limitNum, int status, bool bPassword,int gold)
	{
		if (dlg == null)
		{
			Transform hallt = GameObject.Find("/Canvas/Hall").transform;
			if (hallt != null)
			{
				dlg = hallt.GetComponent<HallDlg>();
			}
		}

		roomID = roomid;
		roomTitle = strTitle;
		Text title = transform.Find("TextTitle").GetComponent<Text>();
		title.text = strTitle;
		Text gameanddepart = transform.Find("TextGame").GetComponent<Text>();
		
		// Without the hall dialog, the mode name falls back to one built-in label for mode 0 and
		// another for any other mode.
		if (dlg == null)
			gameanddepart.text = string.Format("{0}+{1}", gameMode == 0 ? "基础版" : "扩展版", teamMode == 0 ? "单人" : "2V2");
		else
			gameanddepart.text = string.Format("{0}+{1}", dlg.GetGameModeName(gameMode), teamMode == 0 ? "单人" : "2V2");
		
		//如果房间有密码，调整说明文本对齐，让出锁图标位置
		if (bPassword)
			gameanddepart.alignment = TextAnchor.MiddleLeft;
		else
			gameanddepart.alignment = TextAnchor.MiddleCenter;
		
		//如果房间有密码,显示出锁图标
		Transform showlock = transform.Find("ImageLock");
		showlock.gameObject.SetActive(bPassword);
		
		string strnow = string.Format("{0}/{1}", nowNum, limitNum);
		Text num = transform.Find("TextNum").GetComponent<Text>();
		// Status 0 (not started) colours the player count green and any other status red, matching
		// the status text below.
		num.text = (status == 0 ? "<color=#2edb4fff>" : "<color=#db2e4bff>") + strnow + "</color>";
		
		Text txtStatus = transform.Find("TextStatus").GetComponent<Text>();
		txtStatus.text = status == 0 ? "<color=#2edb4fff>未开始</color>" : "<color=#db2e4bff>已开始</color>";
		
		//显示房间底注金
		if (gold <= 0)
		{
			// A stake of 0 or less hides both the stake icon and the amount.
			transform.Find("ImageBelt").gameObject.SetActive(false);
			transform.Find("TextGold").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("ImageBelt").gameObject.SetActive(true);
			Transform t = transform.Find("TextGold");
			if(t != null)
			{
				t.gameObject.SetActive(true);
				t.GetComponent<Text>().text = string.Format("{0}金", gold);
			}
		}
	}

	void ScrollCellIndex(int idx)
	{
		RoomItemData data = NetManager.Instance().userData.roomItemDataList[idx];
		// Refills this row from the idx-th cached room and treats a non-empty password as locked.
		Refresh(data.roomid, data.title, data.gameMode, data.teamMode, data.nowNum, data.maxNum, data.status, !string.IsNullOrEmpty(data.password), data.gold);
	}	
}
