/*
 * Drives the local player's action buttons. Show picks which of the three sub-views is active. The
 * main view's buttons lock themselves before sending, so one click sends one request, and the
 * skill views send through Cita_Game_SendMessage. Before the reset view opens,
 * SavaMainButtonStatus records the three main buttons so OnClickedResetCancel can put them back;
 * the abandon actions reuse that cancel path. In tutorial mode the main buttons only advance the
 * guide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Action buttons of the local player. Main view (Cita_PlayerActionType.ActionMain): take coin or
/// card, build, end the action. Reset view: confirm or cancel the magician's skill. Abandon
/// view: confirm or cancel the discard of the laboratory's skill.
/// </summary>
public class Cita_PanelPlayerAction : MonoBehaviour
{
    [SerializeField]
    private GameObject objectMain;
    [SerializeField]
    private GameObject objectReset;
    [SerializeField]
    private GameObject objectAbandon;

    [SerializeField]
    private Button btnCoinOrCard;
    [SerializeField]
    private Button btnBuildCard;
    [SerializeField]
    private Button btnActionStop;

    //技能操作前主按钮的状态
    private bool savedCoinOrCardEnable;
    private bool savedBuildCardEnable;
    private bool savedActionStopEnable;

    public void Show()
    {
        Show(Cita_PlayerActionType.ActionMain);
    }

    public void Show(int actionType)
    {
        // For a known type exactly one sub-view is active; any other value hides all three but
        // still shows the panel.
        objectMain.SetActive(actionType == Cita_PlayerActionType.ActionMain);
        objectReset.SetActive(actionType == Cita_PlayerActionType.ActionReset);
        objectAbandon.SetActive(actionType == Cita_PlayerActionType.ActionAbandonCard);
        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    public void SetBtnCoinOrCardClickEnable(bool enable)
    {
        btnCoinOrCard.interactable = enable;
    }

    public void SetBtnBuildCardClickEnable(bool enable)
    {
        btnBuildCard.interactable = enable;
    }

    public void SetBtnActionStopClickEnable(bool enable)
    {
        btnActionStop.interactable = enable;
    }

    /// <summary>
    /// 保存主按钮状态，技能操作结束后恢复
    /// </summary>
    public void SavaMainButtonStatus()
    {
        // Must run before the view switches, because the values captured here are what
        // RestoreMainButtonStatus writes back.
        savedCoinOrCardEnable = btnCoinOrCard.interactable;
        savedBuildCardEnable = btnBuildCard.interactable;
        savedActionStopEnable = btnActionStop.interactable;
    }

    private void RestoreMainButtonStatus()
    {
        // Without an earlier save the fields are still false, so all three buttons come back
        // disabled.
        btnCoinOrCard.interactable = savedCoinOrCardEnable;
        btnBuildCard.interactable = savedBuildCardEnable;
        btnActionStop.interactable = savedActionStopEnable;
    }

    private Cita_PanelPlayer GetMasterPanelPlayer()
    {
        return Cita_Game.Instance().GetPanelPlayerByUserid(Cita_Game.Instance().GetMasterUserid());
    }

    /// <summary>
    /// 拿金币或者拿牌
    /// </summary>
    public void OnClickedCoinOrCard()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Cita_GameGuide.Instance().OnStepFinish();
            return;
        }
        Cita_Game.Instance().panelSelectCoinOrCardAction.Show();
    }

    /// <summary>
    /// 建造选中的手牌
    /// </summary>
    public void OnClickedBuildCard()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Cita_GameGuide.Instance().OnStepFinish();
            return;
        }

        Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(Cita_Game.Instance().GetMasterUserid());
        List<int> selectedCards = GetMasterPanelPlayer().GetSelectedCardid();
        // Nothing is sent without player data or a selected card.
        if (playerData == null || selectedCards.Count <= 0)
        {
            CommonFunc.ShowMessage("请选择要建造的建筑！");
            return;
        }

        // Only the first selected card is built.
        int cardid = selectedCards[0];
        Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
        // A type 4 building costs one coin less once card 23 is built.
        int cost = (cardData.type == Cita_CardType.Special && playerData.buildCards.Contains(Cita_UniqueCardID.GongChang)) ? cardData.cost - 1 : cardData.cost;
        if (playerData.coin < cost)
        {
            CommonFunc.ShowMessage("金币不足，不能建造此建筑！");
            return;
        }
        // 采石场(27)可以重复建造
        if (playerData.buildCards.Contains(cardid) && !playerData.buildCards.Contains(Cita_UniqueCardID.CaiShiChang))
        {
            CommonFunc.ShowMessage("不能建造相同的建筑！");
            return;
        }

        // Disabled before sending, so a second click cannot send the same build twice. This class
        // turns it back on only through SetBtnBuildCardClickEnable or RestoreMainButtonStatus.
        SetBtnBuildCardClickEnable(false);
        Cita_Game_SendMessage.Instance().SendPlayerActionBuildCard(cardid);
    }

    /// <summary>
    /// 结束行动
    /// </summary>
    public void OnClickedActionStop()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Cita_GameGuide.Instance().OnStepFinish();
            return;
        }

        Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(Cita_Game.Instance().GetMasterUserid());
        if (playerData == null)
        {
            return;
        }
        // Locked first, like the build button, so the end of the action is sent only once.
        SetBtnActionStopClickEnable(false);
        Cita_Game_SendMessage.Instance().SendPlayerActionComplete(playerData.heroid);
    }

    /// <summary>
    /// 法师：确认丢弃选中的手牌并重新抽取
    /// </summary>
    public void OnClickedResetConfirm()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        List<int> selectedCards = GetMasterPanelPlayer().GetSelectedCardid();
        // An empty selection keeps the reset view open; swapping hands with a player is not sent
        // from this handler.
        if (selectedCards.Count <= 0)
        {
            CommonFunc.ShowMessage("请选择要丢弃的手牌，或者点击一位玩家交换手牌！");
            return;
        }
        Cita_SkillData skillData = new Cita_SkillData(Cita_Skill.Hero_ResetCards);
        // The selected ids go in cards; the Card_ShiYanShi handler below uses abandonCards
        // instead.
        skillData.cards = selectedCards;
        Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);
    }

    /// <summary>
    /// 取消技能操作，恢复主按钮
    /// </summary>
    public void OnClickedResetCancel()
    {
        // Plays no sound; the abandon handlers play their own before calling it. It restores the
        // saved buttons, returns to the main view, clears the player highlights and sets hand
        // clicks back to build selection.
        RestoreMainButtonStatus();
        Show(Cita_PlayerActionType.ActionMain);
        Cita_Game.Instance().SetPanelPlayerHight(false, Cita_ClickPanelType.None);
        Cita_PanelPlayer panelPlayer = GetMasterPanelPlayer();
        if (panelPlayer != null)
        {
            panelPlayer.SetHandCardSelectedType(Cita_HandCardSelectedType.Type_Build);
        }
    }

    /// <summary>
    /// 实验室：确认丢弃选中的手牌
    /// </summary>
    public void OnClickedAbandonConfirm()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        List<int> selectedCards = GetMasterPanelPlayer().GetSelectedCardid();
        if (selectedCards.Count <= 0)
        {
            CommonFunc.ShowMessage("请选择要丢弃的手牌！");
            return;
        }
        Cita_SkillData skillData = new Cita_SkillData(Cita_Skill.Card_ShiYanShi);
        skillData.abandonCards = selectedCards;
        Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);
        // Unlike the reset confirm, this returns to the main view right after sending.
        OnClickedResetCancel();
    }

    public void OnClickedAbandonCancel()
    {
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        OnClickedResetCancel();
    }
}
