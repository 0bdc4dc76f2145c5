using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The back of an innocent card. Clicking it draws the card: Jack draws his identity
/// (jack_choose_card), Holmes draws an alibi (holmes_choose_innocent). The room echoes the draw
/// to both players through ReceiveChooseInnocentMessage.
/// </summary>
public class MrJack_InnocentCardBack : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(BackCardClick);
    }

    void BackCardClick()
    {
        // The mask is up while the opponent acts.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            return;
        }
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
        // The card object is named after its role (MrJack_InnocentCardList.AddInnocentCard).
        ChessUnitKind kind = (ChessUnitKind)System.Enum.Parse(typeof(ChessUnitKind), transform.parent.name);

        JsonData jsonData = new JsonData();
        switch (MrJack_GameDefaultManager.Instance.Player_CMD)
        {
            case CMD.jack_choose_card:
                jsonData["action"] = "jack_choose_card";
                jsonData["jack_choose_card"] = (int)kind;
                break;
            case CMD.holmes_choose_innocent:
                jsonData["action"] = "holmes_choose_innocent";
                jsonData["holmes_choose_innocent"] = (int)kind;
                break;
            default:
                return;
        }
        transform.parent.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }

    /// <summary>
    /// Jack's identity is shown face up only to the player who drew it; an alibi is shown to
    /// both.
    /// </summary>
    public void ReceiveChooseInnocentMessage(string userid)
    {
        if (MrJack_GameDefaultManager.Instance.Player_CMD == CMD.jack_choose_card
            && userid != NetManager.Instance().userData.userid.ToString())
        {
            transform.parent.parent.GetComponent<CanvasGroup>().blocksRaycasts = false;
            return;
        }
        transform.parent.GetComponent<MrJack_InnocentRoleCard>().BackCardChoosed();
    }
}
