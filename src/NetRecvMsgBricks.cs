/*
 * Routes room events for Bricks to the Bricks.GameControl found on "Root": in-game messages and
 * data syncs go to ReceiveMessage, member refreshes to RefreshOnlineGamePlayers, and gifts to a
 * send or receive animation. The controller is fetched again on every call rather than stored.
 * ResetBeforeLoadBricks is static and fills Bricks.GameSettingControl from the current room, with
 * no controller needed.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Forwards Bricks messages to the Bricks.GameControl on the "Root" object and does nothing if it
/// is missing.
/// </summary>
public class NetRecvMsgBricks : NetRecvMsgBase {

	public NetRecvMsgBricks()
	{

	}

	public override void RecvMessageInGame(string message, MessageBaseBean msg)
	{
		GameObject rootBricks = GameObject.Find("Root");
		if (null == rootBricks)
			return;

		Bricks.GameControl gameController = rootBricks.GetComponent<Bricks.GameControl> ();
		if (gameController == null)
			return;

		gameController.ReceiveMessage (message);
	}

	public void RecvFlushPlayersStatu()
	{
		GameObject rootBricks = GameObject.Find("Root");
		if (null == rootBricks)
			return;

		Bricks.GameControl gameController = rootBricks.GetComponent<Bricks.GameControl> ();
		if (gameController == null)
			return;

		gameController.RefreshOnlineGamePlayers ();
	}

	public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
	{
		// Only the message string is passed on, with msg set to null, so the controller parses the
		// sync the same way as an in-game message.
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

		GameObject rootBricks = GameObject.Find("Root");
		if (null != rootBricks)
		{
			Bricks.GameControl gameController = rootBricks.GetComponent<Bricks.GameControl> ();
			if(gameController != null)
			{
				// Comparing the sender with this user's id chooses between them: own gifts play
				// PlaySendGift, and any other sender's gifts play PlayBricksGiftAnim.
				if(receiveGiftData.userid == NetManager.Instance().userData.userid)
				{
					gameController.PlaySendGift (receiveGiftData);
				}
				else
				{
					gameController.PlayBricksGiftAnim (receiveGiftData);
				}
			}
		}
	}

	public override void GameSceneLoadComplete()
	{

	}

	public static void ResetBeforeLoadBricks(GameMode mode)
	{
		// The mode is the argument, and the other three settings come from NetManager's
		// curRoomData.
		Bricks.GameSettingControl.Instance().mode = mode;
		Bricks.GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
		Bricks.GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
		Bricks.GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
	}

}
