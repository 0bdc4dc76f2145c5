/*
 * Shows one trader card in a player's hand and handles clicks on it. Init loads the card's data,
 * collects the icon images under the Region child and fills them by card type. The types are
 * produce, upgrade, exchange and score. UpdateState reads Spice_Game to decide whether the card is
 * clickable and highlighted, and OnClickCard then opens the matching action or upgrade panel. In
 * tutorial mode a click goes through only for the card the current guide step expects, and it
 * tells Spice_GameGuide to hide that step's prompt.
 */
using UnityEngine;
using UnityEngine.UI;

 

public class Spice_HandTraderCard : MonoBehaviour 
{


    /// <summary>
    /// Filled by Init from the children of Region, replacing any assigned array; the Update methods
    /// write into it by slot index.
    /// </summary>
    public Image[] imageIcons;

    private Spice_CardData cardData;
    /// <summary>
    /// Starts false, so clicks are ignored until UpdateState(true) runs while it is the local
    /// player's turn.
    /// </summary>
    private bool enableClicked = false;

    public void Init(int traderCardid)
    {
        
        // Every other method reads cardData, so Init must run first.
        this.cardData = Spice_CardHelper.Instance().GetCardDataByID(traderCardid);
         
        Transform region = transform.Find("Region");

        imageIcons = new Image[region.childCount];

        for (int i = 0; i < region.childCount; i++)
        {
            imageIcons[i] = region.GetChild(i).GetComponent<Image>();
        }

        // The card face sprite is looked up by card id, and icons are then drawn over it according
        // to type.
        this.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetTraderCardDesignByID(this.cardData.ID);

        // type decides how content1 and content2 are read. Types 0 and 3 read a spice group from
        // content1, and type 3 also reads a score from content2. Type 1 reads an integer count,
        // and type 2 reads a pair of spice groups. Other types draw no icons, and int.Parse throws
        // if the text is not a number.
        switch (cardData.type)
        {
            case 0:
                UpdateProduce(Spice_CardHelper.Instance().GetSpiceGroup(this.cardData.content1 ));
                break;
            case 1:
                UpdateUpgrade(int.Parse(this.cardData.content1));
                break;
            case 2:
                UpdateTransform(Spice_CardHelper.Instance().GetSpiceGroup(this.cardData.content1), Spice_CardHelper.Instance().GetSpiceGroup(this.cardData.content2));
                break;
            case 3:
                UpdateScoreCard(Spice_CardHelper.Instance().GetSpiceGroup(this.cardData.content1),int.Parse(this.cardData.content2));
                break;
        }
     }

