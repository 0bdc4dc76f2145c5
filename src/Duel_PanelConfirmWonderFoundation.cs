/*
 * Confirmation panel for building a wonder with an era card. Show records the era card and
 * SetBuildWonderCardNo the wonder, and ConfirmBuildWonder sends both with the resources needed and
 * then resets them. Non-positive numbers are ignored at every step.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelConfirmWonderFoundation : MonoBehaviour
{
    private int wonderCardNo = -1;
    private int eraCardNo = -1;

    public void ShowWonderFoundation(int eraCardNo)
    {
        // The open notice is sent before the card check, so an invalid number still reports a
        // panel as open, though the panel stays hidden.
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
        if (eraCardNo <= 0)
        {
            return;
        }

        this.eraCardNo = eraCardNo;

        Image image = transform.Find("Content/Image").GetComponent<Image>();

        image.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(eraCardNo);

        this.gameObject.SetActive(true);
    }

    public void SetBuildWonderCardNo(int wonderCardNo)
    {
        if (wonderCardNo <= 0)
        {
            return;
        }
        this.wonderCardNo = wonderCardNo;
    }

    public void ConfirmBuildWonder()
    {
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            Duel_Guide.Instance().OnStepFinish();
            Duel_Game.Instance().SetBuildWonder(false);
        }
        else
        {
            // Both numbers must be set. Since they are reset to -1 after sending, a second confirm
            // sends nothing until new values arrive.
            if (eraCardNo <= 0 || wonderCardNo <= 0)
            {
                return;
            }

            NetManager.Instance().netSendMsg.duel.SendBuildWonderCard(eraCardNo, wonderCardNo,
                Duel_WonderCardHelper.GetInstance().GetBuildWonderNeedRes(wonderCardNo, Duel_Game.Instance().GetSelfPlayerInfo()));

            Duel_Game.Instance().SetBuildWonder(false);
            Dismiss();

            eraCardNo = -1;
            wonderCardNo = -1;
        }
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
    }

    public void Closed()
    {
        if (Duel_Game.runMode != RunMode.Tutorial)
        {
            Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
            // Closing passes true to SetBuildWonder, while confirming passes false.
            Duel_Game.Instance().SetBuildWonder(true);
            Dismiss();
            Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        }
    }
}
