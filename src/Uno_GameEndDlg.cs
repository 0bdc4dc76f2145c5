/*
 * Shows the end-of-game text passed to Refresh and reloads the Uno scene to restart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Uno_GameEndDlg : MonoBehaviour
{
    [SerializeField]
    private Text content;

    public void OnClick_Restart()
    {
        SceneManager.LoadScene("Uno");
    }

	public void Refresh(string str)
	{
		content.text = str;
	}
}
