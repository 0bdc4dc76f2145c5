/*
 * Wraps the GCloudVoice engine in a scene-persistent singleton for team voice rooms. Setup
 * registers app info, initialises the engine, selects real-time mode and subscribes the join, quit
 * and member-voice handlers; after that, Update polls the engine every frame. Room changes run as
 * a small state machine. curEvent holds the room and phase of the current operation, and nextEvent
 * keeps one request made while that operation is busy, which the join and quit completion handlers
 * act on. IsMicOn and IsSpeakerOn track the last engine results, and watch mode keeps the mic
 * closed.
 */
using System.Collections.Generic;
using gcloud_voice;
using UnityEngine;

public class GVoiceController : MonoBehaviour
{
    /// <summary>
    /// Returns the cached flag rather than asking the engine; it changes only when OpenMic or
    /// CloseMic gets a 0 result.
    /// </summary>
    public bool GetMicStatus()
    {
        return IsMicOn;
    }

    public bool GetSpeakerStatus()
    {
        return IsSpeakerOn;
    }

    /// <summary>
    /// Phases of a room operation; QuitComplete is the idle phase and the only one in which
    /// JoinRoom calls the engine straight away.
    /// </summary>
    private enum VoiceStatus
    {
        RequestJoin,
        JoinComplete,
        RequestQuit,
        QuitComplete,
    }

    /// <summary>
    /// Set by the first Awake only, so Instance() returns null until a GameObject with this
    /// component has woken.
    /// </summary>
    private static GVoiceController instance = null;

    public delegate void RefreshSpeakerCallback();

    private VoiceEvent curEvent = new VoiceEvent(VoiceStatus.QuitComplete, string.Empty);
    /// <summary>
    /// One-slot queue: a later JoinRoom overwrites both fields, QuitRoom overwrites only the
    /// status, and the completion handlers reset it to QuitComplete once they act on it.
    /// </summary>
    private VoiceEvent nextEvent = new VoiceEvent(VoiceStatus.QuitComplete, string.Empty);

    class VoiceEvent
    {
        public VoiceStatus status;
        public string roomName;

        public VoiceEvent(VoiceStatus v, string s)
        {
            status = v;
            roomName = s;
        }
    }
    private IGCloudVoice sVoiceEngine;
    /// <summary>
    /// True only after Init returned 0; the mode, room, mic and speaker methods all return early
    /// while it is false, though Pause and Resume check only for the engine.
    /// </summary>
    private bool IsInited;
    private bool IsMicOn;
    private bool IsSpeakerOn;

    /// <summary>
    /// When set, a successful join opens only the speaker and SwitchMic refuses to toggle.
    /// </summary>
    private bool IsGameWatchMode;

    private RefreshSpeakerCallback _refreshSpeakerCallback;


    /// <summary>
    /// Stores a single handler, replacing any earlier one; MemberVoiceCallback calls it after
    /// updating speak flags.
    /// </summary>
    public void InitCallback(RefreshSpeakerCallback func)
    {
        _refreshSpeakerCallback = func;
    }

    public void ResetCallback()
    {
        _refreshSpeakerCallback = null;
    }

    public static GVoiceController Instance()
    {
        return instance;
    }

    /// <summary>
    /// The first instance keeps itself across scene loads; any later copy destroys its whole
    /// GameObject, not just this component.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Does nothing unless GCloudVoice gives sVoiceEngine. If SetAppInfo or Init fails, IsInited
    /// stays false and every later voice call returns early.
    /// </summary>
    public void Setup()
    {
        sVoiceEngine = GCloudVoice.GetEngine();
        if (sVoiceEngine != null)
        {
            sVoiceEngine.EnableLog(false);

            string appid = "YOUR_GVOICE_APP_ID";
            string appkey = "YOUR_GVOICE_APP_KEY";

            //玩家id
            string openid = NetManager.Instance().userData.userid.ToString();
            int apiresult = sVoiceEngine.SetAppInfo(appid, appkey, openid);
            if (apiresult != 0)
            {
                return;
            }

            //语音实例初始化
            int initresult = sVoiceEngine.Init();
            if (initresult == 0)
            {
                // Must be set before the SetRealTimeMode call below, which does nothing while this
                // flag is false.
                IsInited = true;
            }
            else
            {
                IsInited = false;
                return;
            }

            //默认实时语音
            SetRealTimeMode();

            //加入房间完成回调
            sVoiceEngine.OnJoinRoomComplete += JoinRoomCompleteCallback;
            //退出房间完成回调
            sVoiceEngine.OnQuitRoomComplete += QuitRoomCompleteCallback;

            //成员状态回调监控
            sVoiceEngine.OnMemberVoice += MemberVoiceCallback;
        }
    }

