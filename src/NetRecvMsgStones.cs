/*
 * Forwards Stones network events to the StonesGame component under Canvas/Root, passing the raw
 * message string so the component parses it. Gifts are split into the send animation for the local
 * user and the received animation for others. Before the scene loads, ResetBeforeLoadStones fills
 * the GameRuleSetting singleton from the current room.
 */
using UnityEngine;
using LitJson;
using Stones;

public class NetRecvMsgStones : NetRecvMsgBase {

	public NetRecvMsgStones()
	{

	}

	public override void RecvMessageInGame(string message, MessageBaseBean msg)
	{
		GameObject rootStones = GameObject.Find("Canvas/Root");
		if (null == rootStones)
			return;
		
		StonesGame stonesGameController = rootStones.GetComponent<StonesGame> ();
		if (stonesGameController == null)
			return;

		stonesGameController.ReceiveMessage (message);
	}

	/// <summary>
	/// Asks the controller to refresh which players are online. It returns quietly when the object
	/// named Root or its StonesGame component is missing.
	/// </summary>
	public void RecvFlushPlayersStatu()
	{
		GameObject rootStones = GameObject.Find("Root");
		if (null == rootStones)
			return;
		
		StonesGame stonesGameController = rootStones.GetComponent<StonesGame> ();
		if (stonesGameController == null)
			return;

		stonesGameController.RefreshOnlineGamePlayers ();
	}

	public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
	{
		// msg is passed as null because only the message string is used downstream.
		this.RecvMessageInGame (message, null);
	}

	public override void RefreshMembersInRoom()
	{
		RecvFlushPlayersStatu ();
	}

	public override void ReceiveGift(ReceiveGiftData receiveGiftData)
	{
		if(receiveGiftData == null)
		{
			return;
		}

		GameObject rootStones = GameObject.Find("Canvas/Root");
		if (null != rootStones)
		{
			StonesGame stonesGameController = rootStones.GetComponent<StonesGame> ();
			if(stonesGameController != null)
			{
				if(receiveGiftData.userid == NetManager.Instance().userData.userid)
				{
					stonesGameController.PlaySendGift (receiveGiftData);
				}
				else
				{
					stonesGameController.PlayStonesGiftAnim (receiveGiftData);
				}
			}
		}
	}
	public override void GameSceneLoadComplete()
	{

	}

	public static void ResetBeforeLoadStones(GameMode mode)
	{
		GameRuleSetting.instance ().mode = mode;
		// Room game modes 0 to 4 select the edition; any other value leaves stoneVersion as it
		// was.
		switch(NetManager.Instance().userData.curRoomData.gameMode) {
			case 0:
				GameRuleSetting.instance ().stoneVersion = StoneGameVersion.Normal;
				break;
			case 1:
				GameRuleSetting.instance ().stoneVersion = StoneGameVersion.CityExpand;
				break;
			case 2:
				GameRuleSetting.instance ().stoneVersion = StoneGameVersion.HonourExPand;
				break;
			case 3:
				GameRuleSetting.instance ().stoneVersion = StoneGameVersion.EastDoorExpand;
				break;
			case 4:
				GameRuleSetting.instance ().stoneVersion = StoneGameVersion.TradeWayExpand;
				break;
			default:
				break;
		}

		// A fresh RoomBean replaces any earlier one, then receives the room id, title, current and
		// maximum player counts and timeout.
		GameRuleSetting.instance().room = new RoomBean ();
		GameRuleSetting.instance().room.roomid = NetManager.Instance ().userData.curRoomData.roomid;
		GameRuleSetting.instance().room.title = NetManager.Instance ().userData.curRoomData.title;
		GameRuleSetting.instance().room.nownum = NetManager.Instance ().userData.curRoomData.nowNum;
		GameRuleSetting.instance().room.maxnum = NetManager.Instance ().userData.curRoomData.maxNum;
		GameRuleSetting.instance().room.timeout = NetManager.Instance ().userData.curRoomData.timeOut;
	}
}
