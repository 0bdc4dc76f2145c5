/*
 * Forwards game messages, room refreshes and gifts to the Gizmos_GameControl component on the
 * scene object named "Root". The object is looked up on every call, and nothing happens when it or
 * the component is missing. Incoming messages are passed on as raw strings; the MessageBaseBean
 * argument is not read. ResetBeforeLoadScence copies the run mode and the current room's settings
 * into static fields of AlvaraBaseGameControl.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetRecvMsgGizmos : NetRecvMsgBase
{
    public NetRecvMsgGizmos() : base()
    {
    }

    public override void RecvMessageInGame(string message, MessageBaseBean msg)
    {
        GameObject gameObj = GameObject.Find("Root");
        if (gameObj == null)
        {
            return;
        }
        Gizmos_GameControl gizmosGame = gameObj.GetComponent<Gizmos_GameControl>();
        if (gizmosGame == null)
        {
            return;
        }
        gizmosGame.ReceiveMessage(message);
    }


    public void RecvFlushPlayersStatu()
    {
        GameObject gameObj = GameObject.Find("Root");
        if (gameObj == null)
        {
            return;
        }
        Gizmos_GameControl gizmosGame = gameObj.GetComponent<Gizmos_GameControl>();
        if (gizmosGame == null)
        {
            return;
        }
        gizmosGame.RefreshOnlineGamePlayers();
    }

    public override void DataSync(string message, MessageBaseBean msg, LitJson.JsonData jsonData)
    {
        GameObject gameObj = GameObject.Find("Root");
        if (gameObj == null)
        {
            return;
        }
        Gizmos_GameControl gizmosGame = gameObj.GetComponent<Gizmos_GameControl>();
        if (gizmosGame == null)
        {
            return;
        }
        // InitGame runs before the message is dispatched again. Passing null for msg works because
        // RecvMessageInGame only forwards the string.
        gizmosGame.InitGame();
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
        GameObject gameObj = GameObject.Find("Root");
        if (gameObj != null)
        {
            Gizmos_GameControl gizmosGame = gameObj.GetComponent<Gizmos_GameControl>();
            if (gizmosGame != null)
            {
                // A gift from the local user's own userid plays PlaySendGift; gifts with any other
                // userid play PlayCatanGiftAnim.
                if (receiveGiftData.userid == NetManager.Instance().userData.userid)
                {
                    gizmosGame.PlaySendGift(receiveGiftData);
                }
                else
                {
                    gizmosGame.PlayCatanGiftAnim(receiveGiftData);
                }
            }
        }
    }

    public override void GameSceneLoadComplete(){
    }

    /// <summary>
    /// Values are read from the current room data at call time; later room changes are not copied
    /// over.
    /// </summary>
    public static void ResetBeforeLoadScence(RunMode mode){
        AlvaraBaseGameControl.mode = mode;
        AlvaraBaseGameControl.title = NetManager.Instance().userData.curRoomData.title;
        AlvaraBaseGameControl.playerNum = NetManager.Instance().userData.curRoomData.maxNum;
        AlvaraBaseGameControl.timeout = NetManager.Instance().userData.curRoomData.timeOut;
    }
}
