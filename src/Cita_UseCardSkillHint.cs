/*
 * Shows a confirm dialog for two card skills and carries out the chosen one. Show maps card 22 to
 * skill 100 and card 25 to skill 101, sets the matching hint text and opens; any other id leaves
 * the dialog unchanged. ClickConfirm sends skill 100 at once, or for 101 opens action panel mode 3
 * and switches the current player's hand to abandon-card selection. Both buttons close through
 * Dismiss, which resets the skill to -1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Cita_UseCardSkillHint : MonoBehaviour
{
    private int cardKillid = -1;

    public void Show(int cardid)
    {
        if (cardid <= 0)
        {
            return;
        }
        if (cardid == 22)
        {
            this.cardKillid = 100;
        }
        else if (cardid == 25)
        {
            this.cardKillid = 101;
        }
        else
        {
            return;
        }
        Text component = base.transform.Find("Content/TextHint").GetComponent<Text>();
        switch (this.cardKillid)
        {
            case 100:
                component.text = "每回合1次，支付2枚金币，获得3张卡牌。";
                break;
            case 101:
                component.text = "每回合1次，丢弃1张手牌，获得2枚金币。";
                break;
        }
        base.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        base.gameObject.SetActive(false);
        this.cardKillid = -1;
    }

    public void ClickCancle()
    {
        // Buttons do nothing outside online and single-player modes, so the dialog stays open
        // there.
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
        {
            return;
        }   
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        this.Dismiss();
    }

    public void ClickConfirm()
    {
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        switch (this.cardKillid)
        {
            case 100:
                Cita_SkillData curSkillData = new Cita_SkillData(100);
                Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(curSkillData);
                break;
            case 101:
                // The main button state is saved before Show(3) changes the panel.
                Cita_Game.Instance().panelPlayerAction.SavaMainButtonStatus();
                Cita_Game.Instance().panelPlayerAction.Show(3);
                Cita_PanelPlayer panelPlayerByUserid = Cita_Game.Instance().GetPanelPlayerByUserid(Cita_Game.Instance().GetCurrentUserid());
                panelPlayerByUserid.SetHandCardSelectedType(Cita_HandCardSelectedType.Type_AbandonCard);
                break;
        }
        this.Dismiss();
    }
}
