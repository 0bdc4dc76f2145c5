using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel of the four role cards of the day. The title says whose pick it is, and only the
/// picking player's list takes clicks.
/// </summary>
public class MrJack_RoleCardList : MonoBehaviour
{
    public void ChangeTitleWithCMD(CMD cmd)
    {
        Text titleTxt = transform.Find("Title/Text").gameObject.GetComponent<Text>();
        RoleKind picker;
        string order;
        switch (cmd)
        {
            case CMD.detective_choose_firstcard:
                picker = RoleKind.Detective;
                order = "第一张";
                break;
            case CMD.detective_choose_secondcard:
                picker = RoleKind.Detective;
                order = "第二张";
                break;
            case CMD.jack_choose_firstcard:
                picker = RoleKind.Jack;
                order = "第一张";
                break;
            case CMD.jack_choose_secondcard:
                picker = RoleKind.Jack;
                order = "第二张";
                break;
            default:
                return;
        }

        bool myPick = MrJack_GameDefaultManager.Instance._roleKind == picker;
        if (myPick)
            titleTxt.text = "请选择本天的" + order + "角色卡";
        else
            titleTxt.text = "对手正在选择中......";
        transform.Find("CardList").GetComponent<CanvasGroup>().blocksRaycasts = myPick;
    }
}
