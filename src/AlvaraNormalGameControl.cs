using UnityEngine;

/// <summary>
/// Game control with the shared table chrome: sound player, exit and surrender buttons, voice
/// buttons and the guide pages.
/// </summary>
public class AlvaraNormalGameControl : AlvaraGameControl
{
    public AlvaraAudioPlayer soundPlayer;
    public AudioClip sound_normalBtn;

    public GameObject btn_mic;
    public GameObject btn_voice;
    public Sprite sprite_micOn;
    public Sprite sprite_micOff;
    public Sprite sprite_voiceOn;
    public Sprite sprite_voiceOff;
    public GameObject btn_showChat;
    public GameObject btn_eixtGame;
    public GameObject btn_surrenderGame;
    public GameObject btn_jumpGuid;
    public GameObject alert_exit;
    public GameObject watcherPoint;//观战者送礼的起点

    [HideInInspector]
    public GameObject ParentGameObjec;//引导页
    [HideInInspector]
    public GameObject ChildGameObjec;//引导页步骤

    /// <summary>
    /// 确认退出
    /// </summary>
    public virtual void Btn_AlertExit_Sure_Click()
    {
        alert_exit.SetActive(false);
    }
}
