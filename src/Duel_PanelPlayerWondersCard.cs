/*
 * Shows up to four wonder cards for one player, in child slots found by the path
 * "Content/PosN/WonderCardN", and keeps their beans in wonderCradBeans so that slot index and
 * array index match. InitPanel hides the slots and empties the array, AddCard fills the first
 * empty slot, and BuildFinished swaps in the built bean for a card number and shows its finished
 * marker. UpdateWonderCardHight asks Duel_WonderCardHelper for the build conditions of each
 * unbuilt card against a player's info and chooses a free, cost or unbuildable hint for it.
 * Clicking a slot opens Duel_PanelSeeOrBuildWonderCard and tells it whether this panel belongs to
 * the local player.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelPlayerWondersCard : MonoBehaviour
{
    /// <summary>
    /// spriteFree, spriteCost and spriteUntake are the circle sprites UpdateWonderCardHight picks
    /// from; spriteTextFree and spriteTextUnbuild go on the slot's ImageHint.
    /// </summary>
    [SerializeField]
    private Sprite spriteFree;
    [SerializeField]
    private Sprite spriteUntake;
    [SerializeField]
    private Sprite spriteCost;
    [SerializeField]
    private Sprite spriteTextFree;
    [SerializeField]
    private Sprite spriteTextUnbuild;

    public Duel_PanelSeeOrBuildWonderCard panelSeeOrBuildWonderCard;
    /// <summary>
    /// Compared with PlayerDiff.self when a slot is clicked, so the detail panel knows whether
    /// these are the local player's cards.
    /// </summary>
    public PlayerDiff playerDiff;
    /// <summary>
    /// Entry i belongs to the child "Pos i/WonderCard i", and null marks an empty slot; every loop
    /// runs over this array's length, so the scene needs a Pos child for each entry.
    /// </summary>
    public Duel_WonderCardBean[] wonderCradBeans = new Duel_WonderCardBean[4];


    /// <summary>
    /// Hides each card and its ImageCircle and nulls each entry, so the next AddCard starts filling
    /// at slot 0.
    /// </summary>
    public void InitPanel()
    {
        for (int index = 0; index < wonderCradBeans.Length; ++index)
        {
            transform.Find("Content/Pos" + index + "/WonderCard" + index).gameObject.SetActive(false);
            transform.Find("Content/Pos" + index + "/WonderCard" + index + "/ImageCircle").gameObject.SetActive(false);
            wonderCradBeans[index] = null;
        }
    }

    public void AddCard(Duel_WonderCardBean wonderCradBean)
    {
        if (wonderCradBean!=null)
        {
            // A card number that is already present is ignored, so repeated adds of the same card
            // never take a second slot.
            foreach (var cradBean in wonderCradBeans)
            {
                if (cradBean != null && wonderCradBean.cardNo == cradBean.cardNo)
                {
                    return;
                }
            }

            // The first null slot wins; when all four are filled, the card is dropped without
            // notice.
            for (int index = 0; index < wonderCradBeans.Length; ++index)
            {
                if (wonderCradBeans[index] == null)
                {
                    wonderCradBeans[index] = wonderCradBean;
                    // The finished marker follows isBuilt, so a card that arrives already built
                    // shows as built at once.
                    transform.Find("Content/Pos" + index + "/WonderCard" + index + "/ImageFinishedStatus").gameObject.SetActive(wonderCradBean.isBuilt);
                    transform.Find("Content/Pos" + index + "/WonderCard" + index + "/Image").GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(wonderCradBean.cardNo);
                    transform.Find("Content/Pos" + index + "/WonderCard" + index).gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Example: an unbuilt card with canTake and totalCost 3 gets spriteCost and the yellow text
    /// "3金" with the hint image hidden; totalCost 0 gets spriteFree and the free hint image; when
    /// canTake is false it gets spriteUntake and the unbuild hint image.
    /// </summary>
    public void UpdateWonderCardHight(Duel_PlayerInfo playerInfo)
    {
        // A null player leaves every hint as it was.
        if (playerInfo==null)
        {
            return;
        }
        for (int index = 0; index < wonderCradBeans.Length; ++index)
        {
            if (wonderCradBeans[index] != null && !wonderCradBeans[index].isBuilt)
            {
                var imageCircle = transform.Find("Content/Pos" + index + "/WonderCard" + index + "/ImageCircle").GetComponent<Image>();
                var textHint = transform.Find("Content/Pos" + index + "/WonderCard" + index + "/TextHint").GetComponent<Text>();
                var imageHint = transform.Find("Content/Pos" + index + "/WonderCard" + index + "/ImageHint").GetComponent<Image>();
                imageCircle.gameObject.SetActive(true);
                var buildResult = Duel_WonderCardHelper.GetInstance().BuildConditions(playerInfo, wonderCradBeans[index].cardNo);
                if (buildResult.canTake)
                {
                    if (buildResult.totalCost == 0)
                    {
                        imageCircle.sprite = spriteFree;
                        textHint.gameObject.SetActive(false);
                        imageHint.sprite = spriteTextFree;
                        imageHint.gameObject.SetActive(true);
                    }
                    else
                    {
                        imageCircle.sprite = spriteCost;
                        textHint.gameObject.SetActive(true);
                        textHint.text = string.Format("{0}金", buildResult.totalCost);
                        textHint.color = new Color(255,255,0,255);
                        imageHint.gameObject.SetActive(false);
                    }
                }
                else
                {
                    imageCircle.sprite = spriteUntake;
                    textHint.gameObject.SetActive(false);
                    imageHint.sprite = spriteTextUnbuild;
                    imageHint.gameObject.SetActive(true);
                }
            }
            else
            {
                // Empty or built slots lose both hints, but their circle keeps its last state
                // here; BuildFinished is what hides the circle of a built card.
                var textHint = transform.Find("Content/Pos" + index + "/WonderCard" + index + "/TextHint").GetComponent<Text>();
                textHint.gameObject.SetActive(false);
                var imageHint = transform.Find("Content/Pos" + index + "/WonderCard" + index + "/ImageHint").GetComponent<Image>();
                imageHint.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Matches on card number, stores the new bean and hides ImageCircle so the cost circle left by
    /// UpdateWonderCardHight goes away; it stops at the first match.
    /// </summary>
    public void BuildFinished(Duel_WonderCardBean wonderCradBean)
    {
        if (wonderCradBean!=null)
        {
            for (int index = 0; index < wonderCradBeans.Length; ++index)
            {
                if (wonderCradBeans[index].cardNo==wonderCradBean.cardNo)
                {
                    wonderCradBeans[index] = wonderCradBean;
                    wonderCradBeans[index] = wonderCradBean;
                    transform.Find("Content/Pos" + index + "/WonderCard" + index + "/ImageFinishedStatus").gameObject.SetActive(wonderCradBean.isBuilt);
                    transform.Find("Content/Pos" + index + "/WonderCard" + index + "/Image").GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(wonderCradBean.cardNo);
                    transform.Find("Content/Pos" + index + "/WonderCard" + index).gameObject.SetActive(true);
                    transform.Find("Content/Pos" + index + "/WonderCard" + index + "/ImageCircle").gameObject.SetActive(false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// In the tutorial only slot 2 responds, and it also advances the guide step; outside it,
    /// indices outside the array are ignored.
    /// </summary>
    public void OnClicked_SelectCard(int index)
    {
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            if (index==2)
            {
                panelSeeOrBuildWonderCard.Show(wonderCradBeans[index].cardNo, playerDiff == PlayerDiff.self);
                Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
                Duel_Guide.Instance().OnStepFinish();
            }
        }
        else
        {
            if (index < 0 || index > wonderCradBeans.Length - 1)
            {
                return;
            }
            panelSeeOrBuildWonderCard.Show(wonderCradBeans[index].cardNo, playerDiff == PlayerDiff.self);
            Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        }
    }

    /// <summary>
    /// World position of the card image in the slot with this index, using the same Pos/WonderCard
    /// numbering as the other methods.
    /// </summary>
    public Vector3 GetWonderCardPosition(int index)
    {
        Vector3 wonderCardPos = transform.Find("Content/Pos" + index + "/WonderCard" + index+"/Image").position;
        return wonderCardPos;
    }
}
