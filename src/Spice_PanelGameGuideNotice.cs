/*
 * Guide-notice panel, looked up lazily under the scene's Canvas and cached statically. Confirm
 * hides it and reports guide step 0 finished; Cancel hides it, stops all sound, sets online mode,
 * requests leaving the room and loads the Hall scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Spice_PanelGameGuideNotice : MonoBehaviour
{
	private static Spice_PanelGameGuideNotice instance = null;

	public static Spice_PanelGameGuideNotice Instance()
	{
		if (instance == null)
		{
			GameObject go = GameObject.Find("Canvas");
			// Transform.Find also matches inactive children, so the panel is found while it is
			// still hidden.
			instance = go.transform.Find("PanelGuideNotice").GetComponent<Spice_PanelGameGuideNotice>();
		}

		return instance;
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}


	public void BtnConfirm()
	{
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");
		Dismiss();
		Spice_GameGuide.Instance().OnStepFinish(Spice_GameGuide.GuideStep.STEP_0);
	}


	public void BtnCancel()
	{
		Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");
		Dismiss();
		Spice_AudioManager.Instance.StopAllSound();
		// 退出房间
		Spice_Game.runMode = RunMode.Online;
		NetManager.Instance().RequestLeaveRoom();
        SceneManager.LoadScene("Hall");
	}


	public void Dismiss()
	{
		this.gameObject.SetActive(false);
	}
}
