/*
 * Tutorial notice dialog. Confirming hides it and advances the guide. Cancelling stops all sound,
 * sets the run mode to Online, leaves the room and loads the Hall scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cita_PanelGameGuideNotice : MonoBehaviour
{
    private static Cita_PanelGameGuideNotice instance = null;

    public static Cita_PanelGameGuideNotice Instance()
    {
        if (instance == null)
        {
            GameObject go = GameObject.Find("Canvas");
            // Found through the Canvas transform, so the panel can stay hidden in the scene.
            instance = go.transform.Find("PanelGuideNotice").GetComponent<Cita_PanelGameGuideNotice>();
        }
        return instance;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void BtnConfirm()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        Dismiss();
        Cita_GameGuide.Instance().OnStepFinish();
    }

    public void BtnCancel()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        Dismiss();
        Cita_AudioManager.Instance.StopAllSound();
        // 退出房间
        Cita_Game.SetRunMode(RunMode.Online);
        NetManager.Instance().RequestLeaveRoom();
        SceneManager.LoadScene("Hall");
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
