/*
 * Lets the local player pay a card's token cost, with optional exchange cards that convert or
 * split tokens first. ShowPayView works out the discounted cost and colour, and ResetChanges loads
 * the player's token counts and sorts their exchange cards into per-colour conversion and split
 * queues. Each conversion or split click spends the front card of a queue, updates the counts and
 * records the card action. RefreshActions then redraws counts and buttons and calls JudgeCanBuild.
 * Building turns the counts into a list of paid token colours through CreatePayBalls and hands it,
 * with the recorded actions, to the build callback. ShowPayView must run before any handler, since
 * every handler reads the player, master and queues it sets.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Payment panel component. Colour codes 1 to 4 stand for black, blue, yellow and red, matching the
/// switch comments, and every four-element button and text list below follows that order.
/// </summary>
public class Gizmos_PayBallsControl : AlvaraBaseControl
{
    //Editor
    public Image image_ToColor, image_toNum;
    /// <summary>
    /// Conversion buttons, indexed by colour code minus one; the Inspector passes that index to
    /// Btn_Change_Click.
    /// </summary>
    public List<Button> btn_changes;
    /// <summary>
    /// In each pair, [0] shows the tokens gained through card actions and [1] shows the still-held
    /// tokens, mirroring the two slots of the colour's int array.
    /// </summary>
    public List<Text> text_blackNums, text_blueNums, text_yellowNums, text_redNums;
    /// <summary>
    /// Split buttons in the same colour order; the index goes to Btn_Double_Click.
    /// </summary>
    public List<Button> btn_doubles;
    public Button Btn_Build;
    /// <summary>
    /// Target-colour picker opened by a conversion button; its child 1 is moved onto the pressed
    /// button's position.
    /// </summary>
    public GameObject view_choose;
    /// <summary>
    /// Three buttons showing the possible target colours in chooseBalls order, so a button index
    /// maps straight into chooseBalls.
    /// </summary>
    public List<Button> btn_chooseBalls;
    /// <summary>
    /// Picker shown when a colour-5 cost can be met by more than one colour; its buttons map into
    /// chooseViewBalls.
    /// </summary>
    public GameObject view_chooseBalls;
    public List<Button> btn_chooseViewBalls;

    /// <summary>
    /// Indexed by colour code minus one; a needBallColor of 5 reads the fifth sprite.
    /// </summary>
    public List<Sprite> sprite_balls;

    //data
    private Action<Gizmos_PayBallActionBean> buildAction;
    /// <summary>
    /// Only the close button invokes this; CloseView clears buildAction but leaves this one set.
    /// </summary>
    private Action cancelAction;

    /// <summary>
    /// Collects the card actions as they are spent, and the paid colours once CreatePayBalls runs;
    /// passed whole to buildAction. ResetChanges replaces it.
    /// </summary>
    private Gizmos_PayBallActionBean payBallsList;

    private Gizmos_GameControl theMaster;
    private Gizmos_PlayerBean thePlayerBean;
    private Gizmos_CardBean theCardBean;

    /// <summary>
    /// Cost after ShowPayView's free-build and discount rules; JudgeCanBuild and CreatePayBalls
    /// compare counts against it.
    /// </summary>
    private int needBallNum;
    /// <summary>
    /// Colour code 1 to 4, or 5 when JudgeCanBuild accepts whichever single colour covers the cost.
    /// </summary>
    private int needBallColor;
    /// <summary>
    /// Colour code whose conversion picker is open, set by Btn_Change_Click and read by
    /// Btn_ChooseBall_Click; 0 after a reset.
    /// </summary>
    private int changeBall;

    /// <summary>
    /// Conversion queue for black. UseBallExchange always spends index 0, so list order decides
    /// which card goes first. One card may sit in several queues at once.
    /// </summary>
    private List<Gizmos_CardBean> black_change = new List<Gizmos_CardBean>();
    /// <summary>
    /// Split queue for black; its front card is spent by Btn_Double_Click.
    /// </summary>
    private List<Gizmos_CardBean> black_double = new List<Gizmos_CardBean>();

    private List<Gizmos_CardBean> blue_change = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> blue_double = new List<Gizmos_CardBean>();

    private List<Gizmos_CardBean> yellow_change = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> yellow_double = new List<Gizmos_CardBean>();

    private List<Gizmos_CardBean> red_change = new List<Gizmos_CardBean>();
    private List<Gizmos_CardBean> red_double = new List<Gizmos_CardBean>();

    /// <summary>
    /// Slot [0] counts tokens gained through conversions or splits and slot [1] counts original
    /// tokens still held. The sum is what the colour can pay.
    /// </summary>
    private int[] blackBalls = new int[2];
    private int[] blueBalls = new int[2];
    private int[] yellowBalls = new int[2];
    private int[] redBalls = new int[2];

    /// <summary>
    /// The three colours other than changeBall, in ascending order; null until a conversion button
    /// is pressed.
    /// </summary>
    private List<int> chooseBalls;
    /// <summary>
    /// Colours whose total alone covers a colour-5 cost, filled by Btn_Build_Click and read by the
    /// colour picker.
    /// </summary>
    private List<int> chooseViewBalls;

    /// <summary>
    /// Entry point. It stores the context, derives the effective cost, sets the cost icons and
    /// rebuilds every queue through ResetChanges. Each discount only applies while some cost
    /// remains, and it clamps at zero.
    /// </summary>
    public void ShowPayView(Gizmos_GameControl master, Gizmos_CardBean cardBean, bool isSearch, Action<Gizmos_PayBallActionBean> build, Action cancel)
    {
        theMaster = master;
        thePlayerBean = master.playerControls[master.meSeat].playerBean;
        theCardBean = cardBean;
        buildAction = build;
        cancelAction = cancel;

        needBallNum = cardBean.payNum;
        needBallColor = cardBean.payColor;

        // A level-1 card is free whenever the player has any free-build allowance left; the later
        // discounts then see zero and are skipped.
        if (cardBean.level == 1 && thePlayerBean.enableFreeBuildCard1Num > 0)
        {
            needBallNum = 0;
        }

        //发展卡检索减去需要代币
        if (needBallNum > 0 && isSearch)
        {
            // Each discount either zeroes the cost or subtracts itself; equal values also land on
            // zero. Example: cost 3 with search discount 1 gives 2, a wanted-card discount 1 gives
            // 1, and a level-2 discount of 2 exceeds that and gives 0.
            if (thePlayerBean.enableBuildSearchCardMinus1BallNum > needBallNum)
            {
                needBallNum = 0;
            }
            else
            {
                needBallNum -= thePlayerBean.enableBuildSearchCardMinus1BallNum;
            }
        }

        // Discount for a card the player listed in wantCards.
        if (needBallNum > 0 && thePlayerBean.wantCards.Contains(cardBean))
        {
            if (thePlayerBean.enableBuildOrderCardMinus1BallNum > needBallNum)
            {
                needBallNum = 0;
            }
            else
            {
                needBallNum -= thePlayerBean.enableBuildOrderCardMinus1BallNum;
            }
        }

        // Discount that only applies to level-2 cards.
        if (needBallNum > 0 && cardBean.level == 2)
        {
            if (thePlayerBean.enableBuildCard2Minus1BallNum > needBallNum)
            {
                needBallNum = 0;
            }
            else
            {
                needBallNum -= thePlayerBean.enableBuildCard2Minus1BallNum;
            }
        }

        // A needBallColor of 0 would index -1 here.
        image_ToColor.sprite = sprite_balls[needBallColor - 1];
        // numSprites needs an entry for every reachable cost, including 0.
        image_toNum.sprite = theMaster.numSprites[needBallNum];

        // Resets the counts and queues and refreshes the whole panel.
        ResetChanges();
    }

    /// <summary>
    /// Discards every action taken since the panel opened. The tutorial blocks it after the click
    /// sound.
    /// </summary>
    public void Btn_Reset_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            return;
        }

        ResetChanges();
    }

    /// <summary>
    /// Restores the starting state. It sets held counts from the player, zeroes gained counts,
    /// clears the pay list and pickers, and rebuilds all eight queues from the player's exchange
    /// cards. Those queues decide which card each button spends.
    /// </summary>
    public void ResetChanges()
    {
        payBallsList = new Gizmos_PayBallActionBean { payBalls = new List<int>(), useCardActions = new List<Gizmos_PayBallCardActionBean>() };
        changeBall = 0;
        chooseBalls = null;
        chooseViewBalls = null;
        // Slot [1] starts at the player's real count, so CreatePayBalls can later treat owned
        // minus [1] as the originals used up.
        blackBalls[1] = thePlayerBean.black;
        blueBalls[1] = thePlayerBean.blue;
        yellowBalls[1] = thePlayerBean.yellow;
        redBalls[1] = thePlayerBean.red;
        blackBalls[0] = 0;
        blueBalls[0] = 0;
        yellowBalls[0] = 0;
        redBalls[0] = 0;

        black_change.Clear();
        black_double.Clear();

        blue_change.Clear();
        blue_double.Clear();

        yellow_change.Clear();
        yellow_double.Clear();

        red_change.Clear();
        red_double.Clear();

        // Walks every exchange entry of every card. A card with entries for two colours therefore
        // lands in both colours' queues.
        foreach (var item in thePlayerBean.exchangeCards)
        {
            var sk = item.exchangeCardSkillBean;
            foreach (var item2 in sk.exchangeList)
            {
                switch (item2.fromColor)
                {
                    case 1: //black

                        // An entry whose toColor is 5 makes the card a conversion card for
                        // fromColor; any other toColor makes it a split card.
                        if (item2.toColor == 5)
                        {
                            if (black_change.Count == 0)
                            {
                                black_change.Add(item);
                            }
                            else
                            {
                                // For a card whose entry gives two, the scan runs from the back
                                // and inserts just before the last card whose first entry doesn't
                                // give two. If none is found it inserts at the front. Example: [A
                                // gives 1, B gives 1] becomes [A, new, B].
                                if (item2.toNum == 2)
                                {
                                    //判断是否可以插入,就是两个二类换一的情况判断
                                    for (int i = black_change.Count - 1; i > -1; i--)
                                    {
                                        var ec = black_change[i];
                                        //如果第i个项目不是一换二，则可能插入，当数量增加到0时强制退出循环并插入
                                        if (ec.exchangeCardSkillBean.exchangeList[0].toNum != 2 || i == 0)
                                        {
                                            black_change.Insert(i, item);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A two-entry card that doesn't give two is inserted before
                                    // the last card whose first entry neither gives two nor comes
                                    // from colour 5, or at the front. A single-entry card goes
                                    // straight to the front, so it is spent first.
                                    if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                                    {
                                        //判断是否可以插入,就是两个二类换一的情况判断
                                        for (int i = black_change.Count - 1; i > -1; i--)
                                        {
                                            var ec = black_change[i];
                                            if ((ec.exchangeCardSkillBean.exchangeList[0].toNum != 2 &&
                                                ec.exchangeCardSkillBean.exchangeList[0].fromColor != 5) ||
                                                i == 0)
                                            {
                                                black_change.Insert(i, item);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        black_change.Insert(0, item);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Two-entry split cards go to the back and single-entry ones to the
                            // front, so single-entry cards are split first.
                            if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                black_double.Add(item);
                            }
                            else
                            {
                                black_double.Insert(0, item);
                            }
                        }

                        break;

                    case 2: //blue

                        // Same ordering rules as black, applied to the blue queues.
                        if (item2.toColor == 5)
                        {
                            if (blue_change.Count == 0)
                            {
                                blue_change.Add(item);
                            }
                            else
                            {
                                if (item2.toNum == 2)
                                {
                                    //判断是否可以插入,就是两个二类换一的情况判断
                                    for (int i = blue_change.Count - 1; i > -1; i--)
                                    {
                                        var ec = blue_change[i];
                                        //如果第i个项目不是一换二，则可能插入，当数量增加到0时强制退出循环并插入
                                        if (ec.exchangeCardSkillBean.exchangeList[0].toNum != 2 || i == 0)
                                        {
                                            blue_change.Insert(i, item);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                                    {
                                        //判断是否可以插入,就是两个二类换一的情况判断
                                        for (int i = blue_change.Count - 1; i > -1; i--)
                                        {
                                            var ec = blue_change[i];
                                            if ((ec.exchangeCardSkillBean.exchangeList[0].toNum != 2 &&
                                                ec.exchangeCardSkillBean.exchangeList[0].fromColor != 5) ||
                                                i == 0)
                                            {
                                                blue_change.Insert(i, item);
                                                break;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        blue_change.Insert(0, item);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                blue_double.Add(item);
                            }
                            else
                            {
                                blue_double.Insert(0, item);
                            }
                        }

                        break;

                    case 3: //Yellow

                        // Same ordering rules as black, applied to the yellow queues.
                        if (item2.toColor == 5)
                        {
                            if (yellow_change.Count == 0)
                            {
                                yellow_change.Add(item);
                            }
                            else
                            {
                                if (item2.toNum == 2)
                                {
                                    //判断是否可以插入,就是两个二类换一的情况判断
                                    for (int i = yellow_change.Count - 1; i > -1; i--)
                                    {
                                        var ec = yellow_change[i];
                                        //如果第i个项目不是一换二，则可能插入，当数量增加到0时强制退出循环并插入
                                        if (ec.exchangeCardSkillBean.exchangeList[0].toNum != 2 || i == 0)
                                        {
                                            yellow_change.Insert(i, item);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                                    {
                                        //判断是否可以插入,就是两个二类换一的情况判断
                                        for (int i = yellow_change.Count - 1; i > -1; i--)
                                        {
                                            var ec = yellow_change[i];
                                            if ((ec.exchangeCardSkillBean.exchangeList[0].toNum != 2 &&
                                                ec.exchangeCardSkillBean.exchangeList[0].fromColor != 5) ||
                                                i == 0)
                                            {
                                                yellow_change.Insert(i, item);
                                                break;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        yellow_change.Insert(0, item);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                yellow_double.Add(item);
                            }
                            else
                            {
                                yellow_double.Insert(0, item);
                            }
                        }

                        break;

                    case 4: //red

                        // Same ordering rules as black, applied to the red queues.
                        if (item2.toColor == 5)
                        {
                            if (red_change.Count == 0)
                            {
                                red_change.Add(item);
                            }
                            else
                            {
                                if (item2.toNum == 2)
                                {
                                    //判断是否可以插入,就是两个二类换一的情况判断
                                    for (int i = red_change.Count - 1; i > -1; i--)
                                    {
                                        var ec = red_change[i];
                                        //如果第i个项目不是一换二，则可能插入，当数量增加到0时强制退出循环并插入
                                        if (ec.exchangeCardSkillBean.exchangeList[0].toNum != 2 || i == 0)
                                        {
                                            red_change.Insert(i, item);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                                    {
                                        //判断是否可以插入,就是两个二类换一的情况判断
                                        for (int i = red_change.Count - 1; i > -1; i--)
                                        {
                                            var ec = red_change[i];
                                            if ((ec.exchangeCardSkillBean.exchangeList[0].toNum != 2 &&
                                                ec.exchangeCardSkillBean.exchangeList[0].fromColor != 5) ||
                                                i == 0)
                                            {
                                                red_change.Insert(i, item);
                                                break;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        red_change.Insert(0, item);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (item.exchangeCardSkillBean.exchangeList.Count == 2)
                            {
                                red_double.Add(item);
                            }
                            else
                            {
                                red_double.Insert(0, item);
                            }
                        }

                        break;

                    // An entry from colour 5 makes the card usable as a conversion for every
                    // colour; it is appended, so ordinary cards for that colour come first.
                    case 5: //bonus
                        black_change.Add(item);
                        blue_change.Add(item);
                        yellow_change.Add(item);
                        red_change.Add(item);
                        break;
                }
            }
        }

        // Redraws the panel from the fresh state.
        RefreshActions();
    }

    /// <summary>
    /// Redraws button labels, token counts and enablement from the current queues and arrays, then
    /// rechecks whether building is allowed. Every state change ends here.
    /// </summary>
    private void RefreshActions()
    {
        // Label text plus the queue length in parentheses.
        btn_changes[0].transform.GetChild(0).GetComponent<Text>().text = "转换(" + black_change.Count + ")";
        btn_changes[1].transform.GetChild(0).GetComponent<Text>().text = "转换(" + blue_change.Count + ")";
        btn_changes[2].transform.GetChild(0).GetComponent<Text>().text = "转换(" + yellow_change.Count + ")";
        btn_changes[3].transform.GetChild(0).GetComponent<Text>().text = "转换(" + red_change.Count + ")";

        // A conversion button is enabled only when its queue has a card and the colour has at
        // least one token to give. This also keeps UseBallExchange from reading index 0 of an
        // empty queue.
        btn_changes[0].interactable = black_change.Count > 0 && (blackBalls[0] + blackBalls[1] > 0);
        btn_changes[1].interactable = blue_change.Count > 0 && (blueBalls[0] + blueBalls[1] > 0);
        btn_changes[2].interactable = yellow_change.Count > 0 && (yellowBalls[0] + yellowBalls[1] > 0);
        btn_changes[3].interactable = red_change.Count > 0 && (redBalls[0] + redBalls[1] > 0);

        // Text [0] shows gained tokens and text [1] shows held tokens.
        text_blackNums[0].text = blackBalls[0].ToString();
        text_blackNums[1].text = blackBalls[1].ToString();

        text_blueNums[0].text = blueBalls[0].ToString();
        text_blueNums[1].text = blueBalls[1].ToString();

        text_yellowNums[0].text = yellowBalls[0].ToString();
        text_yellowNums[1].text = yellowBalls[1].ToString();

        text_redNums[0].text = redBalls[0].ToString();
        text_redNums[1].text = redBalls[1].ToString();


        btn_doubles[0].transform.GetChild(0).GetComponent<Text>().text = "分裂(" + black_double.Count + ")";
        btn_doubles[1].transform.GetChild(0).GetComponent<Text>().text = "分裂(" + blue_double.Count + ")";
        btn_doubles[2].transform.GetChild(0).GetComponent<Text>().text = "分裂(" + yellow_double.Count + ")";
        btn_doubles[3].transform.GetChild(0).GetComponent<Text>().text = "分裂(" + red_double.Count + ")";

        // Same rule for split buttons: a card must be queued and the colour must hold a token.
        btn_doubles[0].interactable = black_double.Count > 0 && (blackBalls[0] + blackBalls[1] > 0);
        btn_doubles[1].interactable = blue_double.Count > 0 && (blueBalls[0] + blueBalls[1] > 0);
        btn_doubles[2].interactable = yellow_double.Count > 0 && (yellowBalls[0] + yellowBalls[1] > 0);
        btn_doubles[3].interactable = red_double.Count > 0 && (redBalls[0] + redBalls[1] > 0);

        // Must come after the counts change, since the build button depends on them.
        JudgeCanBuild();
    }

    /// <summary>
    /// Opens the target-colour picker for a colour; the conversion itself happens in
    /// Btn_ChooseBall_Click. In the tutorial only index 1 (blue) proceeds, and it advances the
    /// guide.
    /// </summary>
    public void Btn_Change_Click(int index)
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            if (index == 1)
            {
                theMaster.ShowGuideStep();
            }
            else
            {
                return;
            }
        }

        view_choose.SetActive(true);

        // Converts the button's world position into the picker's local space so child 1 appears
        // over the pressed button.
        view_choose.transform.GetChild(1).localPosition =
            view_choose.transform.InverseTransformPoint(btn_changes[index].transform.position);

        // Colour codes are one higher than button indices.
        changeBall = index + 1;

        // Drops the source colour so only the other three are offered. Example: index 1 (blue)
        // gives [1, 3, 4] for the three picker buttons.
        chooseBalls = new List<int> { 1, 2, 3, 4 };
        chooseBalls.Remove(index + 1);

        for (int i = 0; i < chooseBalls.Count; i++)
        {
            btn_chooseBalls[i].image.sprite = sprite_balls[chooseBalls[i] - 1];
        }
    }

    /// <summary>
    /// Spends the front split card of a colour and raises that colour's total by one. In the
    /// tutorial only index 2 (yellow) proceeds.
    /// </summary>
    public void Btn_Double_Click(int index)
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            if (index == 2)
            {
                theMaster.ShowGuideStep();
            }
            else
            {
                return;
            }
        }

        // Takes the front split card and removes it from every queue.
        var card = UseBallExchange(index + 1, false);

        switch (index + 1)
        {
            case 1:
                // Either branch nets +1. With gained tokens present, [0] just grows; otherwise one
                // held token becomes two gained ones. Example: held 2, gained 0 becomes held 1,
                // gained 2; a second split makes gained 3.
                if (blackBalls[0] > 0)
                {
                    blackBalls[0]++;
                }
                else
                {
                    blackBalls[1]--;
                    blackBalls[0] += 2;
                }
                break;

            case 2:
                if (blueBalls[0] > 0)
                {
                    blueBalls[0]++;
                }
                else
                {
                    blueBalls[1]--;
                    blueBalls[0] += 2;
                }
                break;

            case 3:
                if (yellowBalls[0] > 0)
                {
                    yellowBalls[0]++;
                }
                else
                {
                    yellowBalls[1]--;
                    yellowBalls[0] += 2;
                }
                break;

            case 4:
                if (redBalls[0] > 0)
                {
                    redBalls[0]++;
                }
                else
                {
                    redBalls[1]--;
                    redBalls[0] += 2;
                }
                break;
        }

        // A split records only the card's position in exchangeCards and the colour; toBall and num
        // stay at their defaults.
        payBallsList.useCardActions.Add(new Gizmos_PayBallCardActionBean
        {
            cardIndex = thePlayerBean.exchangeCards.IndexOf(card),
            useBall = index + 1
        });

        RefreshActions();
    }

    /// <summary>
    /// Dismisses the conversion picker without converting; blocked during the tutorial.
    /// </summary>
    public void View_ChooseBalls_Click()
    {
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            return;
        }

        view_choose.SetActive(false);
    }

    /// <summary>
    /// Finishes a conversion. It spends the front conversion card of changeBall, removes one or two
    /// source tokens, and adds the same number to the chosen colour. Needs Btn_Change_Click first,
    /// since it reads changeBall and chooseBalls. In the tutorial only index 1 proceeds.
    /// </summary>
    public void Btn_ChooseBall_Click(int index)
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            if (index == 1)
            {
                theMaster.ShowGuideStep();
            }
            else
            {
                return;
            }
        }

        view_choose.SetActive(false);

        // Removes the spent card from all queues, including other colours that also listed it.
        var card = UseBallExchange(changeBall, true);
        int num = 1;

        switch (changeBall)
        {
            case 1:
                // A card whose first entry takes two moves two tokens, but only if the colour has
                // two; with a single token, one is still converted.
                if (card.exchangeCardSkillBean.exchangeList[0].fromNum == 2
                    && (blackBalls[0] + blackBalls[1]) > 1)
                {
                    num = 2;
                }

                // Gained tokens are spent before held ones, so held originals stay in [1] where
                // CreatePayBalls counts them as unspent. Example: gained 1, held 2, num 2 gives
                // gained 0, held 1.
                for (int i = 0; i < num; i++)
                {
                    if (blackBalls[0] > 0)
                    {
                        blackBalls[0]--;
                    }
                    else
                    {
                        blackBalls[1]--;
                    }
                }

                break;

            case 2:
                if (card.exchangeCardSkillBean.exchangeList[0].fromNum == 2
                    && (blueBalls[0] + blueBalls[1]) > 1)
                {
                    num = 2;
                }

                for (int i = 0; i < num; i++)
                {
                    if (blueBalls[0] > 0)
                    {
                        blueBalls[0]--;
                    }
                    else
                    {
                        blueBalls[1]--;
                    }
                }

                break;

            case 3:
                if (card.exchangeCardSkillBean.exchangeList[0].fromNum == 2
                    && (yellowBalls[0] + yellowBalls[1]) > 1)
                {
                    num = 2;
                }

                for (int i = 0; i < num; i++)
                {
                    if (yellowBalls[0] > 0)
                    {
                        yellowBalls[0]--;
                    }
                    else
                    {
                        yellowBalls[1]--;
                    }
                }

                break;

            case 4:
                if (card.exchangeCardSkillBean.exchangeList[0].fromNum == 2
                    && (redBalls[0] + redBalls[1]) > 1)
                {
                    num = 2;
                }

                for (int i = 0; i < num; i++)
                {
                    if (redBalls[0] > 0)
                    {
                        redBalls[0]--;
                    }
                    else
                    {
                        redBalls[1]--;
                    }
                }

                break;
        }

        // The converted tokens arrive as gained tokens of the chosen colour.
        switch (chooseBalls[index])
        {
            case 1:
                blackBalls[0] += num;
                break;

            case 2:
                blueBalls[0] += num;
                break;

            case 3:
                yellowBalls[0] += num;
                break;

            case 4:
                redBalls[0] += num;
                break;
        }

        // A conversion records the card position, the source and target colours and the amount
        // moved.
        payBallsList.useCardActions.Add(new Gizmos_PayBallCardActionBean
        {
            cardIndex = thePlayerBean.exchangeCards.IndexOf(card),
            useBall = changeBall,
            toBall = chooseBalls[index],
            num = num
        });

        RefreshActions();
    }

    /// <summary>
    /// Returns the front card of a colour's conversion queue (isChange true) or split queue
    /// (false), then strips it from all eight queues so one card is spent once per reset. A colour
    /// outside 1 to 4 leaves card null and removes nothing.
    /// </summary>
    private Gizmos_CardBean UseBallExchange(int ball, bool isChange)
    {
        Gizmos_CardBean card = null;

        switch (ball)
        {
            case 1:
                if (isChange)
                {
                    // Throws on an empty queue; RefreshActions disables the buttons in that case.
                    card = black_change[0];
                }
                else
                {
                    card = black_double[0];
                }
                break;

            case 2:
                if (isChange)
                {
                    card = blue_change[0];
                }
                else
                {
                    card = blue_double[0];
                }
                break;

            case 3:
                if (isChange)
                {
                    card = yellow_change[0];
                }
                else
                {
                    card = yellow_double[0];
                }
                break;

            case 4:
                if (isChange)
                {
                    card = red_change[0];
                }
                else
                {
                    card = red_double[0];
                }
                break;
        }

        // Needed because a card can sit in several queues, through two-colour entries or colour-5
        // entries.
        black_change.Remove(card);
        black_double.Remove(card);

        blue_change.Remove(card);
        blue_double.Remove(card);

        yellow_change.Remove(card);
        yellow_double.Remove(card);

        red_change.Remove(card);
        red_double.Remove(card);

        return card;
    }

    /// <summary>
    /// Enables building when the colour's gained plus held tokens reach the cost. A cost of 0
    /// always passes for colours 1 to 5, while any other colour code keeps the button disabled.
    /// </summary>
    private void JudgeCanBuild()
    {
        bool b = false;
        switch (needBallColor)
        {
            case 1:

                if (blackBalls[0] + blackBalls[1] >= needBallNum)
                {
                    b = true;
                }
                break;

            case 2:

                if (blueBalls[0] + blueBalls[1] >= needBallNum)
                {
                    b = true;
                }
                break;

            case 3:

                if (yellowBalls[0] + yellowBalls[1] >= needBallNum)
                {
                    b = true;
                }
                break;

            case 4:

                if (redBalls[0] + redBalls[1] >= needBallNum)
                {
                    b = true;
                }
                break;

            // For colour 5, any one colour covering the whole cost is enough; colours are never
            // combined.
            case 5:

                if (blackBalls[0] + blackBalls[1] >= needBallNum)
                {
                    b = true;
                }
                else if (blueBalls[0] + blueBalls[1] >= needBallNum)
                {
                    b = true;
                }
                else if (yellowBalls[0] + yellowBalls[1] >= needBallNum)
                {
                    b = true;
                }
                else if (redBalls[0] + redBalls[1] >= needBallNum)
                {
                    b = true;
                }

                break;
        }

        // Same result as assigning b directly.
        if (b)
        {
            Btn_Build.interactable = true;
        }
        else
        {
            Btn_Build.interactable = false;
        }
    }

    /// <summary>
    /// Builds the card. For colour 5 it first works out which colours can pay alone and may defer
    /// to the colour picker; otherwise it fills the pay list, invokes buildAction and closes.
    /// </summary>
    public void Btn_Build_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_buildBtn);

        // The tutorial advances the guide here but doesn't return, so the build still goes ahead.
        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            theMaster.ShowGuideStep();
        }

        // Uses the same per-colour test as JudgeCanBuild, so an enabled button means at least one
        // colour qualifies.
        if (needBallColor == 5)
        {
            chooseViewBalls = new List<int>();
            if (blackBalls[0] + blackBalls[1] >= needBallNum)
            {
                chooseViewBalls.Add(1);
            }
            if (blueBalls[0] + blueBalls[1] >= needBallNum)
            {
                chooseViewBalls.Add(2);
            }
            if (yellowBalls[0] + yellowBalls[1] >= needBallNum)
            {
                chooseViewBalls.Add(3);
            }
            if (redBalls[0] + redBalls[1] >= needBallNum)
            {
                chooseViewBalls.Add(4);
            }

            // With several choices, building waits for ChooseView_ItemClick.
            if (chooseViewBalls.Count > 1)
            {
                ShowChooseView();

                return;
            }
            else
            {
                // With exactly one qualifying colour it is used without asking.
                CreatePayBalls(chooseViewBalls[0]);
            }
        }
        else
        {
            CreatePayBalls(needBallColor);
        }

        // Runs only after CreatePayBalls has filled the pay list.
        buildAction?.Invoke(payBallsList);

        CloseView();
    }

    /// <summary>
    /// Shows one button per qualifying colour and hides the rest, so button i maps to
    /// chooseViewBalls[i].
    /// </summary>
    private void ShowChooseView()
    {
        view_chooseBalls.SetActive(true);
        for (int i = 0; i < btn_chooseViewBalls.Count; i++)
        {
            if (i < chooseViewBalls.Count)
            {
                btn_chooseViewBalls[i].gameObject.SetActive(true);
                btn_chooseViewBalls[i].image.sprite = sprite_balls[chooseViewBalls[i] - 1];
            }
            else
            {
                btn_chooseViewBalls[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Final step of a colour-5 build once the player picks which colour pays.
    /// </summary>
    public void ChooseView_ItemClick(int index)
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        // CloseView clears buildAction, so a selection made after closing builds nothing. A
        // selection builds and then closes the panel.
        if (buildAction != null)
        {
            // Reads the list filled by the latest Btn_Build_Click.
            CreatePayBalls(chooseViewBalls[index]);
            buildAction(payBallsList);
            CloseView();
        }

        view_chooseBalls.SetActive(false);
    }

    /// <summary>
    /// Hides the colour picker only; the pay panel stays open and nothing is built.
    /// </summary>
    public void Btn_CloseChooseView()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        view_chooseBalls.SetActive(false);
    }

    /// <summary>
    /// Cancels payment. It invokes the cancel callback before hiding the panel; blocked in the
    /// tutorial.
    /// </summary>
    public void Btn_Close_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
        {
            return;
        }

        cancelAction?.Invoke();

        CloseView();
    }

    /// <summary>
    /// Hides the panel and the conversion picker and drops the build callback. The colour picker
    /// isn't hidden here, so ChooseView_ItemClick hides it itself.
    /// </summary>
    public void CloseView()
    {
        gameObject.SetActive(false);
        view_choose.SetActive(false);
        // Clearing this stops any later colour-picker click from building again.
        buildAction = null;

        Btn_Build.interactable = false;
    }

    /// <summary>
    /// Fills payBallsList.payBalls with one entry per original token paid, with the other colours
    /// first and the paying colour last. For every colour, owned minus held ([1]) is the number of
    /// originals used up by conversions or splits.
    /// </summary>
    private void CreatePayBalls(int useBall)
    {
        List<int> ball = new List<int> { 1, 2, 3, 4 };
        ball.Remove(useBall);
        // Colours other than the paying one only give up the originals spent in card actions.
        foreach (var item in ball)
        {
            switch (item)
            {
                case 1:
                    for (int i = 0; i < thePlayerBean.black - blackBalls[1]; i++)
                    {
                        payBallsList.payBalls.Add(1);
                    }
                    break;

                case 2:
                    for (int i = 0; i < thePlayerBean.blue - blueBalls[1]; i++)
                    {
                        payBallsList.payBalls.Add(2);
                    }
                    break;

                case 3:
                    for (int i = 0; i < thePlayerBean.yellow - yellowBalls[1]; i++)
                    {
                        payBallsList.payBalls.Add(3);
                    }
                    break;

                case 4:
                    for (int i = 0; i < thePlayerBean.red - redBalls[1]; i++)
                    {
                        payBallsList.payBalls.Add(4);
                    }
                    break;
            }
        }

        // The paying colour also gives the originals still needed after gained tokens are used.
        switch (useBall)
        {
            case 1:
                //第一类代币数量 = 需求的第一类代币数量 - 第一类代币被代替的数量，增加的第一类数量为truenum-第一类代币被代替的数量
                int trueNum = needBallNum - blackBalls[0];
                // Gained tokens beyond the cost don't make the count negative. Example: black
                // owned 3, need 4, one split leaves held 2 and gained 2, so trueNum is 2 and 3 - 2
                // + 2 = 3 black entries.
                if (trueNum < 0)
                {
                    trueNum = 0;
                }
                // Originals spent in actions plus originals paid toward the cost.
                for (int i = 0; i < thePlayerBean.black - blackBalls[1] + trueNum; i++)
                {
                    payBallsList.payBalls.Add(1);
                }
                break;

            // Same calculation for blue, yellow and red below.
            case 2:
                int trueNum2 = needBallNum - blueBalls[0];
                if (trueNum2 < 0)
                {
                    trueNum2 = 0;
                }
                for (int i = 0; i < thePlayerBean.blue - blueBalls[1] + trueNum2; i++)
                {
                    payBallsList.payBalls.Add(2);
                }
                break;

            case 3:
                int trueNum3 = needBallNum - yellowBalls[0];
                if (trueNum3 < 0)
                {
                    trueNum3 = 0;
                }
                for (int i = 0; i < thePlayerBean.yellow - yellowBalls[1] + trueNum3; i++)
                {
                    payBallsList.payBalls.Add(3);
                }
                break;

            case 4:
                int trueNum4 = needBallNum - redBalls[0];
                if (trueNum4 < 0)
                {
                    trueNum4 = 0;
                }
                for (int i = 0; i < thePlayerBean.red - redBalls[1] + trueNum4; i++)
                {
                    payBallsList.payBalls.Add(4);
                }
                break;
        }
    }
}
