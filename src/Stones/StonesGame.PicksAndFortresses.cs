/*
 * Handles the turn choices made on the table: taking stones from colour piles into a choose box,
 * picking a shown, reserved or deck card, giving stones back when over the limit, and placing
 * fortress markers on cards. Each choice is kept in the Player's actionBean (stones_click,
 * stone_gold, stones_pull, card_click, index_click, position_click, isWanted). The Judge methods
 * read it to allow or refuse the next tap, and the SendBack and Cancel methods undo it.
 * Btn_Submit_Click ends a choice, either posting returned stones as a CirclePlaying room message
 * or handing the choice to playerChoosed. The choose methods return DOTween tweens so callers can
 * hook onComplete; debug helpers at the end log deck ids, shown card ids and pile sizes.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        // 调试输出时是否也打印三级卡
        bool shouldShowTop3 = true;

        #region 宝石
        /// <summary>
        /// The table pile of a stone index, white 15 to gold 20.
        /// </summary>
        List<GameObject> GetStonePile(int theIndex)
        {
            switch (theIndex)
            {
                case (int)Colours.White:
                    return whiteStones;
                case (int)Colours.Blue:
                    return blueStones;
                case (int)Colours.Green:
                    return greenStones;
                case (int)Colours.Red:
                    return redStones;
                case (int)Colours.Brown:
                    return brownStones;
                case (int)Colours.Gold:
                    return goldStones;
            }
            // Any index not matched above gives null; JudgeStone treats a null pile as not
            // takeable.
            return null;
        }

        /// <summary>
        /// The player takes the top stone of a pile into the choose box: gold (20) goes with a
        /// reservation into slot 0, other stones into the next of slots 1 to 3. The local player can
        /// tap a chosen stone to give it back (DeleteStone).
        /// </summary>
        Tweener playerChooseStone(GameObject thePlayer, int theIndex)
        {
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
            List<GameObject> pile = GetStonePile(theIndex);
            // The last element is the top of the pile, so the pile must not be empty: on an empty
            // list this index throws.
            GameObject stone = pile[pile.Count - 1];
            pile.Remove(stone);
            // Counter ids follow the same offset of six as the pile children on the east board.
            showStonesNum(needShowEastCard ? theIndex + 6 : theIndex);

            Stone stoneScript = stone.GetComponent<Stone>();
            stoneScript.choosed = true;
            Transform stonesSetTransform = thePlayer.transform.GetChild(1);
            Transform posTrans;
            // Gold takes the reservation slot (child 0 of the stones set), so at most one gold is
            // held per turn, in stone_gold rather than in stones_click.
            if (theIndex == (int)Colours.Gold)
            {
                actionBean.stone_gold = stone;
                posTrans = stonesSetTransform.GetChild(0);
            }
            else
            {
                actionBean.stones_click.Add(stone);
                // index_choose is the list count after the add, so the first, second and third
                // stones land in slots 1, 2 and 3, and slot 0 stays free for gold.
                stoneScript.index_choose = actionBean.stones_click.Count;
                posTrans = stonesSetTransform.GetChild(stoneScript.index_choose);
                GameObject graphic = stone.transform.GetChild(0).gameObject;
                // Only the local player sees the graphic that carries DeleteStone, so only the
                // local player can tap a chosen stone to give it back.
                graphic.SetActive(thePlayer == me);
                graphic.GetComponent<DeleteStone>().stone = stone;
            }
            if (thePlayer == me)
            {
                ShowSelfStonesNum(true);
            }
            // worldPositionStays is true, so the stone keeps its on-screen place when reparented
            // and the DOMove below animates it from the pile to its slot.
            stone.transform.SetParent(stonesSetTransform, true);
            stone.transform.SetAsLastSibling();
            AlvaraAudioPlayer cap = stone.GetComponent<AlvaraAudioPlayer>();
            cap.playSound(cap.sounds[0]);
            // The move tween is returned so the caller can chain it or set onComplete.
            return stone.transform.DOMove(posTrans.position, AnimationTime);
        }

        /// <summary>
        /// Whether the player may take one more stone of theIndex this turn: three of different
        /// colours, or two of one colour from a pile that held at least four; in ChooseExtStone one
        /// stone other than the refused one.
        /// </summary>
        bool JudgeStone(GameObject thePlayer, int theIndex)
        {
            List<GameObject> pile = GetStonePile(theIndex);
            // Gold is never takeable here; it only comes through a reservation, which sets
            // stone_gold directly in playerChooseStone.
            if (pile == null || theIndex == (int)Colours.Gold || pile.Count == 0)
            {
                return false;
            }
            List<GameObject> chosen = thePlayer.GetComponent<Player>().actionBean.stones_click;
            if (state == GameState.ChooseExtStone)
            {
                // In ChooseExtStone the normal count rules are skipped: exactly one stone may be
                // chosen, of any colour but rejectStoneIndex.
                return chosen.Count == 0 && theIndex != rejectStoneIndex;
            }
            if (chosen.Count >= 3)
            {
                return false;
            }
            // Counts how many of the already chosen stones have the same colour as the tapped
            // pile.
            int sameNum = 0;
            foreach (GameObject stone in chosen)
            {
                if (stone.GetComponent<Stone>().index == theIndex)
                {
                    sameNum++;
                }
            }
            // Example: chosen [red] with 3 red left gives true, a second red; chosen [red, blue]
            // gives false for red, since Count is 2.
            if (sameNum > 0)
            {
                // The pile has already given one, so four at the start means three left now.
                return chosen.Count == 1 && pile.Count >= 3;
            }
            // Example: chosen [red, red] refuses a third stone of any colour; chosen [red, blue]
            // then green reaches true, three different colours.
            if (chosen.Count == 2 && chosen[0].GetComponent<Stone>().index == chosen[1].GetComponent<Stone>().index)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether the local player could still take any stone.
        /// </summary>
        bool JudgeHaveStones()
        {
            // Tries each pile index from White up to, not including, Gold; gold would be refused
            // by JudgeStone anyway.
            for (int i = (int)Colours.White; i < (int)Colours.Gold; i++)
            {
                if (JudgeStone(me, i))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 点击自己的宝石框: while stones must be given back (PullStones), a tap gives back one
        /// stone of that colour.
        /// </summary>
        void clickStoneBox(int theIndex)
        {
            // Only live play during PullStones reacts; in History mode the box taps are ignored.
            if (GameRuleSetting.instance().mode == GameMode.History || state != GameState.PullStones)
            {
                return;
            }
            Player playerScript = me.GetComponent<Player>();
            StonesBean stones = playerScript.bean.stones;
            // The colour switch reads the player's stock of that colour; any other index leaves
            // have at 0 and the tap is ignored.
            int have = 0;
            switch (theIndex)
            {
                case (int)Colours.White:
                    have = stones.white;
                    break;
                case (int)Colours.Blue:
                    have = stones.blue;
                    break;
                case (int)Colours.Green:
                    have = stones.green;
                    break;
                case (int)Colours.Red:
                    have = stones.red;
                    break;
                case (int)Colours.Brown:
                    have = stones.brown;
                    break;
                case (int)Colours.Gold:
                    have = stones.gold;
                    break;
            }
            // Stones may only be given back while the total is above 10. Example: with 12 stones a
            // tap gives 11, a second tap gives 10 and shows submit, and a third tap stops here.
            if (have <= 0 || stones.allStoneNum() <= 10)
            {
                return;
            }
            GameObject stone = PayStone(me, theIndex);
            // stones_pull remembers what was given back so Btn_Submit_Click can count it per
            // colour.
            playerScript.actionBean.stones_pull.Add(stone);
            if (needShowEastCard)
            {
                showBackStoneArrowEast();
            }
            else
            {
                showBackStoneArrow();
            }
            // The total is read again after PayStone, so the submit button appears on the tap that
            // brings the player down to 10.
            if (stones.allStoneNum() <= 10)
            {
                ShowSubmitBtn();
            }
        }

        /// <summary>
        /// 提交: ends the local player's choice. After giving back stones the returned stones are
        /// posted online (action 6) and the turn goes on; otherwise the chosen stones or card are
        /// taken as in playerChoosed.
        /// </summary>
        public void Btn_Submit_Click()
        {
            btn_submit.SetActive(false);
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            if (state == GameState.PullStones)
            {
                ChooseResult result = new ChooseResult
                {
                    action = 6,
                    userid = me.GetComponent<Player>().bean.userid
                };
                // Tallies returned stones per colour into the result; gold counts as well.
                foreach (GameObject stone in actionBean.stones_pull)
                {
                    switch (stone.GetComponent<Stone>().index)
                    {
                        case (int)Colours.White:
                            result.white += 1;
                            break;
                        case (int)Colours.Blue:
                            result.blue += 1;
                            break;
                        case (int)Colours.Green:
                            result.green += 1;
                            break;
                        case (int)Colours.Red:
                            result.red += 1;
                            break;
                        case (int)Colours.Brown:
                            result.brown += 1;
                            break;
                        case (int)Colours.Gold:
                            result.gold += 1;
                            break;
                    }
                }
                // The stones are back in the table piles; only the list is emptied.
                actionBean.stones_pull.Clear();
                // State goes to Wait before posting, so further stone-box taps and submits are
                // ignored until the turn moves on.
                state = GameState.Wait;
                if (GameRuleSetting.instance().mode == GameMode.Online)
                {
                    var data = new Dictionary<string, object>();
                    data.Add("code", (int)EGameMsgId.CirclePlaying);
                    data.Add("fromserver", false);
                    data.Add("body", JsonMapper.ToJson(result));
                    NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(data));
                }
                else if (GameRuleSetting.instance().mode == GameMode.Single)
                {
                    nextTurn();
                }
                return;
            }
            // Any other state than these and PullStones makes the click do nothing beyond hiding
            // the button.
            if (state == GameState.PlayerTurn || state == GameState.ChooseExtStone)
            {
                playerChoosed(me);
            }
        }
        #endregion

        #region 卡牌
        /// <summary>
        /// Whether the player can pay for the card: each colour's cost less the cards of that
        /// colour, the shortfall paid in gold.
        /// </summary>
        bool judgeCard(GameObject thePlayer, CardBean bean)
        {
            PlayerBean playerBean = thePlayer.GetComponent<Player>().bean;
            int needGold = 0;
            // Each colour's shortfall is the cost less cards and stones of that colour, never
            // below 0. Example: cost 4 white with 1 white card and 2 white stones leaves 1.
            needGold += Mathf.Max(0, bean.white - playerBean.whiteCards.Count - playerBean.stones.white);
            needGold += Mathf.Max(0, bean.blue - playerBean.blueCards.Count - playerBean.stones.blue);
            needGold += Mathf.Max(0, bean.green - playerBean.greenCards.Count - playerBean.stones.green);
            needGold += Mathf.Max(0, bean.red - playerBean.redCards.Count - playerBean.stones.red);
            needGold += Mathf.Max(0, bean.brown - playerBean.brownCards.Count - playerBean.stones.brown);
            // The summed shortfall must be covered by gold. Example: shortfalls 1 and 0 need 1
            // gold, so the card is payable with 1 or more gold.
            return needGold <= playerBean.stones.gold;
        }

        /// <summary>
        /// 点击卡牌: the local player chooses a shown card, or an own reserved card, to buy it.
        /// </summary>
        void clickCard(Card cardScript)
        {
            if (GameRuleSetting.instance().mode == GameMode.History || state != GameState.PlayerTurn)
            {
                return;
            }
            // Cards whose index is in unableCardIndex cannot be chosen at all.
            if (unableCardIndex.Contains(cardScript.index))
            {
                return;
            }
            if (!judgeCard(me, cardScript.bean))
            {
                // The affordability check runs before anything is undone, so a refused tap leaves
                // the current choice as it was.
                ShowToast("宝石不足");
                return;
            }
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            // Tapping the card already in the choose box does nothing, which avoids undoing it and
            // choosing it again.
            if (actionBean.card_click == cardScript.gameObject)
            {
                return;
            }
            // Any earlier stones, card or gold are returned first, so only one card choice is held
            // at a time.
            CancelChoose();
            // forbidClick blocks further taps until the choose box has opened; the callback clears
            // it before moving the card.
            if (forbidClick) return;
            forbidClick = true;
            TweenCallback choose = () =>
            {
                forbidClick = false;
                Tweener t;
                // A reserved card is moved from the player's own area; a shown card is taken
                // through playerChooseCard by its table index.
                if (cardScript.state == CardState.IsOrder)
                {
                    t = ChooseOrderCard(me, cardScript.gameObject);
                }
                else
                {
                    t = playerChooseCard(me, cardScript.index);
                }
                t.onComplete = () =>
                {
                    ShowSubmitBtn();
                };
            };
            // OpenChooseBox may give no tween, for example when nothing needs animating; then the
            // choice runs at once instead of on completion.
            Tweener seq = OpenChooseBox(me);
            if (seq != null)
            {
                seq.onComplete = choose;
            }
            else
            {
                choose();
            }
        }

        /// <summary>
        /// The player takes an own reserved card into the choose box to buy it.
        /// </summary>
        Tweener ChooseOrderCard(GameObject thePlayer, GameObject theCard)
        {
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
            // The index and start position are kept so SendBackOrderCard can move the card back
            // where it came from.
            actionBean.card_click = theCard;
            actionBean.index_click = theCard.GetComponent<Card>().index;
            actionBean.position_click = theCard.transform.position;
            // The card is activated here, so a hidden reserved card becomes visible while in the
            // choose box.
            theCard.SetActive(true);

            Transform playerAnimationLayer = thePlayer.transform.GetChild(1);
            theCard.transform.SetParent(playerAnimationLayer, true);
            theCard.transform.SetAsLastSibling();
            // The card moves to child 0 of the player's second child, the same slot that gold uses
            // in playerChooseStone.
            return theCard.transform.DOMove(playerAnimationLayer.GetChild(0).position, AnimationTime);
        }

        /// <summary>
        /// A shown card of the east board, taken the same way as a card of the normal board.
        /// </summary>
        Tweener playerChooseEastCard(GameObject thePlayer, int theIndex)
        {
            return playerChooseCard(thePlayer, theIndex);
        }

        /// <summary>
        /// The player reserves the top card of the deck of that level. The card is face up in the
        /// choose box; SendBackOrderInCards puts it back on the deck.
        /// </summary>
        Sequence PlayerOrderInCards(GameObject thePlayer, int level)
        {
            // Any level other than 1 or 2 selects the level 3 deck.
            List<CardBean> deck = level == 1 ? cardBeans1 : (level == 2 ? cardBeans2 : cardBeans3);
            return OrderDeckCard(thePlayer, deck);
        }

        Sequence PlayerOrderInEastCards(GameObject thePlayer, int level)
        {
            List<CardBean> deck = level == 1 ? cardBeans1_east : (level == 2 ? cardBeans2_east : cardBeans3_east);
            return OrderDeckCard(thePlayer, deck);
        }

        Sequence OrderDeckCard(GameObject thePlayer, List<CardBean> deck)
        {
            Sequence sequence = DOTween.Sequence();
            // A null or empty deck yields an empty sequence and no choice is made.
            if (deck == null || deck.Count == 0)
            {
                return sequence;
            }
            // The last bean is the top of the deck; SendBackOrderInCards adds it back at the end,
            // so it returns to the top.
            CardBean bean = deck[deck.Count - 1];
            deck.RemoveAt(deck.Count - 1);
            UserActionBean actionBean = thePlayer.GetComponent<Player>().actionBean;
            // isWanted marks that a reservation is held; sendBackCard and SendBackOrderInCards set
            // it back to false.
            actionBean.isWanted = true;
            sequence.Append(otherPlayerChooseOrder(thePlayer, bean));
            // card_click is read after otherPlayerChooseOrder has been appended, so that call must
            // have set it for this player.
            Card card = actionBean.card_click.GetComponent<Card>();
            // A card from the deck is neither shown nor reserved until the move is posted.
            card.state = CardState.None;
            // The same index is written to the card and to index_click so the two agree while the
            // card is in the box.
            card.index = 100;
            actionBean.index_click = 100;
            return sequence;
        }

        /// <summary>
        /// 收回选中的明牌: back into its slot on the table.
        /// </summary>
        void sendBackCard()
        {
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            btn_submit.SetActive(false);
            GameObject card = actionBean.card_click;
            if (card != null)
            {
                // The card goes back into its old showCards slot, recorded in index_click when it
                // was chosen.
                showCards[actionBean.index_click] = card;
                card.transform.SetParent(showCardsLayer.transform, true);
                card.transform.localScale = Vector3.one;
                // localScale is reset first because the card may have been scaled while in the
                // choose box.
                card.transform.DOMove(actionBean.position_click, AnimationTime);
            }
            // These fields are cleared even when no card was held, so the method can be called at
            // any time to reset the card choice.
            actionBean.card_click = null;
            actionBean.index_click = -1;
            actionBean.isWanted = false;
            CloseChooseBox(me);
        }

        /// <summary>
        /// 收回选中的预定牌: back among the player's reserved cards.
        /// </summary>
        void SendBackOrderCard()
        {
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            btn_submit.SetActive(false);
            GameObject card = actionBean.card_click;
            if (card != null)
            {
                // The reserved card only moves back; unlike sendBackCard it is not reparented, and
                // isWanted is left as it is.
                card.transform.DOMove(actionBean.position_click, AnimationTime);
            }
            actionBean.card_click = null;
            actionBean.index_click = -1;
            CloseChooseBox(me);
        }

        /// <summary>
        /// 收回从牌堆预定的牌: the card goes back on top of its deck.
        /// </summary>
        void SendBackOrderInCards()
        {
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            btn_submit.SetActive(false);
            GameObject card = actionBean.card_click;
            if (card != null)
            {
                CardBean bean = card.GetComponent<Card>().bean;
                // A card counts as an east card when any of special, rcolor or fnum is above 0;
                // printShowCardsData uses the same test.
                bool isEast = bean.special > 0 || bean.rcolor > 0 || bean.fnum > 0;
                List<CardBean> deck;
                // Level values other than 1 or 2 go to the level 3 decks.
                if (bean.level == 1)
                {
                    deck = isEast ? cardBeans1_east : cardBeans1;
                }
                else if (bean.level == 2)
                {
                    deck = isEast ? cardBeans2_east : cardBeans2;
                }
                else
                {
                    deck = isEast ? cardBeans3_east : cardBeans3;
                }
                if (deck != null)
                {
                    deck.Add(bean);
                }
                // Only the bean returns to the deck; the card object is destroyed.
                Destroy(card);
            }
            actionBean.card_click = null;
            actionBean.index_click = -1;
            actionBean.isWanted = false;
            CloseChooseBox(me);
        }

        /// <summary>
        /// 撤销本回合的选择: chosen stones, card and gold go back.
        /// </summary>
        void CancelChoose()
        {
            UserActionBean actionBean = me.GetComponent<Player>().actionBean;
            // Count is read once and index 0 is used each pass, so this loop clears the list only
            // if sendBackStone takes each stone out of stones_click.
            int number = actionBean.stones_click.Count;
            for (int i = 0; i < number; i++)
            {
                sendBackStone(actionBean.stones_click[0]);
            }
            if (actionBean.card_click != null)
            {
                Card card = actionBean.card_click.GetComponent<Card>();
                // The card's state picks the undo path: IsOrder for a reserved card, IsShowing for
                // a shown card, and any other state for a card taken from a deck, which
                // OrderDeckCard sets to None.
                if (card.state == CardState.IsOrder)
                {
                    SendBackOrderCard();
                }
                else if (card.state == CardState.IsShowing)
                {
                    sendBackCard();
                }
                else
                {
                    SendBackOrderInCards();
                }
            }
            // Gold is returned last, after the card it came with.
            if (actionBean.stone_gold != null)
            {
                sendBackStone(actionBean.stone_gold);
            }
            btn_submit.SetActive(false);
        }

        //显示提交按钮
        void ShowSubmitBtn()
        {
            btn_submit.SetActive(true);
            // Starting from scale 0 makes the button grow to full size over AnimationTime.
            btn_submit.transform.localScale = Vector3.zero;
            btn_submit.transform.DOScale(1f, AnimationTime);
        }
        #endregion

        #region 要塞
        /// <summary>
        /// The player puts a fortress on the shown card at cardid, in the seat's colour.
        /// </summary>
        void playerPutFortress(GameObject thePlayer, int cardid)
        {
            // cardid indexes showCards, so it must point at a filled slot.
            Card card = showCards[cardid].GetComponent<Card>();
            Player playerScript = thePlayer.GetComponent<Player>();
            // Fortresses are stored by userid, so RefreshFortressMarks can colour each marker by
            // its owner's seat.
            card.bean.fortresses.Add(playerScript.bean.userid);
            RefreshFortressMarks(card, playerScript.bean.seatnum);
        }

        /// <summary>
        /// The fortresses on the shown card at cardid are taken off.
        /// </summary>
        void PlayerRemoveFortress(GameObject thePlayer, int cardid)
        {
            Card card = showCards[cardid].GetComponent<Card>();
            // All entries are cleared, whoever placed them; the player's seat only serves as the
            // default colour in the refresh.
            card.bean.fortresses.Clear();
            RefreshFortressMarks(card, thePlayer.GetComponent<Player>().bean.seatnum);
        }

        /// <summary>
        /// Fortress markers are child 6 of a card, one per entry, each in the seat colour of the
        /// player whose userid is at that place in the list: seats 0 to 3 in yellow, green, blue
        /// and red.
        /// </summary>
        void RefreshFortressMarks(Card card, int seatnum)
        {
            Transform marks = card.transform.GetChild(6);
            // Each child marker i is shown only when the card has at least i+1 fortresses.
            // Example: with 2 fortresses and 3 markers, markers 0 and 1 show and marker 2 is
            // hidden.
            for (int i = 0; i < marks.childCount; i++)
            {
                GameObject mark = marks.GetChild(i).gameObject;
                mark.SetActive(i < card.bean.fortresses.Count);
                Image img = mark.GetComponent<Image>();
                // The seat defaults to seatnum and is replaced by the seat of the player whose
                // userid matches entry i; hidden markers keep the default.
                int seat = seatnum;
                foreach (GameObject player in players)
                {
                    if (i < card.bean.fortresses.Count && player.GetComponent<Player>().bean.userid == card.bean.fortresses[i])
                    {
                        seat = player.GetComponent<Player>().bean.seatnum;
                    }
                }
                // A seat outside 0 to 3 leaves the marker's sprite unchanged.
                switch (seat)
                {
                    case 0:
                        img.sprite = fort_yellow;
                        break;
                    case 1:
                        img.sprite = fort_green;
                        break;
                    case 2:
                        img.sprite = fort_blue;
                        break;
                    case 3:
                        img.sprite = fort_red;
                        break;
                }
            }
        }

        /// <summary>
        /// 要塞图标显示几个: the fortresses the player has left.
        /// </summary>
        void ShowPlayerFortressNum(GameObject thePlayer)
        {
            // Players without a child named "fortress" are skipped.
            Transform fortress = thePlayer.transform.Find("fortress");
            if (fortress == null)
            {
                return;
            }
            int num = thePlayer.GetComponent<Player>().bean.fortressNum;
            // The icon is hidden at 0 and shows the remaining count otherwise.
            fortress.gameObject.SetActive(num > 0);
            Text text = fortress.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = num.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Posts the one stone chosen in ChooseExtStone (action 13).
        /// </summary>
        void PostPlayerExtChooseStone(GameObject thePlayer)
        {
            UserActionBean bean = thePlayer.GetComponent<Player>().actionBean;
            // State goes to Wait before the post, which blocks further choices until the server
            // replies.
            state = GameState.Wait;
            ChooseResult result = new ChooseResult
            {
                action = 13,
                userid = thePlayer.GetComponent<Player>().bean.userid
            };
            // Only the five plain colours are counted; gold is never chosen in ChooseExtStone, as
            // JudgeStone refuses it.
            foreach (GameObject stone in bean.stones_click)
            {
                switch (stone.GetComponent<Stone>().index)
                {
                    case (int)Colours.White:
                        result.white += 1;
                        break;
                    case (int)Colours.Blue:
                        result.blue += 1;
                        break;
                    case (int)Colours.Green:
                        result.green += 1;
                        break;
                    case (int)Colours.Red:
                        result.red += 1;
                        break;
                    case (int)Colours.Brown:
                        result.brown += 1;
                        break;
                }
            }
            // The message is sent in every mode, with no Online or Single check as in
            // Btn_Submit_Click.
            var data = new Dictionary<string, object>();
            data.Add("code", (int)EGameMsgId.CirclePlaying);
            data.Add("fromserver", false);
            data.Add("body", JsonMapper.ToJson(result));
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(data));
            // hasPost is set after sending to mark that this player's extra choice has gone out.
            bean.hasPost = true;
        }

        #region 调试输出
        /// <summary>
        /// Logs the ids as a comma-separated list with a trailing comma; a null list logs only the
        /// title.
        /// </summary>
        void printCardsData(string title, List<CardBean> cards)
        {
            string ids = "";
            if (cards != null)
            {
                foreach (CardBean bean in cards)
                {
                    ids += bean.id + ",";
                }
            }
            Debug.Log(title + ": " + ids);
        }

        void printShowCardsData(string title, int level, bool east)
        {
            string ids = "";
            // Empty showCards slots are skipped; a card is logged only when its level and its east
            // test both match.
            foreach (GameObject card in showCards)
            {
                if (card == null)
                {
                    continue;
                }
                CardBean bean = card.GetComponent<Card>().bean;
                bool isEast = bean.special > 0 || bean.rcolor > 0 || bean.fnum > 0;
                if (bean.level == level && isEast == east)
                {
                    ids += bean.id + ",";
                }
            }
            Debug.Log(title + ": " + ids);
        }

        void printLevelOneFrontCardData()
        {
            printShowCardsData("一级明牌", 1, false);
        }

        void printLevelTwoFrontCardData()
        {
            printShowCardsData("二级明牌", 2, false);
        }

        void printLevelThreeFrontCardData()
        {
            printShowCardsData("三级明牌", 3, false);
        }

        void printLevelOneEastFrontCardData()
        {
            printShowCardsData("东方一级明牌", 1, true);
        }

        void printLevelTwoEastFrontCardData()
        {
            printShowCardsData("东方二级明牌", 2, true);
        }

        void printLevelThreeEastFrontCardData()
        {
            printShowCardsData("东方三级明牌", 3, true);
        }

        void printCapacity()
        {
            // Logs the current size of each of the six table piles.
            Debug.Log("宝石: 白" + whiteStones.Count + " 蓝" + blueStones.Count + " 绿" + greenStones.Count + " 红" + redStones.Count + " 棕" + brownStones.Count + " 金" + goldStones.Count);
        }

        void printEastCapacity()
        {
            // The east board uses the same stone piles, so the same counts are logged.
            printCapacity();
        }

        /// <summary>
        /// Logs the ids of the three normal decks, bottom first, so the last id is the next card
        /// drawn.
        /// </summary>
        void printSecondStoneData()
        {
            printCardsData("一级牌堆", cardBeans1);
            printCardsData("二级牌堆", cardBeans2);
            printCardsData("三级牌堆", cardBeans3);
        }

        void printSecondEastStoneData()
        {
            printCardsData("东方一级牌堆", cardBeans1_east);
            printCardsData("东方二级牌堆", cardBeans2_east);
            printCardsData("东方三级牌堆", cardBeans3_east);
        }
        #endregion
    }
}