    void Update()
    {
        if (sVoiceEngine != null && IsInited)
        {
            sVoiceEngine.Poll();
        }
    }
    void SetRealTimeMode()
    {
        if (sVoiceEngine != null && IsInited)
        {
            sVoiceEngine.SetMode(GCloudVoiceMode.RealTime);
        }
    }
    void SetMessageMode()
    {

        if (sVoiceEngine != null && IsInited)
        {
            sVoiceEngine.SetMode(GCloudVoiceMode.Messages);
        }
    }

    void SetRsttMode()
    {
        if (sVoiceEngine != null && IsInited)
        {
            sVoiceEngine.SetMode(GCloudVoiceMode.RSTT);
        }
    }

    /// <summary>
    /// True pauses and false resumes the engine; unlike the room methods, this needs only the
    /// engine, not a successful Init.
    /// </summary>
    public void HandleApplicationPause(bool bPauseStatus)
    {
        if (bPauseStatus)
        {
            PauseVoice();
        }
        else
        {
            ResumeVoice();
        }
    }

    void ResumeVoice()
    {
        if (sVoiceEngine != null)
        {
            sVoiceEngine.Resume();
        }
    }

    void PauseVoice()
    {
        if (sVoiceEngine != null)
        {
            sVoiceEngine.Pause();
        }
    }

    /// <summary>
    /// Null or empty names are ignored. When idle, the room is marked RequestJoin before the engine
    /// call, so any join or quit made before the completion handler runs is queued in nextEvent
    /// instead of sent. Example: joining A then B at once sends A and queues B; on A's success the
    /// handler quits A, and the quit handler then joins B.
    /// </summary>
    public void JoinRoom(string roomName)
    {
        if (sVoiceEngine == null || !IsInited)
            return;
        if (string.IsNullOrEmpty(roomName))
            return;
        if (curEvent.status == VoiceStatus.QuitComplete)
        {
            curEvent.status = VoiceStatus.RequestJoin;
            curEvent.roomName = roomName;
            int timeout = 10000;  
            sVoiceEngine.JoinTeamRoom(roomName, timeout);//TeamRoom  10000ms
        }
        else
        {
            nextEvent.status = VoiceStatus.RequestJoin;
            nextEvent.roomName = roomName;
        }
    }

    /// <summary>
    /// Quitting while the join is still pending is deferred: nextEvent is marked RequestQuit and
    /// honoured in the join callback. Quitting while a quit is pending drops a queued join.
    /// </summary>
    public void QuitRoom()
    {
        if (sVoiceEngine == null || !IsInited)
            return;
        if (curEvent.status == VoiceStatus.QuitComplete)
            return;
        if (string.IsNullOrEmpty(curEvent.roomName))
            return;

        // Mic and speaker are closed first so both flags are false on the next join, because
        // OpenMic and OpenSpeaker skip when their flag is already true.
        if (curEvent.status == VoiceStatus.JoinComplete)
        {
            //设置状态为正在退出房间，当收到退出回调时候，设置状态为退出成功
            CloseMic();
            CloseSpeaker();
            curEvent.status = VoiceStatus.RequestQuit;
            //退出房间
            int timeout = 10000;  //超时ms返回
            sVoiceEngine.QuitRoom(curEvent.roomName, timeout);
        }
        else
        {
            nextEvent.status = curEvent.status == VoiceStatus.RequestJoin ? VoiceStatus.RequestQuit : VoiceStatus.QuitComplete;
        }
    }

