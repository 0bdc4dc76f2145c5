/*
 * Toggles the voice microphone and speaker through GVoiceController and keeps their icons in sync.
 * It also reacts to voice callbacks by updating each player panel's speaking indicator. Start
 * registers that callback. The click handlers set icons from the state that each switch returns,
 * while UpdateVoiceStates re-reads both states on request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mic icon is the Image on this object itself; the speaker icon is on objectSpeaker.
/// </summary>
public class Art_PanelVoice : MonoBehaviour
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

    void Start()
    {
        // Registers RefreshSpeakerStatus as the callback GVoiceController invokes.
        GVoiceController.Instance().InitCallback(RefreshSpeakerStatus);
    }

    public void UpdateVoiceStates()
    {
        SetMicImageOn(GVoiceController.Instance().GetMicStatus());
        SetSpeakerImageOn(GVoiceController.Instance().GetSpeakerStatus());
    }

    public void OnClick_Mic()
    {
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        // Outside online run mode a message is shown and the microphone state is left unchanged;
        // the speaker button has no such check.
        if (!Art_Game.Instance().IsRunMode(RunMode.Online))
        {
            CommonFunc.ShowMessage("对不起，您不能启用语音功能。");
            return;
        }

        // The icon follows the value SwitchMic returns, true meaning on.
        this.transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchMic() ? sprMicOn : sprMicOff;  
    }

    public void OnClick_Speak()
    {
        Art_AudioManager.Instance.PlayGameSound("Sound_Btn_BackOrSkip");
        objectSpeaker.transform.GetComponent<Image>().sprite = GVoiceController.Instance().SwitchSpeaker() ? sprSpeakerOn : sprSpeakerOff;  
    }

    /// <summary>
    /// Matches each player panel to a room member by user ID and copies that member's speak status.
    /// Panels with no matching member are left unchanged.
    /// </summary>
    private void RefreshSpeakerStatus()
    {
        List<RoomMemberData> memberList = NetManager.Instance().userData.roomMemberDataList ;
        if (Art_Game.Instance().panelPlayers != null && Art_Game.Instance().panelPlayers.Count > 0)
        {
            //遍历UI面板中的玩家
            for (int i = 0; i < Art_Game.Instance().panelPlayers.Count; i++)
            {
                Art_PanelPlayerInfo playerInfo = Art_Game.Instance().panelPlayers[i];
                if (playerInfo != null && memberList != null)
                {
                    for (int k = 0; k < memberList.Count; k++)
                    {
                        if (memberList[k].userid == playerInfo.GetPlayerID())
                        {
                            // The panel is updated only on a change, and the search stops at the
                            // first matching member.
                            if (memberList[k].speakStatus != playerInfo.IsSpeaking())
                            {
                                playerInfo.UpdateSpeakStatus(memberList[k].speakStatus);
                            }
                            break;
                        }
                    }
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
