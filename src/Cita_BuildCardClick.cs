using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A building slot of the local player. Pressing enlarges the building; clicking the smithy (22)
/// or the laboratory (25) on the player's own turn offers the building's skill.
/// </summary>
public class Cita_BuildCardClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public float scaleSize = 2.0f;

    private int cardid = -1;    //-1 空位
    private bool isPointerDown = false;
    private Vector3 localScale = Vector3.one;
    private int sibling_index;

    public void UpdateBuildedCardId(int cardid)
    {
        this.cardid = cardid;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (cardid == -1 || isPointerDown)
        {
            return;
        }
        isPointerDown = true;
        localScale = transform.localScale;
        sibling_index = transform.GetSiblingIndex();
        transform.SetAsLastSibling();
        transform.DOScale(localScale * scaleSize, 0.2f);
    }

    /// <summary>
    /// Also called with null to put the slot back in its released state.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isPointerDown)
        {
            return;
        }
        isPointerDown = false;
        transform.DOScale(localScale, 0);
        transform.SetSiblingIndex(sibling_index);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (cardid != Cita_UniqueCardID.TieJiangPu && cardid != Cita_UniqueCardID.ShiYanShi)
        {
            return;
        }
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
        {
            return;
        }
        int masterUserid = Cita_Game.Instance().GetMasterUserid();
        if (Cita_Game.Instance().GetCurrentUserid() != masterUserid)
        {
            return;
        }
        // The card skill is offered once per turn, while its flag is still false.
        Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(masterUserid);
        int skillid = (cardid == Cita_UniqueCardID.TieJiangPu) ? Cita_PlayerData.CARD_SKILL_100 : Cita_PlayerData.CARD_SKILL_101;
        if (playerData == null || !playerData.cardSkill.ContainsKey(skillid.ToString()) || playerData.cardSkill[skillid.ToString()])
        {
            return;
        }
        Cita_Game.Instance().panelUseCardSkillHint.Show(cardid);
    }
}
