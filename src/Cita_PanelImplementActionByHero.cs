using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chooses the hero an assassin kills or a thief robs: hero n is buttonHeros[n - 1].
/// </summary>
public class Cita_PanelImplementActionByHero : MonoBehaviour
{
    [SerializeField]
    private Button[] buttonHeros;
    [SerializeField]
    private Text textTitle;

    private int skillid = -1;

    public void Show(int skillid)
    {
        this.skillid = skillid;
        textTitle.text = (skillid == Cita_Skill.Hero_Kill) ? "请选择要刺杀的角色" : "请选择要扒窃的角色";
        for (int i = 0; i < buttonHeros.Length; i++)
        {
            buttonHeros[i].GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(i + 1);
            buttonHeros[i].interactable = IsTargetHero(i + 1);
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The assassin may not target himself; the thief may not target the assassin, himself or the
    /// killed hero.
    /// </summary>
    private bool IsTargetHero(int heroid)
    {
        if (skillid == Cita_Skill.Hero_Kill)
        {
            return heroid != Cita_HeroRole.Killer;
        }
        Cita_TableData tableData = Cita_Game.Instance().GetTableData();
        return heroid != Cita_HeroRole.Killer && heroid != Cita_HeroRole.Thief
            && (tableData == null || heroid != tableData.killheroId);
    }

    public void OnClickedHero(int heroid)
    {
        if (!IsTargetHero(heroid))
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        Cita_SkillData skillData = new Cita_SkillData(skillid);
        skillData.targetHeroid = heroid;
        Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);
        Dismiss();
    }

    public void OnClickedCancel()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        Dismiss();
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
