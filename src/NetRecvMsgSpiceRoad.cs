/*
 * Parses Spice Road server messages and hands typed results to a callback object, normally the
 * Spice_Game component on the object named Game. Messages are ignored until GameSceneLoadComplete
 * sets Spice_Game.gameScenceFine, except data syncs. ResetBeforeLoadSpiceRoad clears that flag
 * before loading and chooses the run mode. Gifts and room refreshes go straight to the Spice_Game
 * singleton instead of the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Receiver for every parsed Spice Road message; each method gets values already read out of the
/// message body.
/// </summary>
public interface INetRecvMsgSpiceRoadCallback
{
	void OnRecvInitGameInfo(List<Spice_PlayerData> playerDatas, Spice_TableData tableData);
	void OnRecvPlayerActionStart(int userid, int timeout, int roundNum);
	void OnRecvPlayerActionComplete(int userid, Spice_ActionData actionData);
	void OnRecvPlayerSendbackSpiceStart(int userid, Spice_SpiceGroup beforeSpiceGroup, int timeout);
	void OnRecvPlayerSendbackSpiceComplete(int userid, Spice_SpiceGroup afterSpiceGroup);
	void OnRecvGameOver(List<Spice_PlayerResultClient> roomUsers);
	void OnRecvPlayerDataError(int userid, string errorString);
	void OnRecvSelectRobotStart(List<Spice_SelectRobotItem> selectRobotItems);
	void OnRecvSelectRobotComplete(int robotNum);
	void OnRecvPlayerAdmitDefeatFailed(int failedStatusCode, int surrenderPlayerId, int leftTime);
	void OnRecvGameDataSyn(int userid,Spice_GameRecoverData gameRecoverData);
}

public class NetRecvMsgSpiceRoad : NetRecvMsgBase {

	public INetRecvMsgSpiceRoadCallback recvMessageCallback;

	/// <summary>
	/// The callback is bound only if the Game object and its Spice_Game component exist at
	/// construction. Otherwise it stays null until setNetRecvMessageCallback is called.
	/// </summary>
	public NetRecvMsgSpiceRoad()
	{
		GameObject rootSpiceRoad = GameObject.Find("Game");
		if (null != rootSpiceRoad)
		{
			Spice_Game spiceGameController = rootSpiceRoad.GetComponent<Spice_Game> ();
			if(spiceGameController != null)
			{		
				setNetRecvMessageCallback (spiceGameController);
			}
		}
	}

	public void setNetRecvMessageCallback(INetRecvMsgSpiceRoadCallback recvMessageCallback)
	{
		this.recvMessageCallback = recvMessageCallback;
	}

	public override void RecvMessageInGame(string message, MessageBaseBean msg)
	{
		// Ordinary messages that arrive before the scene reports ready are dropped, not buffered;
		// CODE_DATA_SYNC is let through.
		if(!Spice_Game.gameScenceFine && msg.code != Spice_MsgCode.CODE_DATA_SYNC)
		{
			return;
		}
		JsonData jsonData = JsonMapper.ToObject (msg.body);

		switch (msg.code)
		{
		case Spice_MsgCode.CODE_INIT_PLAYERS_DATA:
			// Nested objects are turned back into JSON text with ToJson and mapped again into
			// their typed classes.
			recvMessageCallback.OnRecvInitGameInfo(JsonMapper.ToObject<List<Spice_PlayerData>>(jsonData ["playerDatas"].ToJson()), JsonMapper.ToObject<Spice_TableData>(jsonData["tableData"].ToJson()));
			break;
		case Spice_MsgCode.CODE_PLAYER_ACTION_START:
			recvMessageCallback.OnRecvPlayerActionStart((int)jsonData["userid"], (int)jsonData["timeout"], (int)jsonData["roundnum"]);
			break;
		case Spice_MsgCode.CODE_PLAYER_ACTION_COMPLETE:
			recvMessageCallback.OnRecvPlayerActionComplete((int)jsonData["userid"], JsonMapper.ToObject<Spice_ActionData>(jsonData["actionData"].ToJson()));
			break;
		case Spice_MsgCode.CODE_PLAYER_SEND_BACK_SPICE_START:
			recvMessageCallback.OnRecvPlayerSendbackSpiceStart((int)jsonData["userid"], JsonMapper.ToObject<Spice_SpiceGroup>(jsonData["beforeSendBackSpice"].ToJson()), (int)jsonData["timeout"]);
			break;
		case Spice_MsgCode.CODE_PLAYER_SEND_BACK_SPICE_COMPLETE:
			recvMessageCallback.OnRecvPlayerSendbackSpiceComplete((int)jsonData["userid"], JsonMapper.ToObject<Spice_SpiceGroup>(jsonData["spiceGroup"].ToJson()));
			break;
		case Spice_MsgCode.CODE_GAME_OVER:
			// Game over is the only case where the whole body is the list of player results.
			recvMessageCallback.OnRecvGameOver(JsonMapper.ToObject<List<Spice_PlayerResultClient>>(jsonData.ToJson()));
			break;
		case Spice_MsgCode.CODE_PLAYER_DATA_ERROR:
			recvMessageCallback.OnRecvPlayerDataError((int)jsonData["userid"], (string)jsonData["dataError"]);
			break;
		case Spice_MsgCode.CODE_SELECT_ROBOT_START:
			recvMessageCallback.OnRecvSelectRobotStart(JsonMapper.ToObject<List<Spice_SelectRobotItem>>(jsonData["selectRobotItems"].ToJson()));
			break;
		case Spice_MsgCode.CODE_SELECT_ROBOT_COMPLETE:
			recvMessageCallback.OnRecvSelectRobotComplete((int)jsonData["robotNum"]);
			break;
		case Spice_MsgCode.CODE_PLAYER_ADMIT_DEFEAT_FAILED:
			recvMessageCallback.OnRecvPlayerAdmitDefeatFailed((int)jsonData["failedStatusCode"], (int)jsonData["surrenderPlayerId"], (int)jsonData["leftTime"]);
			break;
		default:
			break;
		}
	}
	

	/// <summary>
	/// Parses msg.body itself rather than the passed jsonData, and does nothing while no callback
	/// is bound.
	/// </summary>
	public override void DataSync(string message, MessageBaseBean msg, JsonData jsonData)
	{
		if(recvMessageCallback != null)
		{
			JsonData jsonDataObj = JsonMapper.ToObject (msg.body);
			recvMessageCallback.OnRecvGameDataSyn((int)jsonDataObj["userid"], JsonMapper.ToObject<Spice_GameRecoverData>(jsonDataObj["gameRecoverData"].ToJson()));
		}
	}
	public override void GameSceneLoadComplete()
	{
		Spice_Game.gameScenceFine = true;
	}

	public override void ReceiveGift(ReceiveGiftData receiveGiftData)
	{
		if(receiveGiftData == null || Spice_Game.Instance() == null)
		{
			return;
		}
		if(receiveGiftData.userid == NetManager.Instance().userData.userid)
		{
			Spice_Game.Instance ().PlaySendGiftAnim (receiveGiftData);
		}
		else
		{
			Spice_Game.Instance().PlayReceiveGiftAnim(receiveGiftData);
		}
	}

	/// <summary>
	/// Example: Replay marks the scene ready at once. Otherwise a room with maxNum 1 runs Single, a
	/// local user missing from the member list runs Watch, and a member runs Online.
	/// </summary>
	public static void ResetBeforeLoadSpiceRoad(RunMode mode)
	{
		Spice_Game.gameScenceFine = false;
		if(mode == RunMode.Replay)
		{
			Spice_Game.gameScenceFine = true;
			Spice_Game.SetRunMode (RunMode.Replay);
			return;
		}
		UserData userData = NetManager.Instance().userData;
		if(userData.curRoomData.maxNum == 1)
		{
			Spice_Game.SetRunMode (RunMode.Single);
		}
		else
		{
			if(userData.GetIndexOfRoomMemberDataByUserID (userData.userid) < 0)
			{
				Spice_Game.SetRunMode (RunMode.Watch);
			}
			else
			{
				Spice_Game.SetRunMode (RunMode.Online);
			}
		}
	}

	public override void RefreshMembersInRoom()
	{
		Spice_Game.Instance().OnRecvFlushRoomPlayers();
	}
}
