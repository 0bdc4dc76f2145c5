/*
 * Asks the local player which side starts the new era; each button sends the chosen player's id
 * through Send_ConfirmNewEraPlayerStart and then hides the panel. In replay both buttons do
 * nothing, and if the chosen player's info is null the panel stays open without sending.
 */
using UnityEngine;


public class Duel_PanelSelectNewEraPlayerStart : MonoBehaviour {

	
	public void Show()
    {
        gameObject.SetActive(true);
    }


    public void BtnSelectedPlayerSelfStart()
    {
        if (Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }
        if (Duel_Game.Instance().GetSelfPlayerInfo()!=null)
        {
            NetManager.Instance().netSendMsg.duel.Send_ConfirmNewEraPlayerStart(Duel_Game.Instance().GetSelfPlayerInfo().playerId);
            Dismiss();
            Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        }

    }

    public void BtnSelectedPlayerOppoStart()
    {
        if (Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }
        if (Duel_Game.Instance().GetOppoPlayerInfo() != null)
        {
            NetManager.Instance().netSendMsg.duel.Send_ConfirmNewEraPlayerStart(Duel_Game.Instance().GetOppoPlayerInfo().playerId);
            Dismiss();
            Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        }
    }



    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
