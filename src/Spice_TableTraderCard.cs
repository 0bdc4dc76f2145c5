/*
 * Drives one trader card on the table. It draws the card's effect icons, shows the spices paid
 * onto it as child icons, shows a repeat count, and gates clicks that open the shared action
 * panel. InitTableCard and InitCommonCard store the Spice_TableTraderCardData, draw the face
 * through UpdateCardUI, and rebuild the paid-spice icons; UpdateState then sets clickability and
 * the highlight border. Unlike the score card, affordability here compares the master player's
 * total spice count against placeIndex. Spice icons created on the card are tracked in
 * objectSpiceOnCardList so that each rebuild can destroy the previous set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Spice_TableTraderCard : MonoBehaviour
{
    private Image[] imageIcons;
    /// <summary>
    /// The ID selects the card data and design. paySpiceOnCardList lists the spice indices shown on
    /// the card.
    /// </summary>
    private Spice_TableTraderCardData tableTraderCardData;
    /// <summary>
    /// Also the spice total the master player needs before the card lights or opens the panel.
    /// </summary>
    private int placeIndex;                                  //table card index 
    private bool enableClicked;

    /// <summary>
    /// Icons created by UpdateSpiceOnCard, kept so that the next rebuild can destroy them.
    /// </summary>
    private List<GameObject> objectSpiceOnCardList = new List<GameObject>();

    public void InitTableCard(Spice_TableTraderCardData tableTraderCardData, int placeIndex)
    {
        this.tableTraderCardData = tableTraderCardData;
        this.placeIndex = placeIndex;
        UpdateCardUI(tableTraderCardData);
        UpdateSpiceOnCard();
    }

    /// <summary>
    /// Draws the same face as InitTableCard, but locks clicks and turns off the border. placeIndex
    /// keeps its previous value.
    /// </summary>
    public void InitCommonCard(Spice_TableTraderCardData tableTraderCardData)
    {
        this.tableTraderCardData = tableTraderCardData;
        UpdateCardUI(tableTraderCardData);
        UpdateState(false);
        UpdateSpiceOnCard();
    }

    /// <summary>
    /// Guards run in order: watch or replay mode, then enableClicked, then the tutorial filter,
    /// then the spice total. The first guard that fails returns without sound or panel.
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
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            // During the tutorial only card 18 at STEP_2 is accepted, and its guide object is
            // dismissed before the cost check. Every other click is ignored.
            if (tableTraderCardData.ID == 18 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_2))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_2);
            }
            else
            {
                return;
            }
        }

        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
        Spice_SpiceGroup playerSpiceGroup = playerData.spiceGroup;
        // Colors are summed, so any mix of spices pays. Example: placeIndex 2 with 1 yellow and
        // none of the rest gives 1 < 2 and shows the message, while 1 yellow and 1 red passes.
        // placeIndex 0 always passes.
        int temp = playerSpiceGroup.yellow_num + playerSpiceGroup.red_num + playerSpiceGroup.green_num + playerSpiceGroup.brown_num;
        if (temp < placeIndex)
        {
            CommonFunc.ShowMessage("需要花费的礼物不够哦!", 0);
            return;
        }
        // The sound plays only after every guard has passed, just before the panel opens in mode
        // 1.
        Spice_AudioManager.Instance.PlayCartoonClickTraderCardAudio();
        Spice_Game.Instance().panelActionCard.Show(1, tableTraderCardData, placeIndex);
    }

    /// <summary>
    /// Stores the data again, so it can be called on its own to redraw the face for new data. It
    /// does not rebuild the paid-spice icons. Types other than 0, 1 and 2 skip the icon layout.
    /// </summary>
    public void UpdateCardUI(Spice_TableTraderCardData tableTraderCardData)
    {
        this.tableTraderCardData = tableTraderCardData;
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(tableTraderCardData.ID);

        Transform regionContainer = this.transform.Find("Region");
        imageIcons = new Image[regionContainer.childCount];
        for (int i = 0; i < regionContainer.childCount; i++)
        {
            imageIcons[i] = regionContainer.GetChild(i).GetComponent<Image>();
        }

        this.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetTraderCardDesignByID(tableTraderCardData.ID);

        switch (cardData.type)
        {
            case 0://produce
                {
                    Spice_SpiceGroup tempSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                    UpdateProduce(tempSpiceGroup);
                }
                break;

            case 1: //upgrade
                {
                    // content1 is parsed as the upgrade count. A non-numeric value throws
                    // FormatException.
                    int temp = int.Parse(cardData.content1);
                    UpdateUpgrade(temp);
                }
                break;

            case 2://transform
                {
                    Spice_SpiceGroup tempSpiceGroup1 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                    Spice_SpiceGroup tempSpiceGroup2 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);
                    UpdateTransform(tempSpiceGroup1, tempSpiceGroup2);
                }
                break;
        }
    }

    /// <summary>
    /// false locks and unlights the card. With true, the card is clickable only on the master
    /// player's turn, and it lights only when that player's total spice count is at least
    /// placeIndex, matching the OnClickCard check.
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
            int playerSpiceNum = playerSpiceGroup.yellow_num + playerSpiceGroup.red_num + playerSpiceGroup.green_num + playerSpiceGroup.brown_num;
            if (playerSpiceNum >= placeIndex)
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
    /// Skipped when the card has no Border child.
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
    /// Fills slots from 0 with cardSpice sprites 0 to 3 in yellow, red, green, brown order, then
    /// hides the rest up to slot 8. Example: 1 red and 1 brown fill slots 0 and 1 and hide slots 2
    /// to 8. Region needs at least nine Image children, or the hiding loop throws.
    /// </summary>
    public void UpdateProduce(Spice_SpiceGroup spiceGroup)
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
        for (int i = index + 1; i < 9; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Slot 0 gets cardSpice sprite 4 and the next num slots get sprite 6. Example: num 3 fills
    /// slots 0 to 3 and hides slots 4 to 8.
    /// </summary>
    public void UpdateUpgrade(int num)
    {
        int index = -1;
        //upgrade
        index++;
        imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(4);
        imageIcons[index].gameObject.SetActive(true);

        for (int i = 0; i < num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(6);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 9; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws the first group, a cardSpice sprite 5 divider, then the second group, and hides the
    /// rest up to slot 8. Example: 3 yellow then 1 green puts sprite 0 in slots 0 to 2, sprite 5 in
    /// slot 3, sprite 2 in slot 4, and hides slots 5 to 8.
    /// </summary>
    public void UpdateTransform(Spice_SpiceGroup spiceGroup1, Spice_SpiceGroup spiceGroup2)
    {
        int index = -1;
        for (int i = 0; i < spiceGroup1.yellow_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.red_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.green_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.brown_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        // The divider is placed even when the first group is empty.
        index++;
        imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(5);
        imageIcons[index].gameObject.SetActive(true);

        for (int i = 0; i < spiceGroup2.yellow_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.red_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.green_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.brown_num; i++)
        {
            index++;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 9; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the paid-spice icons from tableTraderCardData.paySpiceOnCardList, so
    /// tableTraderCardData must be set first. That is why the Init methods call this after storing
    /// it.
    /// </summary>
    public void UpdateSpiceOnCard()
    {
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform spiceOnCardContainer = this.transform.Find("SpiceHeapOnCard");
        if (spiceOnCardContainer != null)
        {
            // Destroy takes effect only at the end of the frame, so unparenting first takes the
            // old icons out of the container right away. It also unparents any other children the
            // container has.
            spiceOnCardContainer.DetachChildren();
        }
        // Destroys the icons from the previous rebuild and empties the list, so the list tracks
        // only the new set.
        if (objectSpiceOnCardList != null && objectSpiceOnCardList.Count > 0)
        {
            for (int i = 0; i < objectSpiceOnCardList.Count; i++)
            {
                GameObject.Destroy(objectSpiceOnCardList[i]);
            }
            objectSpiceOnCardList.Clear();
        }
        for (int i = 0; i < tableTraderCardData.paySpiceOnCardList.Count; i++)
        {
            // One icon per list entry. Each entry is a spice index passed to GetSpiceSprite with
            // isLittle false, which reads spice[index + 5].
            GameObject spiceOnCardObject = GameObject.Instantiate(Spice_PrefabsManager.Instance().spiceOnCard);
            spiceOnCardObject.transform.SetParent(spiceOnCardContainer);
            // Multiplies the scale the object has after parenting by the canvas scale, component
            // by component.
            spiceOnCardObject.transform.localScale = Vector3.Scale(spiceOnCardObject.transform.localScale, canvasTransform.localScale);
            Image imageIcon = spiceOnCardObject.transform.GetComponent<Image>();

            imageIcon.sprite = Spice_SpriteManager.Instance().GetSpiceSprite(false, tableTraderCardData.paySpiceOnCardList[i]);

            objectSpiceOnCardList.Add(spiceOnCardObject);
        }
    }

    /// <summary>
    /// Does the same rebuild from a given list. The stored tableTraderCardData is not changed, so a
    /// later UpdateSpiceOnCard() call goes back to the stored list. A null list leaves the current
    /// icons in place.
    /// </summary>
    public void UpdateSpiceOnCard(List<int> paySpiceOnCardList)
    {
        if (paySpiceOnCardList == null)
        {
            return;
        }
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform spiceOnCardContainer = this.transform.Find("SpiceHeapOnCard");
        if (spiceOnCardContainer != null)
        {
            spiceOnCardContainer.DetachChildren();
        }
        if (objectSpiceOnCardList != null && objectSpiceOnCardList.Count > 0)
        {
            for (int i = 0; i < objectSpiceOnCardList.Count; i++)
            {
                GameObject.Destroy(objectSpiceOnCardList[i]);
            }
            objectSpiceOnCardList.Clear();
        }
        for (int i = 0; i < paySpiceOnCardList.Count; i++)
        {
            GameObject spiceOnCardObject = GameObject.Instantiate(Spice_PrefabsManager.Instance().spiceOnCard);
            spiceOnCardObject.transform.SetParent(spiceOnCardContainer);
            spiceOnCardObject.transform.localScale = Vector3.Scale(spiceOnCardObject.transform.localScale, canvasTransform.localScale);
            Image imageIcon = spiceOnCardObject.transform.GetComponent<Image>();

            imageIcon.sprite = Spice_SpriteManager.Instance().GetSpiceSprite(false, paySpiceOnCardList[i]);

            objectSpiceOnCardList.Add(spiceOnCardObject);
        }
    }

    public Spice_TableTraderCardData GetTableTraderCardData()
    {
        return tableTraderCardData;
    }

    public void Show()
    {
        this.transform.gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        this.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// The Repeat object shows only for counts above one; one, zero or negative values hide it.
    /// </summary>
    public void ShowTransformTimes(int times)
    {
        if (times > 1)
        {
            UpdateUITransformTimes(times);
            this.transform.Find("Repeat").gameObject.SetActive(true);
        }
        else
        {
            this.transform.Find("Repeat").gameObject.SetActive(false);
        }
    }

    public void DismissTransformTimes()
    {
        this.transform.Find("Repeat").gameObject.SetActive(false);
    }

    /// <summary>
    /// Draws the count as an x sign plus digits from repeatNumBig, whose index is the digit itself,
    /// so it needs entries 0 to 9. For 10 and above the tens digit is clamped to 9: 23 shows 2 and
    /// 3, while 123 shows 9 and 3. For 2 to 9 only the ones digit shows. One or less hides all
    /// three images.
    /// </summary>
    private void UpdateUITransformTimes(int times)
    {
        Image imageX = this.transform.Find("Repeat/Image_x").GetComponent<Image>();
        Image image10 = this.transform.Find("Repeat/Image_10").GetComponent<Image>();
        Image image1 = this.transform.Find("Repeat/Image_1").GetComponent<Image>();

        imageX.gameObject.SetActive(true);

        if (times >= 10)
        {
            image10.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times / 10 > 9 ? 9 : times / 10);
            image1.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times % 10);

            image10.gameObject.SetActive(true);
            image1.gameObject.SetActive(true);
        }
        else if (times > 1)
        {
            image1.sprite = Spice_SpriteManager.Instance().GetRepeatNumBigSprite(times % 10);

            image1.gameObject.SetActive(true);
            image10.gameObject.SetActive(false);
        }
        else
        {
            imageX.gameObject.SetActive(false);
            image1.gameObject.SetActive(false);
            image10.gameObject.SetActive(false);
        }
    }
}
