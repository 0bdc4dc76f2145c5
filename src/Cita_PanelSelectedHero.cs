/*
 * Shows the hero cards of a round and lets the local master player take one. PlayAnimPlaceHero
 * lays out every hero of heroRoles face down, pops them in one after another and locks selection.
 * ShowPlayerSelectedHero is then called for each chooser: it rebuilds freeHeroRoles from the
 * heroes not yet taken and shows them face up only to the master. OnClickedHero takes one click
 * from that list, and HideHero and GetSelectedHeroPosition address a card by hero id.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选英雄面板：hero n is objectHeroCards[n - 1]. The chooser sees the heroes still free, the other
/// players see their backs.
/// </summary>
public class Cita_PanelSelectedHero : MonoBehaviour
{
    public GameObject[] objectHeroCards;
    [SerializeField]
    private Text textHint;

    /// <summary>
    /// Set only when the chooser is the master user in online, single or tutorial mode; cleared
    /// after one accepted click, on layout and on dismiss, so a second click can't send again.
    /// </summary>
    private bool isSelectable = false;
    /// <summary>
    /// Hero ids the current chooser may take; OnClickedHero rejects any id not in it.
    /// </summary>
    private List<int> freeHeroRoles = new List<int>();

    /// <summary>
    /// 新一轮：把可选英雄牌背面朝上摆放到桌面，弃置的英雄放到牌桌上
    /// </summary>
    public void PlayAnimPlaceHero()
    {
        Cita_TableData tableData = Cita_Game.Instance().GetTableData();
        if (tableData == null)
        {
            return;
        }
        isSelectable = false;
        textHint.text = string.Empty;
        for (int i = 0; i < objectHeroCards.Length; i++)
        {
            // Card i stands for hero i + 1, so a hero id of 0 or above the array length is never
            // shown.
            bool isShow = tableData.heroRoles.Contains(i + 1);
            objectHeroCards[i].SetActive(isShow);
            if (isShow)
            {
                // Every card gets sprite 0, the same sprite the other players see while someone
                // chooses.
                objectHeroCards[i].GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(0);
                objectHeroCards[i].transform.localScale = Vector3.zero;
                // Each card grows from zero to full size in 0.3 s, card i starting 0.1 × i s late;
                // hero 4 (index 3) starts at 0.3 s and is full at 0.6 s.
                objectHeroCards[i].transform.DOScale(Vector3.one, 0.3f).SetDelay(0.1f * i);
            }
        }
        gameObject.SetActive(true);
        Cita_Game.Instance().panelTable.UpdateAbandonHero();
    }

    /// <summary>
    /// 某玩家开始选择英雄
    /// </summary>
    public void ShowPlayerSelectedHero(bool isLast, int userid)
    {
        Cita_TableData tableData = Cita_Game.Instance().GetTableData();
        if (tableData == null)
        {
            return;
        }
        freeHeroRoles.Clear();
        foreach (int heroid in tableData.heroRoles)
        {
            if (!tableData.selectedHeroRoles.Contains(heroid))
            {
                freeHeroRoles.Add(heroid);
            }
        }
        // With seven players the last chooser may also take the hidden hero.
        if (isLast && Cita_Game.Instance().panelPlayerList.Count == 7)
        {
            // Every id in hideHeroRoles is appended, not just one.
            freeHeroRoles.AddRange(tableData.hideHeroRoles);
        }

        bool isMaster = (userid == Cita_Game.Instance().GetMasterUserid());
        isSelectable = isMaster && Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single, RunMode.Tutorial);
        for (int i = 0; i < objectHeroCards.Length; i++)
        {
            bool isShow = freeHeroRoles.Contains(i + 1);
            objectHeroCards[i].SetActive(isShow);
            if (isShow)
            {
                objectHeroCards[i].transform.localScale = Vector3.one;
                // The master sees sprite i + 1 for hero i + 1; everyone else sees sprite 0.
                objectHeroCards[i].GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetHeroSprite(isMaster ? i + 1 : 0);
            }
        }

        if (isMaster)
        {
            textHint.text = "请选择您的英雄";
        }
        else
        {
            Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(userid);
            // A missing player record leaves only the suffix.
            textHint.text = (playerData != null ? playerData.nickName : string.Empty) + " 正在选择英雄";
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击英雄牌
    /// </summary>
    public void OnClickedHero(int heroid)
    {
        if (!isSelectable || !freeHeroRoles.Contains(heroid))
        {
            return;
        }
        isSelectable = false;
        Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
        // In the tutorial the guide plays the selection itself.
        if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Cita_GameGuide.Instance().OnStepFinish();
            return;
        }
        Cita_Game_SendMessage.Instance().SendSelectHeroRoleComplete(heroid);
    }

    /// <summary>
    /// userid is not used; heroid must lie in 1 to objectHeroCards.Length or the index throws.
    /// </summary>
    public Vector3 GetSelectedHeroPosition(int userid, int heroid)
    {
        return objectHeroCards[heroid - 1].transform.position;
    }

    /// <summary>
    /// 被选走或弃置的英雄从面板上拿走
    /// </summary>
    public void HideHero(int heroid)
    {
        objectHeroCards[heroid - 1].SetActive(false);
    }

    public void Dismiss()
    {
        isSelectable = false;
        gameObject.SetActive(false);
    }
}
