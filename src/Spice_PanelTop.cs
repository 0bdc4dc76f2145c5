/*
 * Shows either a concede button or a quit button in the top bar, depending on the run mode, and
 * handles their clicks. Quitting leaves the room and loads the "Hall" scene. Conceding sends an
 * admit-defeat message to the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Spice_PanelTop : MonoBehaviour {
    public GameObject           objectQuit;
    public GameObject           objectAdmitDefeat;

    /// <summary>
    /// Online games with exactly two room members get the concede button. Watch, tutorial and
    /// replay modes get quit. Any other case leaves both buttons as they were.
    /// </summary>
    public void Init() {
        if (Spice_Game.Instance().IsRunMode(RunMode.Online) && 
            NetManager.Instance().userData.roomMemberDataList.Count == 2) {
            ShowBtnAdmitDefeat();
        } else if (Spice_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Tutorial, RunMode.Replay)) {
            ShowBtnQuit();
        }
    }

    #region OnClick
    public void OnClickedQuit() {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_goback");
        if (Spice_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Tutorial, RunMode.Replay)) {
            // The leave request is sent before the scene changes, so the room is told while the
            // game objects still exist.
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
    }

    public void OnClickedAdmitDefeat() {
        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_goback");
        // Concede works in tutorial mode, or online with exactly two players. Unlike Init, this
        // counts the game's player list, not the room members.
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial) || (Spice_Game.Instance().IsRunMode(RunMode.Online) && Spice_Game.Instance().GetPlayerDataList().Count == 2)) {
            Spice_Game_SendMessage.Instance().SendPlayerAdmitDefeat();
        }
    }

    public void ShowBtnQuit() {
        objectQuit.SetActive(true);
        objectAdmitDefeat.SetActive(false);
    }

    public void ShowBtnAdmitDefeat() {
        objectQuit.SetActive(false);
        objectAdmitDefeat.SetActive(true);
    }
    #endregion
}
