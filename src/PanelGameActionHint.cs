/*
 * Shows short game messages on one of two child panels: a general hint and a director-bid hint.
 * Each Show method first hides both children, so only one is visible at a time, then fills the
 * text and schedules Dismiss after the timeout. Dismiss hides only the children and leaves this
 * object active.
 */
using Manila;
using UnityEngine;
using UnityEngine.UI;

public class PanelGameActionHint : MonoBehaviour
{
    public GameObject gameObjectHint;
    public GameObject gameObjectBidDirectorHint;

    public void Show(string str, int timeout)
    {
        ResetAllDismiss();
        Text text = gameObjectHint.transform.Find("TextHint").GetComponent<Text>();
        gameObject.SetActive(true);
        gameObjectHint.SetActive(true);
        text.gameObject.SetActive(true);
        // With a null string the text keeps whatever it showed before.
        if (str != null)
        {
            text.text = str;
        }



        Invoke("Dismiss", timeout);
    }

    public void ShowAction(string player_name,string actionStr,int timeout)
    {
        ResetAllDismiss();
        Text text = gameObjectHint.transform.Find("TextHint").GetComponent<Text>();
        gameObject.SetActive(true);
        gameObjectHint.SetActive(true);
        text.gameObject.SetActive(true);
        if (actionStr != null&& player_name!=null)
        {
            // actionStr is joined into the format string, so any {n} in it is read as a
            // placeholder. Only the player name is coloured.
            text.text = string.Format("<color=#09FFFFFF>{0}</color> "+ actionStr, player_name);
        }

        Invoke("Dismiss", timeout);
    }

    public void ShowBidDirector(string player1_name, int player1_price, string player2_name, int timeout)
    {
        ResetAllDismiss();
        Text text = gameObjectBidDirectorHint.transform.Find("TextBidDirectorHint").GetComponent<Text>();
        gameObject.SetActive(true);
        gameObjectBidDirectorHint.SetActive(true);
        text.gameObject.SetActive(true);

        string str = string.Empty;

        // A positive price shows the first bidder's offer and the second player as now bidding.
        // Zero or less names only the player who is bidding.
        if (player1_price > 0)
        {
            str = string.Format("竞选港务局长\r\n<color=#09FFFFFF>{0}</color> 竞价<color=#FBFF00FF>{1}</color>金币\r\n<color=#09FFFFFF>{2}</color> 正在出价……", player1_name, player1_price, player2_name);
        }
        else
        {
            str = string.Format("竞选港务局长\r\n<color=#09FFFFFF>{0}</color> 正在出价……", player2_name);
        }

        if (str != null)
        {
            text.text = str;
        }

        Invoke("Dismiss", timeout);
    }

    public void ResetAllDismiss()
    {
        gameObjectHint.SetActive(false);
        gameObjectBidDirectorHint.SetActive(false);
    }

    /// <summary>
    /// CancelInvoke stops a pending timed call, so a manual dismiss does not fire again later.
    /// </summary>
    public void Dismiss()
    {
        gameObjectHint.SetActive(false);
        gameObjectBidDirectorHint.SetActive(false);
        CancelInvoke("Dismiss");
    }
}
