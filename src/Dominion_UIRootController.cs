/*
 * Manages the Dominion table's action-button bar and player panel: it decides which buttons the
 * local player sees, and it answers their clicks. ShowActionButton reads the phase counters in
 * Dominion_Data and passes a list to ChangeButtons. ChangeButtons shows those buttons first under
 * the Actions root by swapping sibling indices and records the swaps, so ButtonIndexReset can undo
 * them before the next layout. Most click handlers share the same guards (one touch, interaction
 * open, no timeout, Play or AI mode), branch on Dominion_Data.zhixingCardCode, gather selected
 * cards, run an animation and send the result through NetManager. Start must run first, because it
 * caches anim and handCtrl.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using LitJson;

/// <summary>
/// Handlers find the sibling nodes TempRoot, HarbingerRoot and HandCardRoot by name under this
/// object's parent on every click, so those names must exist in the scene.
/// </summary>
public class Dominion_UIRootController : MonoBehaviour {

    /// <summary>
    /// Only element 2 is read, as the parent of the action buttons whose order ChangeButtons and
    /// ButtonIndexReset rearrange, so the array needs at least three entries.
    /// </summary>
    [SerializeField]
    private Transform[] childTransforms;

    /// <summary>
    /// Taken from the root object in Start; handlers reach the hand, temp, harbinger, ready,
    /// destroy and abandon roots through it.
    /// </summary>
    private Dominion_Animation anim;
    /// <summary>
    /// Found on anim.transHandRoot in Start, so it is null until Start has run.
    /// </summary>
    private Dominion_HandCardController handCtrl;

    /// <summary>
    /// Slot i holds the original sibling index of the button moved to position i; ButtonIndexReset
    /// reads it backwards to swap every button home, then clears it.
    /// </summary>
    private List<int> siblingIndexChange = new List<int>();
    /// <summary>
    /// Copy of the buttons currently laid out, in display order; AddOneButton and DeleteOneButton
    /// edit it and pass it back to ChangeButtons.
    /// </summary>
    private List<Buttons> buttons = new List<Buttons>();

    /// <summary>
    /// Wires a click lockout onto every button under Actions, then caches the animation and hand
    /// controllers the handlers depend on.
    /// </summary>
    void Start() {
        Transform tfParent = transform.Find("Actions");
        foreach (Transform item in tfParent) {
            int i = item.GetSiblingIndex();
            // childBtn is declared inside the loop, so each lambda captures its own button and not
            // the last one visited.
            Button childBtn = tfParent.GetChild(i).GetComponent<Button>();
            childBtn.onClick.AddListener(() => {
                // Runs beside the button's other listeners and only blocks repeat clicks; it does
                // not stop the current click.
                StartCoroutine(RestButtonInteractable(childBtn));
            });
        }
        anim = transform.root.GetComponent<Dominion_Animation>();
        // Relies on the root carrying Dominion_Animation and on its transHandRoot holding the hand
        // controller; either missing throws here.
        handCtrl = anim.transHandRoot.GetComponent<Dominion_HandCardController>();
    }

    /// <summary>
    /// Greys the button out for two seconds and then enables it again; each click starts its own
    /// coroutine.
    /// </summary>
    IEnumerator RestButtonInteractable(Button button) {
        // Unity's bool conversion is false for a destroyed button, so a button removed during the
        // wait is not touched.
        if (button) {
            button.interactable = false;
        }
        yield return new WaitForSeconds(2f);
        if (button) {
            button.interactable = true;
        }
    }

    /// <summary>
    /// Chooses the button set for the acting local player from the action count, the end-of-action
    /// flag, the buy count and the cards held, then lays them out.
    /// </summary>
    public void ShowActionButton(PlayerData playerData) {
        if (playerData == null) {
            return;
        }
        // Only the local user's own data gets buttons; data for any other player leaves the bar as
        // it is.
        if (playerData.userid != NetManager.Instance().userData.userid) {
            return;
        }
        // The local user also has to be the acting player, so nothing is shown out of turn.
        if (playerData.userid != Dominion_Data.Instance().NowActionUserid) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        // isEndAction is set by Send_JIESHUXINGDONG; once it is true, the buy branch below is used
        // even if actions remain.
        bool isEndAction = Dominion_Data.Instance().isEndAction;
        // Action phase: at least one action left and the phase not ended.
        if (Dominion_Data.Instance().actionNum > 0 && !isEndAction) {
            bool hasAction = Dominion_Data.Instance().CheckPlayerHasActionCard(playerData.userid);
            if (hasAction) {
                // With an action card in hand, only JieShuXingDong is offered, and buying waits
                // until the action phase ends.
                ChangeButtons(Buttons.JieShuXingDong);
            } else {
                // No action card left to play, so the code moves straight to the buy step even
                // though actions remain.
                if (Dominion_Data.Instance().buyNum > 0) {
                    // Refreshes the buyable cards before the buttons change; both buy branches do
                    // this only when buyNum is above zero.
                    anim.RefreshBuyCard();
                    bool hasGold = Dominion_Data.Instance().CheckPlayerHasGoldCard(playerData.userid);
                    if (hasGold) {
                        // ZiDongDaChuQianBi is offered only when the hand holds a gold card, and
                        // it comes first in display order.
                        ChangeButtons(Buttons.ZiDongDaChuQianBi, Buttons.JieShuGouMai);
                    }
                    else {
                        ChangeButtons(Buttons.JieShuGouMai);
                    }
                }
                else {
                    // Nothing to play and no buys left, so the bar is emptied.
                    ChangeButtons(new Buttons[] { });
                }
            }
        } else {
            // Buy phase, entered once actions are spent or the action phase has been ended; it
            // repeats the buy logic above.
            if (Dominion_Data.Instance().buyNum > 0) {
                anim.RefreshBuyCard();
                bool hasGold = Dominion_Data.Instance().CheckPlayerHasGoldCard(playerData.userid);
                if (hasGold) {
                    ChangeButtons(Buttons.ZiDongDaChuQianBi, Buttons.JieShuGouMai);
                }
                else {
                    ChangeButtons(Buttons.JieShuGouMai);
                }
            }
            else {
                ChangeButtons(new Buttons[] { });
            }
        }
    }

    /// <summary>
    /// Removes one button from the current layout and lays out the rest again; a button not shown
    /// is ignored.
    /// </summary>
    public void DeleteOneButton(Buttons button) {
        int i = buttons.IndexOf(button);

        if (i != -1) {
            buttons.Remove(button);
            // ToArray takes a copy first, because ChangeButtons calls ButtonIndexReset, which
            // clears this list.
            ChangeButtons(buttons.ToArray());
        }
    }
    /// <summary>
    /// Inserts a button into the current layout at a display position and lays it out again; a
    /// button already shown is ignored, so there are no duplicates.
    /// </summary>
    public void AddOneButton(Buttons button, int verticalNum) {
        int i = buttons.IndexOf(button);
        if (i == -1) {
            // Keeps the position in range for Insert: with two buttons shown, 5 becomes 2
            // (appended) and -1 becomes 0 (first).
            verticalNum = Mathf.Clamp(verticalNum, 0, buttons.Count);
            buttons.Insert(verticalNum, button);
            ChangeButtons(buttons.ToArray());
        }
    }
    /// <summary>
    /// Shows exactly the given buttons, first under the Actions root and in the given order, and
    /// hides the rest. The parameter hides the field of the same name, so this.buttons means the
    /// field.
    /// </summary>
    public void ChangeButtons(params Buttons[] buttons) {
        // The previous layout is undone first, so the swaps below always start from the original
        // order.
        ButtonIndexReset();
        // An empty call ends here, once the reset has hidden the buttons of the last layout.
        if (buttons.Length == 0) {
            return;
        }

        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }

        Transform tfActionsRoot = childTransforms[2];

        // Adds one zero slot per requested button so the loop below can write by index; a
        // requested button not found among the children stays at 0.
        for (int i = 0; i < buttons.Length; i++)
        {
            // 占位，保存按钮sibling的Index变化结果
            siblingIndexChange.Add(0);
        }
        // 遍历Actions下所有Button，将所需button Active为true，并保存父级Index变化结果
        foreach (Transform item in tfActionsRoot) {
            int siblingIndex = item.GetSiblingIndex();
            // Each enum value must equal the original sibling index of its button object, because
            // the child's index is cast to Buttons to match it.
            int IndexOfButtons = System.Array.IndexOf(buttons, (Buttons)siblingIndex);
            if( IndexOfButtons != -1) {
                item.gameObject.SetActive(true);
                // Records where the button that belongs in display slot IndexOfButtons sits now.
                siblingIndexChange[IndexOfButtons] = siblingIndex;
            }
            else {
                item.gameObject.SetActive(false);
            }
        }

        // Swaps position i with the recorded index. With children A–F and a request for values 4
        // then 2, the list is [4,2]; i=0 swaps A and E, and i=1 swaps B and C, giving E C B D A F.
        for (int i = 0; i < siblingIndexChange.Count; i++)
        {
            Transform progA = tfActionsRoot.GetChild(i);
            Transform progB = tfActionsRoot.GetChild(siblingIndexChange[i]);
            progA.SetSiblingIndex(siblingIndexChange[i]);
            progB.SetSiblingIndex(i);
        }
        // Copies the parameter into the field, so AddOneButton and DeleteOneButton work from what
        // is shown now.
        this.buttons.Clear();
        foreach (Buttons item in buttons) {
            this.buttons.Add(item);
        }
    }

    /// <summary>
    /// Undoes ChangeButtons' swaps in reverse order and hides the swapped buttons. Continuing the E
    /// C B D A F example: i=1 swaps positions 2 and 1 back, then i=0 swaps 4 and 0, restoring A–F.
    /// </summary>
    public void ButtonIndexReset()
    {
        Transform tfActionsRoot = childTransforms[2];
        int length = siblingIndexChange.Count;
        if (length != 0)
        {
            // The order must be reversed: later swaps were made on the layout the earlier ones
            // left, so undoing them forwards would not restore it.
            for (int i = length - 1; i >= 0 ; i--)
            {
                Transform progA = tfActionsRoot.GetChild(siblingIndexChange[i]);
                Transform progB = tfActionsRoot.GetChild(i);
                progA.SetSiblingIndex(i);
                progB.SetSiblingIndex(siblingIndexChange[i]);
                // Both buttons of each pair are hidden, so the requested buttons, all now among
                // them, end up inactive.
                progA.gameObject.SetActive(false);
                progB.gameObject.SetActive(false);
            }
            siblingIndexChange.Clear();
        }
        // Clears the field even when there was nothing to undo.
        buttons.Clear();
    }

    #region 按钮点击事件

    /// <summary>
    /// 拉金按钮点击事件
    /// </summary>
    public void Send_DAJIN() {
       // Ignores a tap made with more than one finger down.
       if( Input.touchCount > 1) { 
            return;
       }
        // The click sound plays before the state guards, so it sounds even when the click is then
        // ignored.
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        // 接口是否处理标记
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }

        // Scans the hand for the first card with code 127, 128 or 129 that has settled in its
        // slot; handCtrl.Positions needs an entry for every hand index.
        int index = anim.transHandRoot.childCount;
        if (index <= 0) {
            return;
        }
        for (int i = 0; i < index; i++)
        {
            Transform tfch = anim.transHandRoot.GetChild(i);
            Dominion_Card card = tfch.Find("front").GetComponent<Dominion_Card>();
            int cardCode = card.cardBean.cardcode;
            if (cardCode==127 || cardCode == 128 || cardCode == 129) {
                // Compares the squared distance between the card and its slot, so a card within
                // 1 unit of its slot counts as settled.
                float toDistan = Vector3.SqrMagnitude(card.transform.position - handCtrl.Positions[i]);
                if (toDistan < 1f) {
                    // Empties the bar and locks the hand before the request is sent, so the player
                    // cannot act again while it is pending.
                    ChangeButtons(new Buttons[] { });
                    anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
                    NetManager.Instance().netSendMsg.dominion.Send_ZiDongDaChuQianBi();
                    // Stops at the first settled match, so at most one request goes out per click;
                    // if every match is still moving, nothing is sent.
                    break;
                }
            }

        }
    }

    /// <summary>
    /// 弃牌完成点击事件
    /// </summary>
    public void Send_QUERENQIDIAO() { 
        // Confirms a discard and sends the chosen cards. What is checked and which message is sent
        // depend on zhixingCardCode.
        if( Input.touchCount > 1) { 
            return;
       }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        string cardCode = string.Empty;
        // Code 113 needs exactly canSelectCardNum cards in TempRoot; otherwise it shows a message
        // with that number and sends nothing.
        if (Dominion_Data.Instance().zhixingCardCode == 113) {
            // 歌手 
            if (!Dominion_Data.Instance().isOpenInteraction) { 
                return;
            }
            int tempCount = transform.parent.Find("TempRoot").childCount;
            if (tempCount!= Dominion_Data.Instance().canSelectCardNum) {
                CommonFunc.ShowMessage(string.Format("必须弃掉{0}张手牌", Dominion_Data.Instance().canSelectCardNum), 2f);
                return;
            }
            ChangeHandAndTempMaskImgActive(false);
            ChangeButtons(new Buttons[] { });
            // Joins the codes of the selected cards with commas: codes 5 and 7 give "5,7,", and
            // the trim below makes "5,7".
            for (int i = 0; i < tempCount; i++)
            {
                Transform tfch = transform.parent.Find("TempRoot").GetChild(i);
                Dominion_Card card = tfch.GetComponentInChildren<Dominion_Card>();
                if (card.IsCardSelected) {
                    cardCode += card.cardBean.cardcode + ",";
                }
            }
            // Guards the trim, because with nothing selected the string is still empty and Remove
            // would fail.
            if (!string.IsNullOrEmpty(cardCode)) {
                cardCode = cardCode.Remove(cardCode.Length - 1, 1);
            }
            handCtrl.HandCardStatus = HandCardStatus.OutTurn;
            // Sent under the key "qipais", with zhixingCardCode as is.
            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode,cardCode,"qipais",null,-1);
        }
        else if (Dominion_Data.Instance().zhixingCardCode == 111) {
            // Code 111 runs the same count check but skips the isOpenInteraction guard.
            int tempCount = transform.parent.Find("TempRoot").childCount;
            if (tempCount != Dominion_Data.Instance().canSelectCardNum) {
                CommonFunc.ShowMessage("请将手牌弃到剩3张", 0);
                return;
            }
            ChangeHandAndTempMaskImgActive(false);
            ChangeButtons(new Buttons[] { });
            for (int i = 0; i < tempCount; i++) {
                Transform tfch = transform.parent.Find("TempRoot").GetChild(i);
                Dominion_Card card = tfch.GetComponentInChildren<Dominion_Card>();
                if (card.IsCardSelected) {
                    cardCode += card.cardBean.cardcode + ",";
                }
            }
            if (!string.IsNullOrEmpty(cardCode)) {
                cardCode = cardCode.Remove(cardCode.Length - 1, 1);
            }
            handCtrl.HandCardStatus = HandCardStatus.OutTurn;

            // Unlike 113, the result goes as a JSON object with isattacked 1, the acting player as
            // attacker and a negated card code, so 111 is sent as -111.
            JsonData cardProperty = new JsonData();
            cardProperty["isattacked"] = 1;
            cardProperty["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
            cardProperty["qipais"] = cardCode;
            cardProperty["cardcode"] = -Dominion_Data.Instance().zhixingCardCode;

            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(cardProperty);
        }
        else if (Dominion_Data.Instance().zhixingCardCode == 124) {
            if (!Dominion_Data.Instance().isOpenInteraction) {
                return;
            }
            int count = 0;
            foreach (Transform harbinger in anim.transHarbingerRoot)
            {
                Dominion_Card cardScript = harbinger.Find("front").GetComponent<Dominion_Card>();
                harbinger.Find("front/destroyEffect").gameObject.SetActive(false);
                harbinger.Find("front/removeEffect").gameObject.SetActive(false);
                cardScript.Color = Color.clear;
                if (cardScript.IsCardSelected) {
                    // Matches the first entry with the same code that is still at action 0, so two
                    // revealed cards with one code claim different entries; a selected card needs
                    // such an entry or the next line fails.
                    SentryCardBean selectedBean = Dominion_Data.Instance().sentryList.Find((tempBean) => {
                        return tempBean.cardcode == cardScript.cardBean.cardcode && tempBean.action == 0;
                    });
                    selectedBean.action = 1;
                    count++;
                }
            }
            // Records that the discard step of code 124 is done; Send_QUERENYICHU sets 1 and
            // Send_QueRenShunXu sets 3.
            Dominion_Data.Instance().sentryHandledCount = 2;
            // If every card still in HarbingerRoot was discarded, nothing is left to order, so the
            // list is sent now.
            if (count == anim.transHarbingerRoot.childCount) {
                ChangeHandAndTempMaskImgActive(false);
                ChangeButtons(new Buttons[] { });
                JsonData cardProperty = new JsonData();
                cardProperty["cardcode"] = -124;
                cardProperty["fanpaiinfo"] = JsonMapper.ToJson(Dominion_Data.Instance().sentryList);
                NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(cardProperty);
            }
            else {
                int num = 0;
                // Checks whether any entry already has an action, whether from removal (2) or
                // discard (1).
                foreach (SentryCardBean sentryCard in Dominion_Data.Instance().sentryList)
                {
                    if (sentryCard.action > 0) {
                        num++;
                        break;
                    }
                }
                // Also sends when at most one entry exists, since one card needs no ordering.
                if (num > 0 || Dominion_Data.Instance().sentryList.Count <= 1) {
                    ChangeHandAndTempMaskImgActive(false);
                    JsonData cardProperty = new JsonData();
                    cardProperty["cardcode"] = -124;
                    cardProperty["fanpaiinfo"] = JsonMapper.ToJson(Dominion_Data.Instance().sentryList);
                    NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(cardProperty);
                }
                else {
                    // Otherwise the remaining cards become draggable, and QueRenShunXu is offered
                    // so the player can order them.
                    foreach (Transform harbinger in anim.transHarbingerRoot)
                    {
                        Dominion_Card cardScript = harbinger.GetComponentInChildren<Dominion_Card>();
                        cardScript.bCanDrag = true;
                    }
                    ChangeButtons(Buttons.QueRenShunXu);
                }
            }
        }
        else {
            // Any other code sends the selected cards with no count check.
            if (!Dominion_Data.Instance().isOpenInteraction) {
                return;
            }
            ChangeHandAndTempMaskImgActive(false);
            ChangeButtons(new Buttons[] { });
            // Unlike the 113 and 111 branches, the hand is locked before the cards are read.
            handCtrl.HandCardStatus = HandCardStatus.OutTurn;
            int tempCount = transform.parent.Find("TempRoot").childCount;
            for (int i = 0; i < tempCount; i++) {
                Transform tfch = transform.parent.Find("TempRoot").GetChild(i);
                Dominion_Card card = tfch.GetComponentInChildren<Dominion_Card>();
                if (card.IsCardSelected) {
                    cardCode += card.cardBean.cardcode + ",";
                }
            }
            if (!string.IsNullOrEmpty(cardCode)) {
                cardCode = cardCode.Remove(cardCode.Length - 1, 1);
            }
            // Sent under "qipais" with zhixingCardCode as is, like code 113.
            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode, cardCode, "qipais",null,-1);
        }
    }

    /// <summary>
    /// 移除完成点击事件
    /// </summary>
    public void Send_QUERENYICHU() { 
        if( Input.touchCount > 1) { 
            return;
       }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        // Code 112 never blocks: it reports isremove 1 if TempRoot holds any card and 0 if it
        // holds none.
        if (Dominion_Data.Instance().zhixingCardCode == 112) {
            // 耐盐者
            ChangeButtons(new Buttons[] { });
            ChangeHandAndTempMaskImgActive(false);
            int c = transform.parent.Find("TempRoot").childCount;
            JsonData jd = new JsonData();
            if (c > 0) {
                jd["isremove"] = 1;
            } else {
                jd["isremove"] = 0;
            }
            jd["cardcode"] = 112;
            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(jd);
            return;
        }else if (Dominion_Data.Instance().zhixingCardCode == 114) {
            // Code 114 needs a card in TempRoot and uses only the first one.
            int c = transform.parent.Find("TempRoot").childCount;
            if (c <= 0) {
                CommonFunc.ShowMessage("请选择移除的卡牌", 2f);
                return;
            }
            ChangeButtons(new Buttons[] { });
            ChangeHandAndTempMaskImgActive(false);
            Dominion_TempController tempCtrl = anim.transTempRoot.GetComponent<Dominion_TempController>();
            // The card is fetched before the removal, so the callback still sees its data after it
            // moves to the destroy root.
            Dominion_Card card = transform.parent.Find("TempRoot").GetChild(0).GetComponentInChildren<Dominion_Card>();
            tempCtrl.RemoveTempCard(anim.transDestroyRoot,()=> {
                // The gold available for the follow-up pick is the removed card's cost plus 2; a
                // card costing 3 gives 5.
                Dominion_Data.Instance().cardAddGoldNum = card.cardBean.costnum + 2;
                Dominion_Data.Instance().cardGetCardCode = card.cardBean.cardcode;
                anim.RefreshBuyCardForRemodel();
                handCtrl.HandCardStatus = HandCardStatus.OutTurn;
            });
        }
        else if (Dominion_Data.Instance().zhixingCardCode == 123) {
            // Code 123 with no card chosen sends 123 at once and leaves the mask and buttons as
            // they are.
            int c = transform.parent.Find("TempRoot").childCount;
            if (c <= 0) {
                NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(123, null, null, null, -1);
                return;
            }
            ChangeHandAndTempMaskImgActive(false);
            ChangeButtons(new Buttons[] { });
            Dominion_TempController tempCtrl = anim.transTempRoot.GetComponent<Dominion_TempController>();
            Dominion_Card card = transform.parent.Find("TempRoot").GetChild(0).GetComponentInChildren<Dominion_Card>();
            tempCtrl.RemoveTempCard(anim.transDestroyRoot, () => {
                // Same as 114 except the bonus is cost plus 3 and the buy refresh is
                // RefreshBuyCardForMine.
                Dominion_Data.Instance().cardAddGoldNum = card.cardBean.costnum + 3;
                Dominion_Data.Instance().cardGetCardCode = card.cardBean.cardcode;
                anim.RefreshBuyCardForMine();
                handCtrl.HandCardStatus = HandCardStatus.OutTurn;
            });
        }
        else if (Dominion_Data.Instance().zhixingCardCode == 124) {
            // Code 124 rebuilds the list from the revealed cards. Each entry gets its position as
            // cardindex and action 0, or action 2 if the card was selected for removal.
            Dominion_Data.Instance().sentryList.Clear();
            int count = 0;
            for (int i = 0; i < anim.transHarbingerRoot.childCount; i++)
            {
                Transform harbinger = anim.transHarbingerRoot.GetChild(i);
                Dominion_Card cardScript = harbinger.Find("front").GetComponent<Dominion_Card>();
                harbinger.Find("front/destroyEffect").gameObject.SetActive(false);
                harbinger.Find("front/removeEffect").gameObject.SetActive(false);
                cardScript.Color = Color.clear;
                SentryCardBean sentryBean = new SentryCardBean { action = 0, cardcode = cardScript.cardBean.cardcode, cardindex = i };
                if (cardScript.IsCardSelected) {
                    sentryBean.action = 2;
                    // A removed card is taken out of the harbinger controller's list before its
                    // object is destroyed.
                    anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().RemoveHarbingerCardFromHarCards(harbinger.gameObject);
                    cardScript.DestoryCard(harbinger.gameObject);
                    count++;
                }
                Dominion_Data.Instance().sentryList.Add(sentryBean);
            }
            // If everything was removed, the list is sent straight away; otherwise the untouched
            // cards turn yellow and QueRenQiDiao is offered for the discard step.
            if (count == anim.transHarbingerRoot.childCount) {
                ChangeHandAndTempMaskImgActive(false);
                ChangeButtons(new Buttons[] { });
                JsonData cardProperty = new JsonData();
                cardProperty["cardcode"] = -124;
                cardProperty["fanpaiinfo"] = JsonMapper.ToJson(Dominion_Data.Instance().sentryList);
                NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(cardProperty);
            }
            else {
                foreach (Transform harbinger in anim.transHarbingerRoot)
                {
                    Dominion_Card cardScript = harbinger.Find("front").GetComponent<Dominion_Card>();
                    if (!cardScript.isCardHandled) {
                        cardScript.Color = Color.yellow;
                    }
                }
                ChangeButtons(Buttons.QueRenQiDiao);
            }
            // Set after either path, marking the removal step as done.
            Dominion_Data.Instance().sentryHandledCount = 1;
        }
        else {
            ChangeHandAndTempMaskImgActive(false);
            ChangeButtons(new Buttons[] { });
            anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
            // Starts as null here. C# concatenation treats null as empty, and if nothing is
            // selected the value stays null and is sent as null.
            string cardCode = null;
            int tempCount = transform.parent.Find("TempRoot").childCount;
            for (int i = 0; i < tempCount; i++)
            {
                Transform tfch = transform.parent.Find("TempRoot").GetChild(i);
                Dominion_Card card = tfch.GetComponentInChildren<Dominion_Card>();
                if (card.IsCardSelected) {
                    cardCode += card.cardBean.cardcode + ",";
                }
            }
            if (!string.IsNullOrEmpty(cardCode)) {
                cardCode = cardCode.Remove(cardCode.Length - 1, 1);
            }
            // Same as the default discard path except for the key "yichupais".
            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode, cardCode, "yichupais",null,-1);
        }
    }
    
    /// <summary>
    /// Confirms the order of the remaining revealed cards for code 124 and sends the list.
    /// </summary>
    public void Send_QueRenShunXu() {
        if (Input.touchCount > 1) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        if (Dominion_Data.Instance().zhixingCardCode == 124) {
            for (int i = 0; i < anim.transHarbingerRoot.childCount; i++)
            {
                Dominion_Card cardScript = anim.transHarbingerRoot.GetChild(i).Find("front").GetComponent<Dominion_Card>();
                cardScript.bCanDrag = false;
                // Matches on code alone, so the first entry with that code receives the card's
                // current position as cardindex; the order after dragging is what gets sent.
                SentryCardBean orderedBean = Dominion_Data.Instance().sentryList.Find((tempBean) => {
                    return tempBean.cardcode == cardScript.cardBean.cardcode;
                });
                orderedBean.cardindex = i;
            }
            ChangeButtons(new Buttons[] { });
            ChangeHandAndTempMaskImgActive(false);
            JsonData cardProperty = new JsonData();
            cardProperty["cardcode"] = -124;
            cardProperty["fanpaiinfo"] = JsonMapper.ToJson(Dominion_Data.Instance().sentryList);
            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(cardProperty);
        }
        // Set even when zhixingCardCode is not 124.
        Dominion_Data.Instance().sentryHandledCount = 3;
    }

    /// <summary>
    /// Confirms a card picked for the top of the deck; the source and the message depend on
    /// zhixingCardCode.
    /// </summary>
    public void Send_QUERENXUANZE() {
        if (Input.touchCount > 1) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.Instance().zhixingCardCode == 104) {
            if (!Dominion_Data.Instance().isOpenInteraction) {
                return;
            }
            // Starts null; adding an int turns it into that code's digits.
            string cardCodes = null;
            int reserveCount = transform.parent.Find("HarbingerRoot").childCount;
            int index = -1;
            // Takes the first selected card in HarbingerRoot and records both its code and its
            // position.
            for (int i = 0; i < reserveCount; i++)
            {
                Transform tfch = transform.parent.Find("HarbingerRoot").GetChild(i);
                Dominion_Card card = tfch.GetComponentInChildren<Dominion_Card>();
                if (card.IsCardSelected) {
                    index = i;
                    cardCodes += card.cardBean.cardcode;
                    break;
                }
            }
            if (index == -1) {
                CommonFunc.ShowMessage("请选择放置牌库顶的卡牌", 2f);
                return;
            }
            ChangeHandAndTempMaskImgActive(false);
            ChangeButtons(new Buttons[] { });
            // The position goes as the last argument, and the code is sent negated as -104.
            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(-104,
                cardCodes, "selectcodes",null, index);
        }else if (Dominion_Data.Instance().zhixingCardCode == 126) {
            // 铭牌允许不跳过，即手动放置牌库顶的操作
            if (!Dominion_Data.Instance().isOpenInteraction) {
                return;
            }
            int papCount = transform.parent.Find("TempRoot").childCount;
            if (papCount <= 0) {
                CommonFunc.ShowMessage("请选择放置牌库顶的卡牌", 2f);
                return;
            }
            ChangeButtons(new Buttons[] { });
            ChangeHandAndTempMaskImgActive(false);
            Dominion_TempController tempCtrl = anim.transTempRoot.GetComponent<Dominion_TempController>();
            // Only the first TempRoot card is used; its code is stored before the move, and the
            // other fields are added once the move is done.
            Dominion_Card discardPileCard = transform.parent.Find("TempRoot").GetChild(0).GetComponentInChildren<Dominion_Card>();
            JsonData nb = new JsonData();
            nb["qipaicardcode"] = discardPileCard.cardBean.cardcode;

            tempCtrl.RemoveTempCard(anim.transReadyRoot, () => {
                // Read inside the callback, so the value is cardGetCardCode as it stands when the
                // move finishes.
                nb["maicardcode"] = Dominion_Data.Instance().cardGetCardCode;
                nb["cardtype"] = Dominion_Func.GetCardType(Dominion_Data.Instance().cardGetCardCode);
                nb["cardcode"] = Dominion_Data.Instance().zhixingCardCode;
                NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(nb);
            });
        }
        else if (Dominion_Data.Instance().zhixingCardCode == 109) {
            // Code 109 has no isOpenInteraction check, unlike 104 and 126.
            int reserveCount = transform.parent.Find("TempRoot").childCount;
            if (reserveCount <= 0) {
                CommonFunc.ShowMessage("请选择放置牌库顶的卡牌", 2f);
                return;
            }
            ChangeButtons(new Buttons[] { });
            ChangeHandAndTempMaskImgActive(false);
            Dominion_TempController tempCtrl = anim.transTempRoot.GetComponent<Dominion_TempController>();
            Dominion_Card card = transform.parent.Find("TempRoot").GetChild(0).GetComponentInChildren<Dominion_Card>();
            JsonData nb = new JsonData();
            // The single card's code is sent as a string under "qipais", the same key the discard
            // handler uses.
            nb["qipais"] =string.Format("{0}", card.cardBean.cardcode) ;
            tempCtrl.RemoveTempCard(anim.transReadyRoot, () => {
                nb["cardcode"] = -109;
                nb["attackuserid"]= Dominion_Data.Instance().NowActionUserid;
                nb["isattacked"] = 1;
                NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(nb);
            });
        }
    }

    /// <summary>
    /// 准备卡堆上的卡放置牌库顶完成点击事件
    /// </summary>
    public void Send_BUFANGPAIKUDING() {
        if( Input.touchCount > 1) { 
            return;
       }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (!Dominion_Data.Instance().isOpenInteraction) { 
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        ChangeHandAndTempMaskImgActive(false);
        ChangeButtons(new Buttons[] { });
        if (Dominion_Data.Instance().zhixingCardCode == 104) {
            // Resetting the code first stops a second click from entering this branch again.
            Dominion_Data.Instance().zhixingCardCode = 0;
            anim.transUIRoot.GetComponent<Dominion_UIRootController>().ChangeButtons(new Buttons[] { });
            // Sends -104 with cardindex -1, then shows the normal action buttons again and returns
            // the hand to DaPai.
            Action moveAction = () => {
                JsonData cardProperty = new JsonData();
                cardProperty["cardcode"] = -104;
                cardProperty["cardindex"] = -1;
                NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(cardProperty);
                PlayerData playerData = Dominion_Data.Instance().NowActionPlayerData;
                anim.transUIRoot.GetComponent<Dominion_UIRootController>().ShowActionButton(playerData);
                anim.handCtrl.HandCardStatus = HandCardStatus.DaPai;
            };
            // The revealed cards are hidden first when there are any, and the request waits for
            // that animation to finish.
            if (anim.transHarbingerRoot.childCount > 0) {
                anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().HideHarbingerCards(-1, moveAction, null);
            }
            else {
                moveAction();
            }
        }
    }


    /// <summary>
    /// Ends the action phase, then lays out the buy buttons for the same player.
    /// </summary>
    public void Send_JIESHUXINGDONG() {
        if( Input.touchCount > 1) { 
            return;
       }
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        ChangeHandAndTempMaskImgActive(false);
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        // Must be set before ShowActionButton below, which reads it to choose the buy branch.
        Dominion_Data.Instance().isEndAction = true;
        transform.parent.Find("HandCardRoot").GetComponent<Dominion_HandCardController>().EndActionClearActionCardEffect();
        transform.parent.Find("HandCardRoot").GetComponent<Dominion_HandCardController>().EndActionHighLightCashEffect();
        handCtrl.HandCardStatus = HandCardStatus.DaPai;
        ShowActionButton(Dominion_Data.Instance().NowActionPlayerData);
        // ShowActionButton also refreshes the buy cards when buyNum is above zero, so they can
        // refresh twice here.
        anim.RefreshBuyCard();
    }

    /// <summary>
    /// 结束购买按钮点击事件
    /// </summary>
    public void Send_JIESHUGOUMAI()
    {
        if( Input.touchCount > 1) { 
            return;
       }
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        // This handler alone also checks that the acting player is this client's user.
        if (!NetManager.Instance().CheckIsSelf(Dominion_Data.Instance().NowActionUserid)) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.finishButton);
        anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
        anim.ClearBuyCard();
        ChangeButtons(new Buttons[] { });
        // Ends the turn after the buy cards are cleared and the bar is emptied.
        NetManager.Instance().netSendMsg.dominion.Send_OVERTURN();
    }

    /// <summary>
    /// For code 106, plays the first revealed card: it animates it and sends "dapai" with its code.
    /// </summary>
    public void Send_DACHUXINGDONGKA() {
        if( Input.touchCount > 1) { 
            return;
       }
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (Dominion_Data.Instance().zhixingCardCode == 106) {
            ChangeHandAndTempMaskImgActive(false);
            ChangeButtons(new Buttons[] { });
            // Reset before the animation so a repeat click does nothing.
            Dominion_Data.Instance().zhixingCardCode = 0;
            if (anim.transHarbingerRoot.childCount != 0) {
                Transform har = anim.transHarbingerRoot;
                GameObject gobj = har.GetChild(0).gameObject;
                Dominion_Card card = gobj.GetComponentInChildren<Dominion_Card>();
                Action tempAct = () => {
                    if (card != null) {
                        card.Color = Color.clear;
                    }
                    har.gameObject.SetActive(false);
                    JsonData jsonData = new JsonData();
                    jsonData["cardcode"] = 106;
                    jsonData["fanpaicardcode"] = card.cardBean.cardcode;
                    jsonData["action"] = "dapai";
                    NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(jsonData);
                    // Set once the request is sent, so the flag follows the play message.
                    Dominion_Data.Instance().isClickQueRenDaChuWithJiaChenCard = true;
                };
                anim.DaPaiMove(gobj, false, tempAct, 0.2f, 0f);
            }
        }
    }

    /// <summary>
    /// For code 106, discards the first revealed card and sends "qipai" with its code.
    /// </summary>
    public void Send_BUDACHU() {
        if( Input.touchCount > 1) { 
            return;
       }
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (Dominion_Data.Instance().zhixingCardCode == 106) {
            ChangeHandAndTempMaskImgActive(false);
            ChangeButtons(new Buttons[] { });
            Dominion_Data.Instance().zhixingCardCode = 0;
            Transform har = anim.transHarbingerRoot;
            if (anim.transHarbingerRoot.childCount != 0) {
                Dominion_HarbingerController harCtrl = har.GetComponent<Dominion_HarbingerController>();
                // The code is read before VassalAbandonCard moves the card, so the callback sends
                // the value taken here.
                int cardCode = har.GetChild(0).GetComponentInChildren<Dominion_Card>().cardBean.cardcode;
                harCtrl.VassalAbandonCard(har.GetChild(0), () => {
                    JsonData jsonData = new JsonData();
                    jsonData["cardcode"] = 106;
                    jsonData["qipaicode"] = cardCode;
                    jsonData["action"] = "qipai";
                    NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(jsonData);
                });
            }
        }
    }

    /// <summary>
    /// Accepts a card's skill: sends isattacked 0 with the negated zhixingCardCode. Unlike most
    /// handlers, it has no isOpenInteraction check.
    /// </summary>
    public void Send_FADONGJINENG() {
        if( Input.touchCount > 1) { 
            return;
       }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        // 发动技能
        ChangeButtons(new Buttons[] { });
        JsonData backData = new JsonData();
        backData["isattacked"] = 0;
        backData["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
        backData["cardcode"] = -Dominion_Data.Instance().zhixingCardCode;
        NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(backData);
    }

    /// <summary>
    /// 不发动按钮点击事件
    /// </summary>
    public void Send_BUFADONGJINENG() {
        if( Input.touchCount > 1) { 
            return;
       }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (anim.handCtrl.HandCardStatus == HandCardStatus.WangZuo) {
            ChangeButtons(new Buttons[] { });
            anim.handCtrl.HandCardStatus = HandCardStatus.OutTurn;
            NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(Dominion_Data.Instance().zhixingCardCode, null, null, null, -1);
        } else {
            switch (Dominion_Data.Instance().zhixingCardCode) {
                case 111:
                    // 启示者
                    anim.handCtrl.generalHandCardStatus = HandCardStatus.QiPai;
                    anim.handCtrl.HandCardStatus = HandCardStatus.QiPai;
                    // Code 111 moves to choosing two cards to discard, and Send_QUERENQIDIAO's 111
                    // branch then requires exactly that many in TempRoot.
                    Dominion_Data.Instance().canSelectCardNum = 2;
                    anim.transTempRoot.GetComponent<Dominion_TempController>().tempCardCount = 0;
                    ChangeButtons(Buttons.QueRenQiDiao);
                    ChangeHandAndTempMaskImgActive(true);
                    break;
                case 109:
                    // 统帅 
                    bool flag = Dominion_Data.Instance().CheckPlayerHasScoreCard(Dominion_Data.Instance().NowActionUserid);
                    if (flag) {
                        Dominion_Data.Instance().canSelectCardNum = 1;
                        anim.transTempRoot.GetComponent<Dominion_TempController>().tempCardCount = 0;
                        anim.handCtrl.generalHandCardStatus = HandCardStatus.QiPai;
                        anim.handCtrl.HandCardStatus = HandCardStatus.QiPai;
                        ChangeButtons(Buttons.QueRenXuanZe);
                        ChangeHandAndTempMaskImgActive(true);
                    }
                    else {
                        ChangeButtons(new Buttons[] { });
                        JsonData backData = new JsonData();
                        backData["isattacked"] = 1;
                        backData["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
                        backData["cardcode"] = -109;
                        NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(backData);
                    }
                    break;
                case 117:
                    // 魔术师
                    ChangeButtons(new Buttons[] { });
                    JsonData backData2 = new JsonData();
                    backData2["isattacked"] = 1;
                    backData2["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
                    backData2["cardcode"] = -Dominion_Data.Instance().zhixingCardCode;
                    NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(backData2);
                    break;
                case 125:
                    ChangeButtons(new Buttons[] { });
                    JsonData backData4 = new JsonData();
                    backData4["isattacked"] = 1;
                    backData4["attackuserid"] = Dominion_Data.Instance().NowActionUserid;
                    backData4["cardcode"] = -Dominion_Data.Instance().zhixingCardCode;
                    NetManager.Instance().netSendMsg.dominion.Send_ZHIXING(backData4);
                    break;
                // Any other code does nothing, and the bar is left as it was.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Only plays the sound and hides the hand and temp mask; nothing is sent.
    /// </summary>
    public void Send_BUYICHU() {
        if( Input.touchCount > 1) { 
            return;
       }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) { 
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        ChangeHandAndTempMaskImgActive(false);
    }
     
    /// <summary>
    /// For code 121, keeps the top card of the ready pile: draws it into the hand and logs it with
    /// iskeep 1.
    /// </summary>
    public void Send_BAOLIU() {
        if (Input.touchCount > 1) {
            return;
        }
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (Dominion_Data.Instance().zhixingCardCode == 121) { 
            // Acts on the last revealed card, and clears its tint before the draw starts.
            Transform tfHaCard = anim.transHarbingerRoot.GetChild(anim.transHarbingerRoot.childCount - 1);
            tfHaCard.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
            ChangeButtons(new Buttons[] { });
            PlayerData player = Dominion_Data.Instance().GetPlayerDataWithUserid(Dominion_Data.Instance().NowActionUserid);

            // Reads the first ready-pile entry; the list must not be empty.
            int cardCode = Dominion_Data.Instance().libraryReadyCardList[0];
            CommonFunc.ShowMessage("保留一张" + Dominion_Func.GetCardName(cardCode), 2f);
            List<int> cardList = new List<int>(){cardCode };
            anim.ChouPai(cardList, () => {
                if (anim.transHarbingerRoot.childCount <= 0) {
                    anim.transHarbingerRoot.gameObject.SetActive(false);
                }
                Dominion_Data.Instance().libraryReadyCardList.Remove(cardCode);
                LibraryCard libraryCard = new LibraryCard {
                    cardcode = cardCode,
                    iskeep = 1
                };
                Dominion_Data.Instance().libraryKeepCardCount++;
                Dominion_Data.Instance().libraryCardList.Add(libraryCard);
                anim.transReadyRoot.GetComponent<Dominion_ReadyController>().LibraryChangeReadyCardRoot(Dominion_Data.Instance().NowActionUserid, Dominion_Data.Instance().libraryReadyCardList.Count);
                // 更改手牌可以选择中的卡的数量
                if (Dominion_Data.Instance().libraryKeepCardCount + player.handCardList.Count >= 8) {
                    Dominion_HarbingerController harCtrl = anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>();
                    harCtrl.HideHarbingerCards(-1,() => {
                        anim.SendLibraryData(0);
                    }, anim.transAbandonRoot);
                }
                else {
                    anim.LibraryGetCard();
                }
            },tfHaCard, 0);
            // The revealed card is unregistered and destroyed right after the draw starts, not in
            // the callback.
            anim.transHarbingerRoot.GetComponent<Dominion_HarbingerController>().RemoveCardFromHarbinger(tfHaCard.gameObject);
            Destroy(tfHaCard.gameObject);
        }
    }

    /// <summary>
    /// For code 121, discards the top ready card: logs it with iskeep 0, updates the pile count and
    /// moves to the next card.
    /// </summary>
    public void Send_TIAOGUO() {
        if (Input.touchCount > 1) {
            return;
        }
        if (!Dominion_Data.Instance().isOpenInteraction) {
            return;
        }
        if (Dominion_Data.Instance().TimeoutFlag) {
            return;
        }
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI) {
            return;
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        if (Dominion_Data.Instance().zhixingCardCode == 121) {
            Transform tfHaCard = anim.transHarbingerRoot.GetChild(anim.transHarbingerRoot.childCount - 1);
            tfHaCard.GetComponentInChildren<Dominion_Card>().Color = Color.clear;
            ChangeButtons(new Buttons[] { });
            int cardCode = Dominion_Data.Instance().libraryReadyCardList[0];
            CommonFunc.ShowMessage("弃掉一张" + Dominion_Func.GetCardName(cardCode), 2f);
            Dominion_Data.Instance().libraryReadyCardList.Remove(cardCode);
            anim.transReadyRoot.GetComponent<Dominion_ReadyController>().LibraryChangeReadyCardRoot(Dominion_Data.Instance().NowActionUserid, Dominion_Data.Instance().libraryReadyCardList.Count);
            LibraryCard libraryCard = new LibraryCard {
                cardcode = cardCode,
                iskeep = 0
            };
            Dominion_Data.Instance().libraryCardList.Add(libraryCard);
            anim.LibraryGetCard();
        }
    }

    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    public void Send_TUIHUI() {
        if( Input.touchCount > 1) { 
            return;
       }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
    }
    #endregion

    /// <summary>
    /// Updates the counters and each seated player's score label.
    /// </summary>
    public void UI_RefreshPlayerData() {
        RefreshPlayerGameInfo();
        List<RoomMemberData> playerList = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData playerData = null;
        for (int i = 0; i < playerList.Count; i++) {
            playerData = playerList[i];
            int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(playerData.userid);
            // The first member with an index outside 0–4 ends the loop, so no later member is
            // updated.
            if (index < 0 || index > 4) {
                break;
            }
            // The label is chosen by list position i, not by the index looked up above;
            // GetPlayerDataWithUserid must return data for every member.
            Transform item = transform.Find(string.Format("Players/TextPlayer{0}", i));
            PlayerData playerdata = Dominion_Data.Instance().GetPlayerDataWithUserid(playerData.userid);
            item.Find("TextScore").GetComponent<Text>().text = "得分: " + playerdata.pointNum.ToString();
        }
        // In AI mode, the score of userid 0 is written to TextPlayer1 after the loop, replacing
        // whatever the loop put there.
        if (Dominion_Data.runMode == Dominion_RunMode.AI) {
            Transform tftxPlayer = transform.Find("Players/TextPlayer1");
            PlayerData playerdata = Dominion_Data.Instance().GetPlayerDataWithUserid(0);
            tftxPlayer.Find("TextScore").GetComponent<Text>().text = "得分: " + playerdata.pointNum.ToString();
        }
    }

    /// <summary>
    /// Shows actions, buys and gold from Dominion_Data; it does nothing if there is no Infos node.
    /// </summary>
    public void RefreshPlayerGameInfo() {
        Transform tfInfo = transform.Find("Infos");
        if (tfInfo == null) {
            return;
        }

        tfInfo.Find("actionnum").GetComponent<Text>().text = string.Format("行动力：{0}", Dominion_Data.Instance().actionNum.ToString());
        tfInfo.Find("buynum").GetComponent<Text>().text = string.Format("购买次数：{0}", Dominion_Data.Instance().buyNum.ToString());
        tfInfo.Find("goldnum").GetComponent<Text>().text = string.Format("金币数：{0}", Dominion_Data.Instance().goldNum.ToString());
    }

    /// <summary>
    /// Lights the highlight only on the seat whose member is userid, with the same 0–4 cut-off as
    /// UI_RefreshPlayerData.
    /// </summary>
    public void ChangeTurn(int userid) {
        List<RoomMemberData> playerList = NetManager.Instance().userData.roomMemberDataList;
        RoomMemberData playerData = null;
        for (int i = 0; i < playerList.Count; i++) {
            playerData = playerList[i];
            int index = NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(playerData.userid);
            if (index < 0 || index > 4) {
                break;
            }
            Transform item = transform.Find(string.Format("Players/ImagePlayer{0}/ImageHighLight", i));
            item.gameObject.SetActive(playerData.userid == userid);
        }
        // In AI mode, seat 1's highlight follows userid 0.
        if (Dominion_Data.runMode == Dominion_RunMode.AI) {
            Transform tf = transform.Find("Players/ImagePlayer1/ImageHighLight");
            tf.gameObject.SetActive(userid == 0);
        }
    }

    /// <summary>
    /// Outside watch mode, a seat tap opens the gift panel instead. In watch mode it picks the
    /// player whose view is used, which the shown message says takes effect from the next turn.
    /// </summary>
    public void WatchChangePlayer(int index) {
        if (Dominion_Data.runMode != Dominion_RunMode.Watch) {
            ShowGiftPanel(index);
            return;
        }
        List<RoomMemberData> playerList = NetManager.Instance().userData.roomMemberDataList;
        if (index >= playerList.Count) {
            return;
        }
        RoomMemberData playerData = playerList[index];
        // Choosing the player already picked does nothing: no sound, message or sprite change.
        if (Dominion_Data.Instance().nextwatchUserid == playerData.userid) {
            return;
        }

        Transform tfPlayers = transform.Find("Players");
        if (tfPlayers == null) {
            return;
        }
        for (int i = 0; i < playerList.Count; i++) {
            Transform tfNum = transform.Find(string.Format("Players/ImagePlayer{0}/ImageNum", i));
            Dominion_GameProcedure proc = transform.root.GetComponent<Dominion_GameProcedure>();
            if (proc == null) {
                // Without Dominion_GameProcedure on the root, no seat sprite changes, but the
                // choice below is still stored.
                break;
            }
            if (i == index) {
                tfNum.GetComponent<Image>().sprite = proc.sprSeatNumImgMe;
            }
            else {
                tfNum.GetComponent<Image>().sprite = proc.sprSeatNumImgOther;   
            }
        }
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        CommonFunc.ShowMessage("已选择" + playerData.nickName + "的视角，下回合自动切换",2f);
        Dominion_Data.Instance().nextwatchUserid = playerData.userid;
    }


    /// <summary>
    /// 头像点击
    /// </summary>
    /// <param name="index">当前头像所属玩家在房间人员列表中的索引</param>
    public void AvatarClick(int index) { 
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        ShowGiftPanel(index);
    }

    /// <summary>
    /// Opens the gift dialog for a room member; nothing opens during video playback or AI mode, or
    /// for an index past the list.
    /// </summary>
    private void ShowGiftPanel(int index) {
        if (Dominion_Data.runMode == Dominion_RunMode.PlayVideo || Dominion_Data.runMode == Dominion_RunMode.AI) {
            return;
        }
        List<RoomMemberData> playerList = NetManager.Instance().userData.roomMemberDataList;
        if (index >= playerList.Count) {
            return;
        }
        RoomMemberData playerData = playerList[index];
        if (Dominion_Data.runMode == Dominion_RunMode.AI && playerData.userid == 0) {
            CommonFunc.ShowMessage("对不起，机器人拒绝接受任何礼物。");
            return;
        }
        CommonFunc.ShowGiftDlg("/Canvas", playerData.userid);
    }


    public void OnClick_Chat() {
        string parentPath = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(parentPath);
    }

    /// <summary>
    /// Flies a gift from the clicked gift button to the receiver's name label. A btn_click_index of
    /// 3 gives the path "BoomGiftInfo/ImageGiftInfos/Gift3/Button3"; without an ImageGift object,
    /// nothing plays.
    /// </summary>
    public void StartDominionSendGiftAnim(ReceiveGiftData receiveGiftData) {
        GameObject start = GameObject.Find("ImageGift");
        if (start == null) {
            return;
        }
        GiftDlg giftDlg = start.GetComponent<GiftDlg>();
        Transform tfCurGift = start.transform.Find("BoomGiftInfo/ImageGiftInfos/Gift" + giftDlg.btn_click_index + "/Button" + giftDlg.btn_click_index).transform;
        int index = Dominion_Data.GetPlayerIndex(receiveGiftData.targetuserid);
        Transform tfPlayers = transform.Find("Players");
        GiftAnimUtil.Instance().PlaySendGiftAnim(tfCurGift.position, tfPlayers.Find(string.Format("TextPlayer{0}", index)).position, receiveGiftData.giftid);
    }

    /// <summary>
    /// Both variables hold seat indices from GetPlayerIndex; a sender with index -1 is drawn from
    /// Screen.width and Screen.height instead.
    /// </summary>
    public void PlayDominionGiftAnim(ReceiveGiftData receiveGiftData) {
        int recieveUserid = Dominion_Data.GetPlayerIndex(receiveGiftData.targetuserid);
        int SenduserId = Dominion_Data.GetPlayerIndex(receiveGiftData.userid);
        Transform tfPlayers = transform.Find("Players");
        Vector3 position = SenduserId != -1 ? tfPlayers.Find(string.Format("TextPlayer{0}", SenduserId)).position :
            new Vector3(Screen.width, Screen.height, 0);
        GiftAnimUtil.Instance().PlayReceiveGiftAnim(position, tfPlayers.Find(string.Format("TextPlayer{0}", recieveUserid)).position, receiveGiftData.giftid);
    }

    /// <summary>
    /// Shows or hides the mask over the hand and temp area; it is a no-op when the node is missing
    /// or already in the wanted state.
    /// </summary>
    public void ChangeHandAndTempMaskImgActive(bool isactive) {
        Transform tfHandAndTempImg = transform.Find("HandAndTempMaskImg");
        if (tfHandAndTempImg == null) {
            return;
        }
        else {
            if (isactive != tfHandAndTempImg.gameObject.activeSelf) {
                tfHandAndTempImg.gameObject.SetActive(isactive);
            }
        }
    }

    /// <summary>
    /// Stops the countdown on every player's seat; each player's index must match an ImagePlayer
    /// node that has Dominion_PlayerController.
    /// </summary>
    public void ClearAllCountDown() {
        foreach (PlayerData playerData in Dominion_Data.Instance().allPlayerData)
        {
            int index = Dominion_Data.GetPlayerIndex(playerData.userid);
            Transform tf = transform.Find(string.Format("Players/ImagePlayer{0}", index));
            Dominion_PlayerController Player = tf.GetComponent<Dominion_PlayerController>();
            Player.StopCountDown();
        }
    }
}
