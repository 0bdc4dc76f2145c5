/*
 * Settles a player's turn in a card game played with coloured stones: it sends the local player's
 * choice to the room server as a JSON message, spawns and tweens the stones a player pays into the
 * shared piles, resets the turn's selection, and checks which nobles, city cards or skill cards
 * the player now qualifies for. The player's Player component and its actionBean carry the choice
 * between PostSelfChoose and ClearChoose. Shared fields such as index_turn, oneReach, state,
 * needShowEastCard and unableCardIndex link the turn steps together. PlayerPayBackStones decides
 * how many stones of each colour to pay and hands each one to PayStone, which lowers the stock and
 * runs the animation. When several nobles or cities match for the local player offline,
 * ChooseNoble or ChooseCity opens a picker, and ClickNoble handles a click on a noble there.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using LitJson;
using Stones;

namespace Stones {
    public partial class StonesGame: AlvaraGameControl {

        /// <summary>
        /// 处理玩家选择的内容
        /// </summary>
        /// <returns></returns>
        Sequence ClearChoose(GameObject thePlayer)
        {
            // Undoes the turn's selection stored on the player's actionBean after a choice has
            // been handled. It returns the Sequence from addCard when a picked table card's slot
            // is refilled, and null when no card was picked or the picked index is outside the
            // range checked below. Every call also clears the award-round and free-pick flags and,
            // in Online or History mode, calls InvokeCompleteMessage with 0 or 1.
            UserActionBean bean = thePlayer.GetComponent<Player>().actionBean;
            Sequence mySequence = null;

            if (bean.card_click != null)
            {
                // The two layouts use different slot ranges: with needShowEastCard only indices
                // below 18 refill a slot, otherwise only indices below 12, so a larger index such
                // as 100 passes through without addCard.
                if (needShowEastCard)
                {
                    if (bean.index_click < 18)
                    {
                        mySequence = addCard(bean.index_click);
                        // Indices go into unableCardIndex only for the local player;
                        // PostSelfChoose replaces the list with a new empty one after it sends a
                        // message.
                        if (thePlayer == me && isFreePickCard)
                        {
                            // 自由抓牌不能抓的牌
                            unableCardIndex.Add(bean.index_click);
                        }
                    }
                } else {
                    // 第二个条件作用是，城池扩展中 已经购买的贵族永远不会返回牌堆，所以抓了这张后下一轮要偷掉
                    if (bean.index_click < 12)
                    {
                        mySequence = addCard(bean.index_click);
                        // Same bookkeeping as the east branch, but triggered by the HonourExPand
                        // rule version instead of a free pick.
                        if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.HonourExPand && thePlayer == me)
                        {
                            // 城池 选出的预订抓牌不能抓的牌
                            unableCardIndex.Add(bean.index_click);
                        }
                    }
                }
                // When isWanted is set, the card GameObject survives this call and only the flag
                // is cleared; in every other case the picked card object is destroyed here.
                if (bean.isWanted)
                {
                    bean.isWanted = false;
                }
                else
                {
                    Destroy(bean.card_click);
                }
                // PostSelfChoose picks its message branch by testing isWanted and card_click, so a
                // leftover reference would make the next post take the card branch.
                bean.card_click = null;
            }
            // stone_gold and each entry of stones_click are selection objects held by the bean;
            // they are destroyed here and the list is emptied in place rather than replaced.
            if (bean.stone_gold != null)
            {
                Destroy(bean.stone_gold);
                bean.stone_gold = null;
            }
            foreach (GameObject stone in bean.stones_click)
            {
                Destroy(stone);
            }
            bean.stones_click.RemoveRange(0, bean.stones_click.Count);
            // -1 marks that no slot is picked. pasteColor is reset only when positive, so a zero
            // value is left as it is.
            bean.index_click = -1;
            view_choosePasteCard.SetActive(false);
            if (bean.pasteColor > 0)
            {
                bean.pasteColor = -1;
            }
            isAwardRound = false;
            isFreePickCard = false;
            view_choosePasteCard.SetActive(false);
            // Online passes 0 and History passes 1; any other mode skips the call.
            if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                InvokeCompleteMessage(0);
            } else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                InvokeCompleteMessage(1);
            }
            return mySequence;

        }

        /// <summary>
        /// Advances the turn to the next seat and wraps at the player count from gameRule.num, so
        /// with num = 4 index 3 goes back to 0. startTurn runs through Invoke half a second later,
        /// so the new turn does not start inside this call.
        /// </summary>
        void nextTurn()
        {
            index_turn++;
            if (index_turn == GameRuleSetting.instance().gameRule.num)
            {
                index_turn = 0;
            }
            this.Invoke("startTurn", 0.5f);
        }

        /// <summary>
        /// Builds and sends the local player's choice as a room message: an outer dictionary with
        /// code CirclePlaying, fromserver false and a body that is itself a JSON string of a
        /// ChooseResult. It takes one of three shapes, tested in this order: an isWanted card, any
        /// other picked card, or a stone take. State goes to Wait before sending, and after sending
        /// hasPost is set and unableCardIndex is replaced.
        /// </summary>
        void PostSelfChoose(GameObject thePlayer)
        {
            UserActionBean bean = thePlayer.GetComponent<Player>().actionBean;
            state = GameState.Wait;
            var data = new Dictionary<string, object>();
            data.Add("code", (int)EGameMsgId.CirclePlaying);
            data.Add("fromserver", false);
            // This branch reads card_click without a null test, so isWanted must only be set while
            // a card is picked. Action 3 is the default, and gold becomes 1 when a gold stone is
            // selected.
            if (bean.isWanted)
            {
                int gold = 0;
                Card card = bean.card_click.GetComponent<Card>();
                int actionType = 3;
                //如果使用金钻替代payback
                if (bean.stone_gold)
                {
                    gold = 1;
                }
                int cardId = bean.index_click;
                // For index 100, cardid carries the card's level instead of a slot index, and
                // action 18 replaces 7 when any of special, fnum or rcolor is above zero.
                if (bean.index_click == 100)
                {
                    //牺牲3级卡替换贵族卡
                    actionType = 7;
                    cardId = card.bean.level;
                    if (card.bean.special > 0 || card.bean.fnum > 0 || card.bean.rcolor > 0)
                    {
                        actionType = 18;
                    }

                }
                // The inner ToJson yields a string, so the server receives body as a JSON string
                // nested inside the outer JSON object.
                data.Add("body", JsonMapper.ToJson(new ChooseResult
                {

                    action = actionType,
                    userid = thePlayer.GetComponent<Player>().bean.userid,
                    cardid = cardId,
                    id = card.bean.id,
                    gold = gold
                }));
            }
            else if (bean.card_click != null)
            {
                Card cardScript = bean.card_click.GetComponent<Card>();
                // Later checks override earlier ones: an award round gives 11 even for an ordered
                // or special card, and an IsOrder card gives 4 even when special is Special0 or
                // Special3; otherwise the action is 1, or 14 for those two special types.
                int actionType = 1;
                int theIndex = bean.index_click;
                if (cardScript.bean.special == (int)SpecialCardType.Special0 || cardScript.bean.special == (int)SpecialCardType.Special3)
                {
                    actionType = 14; //特殊牌型append
                }

                if (cardScript.state == CardState.IsOrder)
                {
                    actionType = 4;
                }

                if (isAwardRound) //奖励回合的时候
                {
                    actionType = 11;
                }

                // Reserved indices are rebased before sending, while 100 and regular slot indices
                // keep their value. For example, without the east layout index 28 is sent as 2,
                // and with it index 33 is sent as 1.
                if (needShowEastCard)
                {
                    if (theIndex != 100 && theIndex > 17)
                    {
                        theIndex = theIndex - 32; //东方城牌的时候，并且东方城牌预定的时候，theIndex索引是从0开始
                    }
                } else {
                    if (theIndex != 100 && theIndex > 11)
                    {
                        theIndex = theIndex - 26; //正常情况预定的时候，theIndex索引是从0开始
                    }
                }

                ChooseResult result = new ChooseResult
                {                    
                    action = actionType,
                    userid = thePlayer.GetComponent<Player>().bean.userid,
                    id = cardScript.bean.id,
                    cardid = theIndex,
                    ccolor = bean.pasteColor,
                };
                // free is assigned only when true, so an ordinary pick keeps the ChooseResult
                // default.
                if (isFreePickCard)
                {
                    result.free = true;
                }
                data.Add("body", JsonMapper.ToJson(result));
            }
            else
            {
                // Stone take: the selected stones are counted per colour. A stone whose index is
                // not one of the five listed colours, gold included, adds to no count.
                int white = 0;
                int blue = 0;
                int green = 0;
                int red = 0;
                int brown = 0;

                // An empty stones_click still sends action 2 with all five counts at zero.
                foreach (GameObject stone in bean.stones_click)
                {
                    Stone stoneScript = stone.GetComponent<Stone>();
                    switch (stoneScript.index)
                    {
                        case (int)Colours.White:
                            white += 1;
                            break;
                        case (int)Colours.Blue:
                            blue += 1;
                            break;
                        case (int)Colours.Green:
                            green += 1;
                            break;
                        case (int)Colours.Red:
                            red += 1;
                            break;
                        case (int)Colours.Brown:
                            brown += 1;
                            break;
                    }
                }            
                data.Add("body", JsonMapper.ToJson(new ChooseResult
                {

                    action = 2,
                    userid = thePlayer.GetComponent<Player>().bean.userid,
                    white = white,
                    blue = blue,
                    green = green,
                    red = red,
                    brown = brown
                }));
            }

            // The message is sent in every mode, unlike ClickNoble, which sends only in Online
            // mode.
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(data));
            bean.hasPost = true;
            
            // The blocked indices gathered by ClearChoose are dropped here, so they last only
            // until the next post.
            unableCardIndex = new List<int>();
        }

        /// <summary>
        /// Pays for theCard from the player's stock one colour at a time. For each colour the
        /// amount due is the card's cost minus the number of owned cards of that colour. If the
        /// stones cover it, that many stones are paid; otherwise every stone of that colour is paid
        /// and the shortfall is settled in gold. Without the east layout that gold is paid at once
        /// for each colour; with it the shortfall is summed in expandYellow and settled at the end
        /// against goldCards. An amount due of zero or less pays nothing.
        /// </summary>
        private void PlayerPayBackStones(GameObject thePlayer, GameObject theCard)
        {
            Card card = theCard.GetComponent<Card>();
            Player player = thePlayer.GetComponent<Player>();
            // Card counts are read once. PayStone lowers stone counts but not these card counts,
            // so the differences stay valid for all five colours. gold is a snapshot taken before
            // any payment; in the east layout no gold is paid before it is read below.
            int white = player.bean.whiteCards.Count;
            int blue = player.bean.blueCards.Count;
            int green = player.bean.greenCards.Count;
            int red = player.bean.redCards.Count;
            int brown = player.bean.brownCards.Count;
            int gold = player.bean.stones.gold;
            int expandYellow = 0;
            int gameExPandYellow = player.bean.goldCards.Count;
            // whiteNum is reused as the amount due for each colour in turn.
            int whiteNum = card.bean.white - white;
            if (whiteNum <= player.bean.stones.white)
            {
                for (int i = 0; i < whiteNum; i++)
                {
                    PayStone(thePlayer, (int)Colours.White);
                }
            }
            else
            {
				// Worked case: a card costing 5 white, for a player with 1 white card and 2 white
				// stones, gives 4 due. Both stones are paid and gold1 is 2; with 3 in
				// playerSkillList that halves to 1, and a shortfall of 3 also drops to 1 by
				// rounding down.
				int gold1 = whiteNum - player.bean.stones.white;
                // count is captured before the loop because each PayStone call lowers
                // stones.white, which would otherwise end the loop early.
                for (int i = 0, count = player.bean.stones.white; i < count; i++)
                {
                    PayStone(thePlayer, (int)Colours.White);
                }
                if (player.bean.playerSkillList.Contains(3))
                {
                    gold1 = (int)Math.Floor((double)gold1 / 2); //金钻=（需要的奖励-手上宝石）除以2
                }

                // In the east layout gold is only accumulated here; the payment happens in the
                // block after the five colours.
                if (needShowEastCard)
                {
                    expandYellow += gold1;
                } else {
                    for (int i = 0; i < gold1; i++)
                    {
                        PayStone(thePlayer, (int)Colours.Gold);
                    }
                }
            }
            // Blue, green, red and brown repeat the white rule exactly, each reading its own stone
            // count afresh.
            whiteNum = card.bean.blue - blue;
            if (whiteNum <= player.bean.stones.blue)
            {
                for (int i = 0; i < whiteNum; i++)
                {
                    PayStone(thePlayer, (int)Colours.Blue);
                }
            }
            else
            {
				int gold1 = whiteNum - player.bean.stones.blue;
                for (int i = 0, count = player.bean.stones.blue; i < count; i++)
                {
                    PayStone(thePlayer, (int)Colours.Blue);
                }
                if (player.bean.playerSkillList.Contains(3))
                {
					gold1 = (int)Math.Floor((double)gold1 / 2);
                }
                if (needShowEastCard)
                {
                    expandYellow += gold1;
                } else {
                    for (int i = 0; i < gold1; i++)
                    {
                        PayStone(thePlayer, (int)Colours.Gold);
                    }
                }
            }
            whiteNum = card.bean.green - green;
            if (whiteNum <= player.bean.stones.green)
            {
                for (int i = 0; i < whiteNum; i++)
                {
                    PayStone(thePlayer, (int)Colours.Green);
                }
            }
            else
            {
				int gold1 = whiteNum - player.bean.stones.green;
                for (int i = 0, count = player.bean.stones.green; i < count; i++)
                {
                    PayStone(thePlayer, (int)Colours.Green);
                }
                if (player.bean.playerSkillList.Contains(3))
                {
					gold1 = (int)Math.Floor((double)gold1 / 2);
                }
                if (needShowEastCard)
                {
                    expandYellow += gold1;
                } else {
                    for (int i = 0; i < gold1; i++)
                    {
                        PayStone(thePlayer, (int)Colours.Gold);
                    }
                } 
            }
            whiteNum = card.bean.red - red;
            if (whiteNum <= player.bean.stones.red)
            {
                for (int i = 0; i < whiteNum; i++)
                {
                    PayStone(thePlayer, (int)Colours.Red);
                }
            }
            else
            {
				int gold1 = whiteNum - player.bean.stones.red;
                for (int i = 0, count = player.bean.stones.red; i < count; i++)
                {
                    PayStone(thePlayer, (int)Colours.Red);
                }
                if (player.bean.playerSkillList.Contains(3))
                {
					gold1 = (int)Math.Floor((double)gold1 / 2);
                }
                if (needShowEastCard)
                {
                    expandYellow += gold1;
                } else {
                    for (int i = 0; i < gold1; i++)
                    {
                        PayStone(thePlayer, (int)Colours.Gold);
                    }
                }
            }
            whiteNum = card.bean.brown - brown;
            if (whiteNum <= player.bean.stones.brown)
            {
                for (int i = 0; i < whiteNum; i++)
                {
                    PayStone(thePlayer, (int)Colours.Brown);
                }
            }
            else
            {
				int gold1 = whiteNum - player.bean.stones.brown;
                for (int i = 0, count = player.bean.stones.brown; i < count; i++)
                {
                    PayStone(thePlayer, (int)Colours.Brown);
                }

                if (player.bean.playerSkillList.Contains(3))
                {
					gold1 = (int)Math.Floor((double)gold1 / 2);
                }
                if (needShowEastCard)
                {
                    expandYellow += gold1;
                } else {
                    for (int i = 0; i < gold1; i++)
                    {
                        PayStone(thePlayer, (int)Colours.Gold);
                    }
                }
            }
            //获得黄金替代
            if (needShowEastCard)
            {
                // In the east layout each goldCards entry covers two gold. needChangeNum is how
                // many cards are used, and whatever is left is paid as gold stones.
                int needChangeNum = 0; //控制显示的张数;
                //梅林抽到的牌价格减去梅林卡牌数乘以2
                if (gameExPandYellow * 2 > expandYellow)
                {
                    //无论为过奇数还是偶数，梅林那张牌至少显示1个。偶数时，梅林那张牌有零头时也要显示一块
                    if (expandYellow % 2 == 1)
                    {
                        // An odd amount with gold held rounds the card count down, and a stone
                        // pays the odd unit. With 5 gold due, 1 gold held and 3 cards, 2 cards are
                        // used and 1 stone is paid; with no gold held, 3 cards are used and no
                        // stone.
                        if (gold > 0) //手上有金，就不需要显示1张
                        {
                            needChangeNum = (int)Math.Floor(expandYellow / 2f); //强行约束向下取整
                        } else {
                            needChangeNum = (int)Math.Floor(expandYellow / 2f + 1); //强行约束向下取整
                        }

                    } else {
                        // With 4 gold due and 3 cards, 2 cards are used and nothing is left to
                        // pay.
                        needChangeNum = expandYellow / 2;//偶数时和int强转效果一样，但我们优先选择不进位的形式折换
                    }

                } else {
                    //便宜的情况下，能折换完
                    needChangeNum = gameExPandYellow;
                }

                // Gold left after the used cards are counted at two each. It is zero or negative
                // when the cards cover it: 3 gold with no gold held uses 2 cards, 3 - 4 = -1, so no
                // stone is paid. 6 gold against 2 cards gives 2 gold stones.
                int needChangeGold = expandYellow - needChangeNum * 2;
                // When the cards cannot cover the total, all of them are used: 7 gold against 3
                // cards uses 3 and leaves 1 stone to pay. Used cards are removed from the end of
                // goldCards, so with 3 cards and 2 used, RemoveRange(1, 2) drops the last two.
                if (gameExPandYellow > 0 && gameExPandYellow >= needChangeNum)
                {
                    var removeIndex = gameExPandYellow - needChangeNum;
                    player.bean.goldCards.RemoveRange(removeIndex, needChangeNum);
                }

                // Each remaining gold goes through PayStone, which lowers stones.gold by one per
                // stone.
                if (needChangeGold > 0)
                {
                    for (int i = 0; i < needChangeGold; i++)
                    {
                        PayStone(thePlayer, (int)Colours.Gold);
                    }
                } //其他就都在梅林卡牌上显示
            }
        }

        /// <summary>
        /// Moves one stone of colour theIndex from the player to the matching shared pile. It
        /// spawns a stone from Prefab_stone under stonesLayer at the player's position, lowers the
        /// player's count for that colour, adds the object to that colour's pile list, refreshes
        /// the pile label and tweens the stone to its slot. Returns the new stone. An index outside
        /// the six handled cases gets no sprite and no count change, and flies to the slot position
        /// unchanged.
        /// </summary>
        GameObject PayStone(GameObject thePlayer, int theIndex)
        {
            GameObject mStone = Instantiate(Prefab_stone);
            Image mStoneImg = mStone.GetComponent<Image>();
            // The first child is the click layer. It starts hidden, and for non-gold stones its
            // DeleteStone callback is wired to clickDeleteStone.
            GameObject beClickLayer = mStone.transform.GetChild(0).gameObject;
            beClickLayer.SetActive(false);
            mStone.transform.SetParent(stonesLayer.transform, false);

            mStone.transform.localPosition = thePlayer.transform.localPosition;

            Stone mStoneScript = mStone.GetComponent<Stone>();
            mStoneScript.index = theIndex;
            // Gold stones get no click handlers, so a paid gold stone in the pile does not react
            // to clicks.
            if (theIndex != (int)Colours.Gold) //梅林点击后 不响应
            {
                mStoneScript.clickCallBack = clickStone;
                mStone.transform.GetChild(0).GetComponent<DeleteStone>().clickCallBack = clickDeleteStone;
            }

            Transform t = null;
            // The slot comes from the east card group at child index plus 6, or from the plain
            // card group at the colour index.
            if (needShowEastCard)
            {
                t = cardGroup_east.transform.GetChild(mStoneScript.index + 6);
            } else {
                t = cardGroup.transform.GetChild(mStoneScript.index);
            }
            Vector3 targetPos = t.localPosition;
            Player playerBean = thePlayer.GetComponent<Player>();
            switch (theIndex)
            {
                case (int)Colours.White:
                    mStoneImg.sprite = whiteStone;
                    // The pile count is read before the new stone is added, so ChangeStonePosition
                    // receives the number of stones already there; every colour follows this
                    // order. In the east layout the label refresh uses showStonesNum with 21 to 26
                    // instead of the colour index.
                    targetPos = ChangeStonePosition(targetPos, whiteStones.Count);
                    playerBean.bean.stones.white -= 1;
                    whiteStones.Add(mStone);
                    if (needShowEastCard)
                    {
                        showStonesNum(21);
                    } else {
                        showStonesNum((int)Colours.White);
                    }
                    break;
                case (int)Colours.Blue:
                    mStoneImg.sprite = blueStone;
                    targetPos = ChangeStonePosition(targetPos, blueStones.Count);
                    playerBean.bean.stones.blue -= 1;
                    blueStones.Add(mStone);
                    if (needShowEastCard)
                    {
                        showStonesNum(22);
                    } else {
                        showStonesNum((int)Colours.Blue);
                    }
                    break;
                case (int)Colours.Green:
                    mStoneImg.sprite = greenStone;
                    targetPos = ChangeStonePosition(targetPos, greenStones.Count);
                    playerBean.bean.stones.green -= 1;
                    greenStones.Add(mStone);
                    if (needShowEastCard)
                    {
                        showStonesNum(23);
                    } else {
                        showStonesNum((int)Colours.Green);
                    }
                    break;
                case (int)Colours.Red:
                    mStoneImg.sprite = redStone;
                    targetPos = ChangeStonePosition(targetPos, redStones.Count);
                    playerBean.bean.stones.red -= 1;
                    redStones.Add(mStone);
                    if (needShowEastCard)
                    {
                        showStonesNum(24);
                    } else {
                        showStonesNum((int)Colours.Red);
                    }
                    break;
                case (int)Colours.Brown:
                    mStoneImg.sprite = brownStone;
                    targetPos = ChangeStonePosition(targetPos, brownStones.Count);
                    playerBean.bean.stones.brown -= 1;
                    brownStones.Add(mStone);
                    if (needShowEastCard)
                    {
                        showStonesNum(25);
                    } else {
                        showStonesNum((int)Colours.Brown);
                    }
                    break;
                case (int)Colours.Gold:
                    mStoneImg.sprite = yellowStone;
                    targetPos = ChangeStonePosition(targetPos, goldStones.Count);
                    playerBean.bean.stones.gold -= 1;
                    goldStones.Add(mStone);
                    if (needShowEastCard)
                    {
                        showStonesNum(26);
                    } else {
                        showStonesNum((int)Colours.Gold);
                    }
                    break;
                default:
                    break;
            }
            // Only the local player's own stone display is refreshed here; RefreshPlayerView below
            // runs for any player.
            if (me == thePlayer)
            {
                ShowSelfStonesNum(false);
            }
            AlvaraAudioPlayer audioPlayer = mStone.GetComponent<AlvaraAudioPlayer>();
            // The prefab's AlvaraAudioPlayer needs at least two entries in sounds.
            audioPlayer.playSound(audioPlayer.sounds[1]);
            // targetPos is local to this object, so TransformPoint turns it into the world
            // position that DOMove expects.
            mStone.transform.DOMove(this.transform.TransformPoint(targetPos), AnimationTime);
            RefreshPlayerView(thePlayer);
            return mStone;
        }

        /// <summary>
        /// After a player's action, checks the nobles and skill cards the player now qualifies for,
        /// and the score threshold of 15. In Online and History mode only a single noble match is
        /// received here; a player at 15 or more, or any player once oneReach is set, is covered,
        /// and no game-over is started from this branch. In other modes the noble is received or
        /// offered for choice, and once oneReach is set the game ends after the seat with the last
        /// turn index. Returns the ReceiveNoble sequence or null.
        /// </summary>
        Sequence judgeGameResult(GameObject thePlayer)
        {
            Player playerScript = thePlayer.GetComponent<Player>();
            List<GameObject> endData = PlayerMatchedNobles(thePlayer);
            List<int> skillCardList = null;
            if (showSkills != null)
            {
                // When showSkills is null no skill matching is done, skillCardList stays null, and
                // the skill block below is skipped.
                skillCardList = PlayerMatchedSkillCard(thePlayer);
            }
            if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
            {
                if (endData != null)
                {
                    // With exactly one noble match the method returns at once, so skill matches
                    // found above are not applied in that call. With several matches no noble is
                    // received here.
                    if (endData.Count == 1)
                    {
                        GameObject endNoble = endData[0];
                        return ReceiveNoble(thePlayer, endNoble, false);
                    }
                }
                else
                {
                    int playerScore = playerScript.bean.score;
                    if (playerScore >= 15)
                    {
                        oneReach = true;
                    }
                    // Nothing here sets oneReach back to false, so once any player reaches 15,
                    // every later call covers the current player as well.
                    if (oneReach)
                    {

                        coverPlayer(true, thePlayer);
                    }

                }
                if (skillCardList != null)
                {
                    // lightenplayerSkillMark must run before AddRange because it scores only
                    // skills not yet in playerSkillList; adding them first would make every check
                    // see them as held.
                    lightenplayerSkillMark(thePlayer, skillCardList);
                    playerScript.bean.playerSkillList.AddRange(skillCardList);
                    int playerScore = playerScript.bean.score;
                    if (playerScore >= 15)
                    {
                        oneReach = true;
                    }
                    if (oneReach)
                    {
                        coverPlayer(true, thePlayer);
                    }
                }
            }
            else
            {
                // Any other mode: if the local player has several matches, ChooseNoble opens the
                // picker and null is returned, so the turn waits for a click. Other players, and
                // any single match, take the first noble and check the score once the receive
                // animation completes.
                if (endData != null)
                {
                    if (endData.Count > 1)
                    {
                        if (thePlayer != me || GameRuleSetting.instance().mode == GameMode.History)
                        {
                            Sequence mySequence = ReceiveNoble(thePlayer, endData[0], false);
                            mySequence.onComplete += delegate ()
                            {
                                int playerScore = playerScript.bean.score;
                                if (playerScore >= 15)
                                {
                                    oneReach = true;
                                }
                                if (oneReach)
                                {
                                    coverPlayer(true, thePlayer);
                                    // The game ends only when the seat that just acted has the
                                    // last turn index (num - 1), and InvokeGameOver then runs 0.4
                                    // seconds later.
                                    if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                                    {
                                        state = GameState.End;
                                        this.Invoke("InvokeGameOver", 0.4f);
                                    }
                                }
                            };
                            return mySequence;
                        }
                        else
                        {
                            ChooseNoble(endData);
                        }
                    }
                    else
                    {
                        Sequence mySequence = ReceiveNoble(thePlayer, endData[0], false);
                        mySequence.onComplete += delegate ()
                        {
                            int playerScore = playerScript.bean.score;
                            if (playerScore >= 15)
                            {
                                oneReach = true;
                            }
                            if (oneReach)
                            {
                                coverPlayer(true, thePlayer);
                                if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                                {
                                    state = GameState.End;
                                    this.Invoke("InvokeGameOver", 0.4f);
                                }
                            }
                        };
                        return mySequence;
                    }
                }
                else
                {
                    int playerScore = playerScript.bean.score;
                    if (playerScore >= 15)
                    {
                        oneReach = true;
                    }
                    if (oneReach)
                    {
                        coverPlayer(true, thePlayer);
                        if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                        {
                            state = GameState.End;
                            this.Invoke("InvokeGameOver", 0.4f);
                        }
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// City version of the result check. Matching cities replace nobles, and no score test is
        /// done here, so covering and ending depend on oneReach being set elsewhere. Unlike the
        /// noble version, an offline received city covers the player on completion without testing
        /// oneReach.
        /// </summary>
        Sequence judgeCityExpandGameResult(GameObject thePlayer)
        {
            List<GameObject> endData = PlayerMatchedCitys(thePlayer);

            if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)
            {
                if (endData != null)
                {
                    if (endData.Count == 1)
                    {
                        GameObject endNoble = endData[0];
                        return ReceiveCity(thePlayer, endNoble, false);
                    }
                }
                else
                {
                    if (oneReach)
                    {
                        coverPlayer(true, thePlayer);
                    }

                }
            }
            else
            {
                if (endData != null)
                {
                    if (endData.Count > 1)
                    {
                        if (thePlayer != me || GameRuleSetting.instance().mode == GameMode.History)
                        {
                            Sequence mySequence = ReceiveCity(thePlayer, endData[0], false);
                            mySequence.onComplete += delegate ()
                            {
                                coverPlayer(true, thePlayer);
                                if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                                {
                                    state = GameState.End;
                                    this.Invoke("InvokeGameOver", 0.4f);
                                }
                            };
                            return mySequence;
                        }
                        else
                        {
                            ChooseCity(endData);
                        }
                    }
                    else
                    {
                        Sequence mySequence = ReceiveCity(thePlayer, endData[0], false);
                        mySequence.onComplete += delegate ()
                        {
                            coverPlayer(true, thePlayer);
                            // In the single-match case the game ends only if state is already End;
                            // this branch never sets it, unlike the other two offline branches.
                            if (index_turn == GameRuleSetting.instance().gameRule.num - 1 && state == GameState.End)
                            {
                                this.Invoke("InvokeGameOver", 0.4f);
                            }
                        };
                        return mySequence;
                    }
                }
                else
                {
                    if (oneReach)
                    {
                        coverPlayer(true, thePlayer);
                        if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                        {
                            state = GameState.End;
                            this.Invoke("InvokeGameOver", 0.4f);
                        }
                    }

                }
            }
            return null;
        }


        /// <summary>
        /// Returns the shown cities the player qualifies for, or null when none qualify, so callers
        /// test for null before reading Count. The player's score and the owned-card counts for
        /// each colour, not stones, are checked against the city's requirements. Three city ids use
        /// the any rule instead of the full colour test.
        /// </summary>
        List<GameObject> PlayerMatchedCitys(GameObject thePlayer)
        {
            Player playerScript = thePlayer.GetComponent<Player>();
            List<GameObject> matchCity = null;
            foreach(GameObject city in showCitys)
            {
                if (city != null)
                {
                    CityCard cardScript = city.GetComponent<CityCard>();
                    int playerWhite = playerScript.bean.whiteCards.Count;
                    int playerBlue = playerScript.bean.blueCards.Count;
                    int playerGreen = playerScript.bean.greenCards.Count;
                    int playerRed = playerScript.bean.redCards.Count;
                    int playerBrown = playerScript.bean.brownCards.Count;
                    int playerScore = playerScript.bean.score;
                    bool whitePass = playerWhite >= cardScript.bean.white;
                    bool bluePass = playerBlue >= cardScript.bean.blue;
                    bool greenPass = playerGreen >= cardScript.bean.green;
                    bool redPass = playerRed >= cardScript.bean.red;
                    bool brownPass = playerBrown >= cardScript.bean.brown;
                    bool scorePass = playerScore >= cardScript.bean.score;
                    int anyNum = cardScript.bean.any; //有些城池卡要求不等于颜色，可以用其他任意颜色替代，作用同 任意颜色大于等于 多少个
                    // 除了城池卡牌，其他特殊卡牌都为0，此时要判断所有颜色是否都满足城池卡的要求
                    if (cardScript.bean.id != (int)HeroCard.CitySmiter1 && cardScript.bean.id != (int)HeroCard.CitySmiter2 && cardScript.bean.id != (int)HeroCard.K12)
                    {
                        if (scorePass && whitePass && bluePass && greenPass && redPass && brownPass)
                        {
                            if (matchCity == null)
                            {
                                matchCity = new List<GameObject>();
                            }
                            matchCity.Add(city);
                        }                        
                    } else if (cardScript.bean.id == (int)HeroCard.CitySmiter1 || cardScript.bean.id == (int)HeroCard.CitySmiter2) // 卡牌类 铁匠师  城池卡为5红7白，作用：除了红白色，其他任意色 大于5
                    {
                        if (scorePass && whitePass && redPass)
                        {
                            if (playerBlue >= anyNum || playerGreen >= anyNum || playerBrown >= anyNum)
                            {
                                if (matchCity == null)
                                {
                                    matchCity = new List<GameObject>();
                                }
                                matchCity.Add(city);
                            }
                        }
                    } else if (cardScript.bean.id == (int)HeroCard.K12 && scorePass && greenPass) // 卡牌类 K12  城池卡为5绿，作用：除了绿色，其他任意色 大于5
                    {
                        if (playerWhite >= anyNum || playerBlue >= anyNum || playerRed >= anyNum || playerBrown >= anyNum)
                        {
                            if (matchCity == null)
                            {
                                matchCity = new List<GameObject>();
                            }
                            matchCity.Add(city);
                        }

                    }


                }
            }
            return matchCity;
        }

        /// <summary>
        /// Returns the shown nobles that are unclaimed (userid below 0) or tied to this player's
        /// userid, and whose colour requirements are all met by the player's owned cards; returns
        /// null when none match. Stones held do not count.
        /// </summary>
        List<GameObject> PlayerMatchedNobles(GameObject thePlayer)
        {
            Player playerScript = thePlayer.GetComponent<Player>();
            List<GameObject> matchNoble = null;
            foreach (GameObject noble in showNobles)
            {
                if (noble != null)
                {
                    Noble nobleScript = noble.GetComponent<Noble>();
                    // A noble with a non-negative userid belonging to another player is skipped.
                    if (nobleScript.bean.userid < 0 || nobleScript.bean.userid == playerScript.bean.userid)
                    {

                        int playerWhite = playerScript.bean.whiteCards.Count;
                        int playerBlue = playerScript.bean.blueCards.Count;
                        int playerGreen = playerScript.bean.greenCards.Count;
                        int playerRed = playerScript.bean.redCards.Count;
                        int playerBrown = playerScript.bean.brownCards.Count;
                        bool whitePass = playerWhite >= nobleScript.bean.white;
                        bool bluePass = playerBlue >= nobleScript.bean.blue;
                        bool greenPass = playerGreen >= nobleScript.bean.green;
                        bool redPass = playerRed >= nobleScript.bean.red;
                        bool brownPass = playerBrown >= nobleScript.bean.brown;
                        if (whitePass && bluePass && greenPass && redPass && brownPass)
                        {
                            if (matchNoble == null)
                            {
                                matchNoble = new List<GameObject>();
                            }
                            matchNoble.Add(noble);
                        }
                    } 
                }
            }
            return matchNoble;
        }

        /// <summary>
        /// Returns the ids of shown skill cards whose colour requirements the player's owned cards
        /// meet, or null when none qualify. Skill Four also needs at least one entry in the
        /// player's nobles list. Skills the player already holds are not excluded here, so
        /// lightenplayerSkillMark checks for them before scoring.
        /// </summary>
        List<int> PlayerMatchedSkillCard(GameObject thePlayer)
        {
            Player playerScript = thePlayer.GetComponent<Player>();
            List<int> matchSkills = null;
            foreach (GameObject skill in showSkills)
            {
                if (skill != null)
                {
                    SkillCard skillScript = skill.GetComponent<SkillCard>();
                    int playerWhite = playerScript.bean.whiteCards.Count;
                    int playerBlue = playerScript.bean.blueCards.Count;
                    int playerGreen = playerScript.bean.greenCards.Count;
                    int playerRed = playerScript.bean.redCards.Count;
                    int playerBrown = playerScript.bean.brownCards.Count;
                    bool whitePass = playerWhite >= skillScript.bean.white;
                    bool bluePass = playerBlue >= skillScript.bean.blue;
                    bool greenPass = playerGreen >= skillScript.bean.green;
                    bool redPass = playerRed >= skillScript.bean.red;
                    bool brownPass = playerBrown >= skillScript.bean.brown;
                    switch (skillScript.bean.id) {
                    case (int)PlayerSkills.Four:
                        if (whitePass && bluePass && greenPass && redPass && brownPass && playerScript.bean.nobles.Count > 0)
                        {
                            if (matchSkills == null)
                            {
                                matchSkills = new List<int>();
                            }
                            matchSkills.Add(skill.GetComponent<SkillCard>().bean.id);
                        }
                        break;
                    default:
                        if (whitePass && bluePass && greenPass && redPass && brownPass)
                        {
                            if (matchSkills == null)
                            {
                                matchSkills = new List<int>();
                            }
                            matchSkills.Add(skill.GetComponent<SkillCard>().bean.id);
                        }
                        break;
                    }

                }
            }
            return matchSkills;
        }
        /// <summary>
        /// Scores newly gained skills and lights their marks under child 8 of the player's seat
        /// object. It first removes duplicates from playerSkillList through a HashSet, which does
        /// not keep list order. Skills 1, 2 and 3 each give 1 point only when Five is already held;
        /// Four gives 5, plus 1 with Five; Five gives 1 plus one for each skill already held.
        /// Example: holding 1 and 2 and gaining Five adds 1 + 2 = 3.
        /// </summary>
        void lightenplayerSkillMark(GameObject thePlayer, List<int> skillCardList)
        {
            Player playerScript = thePlayer.GetComponent<Player>();
            HashSet<int> set = new HashSet<int>();
            set.UnionWith(playerScript.bean.playerSkillList);
            playerScript.bean.playerSkillList = new List<int>(set);
            // The mark images are the first five children of that child, in the order 1, 2, 3,
            // Four, Five.
            Transform playerSkillProperty = players[playerScript.bean.seatnum].transform.GetChild(8);
            if (skillCardList.Contains(1) && !playerScript.bean.playerSkillList.Contains(1))
            {
                if (playerScript.bean.playerSkillList.Contains((int)PlayerSkills.Five))
                {
                    playerScript.bean.score += 1;
                }
                playerSkillProperty.GetChild(0).GetComponent<Image>().sprite = bg_playerSkill1;
            }
            if (skillCardList.Contains(2) && !playerScript.bean.playerSkillList.Contains(2))
            {
                if (playerScript.bean.playerSkillList.Contains((int)PlayerSkills.Five))
                {
                    playerScript.bean.score += 1;
                }
                playerSkillProperty.GetChild(1).GetComponent<Image>().sprite = bg_playerSkill2;
            }
            if (skillCardList.Contains(3) && !playerScript.bean.playerSkillList.Contains(3))
            {
                if (playerScript.bean.playerSkillList.Contains((int)PlayerSkills.Five))
                {
                    playerScript.bean.score += 1;
                }
                playerSkillProperty.GetChild(2).GetComponent<Image>().sprite = bg_playerSkill3;
            }
            if (skillCardList.Contains((int)PlayerSkills.Four) && !playerScript.bean.playerSkillList.Contains((int)PlayerSkills.Four))
            {
                playerScript.bean.score += 5;
                if (playerScript.bean.playerSkillList.Contains((int)PlayerSkills.Five))
                {
                    playerScript.bean.score += 1;
                }
                playerSkillProperty.GetChild(3).GetComponent<Image>().sprite = bg_playerSkill4;
            }

            // When Five arrives together with other new skills, only skills held before this call
            // count toward its bonus, because the caller adds the new ids afterwards.
            if (skillCardList.Contains((int)PlayerSkills.Five) && !playerScript.bean.playerSkillList.Contains((int)PlayerSkills.Five))
            {
                playerScript.bean.score += 1;
                if (playerScript.bean.playerSkillList.Count > 0)
                {
                    playerScript.bean.score += playerScript.bean.playerSkillList.Count;
                }
                playerSkillProperty.GetChild(4).GetComponent<Image>().sprite = bg_playerSkill5;
            }
            RefreshPlayerView(thePlayer);
        }
        /// <summary>
        /// Opens the picker for several matching nobles. It sets state ChooseNoble, shows
        /// view_chooseNoble above its siblings, stores the list in nobles_choose for ClickNoble,
        /// and moves each noble, scaled up, onto a slot child of the view. With two nobles the
        /// second goes to slot 2, leaving slot 1 empty; with three they fill slots 0 to 2.
        /// </summary>
        void ChooseNoble(List<GameObject> nobles)
        {
            state = GameState.ChooseNoble;
            view_chooseNoble.SetActive(true);
            view_chooseNoble.transform.SetAsLastSibling();
            nobles_choose = nobles;
            for (int i = 0;i < nobles.Count;i++)
            {
                GameObject noble = nobles[i];
                Noble nobleScript = noble.GetComponent<Noble>();
                nobleScript.clickable = true;
                int index = i;
                if (nobles.Count == 2 && i == 1)
                {
                    index = 2;
                }
                Transform t = view_chooseNoble.transform.GetChild(index);
                noble.transform.localScale = new Vector3(1.27272725f, 1.27272725f, 1);
                // SetParent keeps the world position, and localPosition then snaps the card onto
                // the slot; swapping these two lines would place it relative to the old parent.
                noble.transform.SetParent(view_chooseNoble.transform, true);
                noble.transform.localPosition = t.localPosition;
            }
        }
        /// <summary>
        /// Same picker for cities: it reuses view_chooseNoble and the ChooseNoble state, stores the
        /// list in citys_choose and marks each CityCard clickable.
        /// </summary>
        void ChooseCity(List<GameObject> citys)
        {
            state = GameState.ChooseNoble;
            view_chooseNoble.SetActive(true);
            view_chooseNoble.transform.SetAsLastSibling();
            citys_choose = citys;
            for (int i = 0; i < citys.Count; i++)
            {
                GameObject city = citys[i];
                CityCard cityScript = city.GetComponent<CityCard>();
                cityScript.clickable = true;
                int index = i;
                if (citys.Count == 2 && i == 1)
                {
                    index = 2;
                }
                Transform t = view_chooseNoble.transform.GetChild(index);
                city.transform.localScale = new Vector3(1.27272725f, 1.27272725f, 1);
                city.transform.SetParent(view_chooseNoble.transform, true);
                city.transform.localPosition = t.localPosition;
            }
        }
        /// <summary>
        /// Handles a click on a noble in the local player's picker. It ignores clicks in History
        /// mode and outside the ChooseNoble state. Otherwise the noble leaves nobles_choose and is
        /// received normally, or as a reservation when isOrderNoble is set. The picker is closed
        /// through FinishChooseNoble, and the choice is sent to the room only in Online mode.
        /// </summary>
        void ClickNoble(Noble nobleScript)
        {
            if (GameRuleSetting.instance().mode == GameMode.History)
            {
                return;
            }

            // The action code becomes Gift instead of Noble when the noble is already tied to the
            // local user's id, the one case besides unclaimed nobles that PlayerMatchedNobles
            // accepts.
            int nobleCode = (int)CardsActionType.Noble;
            if (nobleScript.bean.userid == NetManager.Instance().userData.userid)
            {
                nobleCode = (int)CardsActionType.Gift;
            }

            if (state != GameState.ChooseNoble)
            {
                return;
            }

            if (state == GameState.ChooseNoble && !isOrderNoble)
            {
                nobles_choose.Remove(nobleScript.gameObject);
                ReceiveNoble(me, nobleScript.gameObject, true);
                FinishChooseNoble();
                var data = new Dictionary<string, object>();
                data.Add("code", (int)EGameMsgId.CirclePlaying);
                data.Add("fromserver", false);
                data.Add("body", JsonMapper.ToJson(new ChooseResult
                    {

                        action = nobleCode,
                        userid = NetManager.Instance().userData.userid,
                        cardid = nobleScript.index
                    }));
                // In any mode other than Online, the noble is applied locally and no message is
                // sent.
                if (GameRuleSetting.instance().mode == GameMode.Online)
                {
                    NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(data));
                }
            } else {
                nobles_choose.Remove(nobleScript.gameObject);
                ReceiveOrderNoble(me, nobleScript.gameObject);
                FinishChooseNoble();
                var data = new Dictionary<string, object>();
                data.Add("code", (int)EGameMsgId.CirclePlaying);
                data.Add("fromserver", false);
                data.Add("body", JsonMapper.ToJson(new ChooseResult
                    {

                        action = (int)CardsActionType.ReserveNoble,
                        userid = NetManager.Instance().userData.userid,
                        cardid = nobleScript.index
                    }));
                if (GameRuleSetting.instance().mode == GameMode.Online)
                {
                    NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(data));
                }
                // isOrderNoble is cleared only on the reservation path, so the next picker starts
                // in normal receive mode.
                isOrderNoble = false;
            }
        }
    }

}
