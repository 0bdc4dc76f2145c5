/*
 * Forwards in-game messages, member refreshes and gifts to the GameControl on the scene's Root
 * object, which parses the raw message string itself. Each of these paths returns quietly when
 * Root or GameControl is missing. ResetBeforeLoadCatan copies the current room's title, size and
 * timeout into the game settings.
 */
using CatanIsland;
using UnityEngine;
using UnityEngine.UI;

public class NetRecvMsgCatan : NetRecvMsgBase
{

    public NetRecvMsgCatan()
    {

    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        GameObject gameObject = GameObject.Find("Root");
        if (gameObject == null)
        {
            return;
        }
        GameControl control = gameObject.GetComponent<GameControl>();
        if (control == null)
        {
            return;
        }
        control.ReceiveMessage(message);
    }

    public void RecvFlushPlayersStatu()
    {
        GameObject gameObject = GameObject.Find("Root");
        if (gameObject == null)
        {
            return;
        }
        GameControl control = gameObject.GetComponent<GameControl>();
        if (control == null)
        {
            return;
        }
        control.RefreshOnlineGamePlayers();
    }

    public override void DataSync(string message, MessageBaseBean msg, LitJson.JsonData jsonData)
    {
        // Passes the raw message with no MessageBaseBean; RecvMessageInGame never reads msg, so
        // the null is harmless there.
        RecvMessageInGame(message, null);
    }

    public override void RefreshMembersInRoom()
    {
        RecvFlushPlayersStatu();
    }

    public override void ReceiveGift(ReceiveGiftData receiveGiftData)
    {
        if (receiveGiftData == null)
        {
            return;
        }

        GameObject gameObject = GameObject.Find("Root");
        if (gameObject != null)
        {
            GameControl control = gameObject.GetComponent<GameControl>();
            if (control != null)
            {
                // The gift's own sender plays the send effect; everyone else plays the receive
                // animation.
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    //自己发送礼物
                    control.PlaySendGift(receiveGiftData);
                }
                else
                {
                    //接收到礼物
                    control.PlayCatanGiftAnim(receiveGiftData);
                }
            }
        }
    }

    /// <summary>
    /// Empty: nothing starts here when the scene finishes loading.
    /// </summary>
    public override void GameSceneLoadComplete()
    {
       
    }

    /// <summary>
    /// Copies room settings into GameSettingControl, with maxNum becoming playerNum and the given
    /// mode set alongside.
    /// </summary>
    public static void ResetBeforeLoadCatan(GameMode mode)
    {
        GameSettingControl.Instance().mode = mode;
        GameSettingControl.Instance().title = NetManager.Instance().userData.curRoomData.title;
        GameSettingControl.Instance().playerNum = NetManager.Instance().userData.curRoomData.maxNum;
        GameSettingControl.Instance().timeout = NetManager.Instance().userData.curRoomData.timeOut;
    }
}
