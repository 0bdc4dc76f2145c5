/*
 * Draws a player's trader card face from its card record. Init looks up the card data by ID,
 * gathers the Image children of the "Region" object into imageIcons, and sets the card's own
 * sprite to its design. It then branches on the card type to one of three layout methods. Each
 * layout method writes icons into consecutive slots starting at slot 0, then hides every later
 * slot up to slot 8, so the visibility of slots 0 through 8 is set on every redraw. Init must run
 * before any Update method, and Region needs at least nine Image children.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Spice_PlayerTraderCard : MonoBehaviour
{
    /// <summary>
    /// Slot i is Region's child i. An entry is null where that child has no Image.
    /// </summary>
    private Image[] imageIcons;
    private Spice_CardData cardData;

    public void Init(int traderCardid)
    {
        cardData = Spice_CardHelper.Instance().GetCardDataByID(traderCardid);

        Transform regionContainer = this.transform.Find("Region");
        imageIcons = new Image[regionContainer.childCount];
        for (int i = 0; i < regionContainer.childCount; i++)
        {
            imageIcons[i] = regionContainer.GetChild(i).GetComponent<Image>();
        }

        this.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetTraderCardDesignByID(cardData.ID);

        // Types other than 0, 1 and 2 skip the layout, so the icon slots keep whatever state the
        // prefab gave them.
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
                // content1 holds the upgrade count as text. int.Parse throws FormatException if it
                // is not a whole number.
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
    /// Places one sprite per unit in the order yellow, red, green, brown, using cardSpice sprites 0
    /// to 3. Example: 2 yellow and 1 red put sprite 0 in slots 0 and 1, sprite 1 in slot 2, and
    /// hide slots 3 to 8.
    /// </summary>
    public void UpdateProduce(Spice_SpiceGroup spiceGroup)
    {
        // index is the last filled slot, so -1 means none yet. Each loop increments it before
        // writing.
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
        // Hides the slots after the last filled one, up to slot 8. Placing more icons than Region
        // has children throws IndexOutOfRangeException before this point.
        for (int i = index + 1; i < 9; i++)
        {
            index++;
            imageIcons[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Puts cardSpice sprite 4 in slot 0, then num copies of sprite 6. Example: num 2 fills slots 0
    /// to 2 and hides 3 to 8; num 0 shows only slot 0.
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
    /// Shows the first group, then cardSpice sprite 5 as a divider, then the second group, each
    /// group in yellow, red, green, brown order. Example: 2 yellow then 1 red puts sprite 0 in
    /// slots 0 and 1, sprite 5 in slot 2, sprite 1 in slot 3, and hides slots 4 to 8.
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
        // The divider is placed even when the first group is empty; in that case it lands in slot
        // 0.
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
}
