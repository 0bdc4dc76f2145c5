/*
 * Drives one card in the local player's hand. A click raises and marks the card, clears earlier
 * highlights, wires the discard button and then, by card id, highlights the board tiles or players
 * the card can target. Picking a highlighted target calls PutCard, ShowCard, DestroyCard or a tool
 * handler, which either opens a confirm window or builds a JSON action at once. Every action
 * carries the card's sibling index, which must match its slot in myHandCardList. In tutorial mode
 * the action goes to the guide's callback; otherwise SendAction ends the turn and sends it to the
 * room.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using LitJson;

namespace Saboteur
{
    public class Saboteur_Card : MonoBehaviour
    {
        /// <summary>
        /// Read by FindPlayer, SendRepairTool, SendBrokenTool and ShowChooseRepair to choose their
        /// behaviour, while Card_OnClick picks its branch from myHandCardList at this card's
        /// sibling index instead.
        /// </summary>
        public int cardId;//卡牌序号
        /// <summary>
        /// Shared by PutCard and its confirm and rotate callbacks; the value sent is whatever it
        /// holds when confirm is pressed.
        /// </summary>
        private int rotate;//当前地图卡旋转方向  0正 1反

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(Card_OnClick);
        }

        /// <summary>
        /// Runs on every click and is also re-entered from the cancel callbacks of the confirm
        /// windows, which restores this card's target highlights after a cancel.
        /// </summary>
        void Card_OnClick()
        {
            Debug.Log("Card_OnClick : " + transform.GetSiblingIndex());
            Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayClickAudio(clickAudioType.BtnChooseCard);
            //取消所有牌 位置的高亮
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();
            //取消所有玩家的高亮
            Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();
            //点击的牌索引
            int index = this.transform.GetSiblingIndex();
            //点击的牌id
            int cardId = Saboteur_GameData.Instance().myHandCardList[index];

            //展示选中的牌
            foreach (Transform item in Saboteur_GameRootControl.Instance().handCardRoot)
            {
                // Each hand card has a Front/ImageSelect child whose active state records whether
                // that card is the selected one.
                Transform select = item.transform.Find("Front/ImageSelect");

                //点击的牌
                if (item.GetSiblingIndex() == this.transform.GetSiblingIndex())
                {
                    //已经选中过了，不再反复处理
                    if (select.gameObject.activeSelf == true)
                    {
                        // This guard keeps the lift from adding up: re-entering from a cancel
                        // callback leaves an already raised card at +15 rather than +30.
                        continue;
                    }

                    select.gameObject.SetActive(true);
                    // The clicked card rises 15 local units, and the branch below lowers a
                    // previously selected card by the same amount, so only the clicked card stays
                    // raised.
                    item.localPosition += Vector3.up * 15;

                }
                else
                {
                    //没有选择过
                    if (select.gameObject.activeSelf == false)
                    {
                        continue;
                    }

                    select.gameObject.SetActive(false);
                    item.localPosition -= Vector3.up * 15;

                }
            }

            //丢弃按钮
            Button buttonRemove = Saboteur_GameRootControl.Instance().bottom.Find("ButtonRemove").GetComponent<Button>();
            // Online the discard button is always shown; in the tutorial it appears only at the
            // removal step, so other guide steps offer no discard.
            if (Saboteur_GameData.Instance().runMode == RunMode.Online)
            {
                buttonRemove.gameObject.SetActive(true);
            }
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial && Saboteur_GameGuide.Instance().step == Saboteur_GameGuide.Step._15_01_Remove)
            {
                buttonRemove.gameObject.SetActive(true);
            }
            // Clearing listeners first stops handlers from piling up, since every click on any
            // hand card re-wires this one shared button.
            buttonRemove.onClick.RemoveAllListeners();
            buttonRemove.onClick.AddListener(() =>
            {
                //丢弃卡牌
                SendRemoveCard();

                Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayProcessAudio(processAudioType.Abandon);
            });

            //摆放的牌
            if (IsTileCard(cardId))
            {
                // Each entry is one legal spot: element 0 is the board position, and PutCard reads
                // elements 1 and 2 as orientation flags.
                List<List<int>> tileAvalibleList = Saboteur_GameData.Instance().availableDict[cardId.ToString()];

                // With no legal spot only discarding remains, and the early return also skips the
                // tutorial callback at the end of this method.
                if (tileAvalibleList.Count == 0)
                {
                    UnityEngine.Debug.Log("没有位置放置");

                    //此时的逻辑是把这张图片丢弃掉
                    buttonRemove.onClick.RemoveAllListeners();
                    buttonRemove.onClick.AddListener(() =>
                    {
                        //丢弃卡牌
                        SendRemoveCard();

                        Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayProcessAudio(processAudioType.Abandon);

                    });
                    return;
                }

                // A player with any broken tool cannot place path cards; a null list and an empty
                // list both count as no broken tools.
                List<int> myBrokenToolList = Saboteur_GameData.Instance().PlayerDataList[Saboteur_GameData.Instance().myIndex].brokenToolList;
                if (myBrokenToolList == null || myBrokenToolList.Count == 0)
                {
                    //判断所有有效的位置  把有效位置上的牌 高亮处理
                    for (int i = 0; i < tileAvalibleList.Count; i++)
                    {
                        int posIndex = tileAvalibleList[i][0];
                        // Each legal position is highlighted with PutCard as its tap handler.
                        Saboteur_GameRootControl.Instance().ShowAvaliableTile(posIndex, PutCard);
                    }
                }
                else
                {
                    CommonFunc.ShowMessage("工具被破坏不能打出地图卡", 0, null);
                }
            }
            else
            {
                switch (cardId)
                {
                    //判断道具牌
                    case 21://藏宝图
                        // Entries 0, 1 and 2 map to board positions 0, 2 and 4; only entries still
                        // equal to 0 are offered, so a list with no zeros highlights nothing.
                        List<int> treasureIndex = Saboteur_GameData.Instance().treasureShownList;
                        if (treasureIndex[0] == 0)
                        {
                            Saboteur_GameRootControl.Instance().ShowAvaliableTile(0, ShowCard);
                        }
                        if (treasureIndex[1] == 0)
                        {
                            Saboteur_GameRootControl.Instance().ShowAvaliableTile(2, ShowCard);
                        }
                        if (treasureIndex[2] == 0)
                        {
                            Saboteur_GameRootControl.Instance().ShowAvaliableTile(4, ShowCard);
                        }
                        break;
                    //单个工具破坏
                    case 22:
                        // Break cards 22 to 24 target tool types 1 to 3 and pass isMatch false, so
                        // only players without that tool already broken are offered.
                        FindPlayer(p => p == 1, false);
                        break;
                    case 23:
                        FindPlayer(p => p == 2, false);
                        break;
                    case 24:
                        FindPlayer(p => p == 3, false);
                        break;
                    //修复
                    case 25:
                        // Repair cards 25 to 27 offer players whose broken list holds the matching
                        // tool type.
                        FindPlayer(p => p == 1);
                        break;
                    case 26:
                        FindPlayer(p => p == 2);
                        break;
                    case 27:
                        FindPlayer(p => p == 3);
                        break;
                    //修复复合
                    case 28:
                        // Cards 28 to 30 can repair either of two tool types; FindPlayer routes
                        // them to a choice window instead of sending straight away.
                        FindPlayer(p => (p == 1 || p == 2));
                        break;
                    case 29:
                        FindPlayer(p => (p == 1 || p == 3));
                        break;
                    case 30:
                        FindPlayer(p => (p == 3 || p == 2));
                        break;
                    //破坏路牌
                    case 31:
                        Dictionary<string, int> mapInfo = Saboteur_GameData.Instance().mapInfo;

                        // Keys are board positions stored as strings and parsed for each check.
                        foreach (string posIndex in mapInfo.Keys)
                        {
                            if (int.Parse(posIndex) == 0) { continue; }//金子堆
                            if (int.Parse(posIndex) == 2) { continue; }//金子堆
                            if (int.Parse(posIndex) == 4) { continue; }//金子堆
                            if (int.Parse(posIndex) == 42) { continue; }//起始牌

                            Saboteur_GameRootControl.Instance().ShowAvaliableTile(int.Parse(posIndex), DestroyCard);
                        }
                        break;
                }
            }

            // In the tutorial the click itself is reported to the guide with no action data; the
            // target handlers report again once an action is built.
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback(null);
            }
        }

        /// <summary>
        /// Walks every player, the local one included, and highlights those this card can target.
        /// Example: card 23 with isMatch false offers a player whose broken list is [1] or null,
        /// but not one whose list holds 2.
        /// </summary>
        private void FindPlayer(Predicate<int> predicate, bool isMatch = true)
        {
            List<PlayerData> playerData = Saboteur_GameData.Instance().PlayerDataList;

            for (int i = 0; i < playerData.Count; i++)
            {
                if (isMatch)
                {

                    // Repair targets need a non-null list, which SendChooseRepairTool relies on
                    // when it reads brokenToolList.
                    if (playerData[i].brokenToolList != null && playerData[i].brokenToolList.FindIndex(predicate) != -1)
                    {
                        // This test reads the field cardId, not the hand-list value that
                        // Card_OnClick switched on.
                        if (cardId == 28 || cardId == 29 || cardId == 30)
                        {
                            Saboteur_GameRootControl.Instance().gvoiceCtrl.PlayProcessAudio(processAudioType.PopWindow);
                            Saboteur_GameRootControl.Instance().ShowAvaliablePlayer(i, ShowChooseRepair);
                        }
                        else
                        {
                            Saboteur_GameRootControl.Instance().ShowAvaliablePlayer(i, SendRepairTool);
                        }
                    }
                }
                else
                {
                    if (playerData[i].brokenToolList == null || playerData[i].brokenToolList.FindIndex(predicate) == -1)
                    {
                        Saboteur_GameRootControl.Instance().ShowAvaliablePlayer(i, SendBrokenTool);
                    }
                }
            }
        }



        /// <summary>
        /// Builds action 5; cards 25 to 27 set repairtype 1 to 3, and any other id leaves the key
        /// out.
        /// </summary>
        private void SendRepairTool(int playerIndex)
        {
            Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();

            JsonData actionData = new JsonData();
            actionData["action"] = 5;
            actionData["playerindex"] = Saboteur_GameData.Instance().myIndex;
            actionData["playertoindex"] = playerIndex;
            // This is the card's sibling index under the hand root, the same slot Card_OnClick
            // uses to index myHandCardList.
            actionData["cardindex"] = transform.GetSiblingIndex();
            actionData["cardid"] = cardId;
            switch (cardId)
            {
                case 25:
                    actionData["repairtype"] = 1;
                    break;
                case 26:
                    actionData["repairtype"] = 2;
                    break;
                case 27:
                    actionData["repairtype"] = 3;
                    break;
                default:
                    break;
            }
            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback(actionData);
            }
            else
            {
                SendAction(actionData);
            }
        }

        /// <summary>
        /// Opens the repair window for the double-repair cards, and the chosen tool type comes back
        /// through SendChooseRepairTool.
        /// </summary>
        private void ShowChooseRepair(int playerIndex)
        {
            Transform repairConfirmRoot = Saboteur_GameRootControl.Instance().repairConfirm;
            repairConfirmRoot.gameObject.SetActive(true);
            repairConfirmRoot.GetComponent<Saboteur_RepairConfirm>().ShowRepairConfirm(cardId, playerIndex, SendChooseRepairTool);

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback(null);
            }
        }


        /// <summary>
        /// Returns true once the action is built and handed off, and false after a message when the
        /// chosen type is not in the target player's broken list.
        /// </summary>
        private bool SendChooseRepairTool(int playerIndex, int repairType)
        {
            PlayerData item = Saboteur_GameData.Instance().PlayerDataList[playerIndex];

            if (item.brokenToolList.Contains(repairType))
            {
                Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();

                JsonData actionData = new JsonData();
                actionData["action"] = 5;
                actionData["playerindex"] = Saboteur_GameData.Instance().myIndex;
                actionData["playertoindex"] = playerIndex;
                actionData["cardindex"] = transform.GetSiblingIndex();
                actionData["cardid"] = cardId;
                actionData["repairtype"] = repairType;
                if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                {
                    Saboteur_GameGuide.Instance().actionFinishCallback(actionData);
                }
                else
                {
                    SendAction(actionData);
                }
                return true;
            }
            else
            {
                CommonFunc.ShowMessage("选择工具未被破坏", 0, null);
                return false;
            }
            
        }

        /// <summary>
        /// Builds action 4; cards 22 to 24 set broketype 1 to 3 for the tool being broken.
        /// </summary>
        private void SendBrokenTool(int playerIndex)
        {
            Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();

            JsonData actionData = new JsonData();
            actionData["action"] = 4;
            actionData["playerindex"] = Saboteur_GameData.Instance().myIndex;
            actionData["playertoindex"] = playerIndex;
            actionData["cardindex"] = transform.GetSiblingIndex();
            actionData["cardid"] = cardId;
            switch (cardId)
            {
                case 22:
                    actionData["broketype"] = 1;
                    break;
                case 23:
                    actionData["broketype"] = 2;
                    break;
                case 24:
                    actionData["broketype"] = 3;
                    break;
                default:
                    break;
            }

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback(actionData);
            }
            else
            {
                SendAction(actionData);
            }
        }

        /// <summary>
        /// Treasure map: after the target is confirmed it builds action 3 with the position, and
        /// cancel re-runs Card_OnClick to bring back the highlights.
        /// </summary>
        private void ShowCard(int posIndex)
        {
            //取消选中牌
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();

            Saboteur_MazeConfirm confirm = Saboteur_GameRootControl.Instance().mazeConfirm.GetComponent<Saboteur_MazeConfirm>();
            confirm.ShowMazeConfirmWindow(posIndex, false,
                () =>
                {
                    JsonData actionData = new JsonData();
                    actionData["action"] = 3;
                    actionData["playerindex"] = Saboteur_GameData.Instance().myIndex;
                    actionData["posindex"] = posIndex;
                    actionData["cardindex"] = transform.GetSiblingIndex();
                    if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                    {
                        Saboteur_GameGuide.Instance().actionFinishCallback(actionData);
                    }
                    else
                    {
                        SendAction(actionData);
                    }
                },
                () =>
                {
                    Card_OnClick();
                });

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback(null);
            }
        }

        //摆一张地图牌
        private void PutCard(int posIndex)
        {
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();
            //点击本地牌; 本地牌在地图上是隐藏的
            Transform trans = Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard");
            trans.gameObject.SetActive(true);
            int handIndex = transform.GetSiblingIndex();
            //索引出手牌id
            int cardId = Saboteur_GameData.Instance().myHandCardList[handIndex];
            //摆放的牌可能有2种
            List<int> list = Saboteur_GameData.Instance().availableDict[cardId.ToString()].Find(l => l[0] == posIndex);
            bool isDestroyCard = (list.Count == 3 && list[1] == 1 && list[2] == 1);//3个有效方向全都有路口
            //标示摆放的牌id
            int tileIndex = cardId;

            // Example: entry [12,0,1] gives tileIndex -cardId and rotate 1, so the preview starts
            // flipped; [12,1,0] or a one-element entry keeps tileIndex positive and rotate 0, and
            // only [12,1,1] makes isDestroyCard true.
            if (list.Count == 3 && list[1] == 0)
            {
                tileIndex *= -1;
                rotate = 1;

            }
            else
            {
                rotate = 0;
            }

            // Draws the preview with the signed id, so a negative value carries the flipped choice
            // into the board view.
            Saboteur_GameRootControl.Instance().UpdataOneTile(posIndex, tileIndex);

            // Captured by the rotate callback, which turns this preview 180 degrees about z.
            Transform putCard = Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard");
            Saboteur_MazeConfirm confirm = Saboteur_GameRootControl.Instance().mazeConfirm.GetComponent<Saboteur_MazeConfirm>();
            confirm.ShowMazeConfirmWindow(posIndex, isDestroyCard, () =>
             {
                 Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard").gameObject.SetActive(false);

                 JsonData actionData = new JsonData();
                 // Action 1 carries rotate as it stands when confirm is pressed, after any presses
                 // of the rotate button.
                 actionData["action"] = 1;
                 actionData["playerindex"] = Saboteur_GameData.Instance().myIndex;
                 actionData["posindex"] = posIndex;
                 actionData["cardindex"] = this.transform.GetSiblingIndex();
                 actionData["rotate"] = rotate;

                 if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                 {
                     Saboteur_GameGuide.Instance().actionFinishCallback(actionData);
                 }
                 else
                 {
                     SendAction(actionData);
                 }
             }, () =>
             {
                 //取消卡牌
                 Transform card = Saboteur_GameRootControl.Instance().mazeRoot.GetChild(posIndex).Find("ImageCard");
                 // Cancel resets the preview tile, then reselects the card so its legal positions
                 // are highlighted again.
                 Saboteur_GameRootControl.Instance().ResetTile(card);
                 Card_OnClick();
             }, () =>
             {
                 //旋转卡牌

                 //正常卡牌
                 if (rotate == 0)
                 {
                     // Each press toggles between upright and 180 degrees, and keeps rotate in
                     // step with what is shown.
                     putCard.localRotation = Quaternion.Euler(0, 0, 180);
                     rotate = 1;

                 }
                 else
                 {

                     putCard.localRotation = Quaternion.identity;
                     rotate = 0;
                 }

                 if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                 {
                     //此步骤不演示结束  但是后续动作，需要没有任何限制
                     Saboteur_GameGuide.Instance().actionFinishCallback(null);
                 }

             }, true);


            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback(null);
            }
        }

        /// <summary>
        /// Destroy card: confirming builds action 2 for the chosen position, and cancel reselects
        /// the card.
        /// </summary>
        private void DestroyCard(int posIndex)
        {
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();

            Saboteur_MazeConfirm confirm = Saboteur_GameRootControl.Instance().mazeConfirm.GetComponent<Saboteur_MazeConfirm>();
            confirm.ShowMazeConfirmWindow(posIndex, false,
                () =>
                {
                    JsonData actionData = new JsonData();
                    actionData["action"] = 2;
                    actionData["playerindex"] = Saboteur_GameData.Instance().myIndex;
                    actionData["posindex"] = posIndex;
                    actionData["cardindex"] = this.transform.GetSiblingIndex();
                    if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
                    {
                        Saboteur_GameGuide.Instance().actionFinishCallback(actionData);
                    }
                    else
                    {
                        SendAction(actionData);
                    }
                },
                () =>
                {
                    Card_OnClick();

                });

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback(null);
            }
        }

        /// <summary>
        /// Discard clears both tile and player highlights, then builds action 6 carrying only the
        /// player and hand slot.
        /// </summary>
        private void SendRemoveCard()
        {
            Saboteur_GameRootControl.Instance().ResetAvaliablePlayer();
            Saboteur_GameRootControl.Instance().ResetAvaliableTile();

            JsonData actionData = new JsonData();
            actionData["action"] = 6;
            actionData["playerindex"] = Saboteur_GameData.Instance().myIndex;
            actionData["cardindex"] = this.transform.GetSiblingIndex();

            if (Saboteur_GameData.Instance().runMode == RunMode.Tutorial)
            {
                Saboteur_GameGuide.Instance().actionFinishCallback(actionData);
            }
            else
            {
                SendAction(actionData);
            }
        }

        /// <summary>
        /// Every non-tutorial action ends up here, so the local turn is always ended before the
        /// PLAYER_SEND_ACTION message goes out; tutorial paths never call it.
        /// </summary>
        private void SendAction(JsonData data)
        {
            Saboteur_GameRootControl.Instance().EndTurn();

            NetManager.Instance().netSendMsg.saboteur.SendRoomMessage(data, MsgCode_Saboteur.PLAYER_SEND_ACTION);
        }

        /// <summary>
        /// Path cards are ids 5 to 20 and 109 to 134 inclusive; for example 21, the treasure map,
        /// falls outside and takes the item branch.
        /// </summary>
        private bool IsTileCard(int cardId)
        {
            if (cardId >= 5 && cardId <= 20)
            {
                return true;
            }

            if (cardId >= 109 && cardId <= 134)
            {
                return true;
            }

            return false;
        }

        

    }

}
