/*
 * Lists era card ids in Duel_EnhanceScrollView so that they can be viewed, one discarded card can
 * be built for free, or one opponent card can be destroyed. The scroll view reports the current
 * item through SelectItemEvent, which updates the position text and cardNo, and the build or
 * abandon button then sends cardNo to the server. The abandon path also needs SetAbandonCardType
 * to have set the opponent id and card type beforehand, or nothing is sent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelSeeOrBuildEraCards : MonoBehaviour {
 
	public Text textSort;
    public Text textTitle;
    public Button btnBuild;
    public Button btnAbandon;
    public Duel_EnhanceScrollView enhanceScrollView;

    /// <summary>
    /// Kept so that SelectItem can turn a scroll index into a card id.
    /// </summary>
    private int[] cardIDs;

    /// <summary>
    /// Starts at -1, and both send methods refuse values of zero or below, so nothing goes out
    /// before an item has been selected.
    /// </summary>
    private int cardNo = -1;
    private int oppo_playerid = -1;
    private int cardType = -1;

    /// <summary>
    /// Picks which action button and which title the panel shows.
    /// </summary>
    public enum SeeOrBuildType
    {
        SeeEraCard,                     //查看时代牌
        BuildEraCard,                  //免费建造时代牌
        AbandonOppoCard,            //摧毁对手牌库中的卡牌
    }

    public void Show(int[] cardIDs, SeeOrBuildType seeOrBuildType)
    {
        this.cardIDs = cardIDs;
        enhanceScrollView.SelectItemEvent += SelectItem;
        enhanceScrollView.Init(cardIDs);
        gameObject.SetActive(true);
        // Only the button that matches the mode is shown; SeeEraCard shows neither.
        btnBuild.gameObject.SetActive(seeOrBuildType==SeeOrBuildType.BuildEraCard);
        btnAbandon.gameObject.SetActive(seeOrBuildType == SeeOrBuildType.AbandonOppoCard);
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
        switch (seeOrBuildType)
        {
            case SeeOrBuildType.SeeEraCard:
                textTitle.text = string.Empty;
                textTitle.gameObject.SetActive(false);
                break;
            case SeeOrBuildType.BuildEraCard:
                textTitle.text = "请从弃牌堆中挑选一张卡牌免费建造";
                textTitle.gameObject.SetActive(true);
                break;
            case SeeOrBuildType.AbandonOppoCard:
                textTitle.text = "请摧毁对手一张卡牌";
                textTitle.gameObject.SetActive(true);
                break;
        }
    }

    public void SetAbandonCardType(int playerId, int cardType)
    {
        this.oppo_playerid = playerId;
        this.cardType = cardType;
    }

    /// <summary>
    /// Example: index 0 out of five cards shows "(1/5)" and selects the first id.
    /// </summary>
    public void SelectItem(int index)
    {
        textSort.text = "(" + (index + 1) + "/" + cardIDs.Length + ")";
        cardNo = cardIDs[index];
    }

    /// <summary>
    /// Destroys the scroll view's items so that the next Init starts from an empty list.
    /// </summary>
    public void Dismiss()
    {
        if (enhanceScrollView != null)
        {
            enhanceScrollView.DestroyPrefabsItems();
        }
        gameObject.SetActive(false);
    }

    public void OnCloseClicked()
    {
        Dismiss();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    /// <summary>
    /// Replay mode never sends; after sending, the panel hides but, unlike OnCloseClicked, does not
    /// report itself closed to Duel_Game.
    /// </summary>
    public void BuildEraCard()
    {
        if (Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }
        if (cardNo <= 0)
            return;
        NetManager.Instance().netSendMsg.duel.Send_BuildAbandonCard(cardNo);
        Dismiss();
    }

    public void AbandonOppoCard()
    {
        if (Duel_Game.runMode == RunMode.Replay)
        {
            return;
        }
        if (cardNo <= 0)
            return;
        // Both values come from SetAbandonCardType: the opponent id must be zero or more and the
        // card type above zero.
        if (oppo_playerid < 0 || cardType <= 0)
            return;
        NetManager.Instance().netSendMsg.duel.Send_AbandonOppoHandCard(oppo_playerid, cardNo, cardType);
        Dismiss();
    }

}
