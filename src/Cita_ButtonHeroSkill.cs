/*
 * Skill button bound to one skill id. UpdateHeroSkill stores the id and shows its description. A
 * click sends that id either to a panel that gathers the skill's targets or, for skills that need
 * no choice, straight to Cita_Game_SendMessage. Tutorial clicks only advance the guide, and modes
 * other than Online and Single ignore the click.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A skill button of the local player's hero. Clicking it uses the skill or opens what the skill
/// needs to choose first (a hero, cards, a player).
/// </summary>
public class Cita_ButtonHeroSkill : MonoBehaviour
{
    [SerializeField]
    private Text textSkill;

    /// <summary>
    /// Stays -1 until UpdateHeroSkill runs; a click before that falls to the default case and sends
    /// a skill with id -1.
    /// </summary>
    private int skillid = -1;

    public void UpdateHeroSkill(int skillid)
    {
        this.skillid = skillid;
        if (textSkill != null)
        {
            // Ids that GetSkillDescribe does not list give an empty label.
            textSkill.text = GetSkillDescribe(skillid);
        }
    }

    public void OnClickedSkill()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Cita_GameGuide.Instance().OnStepFinish();
            return;
        }
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
        {
            return;
        }

        Cita_PanelPlayerAction panelPlayerAction = Cita_Game.Instance().panelPlayerAction;
        Cita_PanelPlayer panelPlayer = Cita_Game.Instance().GetPanelPlayerByUserid(Cita_Game.Instance().GetMasterUserid());
        switch (skillid)
        {
            case Cita_Skill.Hero_Kill:
            case Cita_Skill.Hero_Steal:
                // Both skills pass their id to the same panel, which picks the target hero.
                Cita_Game.Instance().panelImplementActionByHero.Show(skillid);
                break;
            case Cita_Skill.Hero_ResetCards:
            case Cita_Skill.Hero_ExchangeCards:
                // The magician either discards cards from the hand or clicks a player to swap
                // hands with.
                panelPlayerAction.SavaMainButtonStatus();
                panelPlayerAction.Show(Cita_PlayerActionType.ActionReset);
                // Switches hand clicks to discard selection; cancelling sets them back to
                // Type_Build.
                panelPlayer.SetHandCardSelectedType(Cita_HandCardSelectedType.Type_Reset);
                Cita_Game.Instance().SetPanelPlayerHight(true, Cita_ClickPanelType.Type_ExchangeCards);
                break;
            case Cita_Skill.Hero_DestroyCard1:
                // Only highlights the players. The building to destroy is then chosen and sent
                // from Cita_PanelPreviewOrDestroyCard with this same skill id.
                Cita_Game.Instance().SetPanelPlayerHight(true, Cita_ClickPanelType.Type_DestroyCard);
                break;
            default:
                // Skills without a choice go out at once with only the skill id set.
                Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(new Cita_SkillData(skillid));
                break;
        }
    }

    private string GetSkillDescribe(int skillid)
    {
        switch (skillid)
        {
            case Cita_Skill.Hero_Kill: return Cita_Skill_Describe.Hero_Kill;
            case Cita_Skill.Hero_Steal: return Cita_Skill_Describe.Hero_Steal;
            case Cita_Skill.Hero_ResetCards: return Cita_Skill_Describe.Hero_ResetCards;
            case Cita_Skill.Hero_ExchangeCards: return Cita_Skill_Describe.Hero_ExchangeCards;
            case Cita_Skill.Hero_Tax_King: return Cita_Skill_Describe.Hero_Tax_King;
            case Cita_Skill.Hero_Crown: return Cita_Skill_Describe.Hero_Crown;
            case Cita_Skill.Hero_Tax_Monk: return Cita_Skill_Describe.Hero_Tax_Monk;
            case Cita_Skill.Hero_Guard: return Cita_Skill_Describe.Hero_Guard;
            case Cita_Skill.Hero_Tax_Businessman: return Cita_Skill_Describe.Hero_Tax_Businessman;
            case Cita_Skill.Hero_Trade: return Cita_Skill_Describe.Hero_Trade;
            case Cita_Skill.Hero_GainCards2: return Cita_Skill_Describe.Hero_GainCards2;
            case Cita_Skill.Hero_BuildCards3: return Cita_Skill_Describe.Hero_BuildCards3;
            case Cita_Skill.Hero_Tax_General: return Cita_Skill_Describe.Hero_Tax_General;
            case Cita_Skill.Hero_DestroyCard1: return Cita_Skill_Describe.Hero_DestroyCard1;
        }
        return string.Empty;
    }
}
