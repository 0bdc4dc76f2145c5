/*
 * Drives one score card on the table. InitTableCard or InitCommonCard loads the card record and
 * draws it through UpdateCardUI. UpdateState decides whether the local player may click the card
 * and whether its border lights. OnClickCard runs guard checks before opening the shared action
 * panel. The affordability test requires each of the master player's spice counts to be at least
 * the matching count in the card's content1 group; it appears in both UpdateState and OnClickCard,
 * so the two must stay in step. InitTableCard leaves enableClicked false until UpdateState(true)
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Spice_TableScoreCard : MonoBehaviour
{
    private Image[] imageIcons;
    private Text textScore;
    private Spice_CardData cardData;
    /// <summary>
    /// Passed to the action panel on click. InitCommonCard does not set it, so it keeps its
    /// previous value, which is 0 on a fresh component.
    /// </summary>
    private int placeIndex;                                  //table card index 
    private bool enableClicked;

    public void InitTableCard(int scoreCardid, int placeIndex)
    {
        this.placeIndex = placeIndex;
        cardData = Spice_CardHelper.Instance().GetCardDataByID(scoreCardid);
        UpdateCardUI(scoreCardid);
    }

    public void InitCommonCard(int scoreCardid)
    {
        cardData = Spice_CardHelper.Instance().GetCardDataByID(scoreCardid);
        UpdateCardUI(scoreCardid);
        UpdateState(false);
    }

    /// <summary>
    /// Guards run in order: watch or replay mode, then enableClicked, then the tutorial filter,
    /// then affordability. The first guard that fails returns without showing the panel.
    /// </summary>
    public void OnClickCard()
    {
        if (Spice_Game.Instance().IsRunMode(RunMode.Watch, RunMode.Replay))
        {
            return;
        }
        if (!enableClicked)
        {
            return;
        }

        // In the tutorial only card 47 at STEP_10 and card 51 at STEP_7 get through, and that
        // step's guide object is dismissed before the affordability check. Any other click is
        // dropped.
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            if (cardData.ID == 47 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_10))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_10);
            }
            else if (cardData.ID == 51 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_7))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_7);
            }
            else
            {
                return;
            }
        }

        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
        Spice_SpiceGroup needSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        // Each color is checked on its own, so a surplus of one color cannot cover a shortage of
        // another. A shortage shows a message and stops.
        if (playerData.spiceGroup.yellow_num < needSpiceGroup.yellow_num
            || playerData.spiceGroup.red_num < needSpiceGroup.red_num
            || playerData.spiceGroup.green_num < needSpiceGroup.green_num
            || playerData.spiceGroup.brown_num < needSpiceGroup.brown_num)
        {
            CommonFunc.ShowMessage("礼物不够哦!", 0);
            return;
        }
        Spice_Game.Instance().panelActionCard.Show(3, cardData.ID, placeIndex);
    }

    /// <summary>
    /// Re-gathers the icon slots and the score text on every call. Only type 3 cards get icons and
    /// a score drawn; other types keep the prefab's slots and text.
    /// </summary>
    public void UpdateCardUI(int scoreCardid)
    {
        cardData = Spice_CardHelper.Instance().GetCardDataByID(scoreCardid);

        Transform regionContainer = this.transform.Find("Region");
        imageIcons = new Image[regionContainer.childCount];
        for (int i = 0; i < regionContainer.childCount; i++)
        {
            imageIcons[i] = regionContainer.GetChild(i).GetComponent<Image>();
        }
        textScore = this.transform.Find("Text").GetComponent<Text>();

        this.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetScoreCardDesignByID(cardData.ID);

        if (cardData.type == 3)//score
        {
            Spice_SpiceGroup scoreGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
            int score = int.Parse(cardData.content2);
            UpdateScoreCard(scoreGroup, score);
        }
    }

    /// <summary>
    /// false locks and unlights the card whatever the turn. With true, the card is clickable only
    /// when the current user is the master user, and it lights only if that player can also afford
    /// it.
    /// </summary>
    public void UpdateState(bool enable)
    {
        if (!enable)
        {
            UpdateEnableClicked(false);
            UpdateLightState(false);
            return;
        }
        int masterUserid = Spice_Game.Instance().GetMasterUserid();
        int currentUserid = Spice_Game.Instance().GetCurrentUserid();
        
        UpdateEnableClicked(currentUserid == masterUserid);

        if (currentUserid == masterUserid)
        {
            Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(masterUserid);
            Spice_SpiceGroup playerSpiceGroup = playerData.spiceGroup;
            Spice_SpiceGroup needSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
            if (playerSpiceGroup.yellow_num >= needSpiceGroup.yellow_num && playerSpiceGroup.red_num >= needSpiceGroup.red_num
                && playerSpiceGroup.green_num >= needSpiceGroup.green_num && playerSpiceGroup.brown_num >= needSpiceGroup.brown_num)
            {
                UpdateLightState(true);
                return;
            }
            else
            {
                UpdateLightState(false);
            }
        }
        else
        {
            UpdateLightState(false);
        }
    }

    private void UpdateEnableClicked(bool enableClicked)
    {
        this.enableClicked = enableClicked;
    }

    /// <summary>
    /// Does nothing when the card has no Border child.
    /// </summary>
    private void UpdateLightState(bool isHighLight)
    {
        if (this.transform.Find("Border") == null)
        {
            return;
        }
        Image image = this.transform.Find("Border").GetComponent<Image>();
        image.gameObject.SetActive(isHighLight);
    }

    /// <summary>
    /// Fills slots the same way as the trader cards, but with six slots. Icons go in yellow, red,
    /// green, brown order, and slots after the last used one up to slot 5 are hidden. Example: 1
    /// green and 2 brown fill slots 0 to 2 and hide slots 3 to 5.
    /// </summary>
    public void UpdateScoreCard(Spice_SpiceGroup spiceGroup, int score)
    {
        int index = -1;
        for (int i = 0; i < spiceGroup.yellow_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.red_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.green_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.brown_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 6; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
        textScore.text = score.ToString();
    }

    public Spice_CardData GetTableScoreCardData()
    {
        return cardData;
    }

    public void Show()
    {
        this.transform.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.transform.gameObject.SetActive(false);
    }
}
