/*
 * Shows a list of building ids in a fixed set of card images, in one of two modes.
 * ShowPreviewBuildedCards is read-only: clicks are ignored and the confirm button is hidden.
 * ShowDestroyCards remembers the target player and lets one card be selected. OnClickedConfirm
 * then sends Hero_DestroyCard1 with that player and card after a coin check. Both modes reset the
 * selection each time the panel opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a player's buildings, either to look at them or, for the general's skill, to choose the
/// building to destroy (paying its cost minus one).
/// </summary>
public class Cita_PanelPreviewOrDestroyCard : MonoBehaviour
{
    [SerializeField]
    private Image[] imageCards;
    [SerializeField]
    private GameObject[] objectSelectedFlags;
    [SerializeField]
    private Text textTitle;
    [SerializeField]
    private GameObject btnConfirm;

    /// <summary>
    /// A copy of the ids shown, so later changes to the caller's list do not change what gets
    /// selected.
    /// </summary>
    private List<int> cards = new List<int>();
    private bool isDestroy = false;
    /// <summary>
    /// -1 in preview mode; only ShowDestroyCards sets it.
    /// </summary>
    private int targetUserid = -1;
    private int selectedIndex = -1;

    public void ShowPreviewBuildedCards(List<int> cards)
    {
        isDestroy = false;
        targetUserid = -1;
        textTitle.text = "已建造的建筑";
        btnConfirm.SetActive(false);
        ShowCards(cards);
    }

    public void ShowDestroyCards(List<int> cards, int userid)
    {
        isDestroy = true;
        targetUserid = userid;
        textTitle.text = "请选择要摧毁的建筑";
        btnConfirm.SetActive(true);
        ShowCards(cards);
    }

    private void ShowCards(List<int> cards)
    {
        this.cards.Clear();
        this.cards.AddRange(cards);
        selectedIndex = -1;
        // Ids beyond imageCards.Length stay in cards but get no image.
        for (int i = 0; i < imageCards.Length; i++)
        {
            if (i < cards.Count)
            {
                imageCards[i].sprite = Cita_SpriteManager.Instance().GetCardSprite(cards[i]);
                imageCards[i].gameObject.SetActive(true);
            }
            else
            {
                imageCards[i].gameObject.SetActive(false);
            }
        }
        UpdateSelectedFlags();
        gameObject.SetActive(true);
    }

    private void UpdateSelectedFlags()
    {
        for (int i = 0; i < objectSelectedFlags.Length; i++)
        {
            // objectSelectedFlags is indexed like imageCards; a selectedIndex of -1 clears every
            // flag.
            objectSelectedFlags[i].SetActive(i == selectedIndex);
        }
    }

    /// <summary>
    /// 点击第index个建筑
    /// </summary>
    public void OnClickedCard(int index)
    {
        if (!isDestroy || index < 0 || index >= cards.Count)
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            // In the tutorial only the first click selects a card and advances the guide; later
            // clicks change nothing.
            if (selectedIndex == -1)
            {
                selectedIndex = index;
                UpdateSelectedFlags();
                Cita_GameGuide.Instance().OnStepFinish();
            }
            return;
        }
        selectedIndex = index;
        UpdateSelectedFlags();
    }

    /// <summary>
    /// 确认摧毁选中的建筑
    /// </summary>
    public void OnClickedConfirm()
    {
        if (!isDestroy || selectedIndex == -1)
        {
            return;
        }
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Cita_GameGuide.Instance().OnStepFinish();
            return;
        }
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
        {
            return;
        }

        // selectedIndex is below cards.Count here, because OnClickedCard checked the index against
        // it.
        int cardid = cards[selectedIndex];
        Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(Cita_Game.Instance().GetMasterUserid());
        // Destroying costs the building's cost minus one. A cost 6 building needs at least 5
        // coins, and a cost 1 building needs none.
        if (playerData.coin < Cita_CardHelper.Instance().GetCardDataByID(cardid).cost - 1)
        {
            CommonFunc.ShowMessage("金币不足，不能摧毁此建筑！");
            return;
        }
        Cita_SkillData skillData = new Cita_SkillData(Cita_Skill.Hero_DestroyCard1);
        skillData.targetUserid = targetUserid;
        skillData.destroyCardid = cardid;
        Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);
    }

    public void OnClickedClose()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        Dismiss();
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }
}