    public void OnClickCard()
    {
        // Watch and replay modes never act on clicks.
        if(Spice_Game.Instance().IsRunMode(RunMode.Watch,RunMode.Replay ))
        {
            return;
        }

        //防止快速点击
        if (enableClicked == false)
        {
            return;
        }


        // In tutorial mode only three card/step pairs get through: card 1 at STEP_4, card 2 at
        // STEP_5 and card 18 at STEP_3. Any other click is dropped. Only the STEP_5 case also
        // finishes the step from here.
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial ))
        {
            if (cardData.ID == 1 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_4))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_4);
            }
            else if (cardData.ID == 2 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_5))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_5);
                Spice_GameGuide.Instance().OnStepFinish(Spice_GameGuide.GuideStep.STEP_5);
            }
            else if (cardData.ID == 18 && Spice_GameGuide.Instance().IsStepNum(Spice_GameGuide.GuideStep.STEP_3))
            {
                Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_3);
            }
            else
            {
                return;
            }
        }

        // The local player's data is found through the master user id and used for the exchange
        // check below.
        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());
        Spice_SpiceGroup costSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);


        switch (cardData.type)
        {
            //交易商品
            case 0:
                // Produce cards open the action card panel with INCREMENT and this card's id.
                Spice_Game.Instance().panelActionCard.Show((int)ActionType.INCREMENT, cardData.ID);
                break;
            //交换香料
            case 2:
                // Exchange needs at least the card's content1 amount in each colour. For example,
                // a cost of 2 yellow with only 1 held shows a message and stops before any panel
                // opens.
                if (playerData.spiceGroup.yellow_num < costSpiceGroup.yellow_num
                 || playerData.spiceGroup.red_num < costSpiceGroup.red_num
                 || playerData.spiceGroup.green_num < costSpiceGroup.green_num
                 || playerData.spiceGroup.brown_num < costSpiceGroup.brown_num)
                {
                    CommonFunc.ShowMessage("礼物不够哦！");
                    return;
                }
                Spice_Game.Instance().panelActionCard.Show((int)ActionType.INCREMENT, cardData.ID);
                break;
            //提升香料等级
            case 1:
                

                // Upgrade cards open the upgrade panel keyed by card id; type 3 cards have no
                // click action.
                Spice_Game.Instance().panelSpiceUpgrade.Show(cardData.ID);
                break;
        }
    }
    
    //更新卡牌状态
    public void UpdateState(bool enable)
    {
        // A disabled card neither responds to clicks nor shows its border.
        if(enable == false)
        {
            UpdateEnableClicked(false);
            UpdateLightState(false);
        }
        else
        {
            int masterUserid = Spice_Game.Instance().GetMasterUserid();

            int currentUserid = Spice_Game.Instance().GetCurrentUserid();
            //只有轮到自己的回合
            UpdateEnableClicked(currentUserid == masterUserid);

            // Highlight is possible only on the local player's own turn.
            if (currentUserid == masterUserid)
            {
                Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(masterUserid);

                // Holds the spice the player currently has, which is compared against the card's
                // content1 group below.
                Spice_SpiceGroup costSpiceGroup = playerData.spiceGroup;

                //如果是交换卡，判断香料的数量是否足够,足够则高亮
                if (this.cardData.type == (int)TraderCardType.SWAP)
                {
                    Spice_SpiceGroup spiceGruopCost = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);

                    // Every colour held must be at least the card's amount; a single short colour
                    // turns the highlight off.
                    if (costSpiceGroup.yellow_num >= spiceGruopCost.yellow_num
                     && costSpiceGroup.red_num >= spiceGruopCost.red_num
                     && costSpiceGroup.green_num >= spiceGruopCost.green_num
                     && costSpiceGroup.brown_num >= spiceGruopCost.brown_num)
                    {
                        UpdateLightState(true);
                    }
                    else
                    {
                        UpdateLightState(false);
                    }
                }
                //其他卡可以高亮
                else
                {
                    UpdateLightState(true);
                }
            }
            else
            {
                UpdateLightState(false);
            }
        }
    }


    private void UpdateEnableClicked(bool enableClicked)
    {
        this.enableClicked = enableClicked;
    }

    //更新卡牌是否高亮。可以点击的牌是高亮
    private void UpdateLightState(bool isHighLight)
    {
        // A card without a Border child skips highlighting.
        if(this.transform.Find("Border") == null)
        {
            return;
        }
        Image border = this.transform.Find("Border").GetComponent<Image>();
        border.gameObject.SetActive(isHighLight);
    }

    //交易商品类型
    public void UpdateProduce(Spice_SpiceGroup spiceGroup)
    {
        // Slots fill in order yellow, red, green and brown with sprites 0 to 3, and count tracks
        // the last slot filled. For example, 2 yellow and 1 red fill slots 0 to 2. Region needs at
        // least nine children, and the total must not exceed nine.
        int count = -1;
        for (int i = 0; i < spiceGroup.yellow_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup.red_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup.green_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup.brown_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[count].gameObject.SetActive(true);
        }

        // Hides every slot after the last filled one, up to slot 8; in the example above, slots 3
        // to 8.
        for(int i = count + 1; i< 9; i++)
        {
            count ++;
            imageIcons[count].gameObject.SetActive(false);
        }
    }

    //提升香料等级类型
    public void UpdateUpgrade(int num)
    {

        // Slot 0 always gets sprite 4 and the next num slots get sprite 6. With num 2, slots 0 to
        // 2 are filled and 3 to 8 are hidden.
        int count = -1;

        //金币
        count++;
        imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(4);
        imageIcons[count].gameObject.SetActive(true);


        for (int i = 0; i < num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(6);
            imageIcons[count].gameObject.SetActive(true);
        }


        for (int i = count + 1; i < 9; i++)
        {
            count ++;
            imageIcons[count].gameObject.SetActive(false);
        }
    }

    //交换香料类型
    public void UpdateTransform(Spice_SpiceGroup spiceGroup1,Spice_SpiceGroup spiceGroup2)
    {

        // Given spice comes first, then one slot with sprite 5, then received spice. For example,
        // 2 yellow for 1 red fills slots 0 and 1 with yellow, puts sprite 5 in slot 2 and red in
        // slot 3, and hides slots 4 to 8.
        int count = -1;

        //付出
        for (int i = 0; i < spiceGroup1.yellow_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup1.red_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup1.green_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup1.brown_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[count].gameObject.SetActive(true);
        }


        //交换
        count++;
        imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(5);
        imageIcons[count].gameObject.SetActive(true);

        //收到
        for (int i = 0; i < spiceGroup2.yellow_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup2.red_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup2.green_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup2.brown_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = count + 1; i < 9; i++)
        {
            ++count;
            imageIcons[count].gameObject.SetActive(false);
        }

    }

    //计分卡类型
    public void UpdateScoreCard(Spice_SpiceGroup spiceGroup,int score)
    {
        // Fills icons from slot 0 in the same colour order as UpdateProduce, but the hiding loop
        // below only covers slots up to index 5.
        int count = -1;

        for (int i = 0; i < spiceGroup.yellow_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup.red_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup.green_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[count].gameObject.SetActive(true);
        }

        for (int i = 0; i < spiceGroup.brown_num; i++)
        {
            count++;
            imageIcons[count].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[count].gameObject.SetActive(true);
        }

        // Hides the remaining slots up to index 5; slots 6 to 8 keep whatever state they already
        // had.
        for (int i = count + 1; i < 6; i++)
        {
            count++;
            imageIcons[count].gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Returns null until Init has run.
    /// </summary>
    public Spice_CardData GetCardData()
    {
        return this.cardData;
    }


}
