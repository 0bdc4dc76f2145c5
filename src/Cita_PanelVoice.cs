/*
 * Shows and toggles the mic and speaker buttons and keeps each seat's speaking indicator in step
 * with voice chat. Start registers RefreshSpeakerStatus as the GVoiceController callback. The
 * click handlers act only in online mode and set each icon from the state the toggle returns,
 * while UpdateVoiceStates sets both icons from the controller's current state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Cita_PanelVoice : MonoBehaviour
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
    /// Holds the mic button image, set by SetMicImageOn and OnClick_Mic.
    /// </summary>
    [SerializeField]
    private GameObject objectPaimai;

    private void Start()
    {
        GVoiceController.Instance().InitCallback(new GVoiceController.RefreshSpeakerCallback(this.RefreshSpeakerStatus));
    }

    public void UpdateVoiceStates()
    {
        this.SetMicImageOn(GVoiceController.Instance().GetMicStatus());
        this.SetSpeakerImageOn(GVoiceController.Instance().GetSpeakerStatus());
    }

    public void OnClick_Mic()
    {
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            // Outside online mode a mic click shows a message that voice can't be used, whereas a
            // speaker click returns silently.
            CommonFunc.ShowMessage("对不起，您不能启用语音功能。", 0f, null);
        }
        else
        {
            Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
            // SwitchMic's return value is taken as the new on state: true picks the on sprite.
            this.objectPaimai.transform.GetComponent<Image>().sprite = (!GVoiceController.Instance().SwitchMic()) ? this.sprMicOff : this.sprMicOn;
        }
    }

    public void OnClick_Speak()
    {
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        this.objectSpeaker.transform.GetComponent<Image>().sprite = ((!GVoiceController.Instance().SwitchSpeaker()) ? this.sprSpeakerOff : this.sprSpeakerOn);
    }

    private void RefreshSpeakerStatus()
    {
        List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
        if (roomMemberDataList != null && roomMemberDataList.Count > 0)
        {
            for (int i = 0; i < roomMemberDataList.Count; i++)
            {
                Cita_PanelPlayer panelPlayerByUserid = Cita_Game.Instance().GetPanelPlayerByUserid(roomMemberDataList[i].userid);
                // Only seats that have a panel and whose speaking state differs are updated, so
                // unchanged players are not redrawn.
                if (panelPlayerByUserid != null && roomMemberDataList[i].speakStatus != panelPlayerByUserid.IsSpeaking())
                {
                    panelPlayerByUserid.UpdateSpeakStatus(roomMemberDataList[i].speakStatus);
                }
            }
        }
    }

    public void SetMicImageOn(bool isOn)
    {
        this.objectPaimai.transform.GetComponent<Image>().sprite = ((!isOn) ? this.sprMicOff : this.sprMicOn);
    }

    public void SetSpeakerImageOn(bool isOn)
    {
        this.objectSpeaker.transform.GetComponent<Image>().sprite = ((!isOn) ? this.sprSpeakerOff : this.sprSpeakerOn);
    }
}
