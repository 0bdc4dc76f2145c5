/*
 * Builds the table's UI cards and runs the start of each turn, including the automatic moves of
 * players other than the local one. initShowSkills and initShowCards run at setup. initShowCards
 * fills the showCards slots through addCard, which pops the top card object off a level pile,
 * builds a face-up UI card from its bean and flies it to its frame slot. startTurn highlights the
 * current player and either hands control to the local player or picks a move for the other
 * player. Those automatic moves are chained through tween onComplete callbacks so that
 * playerChoosed runs only after the animations finish. otherPlayerChooseOrder builds a display
 * copy of a reserved card for that flow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        /// <summary>
        /// Creates one skill card object per entry of skillBeans and places it on the stones layer.
        /// If skillBeans is null it returns at once and leaves showSkills as it was.
        /// </summary>
        private void initShowSkills()
        {
            if(skillBeans == null)
                return;
            // The array is sized to the bean count so that slot i always matches skillBeans[i]. A
            // null bean leaves its slot null.
            showSkills = new GameObject[skillBeans.Count];
            for(int i = 0;i < skillBeans.Count;i++)
            {
                SkillCardBean theBean = skillBeans[i];
                if(theBean != null)
                {
                    GameObject skillCard = UnityEngine.Object.Instantiate(Prefab_skillcard);
                    Image skillimage = skillCard.GetComponent<Image>();
                    // Ids 1 to 5 pick a background sprite. Any other id keeps the sprite the
                    // prefab already has.
                    switch (theBean.id)
                    {
                        case 1:
                            skillimage.sprite = bg_skill1;
                            break;
                        case 2:
                            skillimage.sprite = bg_skill2;
                            break;
                        case 3:
                            skillimage.sprite = bg_skill3;
                            break;
                        case 4:
                            skillimage.sprite = bg_skill4;
                            break;
                        case 5:
                            skillimage.sprite = bg_skill5;
                            break;
                    }
                    Transform stoneNumTransform = null;
                    Transform iconNum = null;
                    Transform stoneNum = null;
                    //初始化card，显示card上需要的宝石类型和数量
                    int[] stoneTypes = new int[] { theBean.white, theBean.blue, theBean.green, theBean.red, theBean.brown };
                    // num counts only the colours with a non-zero cost, so the cost slots are
                    // packed from child 0. For example, white 0, blue 2, red 3 gives child 0
                    // showing blue 2 and child 1 showing red 3, and the remaining children are
                    // left untouched. Skill cards start at child 0, while addCard starts at 1
                    // because child 0 of the regular card prefab holds the score icon.
                    int num = 0;
                    for(int m = 0;m < stoneTypes.Length;m ++)
                    {
                        int itemnum = stoneTypes[m];
                        if(itemnum > 0)
                        {
                            stoneNumTransform = skillCard.transform.GetChild(num);
                            stoneNumTransform.gameObject.SetActive(true);
                            iconNum = stoneNumTransform.GetChild(0);
                            stoneNum = stoneNumTransform.GetChild(1);
                            Text num_text = stoneNum.GetComponent<Text>();
                            num_text.text = itemnum.ToString();
                            Image stonetype = iconNum.GetComponent<Image>();
                            // m follows the colour order of stoneTypes (0 white, 1 blue, 2 green,
                            // 3 red, 4 brown). Each case sets the matching icon and a text colour
                            // for that stone.
                            switch (m)
                            {
                                case 0:
                                    stonetype.sprite = bg_whiteCardNum;
                                    num_text.color = CommonFunc.HexToColor("717171FF");
                                    break;
                                case 1:
                                    stonetype.sprite = bg_blueCardNum;
                                    num_text.color = CommonFunc.HexToColor("AEFCFFFF");
                                    break;
                                case 2:
                                    stonetype.sprite = bg_greenCardNum;
                                    num_text.color = CommonFunc.HexToColor("E3FFBCFF");
                                    break;
                                case 3:
                                    stonetype.sprite = bg_redCardNum;
                                    num_text.color = CommonFunc.HexToColor("FFD7B6FF");
                                    break;
                                case 4:
                                    stonetype.sprite = bg_brownCardNum;
                                    num_text.color = CommonFunc.HexToColor("FFB866FF");
                                    break;
                                default:
                                    break;
                            }
                            num++;
                        }
                    }
                    // The card script receives the bean and the long-tap handler, so a long press
                    // on a skill card reaches longTapSkillCard with this bean available.
                    SkillCard skillCardScript = skillCard.GetComponent<SkillCard>();
                    skillCardScript.bean = theBean;
                    skillCardScript.longTapCallBack = longTapSkillCard;
                    showSkills[i] = skillCard;
                    // Skill i takes its spot from child 32 + i of cardGroup, so cardGroup must
                    // have at least 32 + skillBeans.Count children or GetChild throws.
                    Transform rightPos = cardGroup.transform.GetChild(32 + i);
                    // SetParent is called with worldPositionStays false, and then the frame's
                    // localPosition is copied as-is into the stones layer's local space.
                    skillCard.transform.SetParent(stonesLayer.transform, false);
                    skillCard.transform.localPosition = rightPos.localPosition;
                    // When animated is set, the card pulses to 1.1 scale and back to 1, each step
                    // taking AnimationTime. Otherwise it just appears in place.
                    if(animated)
                    {
                        Sequence seq = DOTween.Sequence();
                        seq.Append(skillCard.transform.DOScale(1.1f, AnimationTime)).Append(skillCard.transform.DOScale(1f, AnimationTime));
                    }
                }
            }
        }

        /// <summary>
        /// Shows the skill marker (child 8) on the head of each of the first gameRule.num children
        /// of playersLayer. The seating order of playersLayer is assumed to match the rule's player
        /// count.
        /// </summary>
        private void showPlayerSkillMark()
        {
            for(int i = 0;i < GameRuleSetting.instance().gameRule.num;i++)
            {
                // 选中的角色的头像上显示技能标识
                Transform playerHead = playersLayer.transform.GetChild(i);
                playerHead.GetChild(8).gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 初始化进场景的牌容器
        /// </summary>
        private void initShowCards()
        {
            //初始化显示中的卡片
            if(needShowEastCard)
                showCards = new GameObject[18];
            else
                showCards = new GameObject[12];
                
            // Slots 0–3 take level 3 cards, 4–7 level 2 and 8–11 level 1 (see addCard). The return
            // value of each addCard is ignored, so the twelve deal animations run independently
            // and overlap.
            for (int i = 0; i < 12; i++)
            {
                // If a pile is empty, addCard returns null and this slot of showCards stays null.
                // Later loops over showCards skip null slots.
                addCard(i);
            }
            // The six extra slots (12–17) take two cards each from the east level 3, level 2 and
            // level 1 piles. They exist only when showCards was sized to 18 above.
            if(needShowEastCard)
            {
                addCard(12);
                addCard(13);
                addCard(14);
                addCard(15);
                addCard(16);
                addCard(17);
            }
        }


        /// <summary>
        /// 处理开始回合
        /// </summary>
        private void startTurn()
        {
            // index_turn selects the acting player's object from players.
            GameObject player_turn = players[index_turn];
            // Moving the player object to the last sibling draws it above the other player
            // objects.
            player_turn.transform.SetAsLastSibling();
            HighlightTurePlayer(player_turn);
            // For the local player, the turn only switches state and card highlighting. The actual
            // choice comes later from the click handlers.
            if (me == player_turn) //轮到自己
            {
                audioPlayer.playSound(audioPlayer.sounds[1]);
                // stepCount is increased only on the local player's turns.
                stepCount += 1;
                state = GameState.PlayerTurn;
                ShowToast("该你选了!");
                HandleCardHighlight(true);
            }
            else//该其他玩家操作
            {
                // For every other player, local interaction is turned off and state is set to Wait
                // while a move is chosen and animated automatically from the code below.
                HandleCardHighlight(false);
                state = GameState.Wait;
                Player playerScript = player_turn.GetComponent<Player>();
                UserActionBean bean = playerScript.actionBean;
                GameObject card_reach_wanted = null;
                // The scan follows showCards order, so the first acceptable card wins. Level 3
                // slots come first, then level 2, then level 1, then the east slots. Null (empty)
                // slots are skipped.
                foreach (GameObject cardRTwanted in showCards)
                {
                    if(cardRTwanted != null)
                    {
                        Card cardScript = cardRTwanted.GetComponent<Card>();
                        if(judgeCard(player_turn,cardScript.bean))
                        {
                            card_reach_wanted = cardRTwanted;
                            break;
                        }
                    }
                }
                
                CardBean cardReach_order = null;
                // This finds the first of the player's reserved (wanted) cards that judgeCard
                // accepts, in list order.
                foreach (CardBean cardRorder in playerScript.bean.wanteds)
                {
                    if(judgeCard(player_turn,cardRorder))
                    {
                        cardReach_order = cardRorder;
                        break;
                    }
                }

                // Priority is a showing card first, then a reserved card, and only then the
                // fallback of reserving or taking stones. Each branch waits for the choose box
                // tween before acting.
                if(card_reach_wanted != null)
                {
                    //满足条件可选地图内卡牌
                    Card cardScript = card_reach_wanted.GetComponent<Card>();
                    // If OpenChooseBox returns null, no callback is attached, so neither the card
                    // choice nor playerChoosed runs in this branch.
                    Tweener chooseTween = OpenChooseBox(player_turn);
                    if(chooseTween != null)
                        chooseTween.onComplete = () =>
                        {
                            // The choice is made by slot index, and playerChoosed waits for the
                            // card's own tween to finish.
                            Tweener tw = playerChooseCard(player_turn,cardScript.index);
                            tw.onComplete = () =>
                            {
                                playerChoosed(player_turn);
                            };
                        };
                }
                else if(cardReach_order != null)
                {
                    //满足条件可选已拥有卡牌
                    Tweener chooseTween = OpenChooseBox(player_turn);
                    if(chooseTween != null)
                        chooseTween.onComplete = () =>
                        {
                            // Reserved cards have no slot on the board, so otherPlayerChooseOrder
                            // builds a temporary card object to animate instead.
                            Tweener tw = otherPlayerChooseOrder(player_turn,cardReach_order);
                            tw.onComplete = () =>
                            {
                                playerChoosed(player_turn);
                            };
                        };
                }
                else
                {
                    //不满足可选任何一张牌的条件，采取预选、购买或者拿宝石
                    GameObject cardRspts = showCards[0];
                    // This selects the showing card with the smallest stonesNeed(). The start
                    // value showCards[0] may be null, in which case the first non-null card
                    // replaces it. The strict > keeps the earlier card on ties; for example, costs
                    // 5, 3, 3 in order select the first card costing 3.
                    foreach (var tmp in showCards)
                    {
                        if(tmp != null)
                        {
                            if(cardRspts == null)
                                cardRspts = tmp;
                            Card scriptBegin = cardRspts.GetComponent<Card>();
                            Card scriptCur = tmp.GetComponent<Card>();
                            if(scriptBegin.bean.stonesNeed() > scriptCur.bean.stonesNeed())
                                cardRspts = tmp;
                        }
                    }
                    Card cardScript = cardRspts.GetComponent<Card>();
                    // With 8 or more stones and fewer than 3 reserved cards, the player reserves
                    // the cheapest card. With fewer than 8 stones, or with 3 cards already
                    // reserved, control goes to the stone-taking branch instead.
                    if(playerScript.bean.stones.allStoneNum() >= 8 && playerScript.bean.wanteds.Count < 3)
                    {
                        //达到8个Stone数量就不能在拿宝石，只能预选or购买卡牌
                        if(cardScript != null)
                        {
                            // bean here is the player's actionBean. Setting isWanted marks this
                            // move as a reservation rather than a purchase.
                            bean.isWanted = true;
                            Tweener chooseTween = OpenChooseBox(player_turn);
                            if(chooseTween != null)
                                chooseTween.onComplete = () =>
                                {
                                    Tweener tw = playerChooseCard(player_turn,cardScript.index);
                                    // A gold stone is taken along with the reservation only while
                                    // the gold pile is non-empty. Its tween is not chained, so
                                    // playerChoosed depends only on the card tween tw.
                                    if(goldStones.Count > 0)
                                    {
                                        playerChooseStone(player_turn,(int)Colours.Gold);
                                    }
                                    tw.onComplete = () =>
                                    {
                                        playerChoosed(player_turn);
                                    };
                                };
                        }  
                    }
                    else
                    {
                        // hasChoose is captured by the callback below and caps the number of
                        // stones taken in this move at 3.
                        int hasChoose = 0;
                        Tweener chooseTween = OpenChooseBox(player_turn);
                        // The stones are appended to one sequence, so their animations play one
                        // after another, and playerChoosed runs once the whole sequence completes.
                        chooseTween.onComplete = () =>{
                            Sequence seq = DOTween.Sequence();

                            // First pass, in the order white, blue, green, red, brown: a colour is
                            // taken only if its pile is non-empty, the player holds fewer of it
                            // than the target card costs, and JudgeStone allows it. For example, a
                            // cost of blue 3 and red 2 with holdings of blue 1 and red 2 takes
                            // blue here but skips red.
                            if(hasChoose < 3 && whiteStones.Count > 0 && playerScript.bean.stones.white < cardScript.bean.white && JudgeStone(player_turn,(int)Colours.White))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.White));
                                hasChoose++;
                            }
                            if(hasChoose < 3 && blueStones.Count > 0 && playerScript.bean.stones.blue < cardScript.bean.blue && JudgeStone(player_turn,(int)Colours.Blue))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.Blue));
                                hasChoose ++;
                            }
                            if(hasChoose < 3 && greenStones.Count > 0 && playerScript.bean.stones.green < cardScript.bean.green && JudgeStone(player_turn,(int)Colours.Green))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.Green));
                                hasChoose ++;
                            }
                            if(hasChoose < 3 && redStones.Count > 0 && playerScript.bean.stones.red < cardScript.bean.red && JudgeStone(player_turn,(int)Colours.Red))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.Red));
                                hasChoose ++;
                            }
                            if(hasChoose < 3 && brownStones.Count > 0 && playerScript.bean.stones.brown < cardScript.bean.brown && JudgeStone(player_turn,(int)Colours.Brown))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.Brown));
                                hasChoose ++;
                            }
                            // Second pass: whatever is left of the 3 is filled from any available
                            // colour, in the order red, blue, brown, white, green. A colour taken
                            // in the first pass can be taken again here if JudgeStone allows it.
                            if(hasChoose < 3 && redStones.Count > 0 && JudgeStone(player_turn,(int)Colours.Red))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.Red));
                                hasChoose ++;
                            }
                            if(hasChoose < 3 && blueStones.Count > 0 && JudgeStone(player_turn,(int)Colours.Blue))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.Blue));
                                hasChoose ++;
                            }
                            if(hasChoose < 3 && brownStones.Count > 0 && JudgeStone(player_turn,(int)Colours.Brown))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.Brown));
                                hasChoose ++;
                            }
                            if(hasChoose < 3 && whiteStones.Count > 0 && JudgeStone(player_turn,(int)Colours.White))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.White));
                                hasChoose ++;
                            }
                            if(hasChoose < 3 && greenStones.Count > 0 && JudgeStone(player_turn,(int)Colours.Green))
                            {
                                seq.Append(playerChooseStone(player_turn,(int)Colours.Green));
                                hasChoose ++;
                            }

                            // playerChoosed is deferred until every appended stone animation has
                            // finished.
                            seq.onComplete = () =>
                            {
                                playerChoosed(player_turn);
                            };
                        };
                    }
                    
                }
            }
        }

        /// <summary>
        /// 高亮当前轮到的玩家
        /// </summary>
        /// <param name="thePlayer"></param>
        private void HighlightTurePlayer(GameObject thePlayer)
        {
            // Child 0 of each player object is its highlight. It is active only on thePlayer and
            // switched off on all the others, so exactly one highlight shows if thePlayer is in
            // players.
            foreach (GameObject player in players)
            {
                GameObject highlight = player.transform.GetChild(0).gameObject;
                highlight.SetActive(player == thePlayer);
            }
        }

        /// <summary>
        /// 其他玩家选择已预选的卡牌，生成用于显示的card
        /// </summary>
        private Tweener otherPlayerChooseOrder(GameObject thePlayer, CardBean bean)
        {
            // Builds a fresh card object from the prefab to represent a reserved card, then hands
            // it to ChooseOrderCard and returns that tween for the caller to chain on. The visual
            // setup mirrors addCard's.
            GameObject newCard = UnityEngine.Object.Instantiate(Prefab_card);
            Image newImage = newCard.GetComponent<Image>();
            // fcolor 1–5 is white, blue, green, red, brown, and level 1–3 picks the background of
            // that colour. Any other combination keeps the prefab sprite.
            switch (bean.fcolor)
            {
                case 1:
                    switch (bean.level)
                    {
                        case 1:
                            newImage.sprite = bg_white1;
                            break;
                        case 2:
                            newImage.sprite = bg_white2;
                            break;
                        case 3:
                            newImage.sprite = bg_white3;
                            break;
                    }
                    break;
                case 2:
                    switch (bean.level)
                    {
                        case 1:
                            newImage.sprite = bg_blue1;
                            break;
                        case 2:
                            newImage.sprite = bg_blue2;
                            break;
                        case 3:
                            newImage.sprite = bg_blue3;
                            break;
                    }
                    break;
                case 3:
                    switch (bean.level)
                    {
                        case 1:
                            newImage.sprite = bg_green1;
                            break;
                        case 2:
                            newImage.sprite = bg_green2;
                            break;
                        case 3:
                            newImage.sprite = bg_green3;
                            break;
                    }
                    break;
                case 4:
                    switch (bean.level)
                    {
                        case 1:
                            newImage.sprite = bg_red1;
                            break;
                        case 2:
                            newImage.sprite = bg_red2;
                            break;
                        case 3:
                            newImage.sprite = bg_red3;
                            break;
                    }
                    break;
                case 5:
                    switch (bean.level)
                    {
                        case 1:
                            newImage.sprite = bg_brown1;
                            break;
                        case 2:
                            newImage.sprite = bg_brown2;
                            break;
                        case 3:
                            newImage.sprite = bg_brown3;
                            break;
                    }
                    break;
            }
            // A score from 1 to 7 shows the matching number sprite on child 0. A score of 0 leaves
            // child 0 as the prefab has it, and scores above 7 activate the child without changing
            // its sprite.
            if(bean.score > 0)
            {
                Transform stoneTransform = newCard.transform.GetChild(0);
                stoneTransform.gameObject.SetActive(true);
                Image stoneImage = stoneTransform.GetComponent<Image>();
                switch(bean.score)
                {
                    case 1:
                        stoneImage.sprite = num1_stone;
                        break;
                    case 2:
                        stoneImage.sprite = num2_stone;
                        break;
                    case 3:
                        stoneImage.sprite = num3_stone;
                        break;
                    case 4:
                        stoneImage.sprite = num4_stone;
                        break;
                    case 5:
                        stoneImage.sprite = num5_stone;
                        break;
                    case 6:
                        stoneImage.sprite = num6_stone;
                        break;
                    case 7:
                        stoneImage.sprite = num7_stone;
                        break;
                }
            }

            // special 1 and 2 replace the background. special 3, 4 and 5 each switch on one marker
            // under child 7 (children 0, 2 and 1 in that order).
            if(bean.special > 0)
            {
                Transform specialTransform = newCard.transform.GetChild(7);
                switch (bean.special)
                {
                    case 1:
                        newImage.sprite = bg_anyColor1;
                        break;
                    case 2:
                        newImage.sprite = bg_goldCard;
                        break;
                    case 3:// 使用技能1的全局变化卡
                        specialTransform.GetChild(0).gameObject.SetActive(true);
                        break;
                    case 4:// 购买的技能卡
                        specialTransform.GetChild(2).gameObject.SetActive(true);
                        break;
                    case 5:// 使用技能2的技能卡
                        specialTransform.GetChild(1).gameObject.SetActive(true);
                        break;
                    default:
                        break;
                }
                // The assignments below run after the special ones and override them. For example,
                // a level 2 card with special 1 ends with the east level-2 background of its
                // fcolor, not bg_anyColor1. Case 6 maps to bg_anyColor2.
                if(bean.level == 2 && bean.special != 4)
                {
                    switch (bean.fcolor)
                    {
                        case 1:
                            newImage.sprite = bg_whiteEast2;
                            break;
                        case 2:
                            newImage.sprite = bg_blueEast2;
                            break;
                        case 3:
                            newImage.sprite = bg_greenEast2;
                            break;
                        case 4:
                            newImage.sprite = bg_redEast2;
                            break;
                        case 5:
                            newImage.sprite = bg_brownEast2;
                            break;
                        case 6:
                            newImage.sprite = bg_anyColor2;
                            break;
                        default:
                            break;
                    }
                }
            }

            // fnum 2 applies the same east level-2 backgrounds regardless of level or special.
            // Because this runs last, it wins over every earlier sprite choice.
            if(bean.fnum == 2)
            {
                switch (bean.fcolor)
                {
                    case 1:
                        newImage.sprite = bg_whiteEast2;
                        break;
                    case 2:
                        newImage.sprite = bg_blueEast2;
                        break;
                    case 3:
                        newImage.sprite = bg_greenEast2;
                        break;
                    case 4:
                        newImage.sprite = bg_redEast2;
                        break;
                    case 5:
                        newImage.sprite = bg_brownEast2;
                        break;
                    case 6:
                        newImage.sprite = bg_anyColor2;
                        break;
                    default:
                        break;
                }
            }

            // All children of the effect group (child 3 of child 7) get the same icon for rcolor
            // 1–5. A value above 5 activates the group but leaves the icons unchanged.
            if(bean.rcolor > 0)
            {
                Transform effect_transform = newCard.transform.GetChild(7).GetChild(3);
                effect_transform.gameObject.SetActive(true);
                Image effect_image = null;
                for (int wc = 0; wc < effect_transform.childCount; wc++)
                {
                    effect_image = effect_transform.GetChild(wc).GetChild(0).GetComponent<Image>();
                    switch (bean.rcolor)
                    {
                        case 1:
                            effect_image.sprite = bg_whiteCardNum;
                            break;
                        case 2:
                            effect_image.sprite = bg_blueCardNum;
                            break;
                        case 3:
                            effect_image.sprite = bg_greenCardNum;
                            break;
                        case 4:
                            effect_image.sprite = bg_redCardNum;
                            break;
                        case 5:
                            effect_image.sprite = bg_brownCardNum;
                            break;
                        default:
                            break;
                    }
                }
            }

            Transform iconTransformOC = null;
            Transform iconNumOC = null;
            Transform stoneNumOC = null;
            //初始化card，显示card上需要的宝石类型和数量
            int[] stoneTypesC = new int[] { bean.white, bean.blue, bean.green, bean.red, bean.brown };
            // numC starts at 1 because child 0 holds the score icon, so cost slots are children 1
            // onward, packed in the colour order white to brown.
            int numC = 1;
            for(int m = 0;m < stoneTypesC.Length;m ++)
            {
                int itemnumOC = stoneTypesC[m];
                if(itemnumOC > 0)
                {
                    iconTransformOC = newCard.transform.GetChild(numC);
                    iconTransformOC.gameObject.SetActive(true);
                    iconNumOC = iconTransformOC.GetChild(0);
                    stoneNumOC = iconTransformOC.GetChild(1);
                    Text num_textOC = stoneNumOC.GetComponent<Text>();
                    num_textOC.text = itemnumOC.ToString();
                    Image stonetypeOC = iconNumOC.GetComponent<Image>();
                    switch (m)
                    {
                        case 0:
                            stonetypeOC.sprite = bg_whiteStoneNum;
                            num_textOC.color = CommonFunc.HexToColor("717171FF");
                            break;
                        case 1:
                            stonetypeOC.sprite = bg_blueStoneNum;
                            num_textOC.color = CommonFunc.HexToColor("AEFCFFFF");
                            break;
                        case 2:
                            stonetypeOC.sprite = bg_greenStoneNum;
                            num_textOC.color = CommonFunc.HexToColor("E3FFBCFF");
                            break;
                        case 3:
                            stonetypeOC.sprite = bg_redStoneNum;
                            num_textOC.color = CommonFunc.HexToColor("FFD7B6FF");
                            break;
                        case 4:
                            stonetypeOC.sprite = bg_brownStoneNum;
                            num_textOC.color = CommonFunc.HexToColor("FFB866FF");
                            break;
                        default:
                            break;
                    }
                    numC++;
                }
            }
            //设置初始状态信息
            Card cardOC = newCard.GetComponent<Card>();
            cardOC.bean = bean;
            // Index 100 lies outside the board slot range 0–17, so this card is never mistaken for
            // a showing slot. Its state IsOrder marks it as coming from the reserve, and no click
            // callbacks are set.
            cardOC.index = 100;
            cardOC.state = CardState.IsOrder;
            return ChooseOrderCard(thePlayer,newCard);
        }

        /// <summary>
        /// Draws the top card of the pile that matches the slot index, builds its face-up UI card,
        /// stores it in showCards[index] and returns the flip-and-move animation. It returns null
        /// and changes nothing in showCards if the pile is empty.
        /// </summary>
        private Sequence addCard(int index)
        {
            //可用的card
            GameObject theOldCard = null;
            // nextOldCard is the card that becomes the new top of the pile once theOldCard is
            // removed.
            GameObject nextOldCard = null;
            // Slots map to piles as 0–3 level 3, 4–7 level 2, 8–11 level 1, 12–13 east level 3,
            // 14–15 east level 2 and 16–17 east level 1. An index of 18 or more matches no pile
            // and returns null.
            if (index < 4)
            {
                //三级卡牌
                if (level3Cards.Count > 0)
                {
                    // The last element of each list is the top of its pile.
                    theOldCard = level3Cards[level3Cards.Count - 1];
                    level3Cards.RemoveAt(level3Cards.Count - 1);
                    if (level3Cards.Count > 0)
                    {
                        nextOldCard = level3Cards[level3Cards.Count - 1];
                    }
                }
            }
            else if (index < 8)
            {
                //二级卡牌
                if (level2Cards.Count > 0)
                {
                    theOldCard = level2Cards[level2Cards.Count - 1];
                    level2Cards.RemoveAt(level2Cards.Count - 1);
                    if (level2Cards.Count > 0)
                    {
                        nextOldCard = level2Cards[level2Cards.Count - 1];
                    }
                }
            }
            else if (index < 12)
            {
                if (level1Cards.Count > 0)
                {
                    theOldCard = level1Cards[level1Cards.Count - 1];
                    level1Cards.RemoveAt(level1Cards.Count - 1);
                    if (level1Cards.Count > 0)
                    {
                        nextOldCard = level1Cards[level1Cards.Count - 1];
                    }
                }
            }
            else if(11 < index && index < 14)
            {
                //三级卡牌
                if (level3Cards_east.Count > 0)
                {
                    theOldCard = level3Cards_east[level3Cards_east.Count - 1];
                    level3Cards_east.RemoveAt(level3Cards_east.Count - 1);
                    if (level3Cards_east.Count > 0)
                    {
                        nextOldCard = level3Cards_east[level3Cards_east.Count - 1];
                    }
                }
            }
            else if(13 < index && index < 16)
            {
                //二级卡牌
                if (level2Cards_east.Count > 0)
                {
                    theOldCard = level2Cards_east[level2Cards_east.Count - 1];
                    level2Cards_east.RemoveAt(level2Cards_east.Count - 1);
                    if (level2Cards_east.Count > 0)
                    {
                        nextOldCard = level2Cards_east[level2Cards_east.Count - 1];
                    }
                }
            }
            else if(15 < index && index < 18)
            {
                if (level1Cards_east.Count > 0)
                {
                    theOldCard = level1Cards_east[level1Cards_east.Count - 1];
                    level1Cards_east.RemoveAt(level1Cards_east.Count - 1);
                    if (level1Cards_east.Count > 0)
                    {
                        nextOldCard = level1Cards_east[level1Cards_east.Count - 1];
                    }
                }
            }

            // No card is drawn for an empty pile, so the caller receives null, and any object
            // already in showCards[index] stays there.
            if(theOldCard == null)
            {
                return null;
            }
            else
            {
                if(nextOldCard != null)
                {
                    //前移相关牌
                    Vector3 nextCardPos = nextOldCard.transform.localPosition;
                    // The new top of the pile is shifted 4 units right and 4 down in its parent's
                    // local space.
                    nextCardPos.x += 4;
                    nextCardPos.y -= 4;
                    nextOldCard.transform.localPosition = nextCardPos;
                }
            }

            // 从prefabs克隆一张卡牌UI
            GameObject newCard = UnityEngine.Object.Instantiate(Prefab_card);
            //并播放翻牌出场动画，新牌外框样式 新牌从实体牌堆移动到地图
            
            if (needShowEastCard)
                newCard.transform.localScale = new UnityEngine.Vector3(newCard.transform.localScale.x * 0.93f, newCard.transform.localScale.y * 0.93f, 1);
            Transform frameTransform = null;
            // Boards with east cards use the cardGroup_east frames and shrink the new card to 0.93
            // of the prefab's scale. Otherwise the cardGroup frames are used.
            if (needShowEastCard)
                frameTransform = cardGroup_east.transform.GetChild(index);
            else
                frameTransform = cardGroup.transform.GetChild(index);
            // The bean is read from the pile's card before that object is destroyed further down,
            // and the new card keeps a reference to it.
            Card cardScript = theOldCard.GetComponent<Card>();
            CardBean bean = cardScript.bean;
            Image image = newCard.GetComponent<Image>();
            switch (bean.fcolor)
            {
                case 1:
                    switch (bean.level)
                    {
                        case 1:
                            image.sprite = bg_white1;
                            break;
                        case 2:
                            image.sprite = bg_white2;
                            break;
                        case 3:
                            image.sprite = bg_white3;
                            break;
                    }
                    break;
                case 2:
                    switch (bean.level)
                    {
                        case 1:
                            image.sprite = bg_blue1;
                            break;
                        case 2:
                            image.sprite = bg_blue2;
                            break;
                        case 3:
                            image.sprite = bg_blue3;
                            break;
                    }
                    break;
                case 3:
                    switch (bean.level)
                    {
                        case 1:
                            image.sprite = bg_green1;
                            break;
                        case 2:
                            image.sprite = bg_green2;
                            break;
                        case 3:
                            image.sprite = bg_green3;
                            break;
                    }
                    break;
                case 4:
                    switch (bean.level)
                    {
                        case 1:
                            image.sprite = bg_red1;
                            break;
                        case 2:
                            image.sprite = bg_red2;
                            break;
                        case 3:
                            image.sprite = bg_red3;
                            break;
                    }
                    break;
                case 5:
                    switch (bean.level)
                    {
                        case 1:
                            image.sprite = bg_brown1;
                            break;
                        case 2:
                            image.sprite = bg_brown2;
                            break;
                        case 3:
                            image.sprite = bg_brown3;
                            break;
                    }
                    break;
            }

            if(bean.score > 0)
            {
                Transform stoneTransform = newCard.transform.GetChild(0);
                stoneTransform.gameObject.SetActive(true);
                Image stoneImage = stoneTransform.GetComponent<Image>();
                switch(bean.score)
                {
                    case 1:
                        stoneImage.sprite = num1_stone;
                        break;
                    case 2:
                        stoneImage.sprite = num2_stone;
                        break;
                    case 3:
                        stoneImage.sprite = num3_stone;
                        break;
                    case 4:
                        stoneImage.sprite = num4_stone;
                        break;
                    case 5:
                        stoneImage.sprite = num5_stone;
                        break;
                    case 6:
                        stoneImage.sprite = num6_stone;
                        break;
                    case 7:
                        stoneImage.sprite = num7_stone;
                        break;
                }
            }

            if(bean.special > 0)
            {
                Transform specialTransform = newCard.transform.GetChild(7);
                switch (bean.special)
                {
                    case 1:
                        image.sprite = bg_anyColor1;
                        break;
                    case 2:
                        image.sprite = bg_goldCard;
                        break;
                    case 3:// 使用技能1的全局变化卡
                        specialTransform.GetChild(0).gameObject.SetActive(true);
                        break;
                    case 4:// 购买的技能卡
                        specialTransform.GetChild(2).gameObject.SetActive(true);
                        break;
                    case 5:// 使用技能2的技能卡
                        specialTransform.GetChild(1).gameObject.SetActive(true);
                        break;
                    default:
                        break;
                }

                // As in otherPlayerChooseOrder, these later assignments override the special
                // backgrounds for level 2 cards that are not special 4, and the fnum 2 block after
                // them overrides everything.
                if(bean.level == 2 && bean.special != 4)
                {
                    switch (bean.fcolor)
                    {
                        case 1:
                            image.sprite = bg_whiteEast2;
                            break;
                        case 2:
                            image.sprite = bg_blueEast2;
                            break;
                        case 3:
                            image.sprite = bg_greenEast2;
                            break;
                        case 4:
                            image.sprite = bg_redEast2;
                            break;
                        case 5:
                            image.sprite = bg_brownEast2;
                            break;
                        case 6:
                            image.sprite = bg_anyColor2;
                            break;
                        default:
                            break;
                    }
                }
            }

            if(bean.fnum == 2)
            {
                switch (bean.fcolor)
                {
                    case 1:
                        image.sprite = bg_whiteEast2;
                        break;
                    case 2:
                        image.sprite = bg_blueEast2;
                        break;
                    case 3:
                        image.sprite = bg_greenEast2;
                        break;
                    case 4:
                        image.sprite = bg_redEast2;
                        break;
                    case 5:
                        image.sprite = bg_brownEast2;
                        break;
                    case 6:
                        image.sprite = bg_anyColor2;
                        break;
                    default:
                        break;
                }
            }

            if(bean.rcolor > 0)
            {
                Transform effect_transform = newCard.transform.GetChild(7).GetChild(3);
                effect_transform.gameObject.SetActive(true);
                Image effect_image = null;
                for (int wc = 0; wc < effect_transform.childCount; wc++)
                {
                    effect_image = effect_transform.GetChild(wc).GetChild(0).GetComponent<Image>();
                    switch (bean.rcolor)
                    {
                        case 1:
                            effect_image.sprite = bg_whiteCardNum;
                            break;
                        case 2:
                            effect_image.sprite = bg_blueCardNum;
                            break;
                        case 3:
                            effect_image.sprite = bg_greenCardNum;
                            break;
                        case 4:
                            effect_image.sprite = bg_redCardNum;
                            break;
                        case 5:
                            effect_image.sprite = bg_brownCardNum;
                            break;
                        default:
                            break;
                    }
                }
            }

            Transform iconTransform = null;
            Transform iconNum = null;
            Transform stoneNum = null;
            //初始化card，显示card上需要的宝石类型和数量
            int[] stoneTypes = new int[] { bean.white, bean.blue, bean.green, bean.red, bean.brown };
            // Starting at 1 skips child 0, the score icon. For example, a cost of green 2 and
            // brown 1 fills child 1 with green 2 and child 2 with brown 1.
            int num = 1;
            for(int m = 0;m < stoneTypes.Length;m ++)
            {
                int itemnum = stoneTypes[m];
                if(itemnum > 0)
                {
                    iconTransform = newCard.transform.GetChild(num);
                    iconTransform.gameObject.SetActive(true);
                    iconNum = iconTransform.GetChild(0);
                    stoneNum = iconTransform.GetChild(1);
                    Text num_text = stoneNum.GetComponent<Text>();
                    num_text.text = itemnum.ToString();
                    Image stonetype = iconNum.GetComponent<Image>();
                    switch (m)
                    {
                        case 0:
                            stonetype.sprite = bg_whiteStoneNum;
                            num_text.color = CommonFunc.HexToColor("717171FF");
                            break;
                        case 1:
                            stonetype.sprite = bg_blueStoneNum;
                            num_text.color = CommonFunc.HexToColor("AEFCFFFF");
                            break;
                        case 2:
                            stonetype.sprite = bg_greenStoneNum;
                            num_text.color = CommonFunc.HexToColor("E3FFBCFF");
                            break;
                        case 3:
                            stonetype.sprite = bg_redStoneNum;
                            num_text.color = CommonFunc.HexToColor("FFD7B6FF");
                            break;
                        case 4:
                            stonetype.sprite = bg_brownStoneNum;
                            num_text.color = CommonFunc.HexToColor("FFB866FF");
                            break;
                        default:
                            break;
                    }
                    num++;
                }
            }
            //设置初始状态信息
            Card cardScriptNew = newCard.GetComponent<Card>();
            // The bean, slot index and IsShowing state are what the click and long-tap handlers
            // later rely on to identify this card and its slot.
            cardScriptNew.bean = bean;
            cardScriptNew.index = index;
            cardScriptNew.state = CardState.IsShowing;
            //设置点击card,长按card的回调函数
            cardScriptNew.clickCallBack = clickCard;
            cardScriptNew.longTapCallBack = longTapCard;
            // showCards must already be allocated with enough slots (12, or 18 with east cards, as
            // done in initShowCards), or this store throws for higher indices.
            showCards[index] = newCard;

            HandleCardHighlight(index_turn == meSeat); //每次发牌时重新判断要刷新card选择状态

            //动画动作
            newCard.transform.Rotate(new UnityEngine.Vector3(0, 60, 0));
            newCard.transform.SetParent(showCardsLayer.transform, false);
            //首先进行在CardsLayer上的本地定位
            newCard.transform.localPosition = showCardsLayer.transform.InverseTransformPoint(theOldCard.transform.position);
            // The pile card is destroyed only after its position has been read on the line above.
            UnityEngine.Object.Destroy(theOldCard);
            // As the last sibling, the new card draws above the other cards in the layer while it
            // moves.
            newCard.transform.SetAsLastSibling();
            Sequence seq = DOTween.Sequence();
            seq.Join(newCard.transform.DORotate(new UnityEngine.Vector3(0, 0, 0), AnimationTime));
            // During the flip, the card also slides 70 local units to the right at the same time
            // (Join). The Append then moves it to the frame's world position, so the whole
            // animation takes 2 × AnimationTime.
            Vector3 cardPosRandom = newCard.transform.localPosition;
            cardPosRandom.x += 70;
            seq.Join(newCard.transform.DOMove(showCardsLayer.transform.TransformPoint(cardPosRandom), AnimationTime));
            // The returned Sequence lets callers chain on the card's arrival at its frame.
            // initShowCards ignores it.
            return seq.Append(newCard.transform.DOMove(frameTransform.position, AnimationTime));
        }
    }
}
