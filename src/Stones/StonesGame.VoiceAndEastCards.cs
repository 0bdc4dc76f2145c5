/*
 * Drives part of the stone game's table view: the local player's stone return arrows, voice chat
 * buttons and speaker icons, gift and chat dialogs, and the east public card rows. It also handles
 * the paste (copy) card picker and the highlight backgrounds that mark which shown cards can be
 * acted on. Most methods read shared scene state: `me` (the local seated player, null for a
 * spectator), the `players` list, the `showCards` list, and the local player's `actionBean`. The
 * paste flow runs in order: showPlayerPasteCard opens the picker, a colour button stores a code
 * 1–6 in `actionBean.pasteColor`, and pasteCard applies that code to a player's card lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
    //石头游戏
    public partial class StonesGame : AlvaraGameControl
    {
        //显示玩家手中可回退的赎金
        private void showBackStoneArrowEast()
        {
            // A spectator has no seat, so there are no stones to return and the arrows are left as
            // they are.
            if (me == null)
            {
                return;
            }
            Player playerScript = me.GetComponent<Player>();
            // Return arrows appear only when the player holds more than 10 stones in total; at 10
            // or fewer, the else branch hides every arrow.
            if (playerScript.bean.stones.allStoneNum() > 10)
            {
                // Children 0–5 of EastBackArrowLayer are the white, blue, green, red, brown and
                // gold arrows, in that order. Each arrow shows only if that colour count is above
                // zero. For example, 11 stones with white 0 and blue 3 hides arrow 0 and shows
                // arrow 1.
                if (playerScript.bean.stones.white > 0)
                {
                    EastBackArrowLayer.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    EastBackArrowLayer.transform.GetChild(0).gameObject.SetActive(false);
                }

                if (playerScript.bean.stones.blue > 0)
                {
                    EastBackArrowLayer.transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    EastBackArrowLayer.transform.GetChild(1).gameObject.SetActive(false);
                }

                if (playerScript.bean.stones.green > 0)
                {
                    EastBackArrowLayer.transform.GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    EastBackArrowLayer.transform.GetChild(2).gameObject.SetActive(false);
                }

                if (playerScript.bean.stones.red > 0)
                {
                    EastBackArrowLayer.transform.GetChild(3).gameObject.SetActive(true);
                }
                else
                {
                    EastBackArrowLayer.transform.GetChild(3).gameObject.SetActive(false);
                }

                if (playerScript.bean.stones.brown > 0)
                {
                    EastBackArrowLayer.transform.GetChild(4).gameObject.SetActive(true);
                }
                else
                {
                    EastBackArrowLayer.transform.GetChild(4).gameObject.SetActive(false);
                }

                if (playerScript.bean.stones.gold > 0)
                {
                    EastBackArrowLayer.transform.GetChild(5).gameObject.SetActive(true);
                }
                else
                {
                    EastBackArrowLayer.transform.GetChild(5).gameObject.SetActive(false);
                }
            }
            else
            {
                // Hides all children by count rather than by the six fixed indices, so any extra
                // child under the layer is hidden too.
                for (int i = 0; i < EastBackArrowLayer.transform.childCount; i++)
                {
                    EastBackArrowLayer.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        #region R3rd 语音功能
        /// <summary>
        /// 刷新player的状态
        /// </summary>
        private void RefreshSpeakerStatus()
        {
            //设置player揚聲器icon
            if (players == null)
            {
                // Without seat objects there are no icons to update.
                return;
            }
            // Matches each seated player to the room member list by userid. A player with no
            // matching member keeps whatever icon state it already had.
            List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
            foreach (GameObject playerObj in players)
            {
                foreach (RoomMemberData memberData in roomMemberDataList)
                {
                    if (memberData.userid == playerObj.GetComponent<Player>().bean.userid)
                    {
                        // Child 4 of a player object is the speaker icon; it is shown while that
                        // member's speakStatus is true.
                        playerObj.transform.GetChild(4).gameObject.SetActive(memberData.speakStatus);
                    }
                }
            }
        }
        #endregion
        #region R3rd IP2类聊天 语音点击按钮
        /// <summary>
        /// Toggles the speaker through GVoiceController and shows the on sprite when the returned
        /// flag is true, the off sprite otherwise.
        /// </summary>
        public void Btn_Listen_Click()
        {
            if (GVoiceController.Instance().SwitchSpeaker())
            {
                btn_listen.GetComponent<UnityEngine.UI.Image>().sprite = sprite_voiceOn;
            }
            else
            {
                btn_listen.GetComponent<UnityEngine.UI.Image>().sprite = sprite_voiceOff;
            }
        }
        /// <summary>
        /// Toggles the local microphone, but only in online mode and only for a seated player; a
        /// spectator gets a toast instead.
        /// </summary>
        public void btn_begSpeak_click()
        {
            //只有在线模式开启该功能
            if(GameRuleSetting.instance().mode != GameMode.Online)
            {
                return;
            }
            //旁观者不能发言
            if(me == null)
            {
                ShowToast("你在旁观，不能发言");
                return;
            }
            // The button sprite follows the bool returned by SwitchMic: true shows sprite_micOn.
            if (GVoiceController.Instance().SwitchMic())
            {
                btn_speak.GetComponent<UnityEngine.UI.Image>().sprite = sprite_micOn;
            }
            else
            {
                btn_speak.GetComponent<UnityEngine.UI.Image>().sprite = sprite_micOff;
            }
        }
        #endregion

        /// <summary>
        /// 点击玩家
        /// </summary>
        private void clickPlayer(Player playerScript)
        {
            //只有在线模式开启该功能
            if (GameRuleSetting.instance().mode != GameMode.Online)
            {
                // In any mode other than Online, tapping a player does nothing.
                return;
            }
            // Opens the gift dialog under Canvas/Root, aimed at the tapped player's userid.
            CommonFunc.ShowGiftDlg("Canvas/Root", playerScript.bean.userid);
        }

        /// <summary>
        /// 从UserId获取对应的目标的目标位置信息
        /// </summary>
        /// <param name="userId">User identifier.</param>
        private Transform GetAimPisitionFromUserId(int userId)
        {
            // Spectators have no entry in `players`, so looking up their id returns null, as does
            // a null `players` list.
            if (players != null)
            {
                foreach (GameObject theplayer in players)
                {
                    Player playerScript = theplayer.GetComponent<Player>();
                    if (playerScript.bean.userid == userId)
                    {
                        // Returns the first seat whose bean.userid matches.
                        return theplayer.transform;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 赠送礼物动画
        /// </summary>
        public void PlaySendGift(ReceiveGiftData receiveGiftData)
        {
            // The gift dialog is found by scene path; if it is not open, nothing plays.
            GameObject imageGift = GameObject.Find("Canvas/Root/ImageGift");
            if (imageGift != null)
            {
                GiftDlg giftdlg = imageGift.GetComponent<GiftDlg>();
                // A gift to a user without a seat cannot be placed on the table, so no animation
                // runs.
                Transform targetPosition = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
                if(targetPosition != null)
                {
                    giftdlg.StartCatanSendGiftAnim(targetPosition.position, receiveGiftData.giftid);
                }
            }
        }

        /// <summary>
        /// 播放石头游戏中的赠送礼物动画
        /// </summary>
        public void PlayStonesGiftAnim(ReceiveGiftData receiveGiftData)
        {
            // Both ends are resolved to seat transforms by userid. The sender may be a spectator,
            // but the receiver must have a seat.
            Transform fromPosition = GetAimPisitionFromUserId(receiveGiftData.userid);
            Transform toPosition = GetAimPisitionFromUserId(receiveGiftData.targetuserid);
            if (fromPosition != null && toPosition != null)
            {
                // Both players are seated, so the animation flies from the sender's seat to the
                // receiver's seat.
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(fromPosition.position, toPosition.position, receiveGiftData.giftid);
            }
            //如果fromPosition为null,则默认是旁观者，fromPosition赋值为watchPosition.transform.position
            if (fromPosition == null && toPosition != null)
            {
                // If the receiver is unseated as well, neither branch runs and no animation plays.
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(watchPosition.transform.position, toPosition.position, receiveGiftData.giftid);
            }
        }

        /// <summary>
        /// 点击聊天按钮的事件
        /// </summary>
        public void OnClick_Chat()
        {
            // The chat dialog's parent path is chosen per scene by CommonFunc rather than fixed
            // here.
            string chatParentPath = CommonFunc.GetChatParentPathInScene();
            CommonFunc.ShowChatDlg(chatParentPath);
        }

        #region 公共牌区显示\层级动画
        /// <summary>
        /// 初始化公共纸牌
        /// </summary>
        private void initEastCards()
        {
            //new3级牌
            level3Cards_east = new List<GameObject>();
            // Children 38, 39 and 40 of cardGroup_east are the anchors for the level 3, 2 and 1
            // rows. Each new card is placed relative to its row's anchor local position.
            Transform finishGo3 = cardGroup_east.transform.GetChild(38);
            if (cardBeans3_east.Count > 0)
            {
                for (int i = 0; i < cardBeans3_east.Count; i++)
                {
                    // One card object is created per bean. The bean itself is attached later in
                    // initEastCardsData, using the same index.
                    GameObject card = Instantiate(Prefab_cards);
                    // Shrinks the prefab to 90% in x and y and sets z scale to 1.
                    card.transform.localScale = new Vector3(card.transform.localScale.x * 0.9f, card.transform.localScale.y * 0.9f,1);
                    Image image = card.GetComponent<Image>();
                    image.sprite = eastCards3;
                    level3Cards_east.Add(card);

                    Vector3 aimPos = finishGo3.transform.localPosition;
                    // Every card is offset by x + 5 + i and y + 4, and the last card is pulled
                    // back by 4 on both axes. With three beans: i=0 → (x+5, y+4), i=1 → (x+6,
                    // y+4), i=2 → (x+3, y).
                    if (i == cardBeans3_east.Count - 1)
                    {
                        aimPos.y -= 4;
                        aimPos.x -= 4;
                    }
                    aimPos.x += 5;
                    aimPos.x += i;
                    aimPos.y += 4;
                    // When animated, the card starts at z = -1000 and tweens to z 0 over
                    // AnimationTime_Init * i seconds. The first card (i=0) therefore has a
                    // zero-length tween, and later cards take longer to land.
                    if (animated)
                    {
                        aimPos.z = -1000;
                    }
                    if (animated)
                    {
                        // During the tween the card hangs under this game object with its local
                        // position kept. When the tween completes it moves under showCardsLayer
                        // with its world position kept, so it does not jump.
                        card.transform.SetParent(gameObject.transform, false);
                        card.transform.DOLocalMoveZ(0, AnimationTime_Init * i, false).onComplete = delegate ()
                        {
                            card.transform.SetParent(showCardsLayer.transform, true);
                        };
                    }
                    else
                    {
                        // Without animation the card goes straight into showCardsLayer, and its
                        // anchor-relative local position is applied below.
                        card.transform.SetParent(showCardsLayer.transform, false);
                    }
                    card.transform.localPosition = aimPos;

                }
            }
            //new2级牌
            level2Cards_east = new List<GameObject>();
            // The level 2 row uses the same layout and animation rules as level 3, anchored at
            // child 39.
            Transform finishGo2 = cardGroup_east.transform.GetChild(39);
            if (cardBeans2_east.Count > 0)
            {
                for (int i = 0; i < cardBeans2_east.Count; i++)
                {
                    GameObject card = Instantiate(Prefab_cards);
                    card.transform.localScale = new Vector3(card.transform.localScale.x * 0.9f, card.transform.localScale.y * 0.9f, 1);
                    Image image = card.GetComponent<Image>();
                    image.sprite = eastCards2;
                    level2Cards_east.Add(card);

                    Vector3 aimPos = finishGo2.transform.localPosition;
                    if (i == cardBeans2_east.Count - 1)
                    {
                        aimPos.y -= 4;
                        aimPos.x -= 4;
                    }
                    aimPos.x += 5;
                    aimPos.x += i;
                    aimPos.y += 4;
                    if (animated)
                    {
                        aimPos.z = -1000;
                    }
                    if (animated)
                    {
                        card.transform.SetParent(gameObject.transform, false);
                        card.transform.DOLocalMoveZ(0, AnimationTime_Init * i, false).onComplete = delegate ()
                        {
                            card.transform.SetParent(showCardsLayer.transform, true);
                        };
                    }
                    else
                    {
                        card.transform.SetParent(showCardsLayer.transform, false);
                    }
                    card.transform.localPosition = aimPos;
                }
            }
            //new1级牌
            level1Cards_east = new List<GameObject>();
            // The level 1 row uses the same rules again, anchored at child 40.
            Transform finishGo1 = cardGroup_east.transform.GetChild(40);
            if (cardBeans1_east.Count > 0)
            {
                for (int i = 0; i < cardBeans1_east.Count; i++)
                {
                    GameObject card = Instantiate(Prefab_cards);
                    card.transform.localScale = new Vector3(card.transform.localScale.x * 0.9f, card.transform.localScale.y * 0.9f, 1);
                    Image image = card.GetComponent<Image>();
                    image.sprite = eastCards1;
                    level1Cards_east.Add(card);

                    Vector3 aimPos = finishGo1.transform.localPosition;
                    if (i == cardBeans1_east.Count - 1)
                    {
                        aimPos.y -= 4;
                        aimPos.x -= 4;
                    }
                    aimPos.x += 5;
                    aimPos.x += i;
                    aimPos.y += 4;
                    if (animated)
                    {
                        aimPos.z = -1000;
                    }
                    if (animated)
                    {
                        card.transform.SetParent(gameObject.transform, false);
                        card.transform.DOLocalMoveZ(0, AnimationTime_Init * i, false).onComplete = delegate()
                        {
                            card.transform.SetParent(showCardsLayer.transform, true);
                        };
                    }
                    else
                    {
                        card.transform.SetParent(showCardsLayer.transform, false);
                    }
                    card.transform.localPosition = aimPos;
                }
            }
            // Runs after all three rows exist, because it indexes level3Cards_east,
            // level2Cards_east and level1Cards_east by the same positions as the bean lists.
            initEastCardsData(cardBeans3_east, cardBeans2_east, cardBeans1_east);
        }

        /// <summary>
        /// 初始化公共纸牌数据
        /// </summary>
        /// <param name="cards3Data"></param>
        /// <param name="cards2Data"></param>
        /// <param name="cards1Data"></param>
        private void initEastCardsData(List<CardBean> cards3Data, List<CardBean> cards2Data, List<CardBean> cards1Data)
        {
            // The bean at index i goes to the card object at index i. This relies on each level
            // list having been built from the same bean list, so their counts match.
            if (cards3Data.Count > 0)
            {
                for (int i = 0; i < cards3Data.Count; i++)
                {
                    CardBean bean = cards3Data[i];
                    GameObject card = level3Cards_east[i];
                    Card cardScript = card.GetComponent<Card>();
                    cardScript.bean = bean;
                    // The click callback is assigned and replaces any earlier handler. The long
                    // tap callback is added with +=, so each call on the same card adds another
                    // handler.
                    cardScript.clickCallBack = clickCard;
                    cardScript.longTapCallBack += longTapCard;
                }
            }

            if (cards2Data.Count > 0)
            {
                for (int i = 0; i < cards2Data.Count; i++)
                {
                    CardBean bean = cards2Data[i];
                    GameObject card = level2Cards_east[i];
                    Card cardScript = card.GetComponent<Card>();
                    cardScript.bean = bean;
                    cardScript.clickCallBack = clickCard;
                    cardScript.longTapCallBack += longTapCard;
                }
            }

            if (cards1Data.Count > 0)
            {
                for (int i = 0; i < cards1Data.Count; i++)
                {
                    CardBean bean = cards1Data[i];
                    GameObject card = level1Cards_east[i];
                    Card cardScript = card.GetComponent<Card>();
                    cardScript.bean = bean;
                    cardScript.clickCallBack = clickCard;
                    cardScript.longTapCallBack += longTapCard;
                }
            }
        }
        #endregion

        /// <summary>
        /// 从玩家手中选择一张牌替代
        /// </summary>
        /// <param name="thePlayer">The player.</param>
        private void showPlayerPasteCard(GameObject thePlayer)
        {
            // The picker is shown before the empty check, so a player with no cards still sees the
            // panel with its buttons in whatever state they were last left.
            view_choosePasteCard.SetActive(true);
            Player playerScript = thePlayer.GetComponent<Player>();
            int white = playerScript.bean.whiteCards.Count;
            int blue = playerScript.bean.blueCards.Count;
            int green = playerScript.bean.greenCards.Count;
            int red = playerScript.bean.redCards.Count;
            int brown = playerScript.bean.brownCards.Count;
            int gold = playerScript.bean.goldCards.Count;
            // Counts cards per colour. With none at all, no button state is changed.
            if(white + blue + green + red + brown + gold == 0)
            {
                return;
            }
            // Children 1–5 of the picker are white, blue, green, red and brown. Child 0 of each is
            // that colour's button, and its child 0 is a marker.
            if (white > 0)
            {
                view_choosePasteCard.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                // The marker is shown if any card of that colour has fnum 2. The loop hides it on
                // each non-match and stops on the first match. For example, fnum values [1, 2, 1]
                // end with the marker shown.
                for (int i = 0; i < playerScript.bean.whiteCards.Count; i++)
                {
                    CardBean cardBean = playerScript.bean.whiteCards[i];
                    if (cardBean.fnum == 2)
                    {
                        view_choosePasteCard.transform.GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        view_choosePasteCard.transform.GetChild(1).GetChild(0).GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // A colour the player does not hold has its whole button hidden.
                view_choosePasteCard.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
            }
            if (blue > 0)
            {
                view_choosePasteCard.transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
                for (int i = 0; i < playerScript.bean.blueCards.Count; i++)
                {
                    CardBean cardBean = playerScript.bean.blueCards[i];
                    if (cardBean.fnum == 2)
                    {
                        view_choosePasteCard.transform.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        view_choosePasteCard.transform.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                view_choosePasteCard.transform.GetChild(2).GetChild(0).gameObject.SetActive(false);
            }
            if (green > 0)
            {
                view_choosePasteCard.transform.GetChild(3).GetChild(0).gameObject.SetActive(true);
                for (int i = 0; i < playerScript.bean.greenCards.Count; i++)
                {
                    CardBean cardBean = playerScript.bean.greenCards[i];
                    if (cardBean.fnum == 2)
                    {
                        view_choosePasteCard.transform.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        view_choosePasteCard.transform.GetChild(3).GetChild(0).GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                view_choosePasteCard.transform.GetChild(3).GetChild(0).gameObject.SetActive(false);
            }
            if (red > 0)
            {
                view_choosePasteCard.transform.GetChild(4).GetChild(0).gameObject.SetActive(true);
                for (int i = 0; i < playerScript.bean.redCards.Count; i++)
                {
                    CardBean cardBean = playerScript.bean.redCards[i];
                    if (cardBean.fnum == 2)
                    {
                        view_choosePasteCard.transform.GetChild(4).GetChild(0).GetChild(0).gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        view_choosePasteCard.transform.GetChild(4).GetChild(0).GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                view_choosePasteCard.transform.GetChild(4).GetChild(0).gameObject.SetActive(false);
            }
            if (brown > 0)
            {
                view_choosePasteCard.transform.GetChild(5).GetChild(0).gameObject.SetActive(true);
                for (int i = 0; i < playerScript.bean.brownCards.Count; i++)
                {
                    CardBean cardBean = playerScript.bean.brownCards[i];
                    if (cardBean.fnum == 2)
                    {
                        view_choosePasteCard.transform.GetChild(5).GetChild(0).GetChild(0).gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        view_choosePasteCard.transform.GetChild(5).GetChild(0).GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                view_choosePasteCard.transform.GetChild(5).GetChild(0).gameObject.SetActive(false);
            }
            // Gold is child 6 and is shown or hidden directly; it has no fnum marker check.
            if (gold > 0)
            {
                view_choosePasteCard.transform.GetChild(6).gameObject.SetActive(true);
            }
            else
            {
                view_choosePasteCard.transform.GetChild(6).gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Each paste button stores a colour code in the local action bean: 1 white, 2 blue, 3
        /// green, 4 red, 5 brown, 6 gold. These are the same codes pasteCard switches on.
        /// </summary>
        public void btn_pasteWhiteClick()
        {
            // Spectators cannot choose. The toast shows and the picker stays open.
            if(me == null)
            {
                ShowToast("你在旁观，不能操作");
                return;
            }
            view_choosePasteCard.SetActive(false);
            // Here the submit button is shown before pasteColor is written; the other colour
            // handlers write the code first.
            ShowSubmitBtn();
            UserActionBean bean = me.GetComponent<Player>().actionBean;
            bean.pasteColor = 1;
        }

        /// <summary>
        /// Sets code 2 (blue), closes the picker and shows the submit button.
        /// </summary>
        public void btn_pasteBlueClick()
        {
            if(me == null)
            {
                ShowToast("你在旁观，不能操作");
                return;
            }
            view_choosePasteCard.SetActive(false);
            UserActionBean bean = me.GetComponent<Player>().actionBean;
            bean.pasteColor = 2;
            ShowSubmitBtn();
        }

        /// <summary>
        /// Sets code 3 (green).
        /// </summary>
        public void btn_pasteGreenClick()
        {
            if(me == null)
            {
                ShowToast("你在旁观，不能操作");
                return;
            }
            view_choosePasteCard.SetActive(false);
            UserActionBean bean = me.GetComponent<Player>().actionBean;
            bean.pasteColor = 3;
            ShowSubmitBtn();
        }

        /// <summary>
        /// Sets code 4 (red).
        /// </summary>
        public void btn_pasteRedClick()
        {
            if(me == null)
            {
                ShowToast("你在旁观，不能操作");
                return;
            }
            view_choosePasteCard.SetActive(false);
            UserActionBean bean = me.GetComponent<Player>().actionBean;
            bean.pasteColor = 4;
            ShowSubmitBtn();
        }

        /// <summary>
        /// Sets code 5 (brown).
        /// </summary>
        public void btn_pasteBrownClick()
        {
            if(me == null)
            {
                ShowToast("你在旁观，不能操作");
                return;
            }
            view_choosePasteCard.SetActive(false);
            UserActionBean bean = me.GetComponent<Player>().actionBean;
            bean.pasteColor = 5;
            ShowSubmitBtn();
        }

        /// <summary>
        /// Sets code 6 (gold).
        /// </summary>
        public void btn_pasteGoldClick()
        {
            if(me == null)
            {
                ShowToast("你在旁观，不能操作");
                return;
            }
            view_choosePasteCard.SetActive(false);
            UserActionBean bean = me.GetComponent<Player>().actionBean;
            bean.pasteColor = 6;
            ShowSubmitBtn();
        }

        /// <summary>
        /// 处理一级公牌可以操作的状态
        /// </summary>
        private void HandleLevelOneCardsHighlight(bool selfTurn)
        {
            //只有在线模式才会处理卡牌高亮
            if(GameRuleSetting.instance().mode != GameMode.Online)
            {
                // Level 1 highlighting is applied only in online mode.
                return;
            }
            // Each shown card's child 5 is its highlight background. The sprite is bg_enableCard
            // on the local player's turn and bg_enableCard2 otherwise.
            foreach (GameObject showCardGo in showCards)
            {
                if (showCardGo != null)
                {
                    Card showCardScript = showCardGo.GetComponent<Card>();
                    GameObject bg = showCardScript.transform.GetChild(5).gameObject;
                    if (bg != null)
                    {
                        // Only level 1 cards still in the IsShowing state are highlighted.
                        if (showCardScript.bean.level == 1 && showCardScript.state == CardState.IsShowing)
                        {
                            bg.SetActive(true);
                            if (selfTurn)
                            {
                                bg.GetComponent<Image>().sprite = bg_enableCard;
                            }
                            else
                            {
                                bg.GetComponent<Image>().sprite = bg_enableCard2;
                            }
                        }
                        else
                        {
                            bg.SetActive(false);
                            // Every card not highlighted has its index appended to
                            // unableCardIndex; this method only ever adds to that list.
                            unableCardIndex.Add(showCardScript.index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理二级公牌可以操作的状态
        /// </summary>
        private void HandleLevelTwoCardsHighlight(bool selfTurn)
        {
            //旁观者不会高亮卡牌
            if (me == null)
            {
                // This method skips the mode check used by the level 1 and award versions. Instead
                // it returns early for a spectator.
                return;
            }
            foreach (GameObject showCardGo in showCards)
            {
                if (showCardGo != null)
                {
                    Card showCardScript = showCardGo.GetComponent<Card>();
                    GameObject bg = showCardScript.transform.GetChild(5).gameObject;
                    if (bg != null)
                    {
                        // Same rule as level 1, but for level 2 cards in the IsShowing state.
                        if (showCardScript.bean.level == 2 && showCardScript.state == CardState.IsShowing)
                        {
                            bg.SetActive(true);
                            if (selfTurn)
                            {
                                bg.GetComponent<Image>().sprite = bg_enableCard;
                            }
                            else
                            {
                                bg.GetComponent<Image>().sprite = bg_enableCard2;
                            }
                        }
                        else
                        {
                            bg.SetActive(false);
                            unableCardIndex.Add(showCardScript.index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理特权牌的可操作状态
        /// </summary>
        /// <param name="selfTurn"></param>
        private void HandleAwardCardsHighlight(bool selfTurn)
        {
            // Award card highlighting is applied only in online mode.
            if (GameRuleSetting.instance().mode != GameMode.Online)
            {
                return;
            }
            foreach (GameObject showCardGo in showCards)
            {
                if (showCardGo != null)
                {
                    Card showCardScript = showCardGo.GetComponent<Card>();
                    GameObject bg = showCardScript.transform.GetChild(5).gameObject;
                    if (bg != null)
                    {
                        // A card is highlighted only when its fortresses list has exactly 3
                        // entries and one of them is the local user's id. A card with 2 entries,
                        // or 3 entries without that id, is marked unable.
                        if (showCardScript.bean.fortresses.Count == 3 && showCardScript.bean.fortresses.Contains(NetManager.Instance().userData.userid))
                        {
                            bg.SetActive(true);
                            if (selfTurn)
                            {
                                bg.GetComponent<Image>().sprite = bg_enableCard;
                            }
                            else
                            {
                                bg.GetComponent<Image>().sprite = bg_enableCard2;
                            }
                        }
                        else
                        {
                            bg.SetActive(false);
                            unableCardIndex.Add(showCardScript.index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 拿赎金牌复刻牌
        /// </summary>
        /// <param name="theplayer"></param>
        /// <param name="pasteColor"></param>
        /// <param name="theCard"></param>
        private void pasteCard(GameObject theplayer, int pasteColor, GameObject theCard)
        {
            // Applies a colour code from the paste picker. The target card's bean is added to the
            // matching colour list of the given player.
            Player playerScript = theplayer.GetComponent<Player>();
            Card theCardScript = theCard.GetComponent<Card>();
            switch (pasteColor)
            {
                case 1:
                    // After the first add, the white list is scanned, and that scan includes the
                    // bean just added. If any card there has fnum 2, the same bean is added a
                    // second time, so the list ends up holding it twice.
                    playerScript.bean.whiteCards.Add(theCardScript.bean);
                    for (int i = 0; i < playerScript.bean.whiteCards.Count; i++)
                    {
                        CardBean cardBean = playerScript.bean.whiteCards[i];
                        if (cardBean.fnum == 2)
                        {
                            playerScript.bean.whiteCards.Add(theCardScript.bean);
                            break;
                        }
                    }
                    break;
                // Blue follows the same add-then-scan rule as white.
                case 2:
                    playerScript.bean.blueCards.Add(theCardScript.bean);
                    for (int i = 0; i < playerScript.bean.blueCards.Count; i++)
                    {
                        CardBean cardBean = playerScript.bean.blueCards[i];
                        if (cardBean.fnum == 2)
                        {
                            playerScript.bean.blueCards.Add(theCardScript.bean);
                            break;
                        }
                    }
                    break;
                // Green follows the same add-then-scan rule.
                case 3:
                    playerScript.bean.greenCards.Add(theCardScript.bean);
                    for (int i = 0; i < playerScript.bean.greenCards.Count; i++)
                    {
                        CardBean cardBean = playerScript.bean.greenCards[i];
                        if (cardBean.fnum == 2)
                        {
                            playerScript.bean.greenCards.Add(theCardScript.bean);
                            break;
                        }
                    }
                    break;
                // Red follows the same add-then-scan rule.
                case 4:
                    playerScript.bean.redCards.Add(theCardScript.bean);
                    for (int i = 0; i < playerScript.bean.redCards.Count; i++)
                    {
                        CardBean cardBean = playerScript.bean.redCards[i];
                        if (cardBean.fnum == 2)
                        {
                            playerScript.bean.redCards.Add(theCardScript.bean);
                            break;
                        }
                    }
                    break;
                // Brown follows the same add-then-scan rule.
                case 5:
                    playerScript.bean.brownCards.Add(theCardScript.bean);
                    for (int i = 0; i < playerScript.bean.brownCards.Count; i++)
                    {
                        CardBean cardBean = playerScript.bean.brownCards[i];
                        if (cardBean.fnum == 2)
                        {
                            playerScript.bean.brownCards.Add(theCardScript.bean);
                            break;
                        }
                    }
                    break;
                // Gold adds the bean exactly once, with no fnum scan.
                case 6:
                    playerScript.bean.goldCards.Add(theCardScript.bean);
                    break;
                // Any code outside 1–6, including a pasteColor never set by a button, leaves the
                // player's card lists unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Closing the picker undoes the pending card pick according to the clicked card's state.
        /// This handler expects `me` to be set.
        /// </summary>
        public void btn_closePasteView_click()
        {
            view_choosePasteCard.SetActive(false);
            UserActionBean myactionBean = me.GetComponent<Player>().actionBean;
            if (myactionBean.card_click != null)
            {
                Card card = myactionBean.card_click.GetComponent<Card>();
                // IsOrder, IsShowing and any other state each have their own send-back routine.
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
                //拿黄金
                if (myactionBean.stone_gold != null)
                {
                    // A gold stone taken along with the card is returned too. This check runs only
                    // when a card was clicked.
                    sendBackStone(myactionBean.stone_gold);
                }
            }
        }

        /// <summary>
        /// 将int列表转换为string
        /// </summary>
        /// <returns>The to string.</returns>
        /// <param name="list">List.</param>
        private string numListToString(List<int> list)
        {
            // Joins the numbers with a trailing space after each one, so [3, 7] becomes "3 7 ". An
            // empty list returns the starting value unchanged.
            string lastStr = string.Empty;
            foreach (int num in list)
            {
                lastStr = lastStr + num + " ";
            }
            return lastStr;
        }
    }
}
