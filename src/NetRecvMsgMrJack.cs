/*
 * Routes network events for the MrJack game to its map component. Game messages go to the map
 * found under the bottom panel, full-state syncs are kept in a static field and applied to the
 * current map, and room membership changes toggle offline icons. For gifts, the local user gets
 * the send animation and everyone else the received one. Every path reaches the map through either
 * the bottom panel's UIGamePanel child or MrJack_GameDefaultManager's _mapScript.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class NetRecvMsgMrJack : NetRecvMsgBase
{
	public NetRecvMsgMrJack()
	{

	}

	public override void RecvMessageInGame(string message, MessageBaseBean msg)
	{
		// Messages that arrive while another scene is active are dropped. So are messages that
		// arrive when the panel or its map component is missing.
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MrJack")
		{
			return;
		}
		Transform tm = MrJack_PanelMainUIController.Instance.PanelBottom.transform.Find("UIGamePanel");
		if(tm == null)
		{
			return;
		}

		MrJack_Map mapScript = tm.GetComponent<MrJack_Map>();
		if(mapScript == null)
		{
			return;
		}

		mapScript.ReceiveMessage(msg.body);
	}

	void Recv_ErrorMsg(string strMsg)
	{
	}

	public void Recv_RecoverData(JsonData jsonData)
	{
		// The data is stored in the static field even when no map script exists yet. It is applied
		// right away only when both the map and the data are non-null.
		MrJack_Map._resetGameData = jsonData;

		if(MrJack_GameDefaultManager.Instance._mapScript != null && jsonData != null)
		{
			MrJack_GameDefaultManager.Instance._mapScript.ResetGameWithData(jsonData);
		}

		Debug.Log("Recv_RecoverData Jack");
	}


	public void RefreshMemberStatus()
	{
		List<RoomMemberData> memberList = NetManager.Instance().userData.roomMemberDataList;

		// The local user's offline flag goes to the right bar. Every other member writes to the
		// same left-bar icon, so with several opponents the last one in the list decides its
		// state.
		foreach(RoomMemberData memberData in memberList)
		{
			if(memberData.userid == NetManager.Instance().userData.userid)
			{
				if(MrJack_GameDefaultManager.Instance != null)
				{
					if(MrJack_GameDefaultManager.Instance._mapScript)
					{
						if(MrJack_GameDefaultManager.Instance._mapScript._right_bar)
						{
							MrJack_GameDefaultManager.Instance._mapScript._right_bar.Find("UserInfoRight/avatar/OffLine").gameObject.SetActive(memberData.offLine);
						}
					}
				}
			}
			else
			{
				if(MrJack_GameDefaultManager.Instance != null)
				{
					if(MrJack_GameDefaultManager.Instance._mapScript)
					{
						if(MrJack_GameDefaultManager.Instance._mapScript._left_bar)
						{
							MrJack_GameDefaultManager.Instance._mapScript._left_bar.Find("UserInfoLeft/avatar/OffLine").gameObject.SetActive(memberData.offLine);
						}
					}
				}
			}
		}
	}

	public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
	{
		Recv_RecoverData(jsonData);
	}

	public override void RefreshMembersInRoom()
	{
		RefreshMemberStatus();
	}

	public override void ReceiveGift(ReceiveGiftData receiveGiftData)
	{
		if(receiveGiftData == null)
		{
			return;
		}

		MrJack_Map mapScript = MrJack_GameDefaultManager.Instance._mapScript;

		if(receiveGiftData.userid == NetManager.Instance().userData.userid)
		{
			mapScript.GetComponent<MrJack_Map>().StartMrJackSendGiftAnim(receiveGiftData);
		}
		else
		{
			mapScript.GetComponent<MrJack_Map>().PlayMrJackGiftAnim(receiveGiftData);
		}
	}
	public override void GameSceneLoadComplete()
	{

	}
}
