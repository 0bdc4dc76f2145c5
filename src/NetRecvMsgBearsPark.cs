/*
 * Routes room events for BearsPark to its game controller: in-game messages and data syncs go to
 * ReceiveMessage, member refreshes to RefreshOnlineGamePlayers, and gifts to one of two
 * animations. The controller is looked up again on each call, so nothing is cached between calls.
 * ResetBeforeLoadBearsPark is static and writes only the settings singleton, so it can run while
 * no controller exists yet.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Forwards BearsPark messages to the BearsPark_GameControl on the "Root" object and does nothing
/// if it is missing.
/// </summary>
public class NetRecvMsgBearsPark : NetRecvMsgBase {

	public NetRecvMsgBearsPark()
	{

	}

	public override void RecvMessageInGame(string message, MessageBaseBean msg)
	{
		GameObject rootBearsPark = GameObject.Find("Root");
		if (null == rootBearsPark)
			return;

		BearsPark_GameControl gameController = rootBearsPark.GetComponent<BearsPark_GameControl> ();
		if (gameController == null)
			return;

		gameController.ReceiveMessage (message);
	}

	public void RecvFlushPlayersStatu()
	{
		GameObject rootBearsPark = GameObject.Find("Root");
		if (null == rootBearsPark)
			return;

		BearsPark_GameControl gameController = rootBearsPark.GetComponent<BearsPark_GameControl> ();
		if (gameController == null)
			return;

		gameController.RefreshOnlineGamePlayers ();
	}

	public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
	{
		// The msg object is dropped here, so a data sync reaches the controller as its raw message
		// string, just like an in-game message.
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

		GameObject rootBearsPark = GameObject.Find("Root");
		if (null != rootBearsPark)
		{
			BearsPark_GameControl gameController = rootBearsPark.GetComponent<BearsPark_GameControl> ();
			if(gameController != null)
			{
				// A gift sent by this user plays the sending animation, and a gift from any other
				// user plays PlayCatanGiftAnim.
				if(receiveGiftData.userid == NetManager.Instance().userData.userid)
				{
					gameController.PlaySendGift (receiveGiftData);
				}
				else
				{
					gameController.PlayCatanGiftAnim (receiveGiftData);
				}
			}
		}
	}

	public override void GameSceneLoadComplete()
	{

	}

	public static void ResetBeforeLoadBearsPark(GameMode mode)
	{
		// The mode comes from the caller, while the title, player count and timeout are copied
		// from the current room data held by NetManager.
		BearsPark_GameSettingControl.Instance().mode = mode;
		BearsPark_GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
		BearsPark_GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
		BearsPark_GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
	}

}
