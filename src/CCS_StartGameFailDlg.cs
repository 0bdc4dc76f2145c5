/*
 * Returns to the Hall scene when the confirm button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CCS_StartGameFailDlg : MonoBehaviour
{

    public CCS_StartGameFailDlg()
    {
    }
    public void Onclick_Confirm()
    {
        SceneManager.LoadScene("Hall");
    }
}
