/*
 * Shows and hides the guide notice panel under the scene's Canvas; confirming advances the game
 * guide, while cancelling stops all sound, switches to online mode, leaves the room and loads the
 * Hall scene.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MNL_PanelGameGuideNotice : MonoBehaviour
{
    private static MNL_PanelGameGuideNotice instance = null;
    public static MNL_PanelGameGuideNotice Instance()
    {
        // Looks the panel up once and caches it; Transform.Find also finds it while inactive.
        if (instance == null)
        {
            GameObject go = GameObject.Find("Canvas");
            instance = go.transform.Find("PanelGuideNotice").GetComponent<MNL_PanelGameGuideNotice>();
        }
        return instance;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void BtnConfirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        Dismiss();
        // The notice is hidden before the guide moves on.
        MNL_GameGuide.Instance().OnStepFinish();
    }

    public void BtnCancel()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        Dismiss();
        AudioManager_Manila.Instance.StopAllSound();
        // The mode is set before leaving.
        MNL_MainGame.mode = RunMode.Online;
        NetManager.Instance().RequestLeaveRoom();
        SceneManager.LoadScene("Hall");
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
	}
}
