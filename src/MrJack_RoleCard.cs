using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One role card in the role card list. Clicking the face sends the pick; when the room echoes
/// it (ReceiveCardHadChoosed) the list slides away, _finishChoose tells the map, and the message
/// queue is released once the map has finished (FinishChooseEnd).
/// </summary>
public class MrJack_RoleCard : MonoBehaviour
{
    public ChessUnitKind chessUnitKind;

    public delegate void FinishChoose(ChessUnitKind chessUnitKind);
    public static event FinishChoose _finishChoose;

    //地图处理完选牌
    public static bool FinishChooseEnd;
    //角色卡片列表隐藏完毕
    public static bool HideRoleCardListEnd;

    void Start()
    {
        transform.Find("front").GetComponent<Button>().onClick.AddListener(FrontCardClick);
    }

    void FrontCardClick()
    {
        // The mask is up while the opponent acts.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            return;
        }
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // One pick per round: the list stops taking clicks until the next title change.
        transform.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;

        JsonData jsonData = new JsonData();
        jsonData["action"] = "player_choosed_card";
        jsonData["player_choosed_card"] = (int)chessUnitKind;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }

    public void ReceiveCardHadChoosed()
    {
        SetChoosed();

        FinishChooseEnd = false;
        HideRoleCardListEnd = false;
        MrJack_UICardListController.Instance.HideRoleCardList();
        StartCoroutine(WaitForChooseEnd());
    }

    IEnumerator WaitForChooseEnd()
    {
        yield return new WaitUntil(() => HideRoleCardListEnd);
        if (_finishChoose != null)
        {
            _finishChoose(chessUnitKind);
        }
        yield return new WaitUntil(() => FinishChooseEnd);
        MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
    }

    /// <summary>
    /// Restores a card that was already played before the reconnect; isjack is 1 when Jack
    /// played it.
    /// </summary>
    public void ResetRoleCard(int isjack)
    {
        SetChoosed();
    }

    //已被选择的卡片变灰且不可再选
    void SetChoosed()
    {
        Transform front = transform.Find("front");
        front.GetComponent<Button>().interactable = false;
        front.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
}
