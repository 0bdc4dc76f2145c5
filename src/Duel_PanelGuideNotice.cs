using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class Duel_PanelGuideNotice : MonoBehaviour
{
    // Static instance of guide notice panel

    private static Duel_PanelGuideNotice instance = null;

    // Static method to get a reference to the singleton
    public static Duel_PanelGuideNotice Instance ()
    {
        if (!instance) // if there's no instance already made
        {
            // transform.Find also reaches inactive children, so the panel can start hidden, but
            // the Canvas itself must be active for GameObject.Find.
            instance = GameObject.Find("Canvas").transform.Find("PanelGuideNotice").GetComponent<Duel_PanelGuideNotice>(); // use this instance variable
        }
        return instance; // return the instance
    }

    // Show guide notice
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    // Click confirm button
    public void BtnConfirm()
    {
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        Dismiss();
        Duel_Guide.Instance().OnStepFinish();
    }

    public void BtnCancel()
    {
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        Dismiss();
        // Runs after the click sound starts, so that sound is cut off too.
        Duel_AudioManager.Instance.StopAllSound();

        // A static field, so this value carries over into the Hall scene.
        Duel_Game.runMode = RunMode.Online;
        NetManager.Instance().RequestLeaveRoom();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }
}
