/*
 * Asks whether to challenge a player who cast a wild card. ShowDlg stores the next and casting
 * player indices and shows the caster's name and colour. Outside replay and watch modes, either
 * button plays its sound, hides the dialog and passes the choice, with those stored indices, to
 * the game controller's doubt procedure.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Uno_DoubtDlg : MonoBehaviour
{
	[SerializeField]
	private Text textContent;
	private int nextPlayerIndex = 0;
	private int castPlayerIndex = 0;

	public void OnClick_Doubt()
	{
		if (Uno_GameController.runMode == RunMode.Replay || Uno_GameController.runMode == RunMode.Watch)
			return;

		// disable button sound is in the script
		Uno_GameController.Instance().PlayerSoundClickDoubt(true);
		this.gameObject.SetActive(false);
		Uno_GameController.Instance().DoubtProcedure(true, nextPlayerIndex, castPlayerIndex);
	}

	public void OnClick_CloseDoubt()
	{
		if (Uno_GameController.runMode == RunMode.Replay || Uno_GameController.runMode == RunMode.Watch)
			return;

		// disable button sound is in the script
		Uno_GameController.Instance().PlayerSoundClickDoubt(false);
		this.gameObject.SetActive(false);
		Uno_GameController.Instance().DoubtProcedure(false, nextPlayerIndex, castPlayerIndex);
	}

	/// <summary>
	/// 显示质疑对话框, 下一个玩家index，出牌玩家index
	/// </summary>
	/// <param name="nextIndex">Next index.</param>
	/// <param name="castIndex">Cast player index.</param>
	/// <param name="color">Color.</param>
	public void ShowDlg(int nextIndex, int castIndex, int color)
	{
        this.gameObject.SetActive(true);

		// The indices are stored here because the button handlers take no arguments and must
		// report the same pair back.
		nextPlayerIndex = nextIndex;
		castPlayerIndex = castIndex;

        List<Uno_Player> playerList = Uno_GameController.Instance().GetPlayerList();
        string playerName = playerList[castIndex].GetPlayerName();

		// An unknown colour leaves the colour part of the question empty.
		textContent.text = string.Format("{0}打出了王牌\n是否质疑他有{1}牌？", playerName, Uno_Data.GetColorString(color));
	}
}
