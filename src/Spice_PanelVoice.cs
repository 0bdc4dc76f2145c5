/*
 * Mirrors voice-chat state on screen: the mic and speaker icons, and each player's speaking
 * indicator. Start registers RefreshSpeakerStatus with the voice controller as a callback. The
 * refresh walks the room members and pushes any changed speakStatus to the matching player panel.
 * The clicks toggle mic or speaker only in online mode, and each icon follows the state the toggle
 * returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spice_PanelVoice : MonoBehaviour {
    [SerializeField]    Sprite          sprMicOn;
    [SerializeField]    Sprite          sprMicOff;
    [SerializeField]    Sprite          sprSpeakerOn;
    [SerializeField]    Sprite          sprSpeakerOff;
    [SerializeField]    GameObject      objectSpeaker;
    /// <summary>
    /// This object's Image shows the mic icon.
    /// </summary>
    [SerializeField]    GameObject      objectPaimai;

    void Start() {
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    /// <summary>
    /// This resyncs both icons from the controller's current mic and speaker status.
    /// </summary>
    public void UpdateVoiceStates() {
        SetMicImageOn(GVoiceController.Instance().GetMicStatus());
        SetSpeakerImageOn(GVoiceController.Instance().GetSpeakerStatus());
    }

    #region OnClick
    public void OnClick_Mic() {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_common");
        if (!Spice_Game.Instance().IsRunMode(RunMode.Online)) {
            CommonFunc.ShowMessage("对不起，您不能启用语音功能。");
            return;
        }

        // The icon is set from SwitchMic's return value, so it shows the state after the toggle.
        objectPaimai.transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchMic() ? sprMicOn : sprMicOff;
    }

    public void OnClick_Speak() {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_common");
        if (!Spice_Game.Instance().IsRunMode(RunMode.Online)) {
            // Outside online mode the speaker click is ignored silently, while the mic click shows
            // a message.
            return;
        }

        objectSpeaker.transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchSpeaker() ? sprSpeakerOn : sprSpeakerOff;
    }

    void RefreshSpeakerStatus() {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList; //房间里面的玩家
        // With no room or no members, there is nothing to refresh.
        if (roomMemberDataList == null || roomMemberDataList.Count <= 0) {
            return;
        }

        for (int i = 0; i < roomMemberDataList.Count; i++) {
            Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(roomMemberDataList[i].userid);
            // Members without a player panel are skipped. A panel is updated only when its
            // speaking state differs from the member's speakStatus.
            if (panelPlayer != null && roomMemberDataList[i].speakStatus != panelPlayer.IsSpeaking()) {
                panelPlayer.UpdateSpeakStatus(roomMemberDataList[i].speakStatus);
            }
        }
    }

    public void SetMicImageOn(bool isOn) {
        objectPaimai.transform.GetComponent<Image>().sprite = isOn ? sprMicOn : sprMicOff;
    }

    public void SetSpeakerImageOn(bool isOn) {
        objectSpeaker.transform.GetComponent<Image>().sprite = isOn ? sprSpeakerOn : sprSpeakerOff;
    }
    #endregion
}
