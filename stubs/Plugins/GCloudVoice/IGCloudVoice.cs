// Stand-in for the GCloud Voice SDK (Tencent GVoice, gcloud_voice): keeps the engine state (app info, mode, room, mic, speaker); no audio.
using System.Collections.Generic;

namespace gcloud_voice
{
    /// <summary>
    /// The voice engine. Calls return 0 on success. Joining or quitting a room records it, and the
    /// completion is raised from the next Poll, as the engine raises all its callbacks.
    /// </summary>
    public class IGCloudVoice
    {
        public enum GCloudVoiceCompleteCode
        {
            GV_ON_JOINROOM_SUCC = 1,
            GV_ON_NET_ERR = 5,
            GV_ON_QUITROOM_SUCC = 6
        }

        public delegate void JoinRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void QuitRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void MemberVoiceHandler(int[] members, int count);

        public event JoinRoomCompleteHandler OnJoinRoomComplete;
        public event QuitRoomCompleteHandler OnQuitRoomComplete;
        public event MemberVoiceHandler OnMemberVoice;

        private const int Succ = 0;
        private const int ErrState = 0x1004;

        private string openID;
        private bool inited;
        private bool paused;
        private GCloudVoiceMode mode;
        private string roomName;
        private int memberID;
        private bool micOn;
        private bool speakerOn;
        private readonly Queue<System.Action> pending = new Queue<System.Action>();

        /// <summary>
        /// Logging is not switched here, unlike the GVoice SDK, which turns its log output on or
        /// off.
        /// </summary>
        public void EnableLog(bool enable)
        {
        }

        /// <summary>
        /// appID and appKey are ignored here, so any values succeed; the GVoice SDK uses them to
        /// authenticate the app.
        /// </summary>
        public int SetAppInfo(string appID, string appKey, string openID)
        {
            this.openID = openID;
            return Succ;
        }

        public int Init()
        {
            inited = true;
            return Succ;
        }

        public int SetMode(GCloudVoiceMode mode)
        {
            this.mode = mode;
            return Succ;
        }

        /// <summary>Raises the completions waiting since the last Poll.</summary>
        public int Poll()
        {
            while (pending.Count > 0 && !paused)
            {
                pending.Dequeue()();
            }
            return Succ;
        }

        public int Pause()
        {
            paused = true;
            return Succ;
        }

        public int Resume()
        {
            paused = false;
            return Succ;
        }

        /// <summary>
        /// Joining here never touches a network, so GV_ON_NET_ERR is never raised and msTimeout is
        /// ignored.
        /// </summary>
        public int JoinTeamRoom(string roomName, int msTimeout)
        {
            if (!inited || this.roomName != null)
            {
                return ErrState;
            }
            this.roomName = roomName;
            memberID++;
            int id = memberID;
            pending.Enqueue(() =>
            {
                if (OnJoinRoomComplete != null)
                {
                    OnJoinRoomComplete(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC, roomName, id);
                }
            });
            return Succ;
        }

        public int QuitRoom(string roomName, int msTimeout)
        {
            if (this.roomName != roomName)
            {
                return ErrState;
            }
            this.roomName = null;
            micOn = false;
            speakerOn = false;
            int id = memberID;
            pending.Enqueue(() =>
            {
                if (OnQuitRoomComplete != null)
                {
                    OnQuitRoomComplete(GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC, roomName, id);
                }
            });
            return Succ;
        }

        public int OpenMic()
        {
            return SetSwitch(ref micOn, true);
        }

        public int CloseMic()
        {
            return SetSwitch(ref micOn, false);
        }

        public int OpenSpeaker()
        {
            return SetSwitch(ref speakerOn, true);
        }

        public int CloseSpeaker()
        {
            return SetSwitch(ref speakerOn, false);
        }

        /// <summary>Mic and speaker work only inside a room.</summary>
        private int SetSwitch(ref bool value, bool on)
        {
            if (roomName == null)
            {
                return ErrState;
            }
            value = on;
            return Succ;
        }
    }
}