    /// <summary>
    /// On success a pending quit or room switch takes priority: the room is left right away and mic
    /// and speaker are not opened. A failed join returns curEvent to QuitComplete and drops any
    /// pending request.
    /// </summary>
    private void JoinRoomCompleteCallback(IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
    {
        if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC)
        {
            // Set before any QuitRoom call below, since QuitRoom only sends a quit request from
            // JoinComplete.
            curEvent.status = VoiceStatus.JoinComplete;

            //加入中，请求退房了
            if (nextEvent.status == VoiceStatus.RequestQuit)
            {
                // Cleared first because QuitRoom leaves nextEvent alone, and a leftover
                // RequestQuit would make the next successful join leave at once.
                nextEvent.status = VoiceStatus.QuitComplete;
                //退出房间
                QuitRoom();
                return;
            }
            else if (nextEvent.status == VoiceStatus.RequestJoin)
            {
                //请求加入其它房间
                QuitRoom();
                // nextEvent stays RequestJoin, so QuitRoomCompleteCallback joins the queued room
                // once this one is left.
                return;
            }
            else
            {
                OpenSpeaker();
                //观战模式不启动麦克
                if (!IsGameWatchMode)
                {
                    OpenMic();
                }
            }

            // Only in the Hall scene, and only if /Canvas/Room exists, is its RoomDlg told to
            // refresh voice status.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Hall")
            {
                GameObject roomObj = GameObject.Find("/Canvas/Room");
                if (roomObj != null)
                    roomObj.GetComponent<RoomDlg>().RefreshVoiceStatus();
            }

            // Sends the engine's member ID through NetManager; MemberVoiceCallback later matches
            // speak states against voiceMemberID values in the room member list.
            NetManager.Instance().netSendMsg.Send_VoiceMemberIDChange(memberID);

            CommonFunc.ShowMessage("连麦成功", 0.0f);
        }
        else
        {
            string info = "连接语音服务器出现错误";
            if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_NET_ERR)
            {
                info = "网络欠佳，连接语音服务器出现错误";
            }
            curEvent.status = VoiceStatus.QuitComplete;
            nextEvent.status = VoiceStatus.QuitComplete;
            CommonFunc.ShowMessage(info, 0.0f);
        }
    }

    /// <summary>
    /// A failed quit also returns curEvent to QuitComplete and drops any pending request.
    /// </summary>
    private void QuitRoomCompleteCallback(IGCloudVoice.GCloudVoiceCompleteCode code, string roomName, int memberID)
    {
        if (code == IGCloudVoice.GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC)
        {
            //退房成功
            curEvent.status = VoiceStatus.QuitComplete;
            // A queued join is cleared before rejoining, because a RequestJoin left here would
            // make the coming join success quit again; curEvent is already QuitComplete, so
            // JoinRoom sends the request at once.
            if (nextEvent.status == VoiceStatus.RequestJoin)
            {
                //等退房成功再请求重新加入房间
                nextEvent.status = VoiceStatus.QuitComplete;
                JoinRoom(nextEvent.roomName);
            }
        }
        else
        {
            curEvent.status = VoiceStatus.QuitComplete;
            nextEvent.status = VoiceStatus.QuitComplete;
        }
    }

    /// <summary>
    /// members is read as flat pairs of member ID then voice state, with count pairs. Example: with
    /// length 4 and count 3, it handles indices 0 and 2, then stops at index 4 since 4 &gt;= 3.
    /// Each room member whose positive voiceMemberID matches gets speakStatus set to whether the
    /// state is above 0, and the refresh callback runs even if nothing matched.
    /// </summary>
    private void MemberVoiceCallback(int[] members, int count)
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        for(int i = 0; i < count; i++)
        {
            int index = 2 * i;
            if(index >= (members.Length -1))
            {
                break;
            }
            for(int j = 0; j < roomMemberDataList.Count; j++)
            {
                if(roomMemberDataList[j].voiceMemberID > 0 && roomMemberDataList[j].voiceMemberID == members[index])
                {
                    roomMemberDataList[j].speakStatus = members[index + 1] > 0;
                }
            }
        }
        if(_refreshSpeakerCallback != null)
        {
            _refreshSpeakerCallback();
        }
    }

    /// <summary>
    /// Skips when the mic is already open, and the flag changes only when the engine returns 0;
    /// CloseMic, OpenSpeaker and CloseSpeaker follow the same rule.
    /// </summary>
    void OpenMic()
    {
        if (sVoiceEngine != null && IsInited && !IsMicOn)
        {
            int ret = sVoiceEngine.OpenMic();
            if (ret == 0)
            {
                IsMicOn = true;
            }
            else
            {
                IsMicOn = false;
            }
        }	
    }
    void CloseMic()
    {
        if (sVoiceEngine != null && IsInited && IsMicOn)
        {
            int ret = sVoiceEngine.CloseMic();
            if (ret == 0)
            {
                IsMicOn = false;
            }
            else
            {
                IsMicOn = true;
            }
        }	
    }

    void OpenSpeaker()
    {
        if (sVoiceEngine != null && IsInited && !IsSpeakerOn)
        {
            int ret = sVoiceEngine.OpenSpeaker();
            if (ret == 0)
            {
                IsSpeakerOn = true;
            }
            else
            {
                IsSpeakerOn = false;
            }
        }
    }
    void CloseSpeaker()
    {
        if (sVoiceEngine != null && IsInited && IsSpeakerOn)
        {
            int ret = sVoiceEngine.CloseSpeaker();
            if (ret == 0)
            {
                IsSpeakerOn = false;
            }
            else
            {
                IsSpeakerOn = true;
            }
        }
    }

    /// <summary>
    /// Returns the state after toggling, so a failed open returns false; in watch mode nothing
    /// changes and false is returned.
    /// </summary>
    public bool SwitchMic()
    {
        if (IsGameWatchMode)
        {
            return false;
        }
        if (IsMicOn)
        {
            CloseMic();
        }
        else
        {
            OpenMic();
        }
        return IsMicOn;
    }

    public bool SwitchSpeaker()
    {
        if (IsSpeakerOn)
        {
            CloseSpeaker();
        }
        else
        {
            OpenSpeaker();
        }
        return IsSpeakerOn;
    }

    /// <summary>
    /// Leaving watch mode does not reopen the mic; only entering it closes an open one.
    /// </summary>
    public void SetWatchMode(bool bWatch)
    {
        //观战模式关麦
        if (bWatch && IsMicOn)
        {
            CloseMic();
        }

        IsGameWatchMode = bWatch;
    }
}
