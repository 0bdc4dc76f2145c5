/*
 * Handles the colour picker shown after a wild card is cast. Replay and watch modes ignore clicks,
 * and the tutorial accepts only red. In local and tutorial modes the choice is applied directly:
 * the dialog hides, announces the choice and passes it to the game controller. Otherwise a single
 * choose-colour request is sent, and bClicked is reset each time the dialog is enabled so repeated
 * clicks do not resend it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Uno_ChooseColorDlg : MonoBehaviour
{
	[SerializeField]
	private GameObject msgBox;
	[SerializeField]
	private Text msg;
    public int playerIndex = 0;
    public Uno_Data.CardType cardType = Uno_Data.CardType.eBlue;
	private bool bClicked = false;
    public int cardID = -1;

	void OnEnable()
	{
		bClicked = false;
	}

	public void OnClick_Choose(int color)
	{
		if (Uno_GameController.runMode == RunMode.Replay || Uno_GameController.runMode == RunMode.Watch)
			return;

		// 向导模式只允许选红色
		if(Uno_GameController.runMode == RunMode.Tutorial && color != (int)Uno_Data.CardType.eRed)
		{
			ShowMessage("请选择红色");
			return;
		}

		if (Uno_GameController.Instance().IsLocalPlayer(playerIndex))
		{
			// 播放选择颜色的声音
			Uno_GameController.Instance().PlaySoundClickChooseColor();
		}

		if (Uno_GameController.runMode == RunMode.Local
             || Uno_GameController.runMode == RunMode.Tutorial)
		{
			this.gameObject.SetActive(false);
            string msg = GetChooseMsg(playerIndex, color);
			ShowMessage(msg);
            Uno_GameController.Instance().onlyColor = color;
			// color * MAX_CARD_NUM is the first card ID of that colour; for example, red (2) gives
			// 26.
			Uno_GameController.Instance().RefreshDirectColor(color * Uno_Data.MAX_CARD_NUM);
            Uno_GameController.Instance().AfterChooseColor(playerIndex, cardType, color);
		}
		else
		{
			if (!bClicked)
			{
				NetManager.Instance().netSendMsg.uno.Send_ReqChooseColor(color, cardID);
			}
			bClicked = true;
		}
	}

	public string GetChooseMsg(int tmpPlayerIndex, int color)
	{
        List<Uno_Player> playerList = Uno_GameController.Instance().GetPlayerList();
        string playerName = playerList[tmpPlayerIndex].GetPlayerName();
        // Colours other than blue, green, red and yellow give an empty string.
        string result = string.Empty;
        switch (color)
        {
			case (int)Uno_Data.CardType.eBlue:
                result = string.Format("{0}选择了蓝色", playerName);
			    break;
			case (int)Uno_Data.CardType.eGreen:
                result = string.Format("{0}选择了绿色", playerName);
			    break;
			case (int)Uno_Data.CardType.eRed:
                result = string.Format("{0}选择了红色", playerName);
			    break;
			case (int)Uno_Data.CardType.eYellow:
                result = string.Format("{0}选择了黄色", playerName);
			    break;
			default:
				break;
		}
        return result;
	}

	public void ShowMessage(string str)
	{
        msgBox.SetActive(true);
        msg.text = str;
        // Cancelling first restarts the 1.5 second timer, so a new message stays up for its full
        // time instead of being closed by an earlier pending call.
        this.CancelInvoke();
        this.Invoke("CloseMessage", 1.5f);
    }

    void CloseMessage()
	{
		msgBox.SetActive(false);
	}
}
