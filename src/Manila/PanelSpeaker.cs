/*
 * Ties the voice controls to the game screen. Init stores the seat panels and registers
 * RefreshSpeakerStatus with GVoiceController, which then calls it to update each seat's speaking
 * icon. The two buttons flip the mic or the speaker through GVoiceController and show the returned
 * state on their images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
    /// <summary>
    /// Mic and speaker toggles for room voice chat; this object's own Image shows the mic state
    /// and objectSpeaker's shows the speaker state. The players' speaking icons follow the room
    /// member list.
    /// </summary>
    public class PanelSpeaker : MonoBehaviour
    {
        [SerializeField]
        private Sprite sprMicOn;
        [SerializeField]
        private Sprite sprMicOff;
        [SerializeField]
        private Sprite sprSpeakerOn;
        [SerializeField]
        private Sprite sprSpeakerOff;

        [SerializeField]
        private GameObject objectSpeaker;

        /// <summary>
        /// Null until Init; RefreshSpeakerStatus returns early while it is.
        /// </summary>
        private PanelPlayer[] panelPlayers;

        public void Init(PanelPlayer[] panelPlayers)
        {
            this.panelPlayers = panelPlayers;
            GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
        }

        public void OnClick_Mic()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
            // Voice works only for seated players of an online game.
            if (MNL_MainGame.mode != RunMode.Online)
            {
                CommonFunc.ShowMessage("对不起，您不能启用语音功能。");
                return;
            }
            // SwitchMic's bool result is taken as the new mic state and picks the sprite.
            SetMicImageOn(GVoiceController.Instance().SwitchMic());
        }

        public void OnClick_Speak()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
            // Unlike the mic, the speaker toggle has no mode check.
            SetSpeakerImageOn(GVoiceController.Instance().SwitchSpeaker());
        }

        /// <summary>
        /// Matches seats to room members by userid. With seats for users 7 and 9 and members {9
        /// speaking}, seat 9's ImageSpeak turns on, while seat 7's icon keeps its previous state
        /// because no member matches it.
        /// </summary>
        private void RefreshSpeakerStatus()
        {
            List<RoomMemberData> memberList = NetManager.Instance().userData.roomMemberDataList;
            if (panelPlayers == null || memberList == null)
            {
                return;
            }
            for (int i = 0; i < panelPlayers.Length; i++)
            {
                // Empty seats and seats with no player data are skipped.
                if (panelPlayers[i] == null || panelPlayers[i].GetPlayerInfoData() == null)
                {
                    continue;
                }
                for (int k = 0; k < memberList.Count; k++)
                {
                    if (memberList[k].userid == panelPlayers[i].GetPlayerInfoData().userid)
                    {
                        // Each seat panel needs a child named ImageSpeak, and the first matching
                        // member decides its state.
                        panelPlayers[i].transform.Find("ImageSpeak").gameObject.SetActive(memberList[k].speakStatus);
                        break;
                    }
                }
            }
        }

        public void SetMicImageOn(bool isOn)
        {
            this.transform.GetComponent<Image>().sprite = isOn ? sprMicOn : sprMicOff;
        }

        public void SetSpeakerImageOn(bool isOn)
        {
            objectSpeaker.transform.GetComponent<Image>().sprite = isOn ? sprSpeakerOn : sprSpeakerOff;
        }
    }
}
