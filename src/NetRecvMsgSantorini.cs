/*
 * Forwards Santorini network events to the Santorini.GameControl component on the object named
 * Root. Each entry point looks that object up again and returns silently when it or the component
 * is missing. Game messages and data syncs both pass the raw message string, so the controller
 * parses both itself.
 */
using UnityEngine;
using LitJson;

public class NetRecvMsgSantorini : NetRecvMsgBase {

	public NetRecvMsgSantorini()
	{

	}

	public override void RecvMessageInGame(string message, MessageBaseBean msg)
	{
		GameObject rootSantorini = GameObject.Find("Root");
		if (null == rootSantorini)
			return;
		
		Santorini.GameControl santoriniGameController = rootSantorini.GetComponent<Santorini.GameControl> ();
		if (santoriniGameController == null)
			return;

		santoriniGameController.ReceiveMessage (message);
	}

	public void RecvFlushPlayersStatu()
	{
		GameObject rootSantorini = GameObject.Find("Root");
		if (null == rootSantorini)
			return;

		Santorini.GameControl santoriniGameController = rootSantorini.GetComponent<Santorini.GameControl> ();
		if (santoriniGameController == null)
			return;

		santoriniGameController.RefreshOnlineGamePlayers ();
	}

	public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
	{
		// The null msg is never read, because RecvMessageInGame passes only the string on.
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

		GameObject rootSantorini = GameObject.Find("Root");
		if (null != rootSantorini)
		{
			Santorini.GameControl santoriniGameController = rootSantorini.GetComponent<Santorini.GameControl> ();
			if(santoriniGameController != null)
			{
				if(receiveGiftData.userid == NetManager.Instance().userData.userid)
				{
					santoriniGameController.PlaySendGift (receiveGiftData);
				}
				else
				{
					santoriniGameController.PlaySantoriniGiftAnim (receiveGiftData);
				}
			}
		}
	}
	public override void GameSceneLoadComplete()
	{

	}

	/// <summary>
	/// Copies the given mode and the current room's title, maximum player count and timeout into
	/// the settings singleton before the scene loads.
	/// </summary>
	public static void ResetBeforeLoadSantorini(GameMode mode)
	{
		Santorini.GameSettingControl.Instance().mode = mode;
		Santorini.GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
		Santorini.GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
		Santorini.GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
	}

}
