/*
 * Represents one seat in a room. With no member data, an avatar tap requests that seat; otherwise
 * it opens the gift dialog for the seated user. The ready and number-background images switch
 * between sprites set in the Inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class RoomMemberItem : MonoBehaviour {
	
	[SerializeField]
	Sprite spriteReady;
	
	[SerializeField]
	Sprite spriteOffLine;
	
	[SerializeField]
	Sprite spriteMyNumberBg;
	
	[SerializeField]
	Sprite spriteOtherNumberBg;
	
	[SerializeField]
	int seatID;
	
	[HideInInspector]
	public RoomMemberData roomMemberData;
	
	//点击头像：未入座则选择座位，否则赠送礼物
	public void OnClick_Avatar()
	{
		if(roomMemberData == null)//如果未进入座位，则点击头像为进入座位
		{
			RoomData roomData = NetManager.Instance().userData.curRoomData;
			
			// A seat choice is sent only in a non-zero team mode; in mode 0 the tap does nothing.
			if(roomData.teamMode != 0)
			{
				WebSendMessage.Instance().SendSeatChoiceService(roomData.roomid, seatID);
			}
			return;
		}
		GameObject obj = GameObject.Find("Canvas/Room");
		if (obj == null)
			return;
		GiftDlg showGift = obj.transform.Find("ImageGift").GetComponent<GiftDlg>();
		if(showGift != null)
		{
			showGift.ShowDialogGift(roomMemberData.userid);
		}
	}
	
	public bool IsMySelf(int userid)
	{
		if(roomMemberData == null)
			return false;
		return roomMemberData.userid == userid;
	}
	
	public void SetReadyImage(bool offline, bool readyStatus)
	{
		// Offline takes priority: the badge shows the offline sprite whatever the ready flag says.
		if(offline)
		{
			transform.Find("ImageReady").gameObject.SetActive(true);
			transform.Find("ImageReady").GetComponent<Image>().sprite = spriteOffLine;
		}
		else
		{
			transform.Find("ImageReady").gameObject.SetActive(readyStatus);
			if(readyStatus)
				transform.Find("ImageReady").GetComponent<Image>().sprite = spriteReady;
		}
	}
	
	public void SetNumBg(bool isMe)
	{
		Image img = transform.Find("ImageNumBg").GetComponent<Image>();
		if(isMe)
		{
			img.sprite = spriteMyNumberBg;
		}
		else
		{
			img.sprite = spriteOtherNumberBg;
		}
	}
}
