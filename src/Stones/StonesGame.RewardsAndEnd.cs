/*
 * Resolves what a player gains from a purchase and how a game ends on the Stones board. It
 * animates reserved nobles, claimed nobles and city cards flying to a player, settles the noble
 * and city choice panels, and covers player areas once the end condition is met. It also shows the
 * game-over panel, resets the board for a rematch, leaves the game, and slides each player's
 * choose box. ReceiveOrderNoble, ReceiveNoble and ReceiveCity share one DOTween flight and do
 * their bookkeeping in onComplete; the last two decide there whether to call InvokeGameOver or
 * nextTurn. They share state through state, oneReach, index_turn, myOrderNoble and the
 * citys_choose/nobles_choose lists. ResetGame must run before StartSingleGame when a local rematch
 * begins.
 */
using DG.Tweening;
using DG.Tweening.Core;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Stones
{
    public partial class StonesGame : AlvaraGameControl
    {
        #region 购买
        /// <summary>
        /// Adds the noble to the player's reserved list and stamps its owner at once, before any
        /// animation, then returns the flight sequence for the caller to chain or wait on. The
        /// reserved-count badge and reserve-panel layout change only for the local user, in
        /// onComplete.
        /// </summary>
        private Sequence ReceiveOrderNoble(GameObject thePlayer, GameObject theNoble)
        {
            theNoble.transform.SetAsLastSibling();
            var nobleScript = theNoble.GetComponent<Noble>();
            var playerScript = thePlayer.GetComponent<Player>();
            playerScript.bean.orderNoble.Add(nobleScript.bean);
            nobleScript.bean.userid = playerScript.bean.userid;
            // worldPositionStays is true, so the card keeps its on-screen spot while moving under
            // playersLayer, and the flight starts from where the card was shown.
            theNoble.transform.SetParent(playersLayer.transform, true);

            Sequence seq = DOTween.Sequence();
            // Flight: move to this component's own position, grow to 2x over 0.5s, hold 0.5s, move
            // onto the player, then shrink to 0. It lasts 3 * AnimationTime + 1s, for example 2.5s
            // when AnimationTime is 0.5.
            seq.Append(theNoble.transform.DOMove(transform.position, AnimationTime));
            seq.Append(theNoble.transform.DOScale(2f, 0.5f));
            seq.AppendInterval(0.5f);
            seq.Append(theNoble.transform.DOMove(thePlayer.transform.position, AnimationTime));
            seq.Append(theNoble.transform.DOScale(0f, AnimationTime));
            // UI work waits for the end of the flight so the badge changes as the card reaches the
            // player.
            seq.onComplete = () =>
            {
                // Only the local user's reservations are shown in the badge and reserve panel;
                // other players only get RefreshPlayerView.
                if (playerScript.bean.userid == NetManager.Instance().userData.userid)
                {
                    cardGroup_east.transform.GetChild(41).gameObject.SetActive(true);
                    GameObject num = cardGroup_east.transform.GetChild(41).GetChild(0).gameObject;
                    num.SetActive(true);
                    myOrderNoble.Add(theNoble);
                    // The sprite matches the new count. A count of 0 or above 5 hits default and
                    // leaves the previous sprite in place.
                    switch (myOrderNoble.Count)
                    {
                        case 1:
                            num.GetComponent<Image>().sprite = num1_stone;
                            break;
                        case 2:
                            num.GetComponent<Image>().sprite = num2_stone;
                            break;
                        case 3:
                            num.GetComponent<Image>().sprite = num3_stone;
                            break;
                        case 4:
                            num.GetComponent<Image>().sprite = num4_stone;
                            break;
                        case 5:
                            num.GetComponent<Image>().sprite = num5_stone;
                            break;
                        default:
                            break;
                    }
                    // Re-lays every reserved noble, not just the new one, into slot child i + 1 of
                    // the reserve panel, so child 0 is never used as a slot. The panel needs at
                    // least Count + 1 children. Position is copied before reparenting, and each
                    // card is shown at 1.2x.
                    for (int i = 0; i < myOrderNoble.Count; i++)
                    {
                        GameObject item = myOrderNoble[i];
                        theNoble.GetComponent<Noble>().index = i;
                        item.transform.position = view_checkOrderNoble.transform.GetChild(i + 1).position;
                        item.transform.SetParent(view_checkOrderNoble.transform.GetChild(i + 1));
                        item.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                    }
                }
                // Runs for every player, local or not, after the card has landed.
                RefreshPlayerView(thePlayer);
            };
            return seq;
        }

        /// <summary>
        /// Only shows the reserve panel; its contents are laid out by ReceiveOrderNoble and
        /// FinishChooseNoble.
        /// </summary>
        public void clickCheckOrderButton()
        {
            view_checkOrderNoble.SetActive(true);
        }


        public void btn_hideCheckOrderView_click()
        {
            view_checkOrderNoble.SetActive(false);
        }

        /// <summary>
        /// A city is taken only while state is ChooseNoble, the state the noble/city choice panel
        /// uses; in replays (History) clicks are ignored. The clicked card is removed from
        /// citys_choose first so FinishChooseCity does not send it back to the board.
        /// </summary>
        void ClickCity(CityCard cityScript)
        {
            if (GameRuleSetting.instance().mode == GameMode.History) return;
            if (state == GameState.ChooseNoble)
            {
                citys_choose.Remove(cityScript.gameObject);
                // Called before FinishChooseCity, so state is still ChooseNoble when the flight is
                // built; needNext true lets its onComplete advance the turn.
                ReceiveCity(me, cityScript.gameObject, true);
                FinishChooseCity();
                // The message is JSON with code CirclePlaying, fromserver false, and a body that
                // is itself a JSON string of a ChooseResult (action 5, local userid, cardid = city
                // index). The body is serialized twice.
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("code", (int)EGameMsgId.CirclePlaying);
                dic.Add("fromserver", false);
                ChooseResult result = new ChooseResult();
                result.action = 5;
                result.userid = NetManager.Instance().userData.userid;
                result.cardid = cityScript.index;
                string resultJson = JsonMapper.ToJson(result);
                dic.Add("body", resultJson);
                string jsonRequest = JsonMapper.ToJson(dic);
                // The message is built in every mode but sent only when Online.
                if (GameRuleSetting.instance().mode == GameMode.Online)
                {
                    NetManager.Instance().SendMsgByRoom(jsonRequest);
                }
            }
        }

        /// <summary>
        /// Hides the chooser, sets state to Wait and returns every city still offered to its board
        /// slot. citys_choose must be non-null on entry; it is null afterwards.
        /// </summary>
        private void FinishChooseCity()
        {
            view_chooseNoble.SetActive(false);
            state = GameState.Wait;
            foreach (var item in citys_choose)
            {
                CityCard cityScript = item.GetComponent<CityCard>();
                cityScript.clickable = false;
                // The board slot for a city is child 21 + its index of cardGroup. Scale is reset
                // and the card is reparented to stonesLayer before the slot's localPosition is
                // copied, so that value is read in stonesLayer's space.
                Transform trans = cardGroup.transform.GetChild(21 + cityScript.index);
                item.transform.localScale = new Vector3(1f, 1f, 1f);
                item.transform.SetParent(stonesLayer.transform, true);
                item.transform.localPosition = trans.localPosition;
            }
            citys_choose = null;
        }

        /// <summary>
        /// Like FinishChooseCity, but nobles have three layouts. With the east layout
        /// (needShowEastCard), a noble owned by the local user causes the local reserve panel to be
        /// re-laid instead of moving the card. Other owners' nobles go to child 27 + index of
        /// cardGroup_east. Without the east layout they go to child 21 + index of cardGroup.
        /// nobles_choose must be non-null and is null afterwards.
        /// </summary>
        private void FinishChooseNoble()
        {
            view_chooseNoble.SetActive(false);
            state = GameState.Wait;
            foreach (var item in nobles_choose)
            {
                Noble theNoble = item.GetComponent<Noble>();
                theNoble.clickable = false;

                Transform trans = null;
                // trans stays null on the local-owner branch, which never reads it.
                if (needShowEastCard)
                {
                    if (theNoble.bean.userid == NetManager.Instance().userData.userid)
                    {
                        for (int i = 0; i < myOrderNoble.Count; i++)
                        {
                            GameObject item1 = myOrderNoble[i];
                            item1.transform.position = view_checkOrderNoble.transform.GetChild(i + 1).position;
                            item1.transform.SetParent(view_checkOrderNoble.transform.GetChild(i + 1));
                            item1.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                        }
                    }
                    else
                    {
                        trans = cardGroup_east.transform.GetChild(27 + theNoble.index);
                        item.transform.localScale = new Vector3(1f, 1f, 1f);
                        item.transform.SetParent(stonesLayer.transform, true);
                        item.transform.localPosition = trans.localPosition;
                    }
                }
                else
                {
                    trans = cardGroup.transform.GetChild(21 + theNoble.index);
                    item.transform.localScale = new Vector3(1f, 1f, 1f);
                    item.transform.SetParent(stonesLayer.transform, true);
                    item.transform.localPosition = trans.localPosition;
                }


            }
            nobles_choose = null;
        }

        /// <summary>
        /// Grants a noble: adds its bean to the player's nobles and adds its score at once, then
        /// plays the same flight as ReceiveOrderNoble. onComplete removes the noble from the
        /// player's reservations and updates the local badge. It then destroys the card, checks
        /// skill Four, and applies the end-of-game rule using the score already raised here.
        /// </summary>
        private Sequence ReceiveNoble(GameObject thePlayer, GameObject theNoble, bool needNext)
        {
            theNoble.transform.SetAsLastSibling();
            var nobleScript = theNoble.GetComponent<Noble>();
            var playerScript = thePlayer.GetComponent<Player>();
            playerScript.bean.nobles.Add(nobleScript.bean);
            playerScript.bean.score += nobleScript.bean.score;
            theNoble.transform.SetParent(playersLayer.transform, true);

            Sequence seq = DOTween.Sequence();
            seq.Append(theNoble.transform.DOMove(transform.position, AnimationTime));
            seq.Append(theNoble.transform.DOScale(2f, 0.5f));
            seq.AppendInterval(0.5f);
            seq.Append(theNoble.transform.DOMove(thePlayer.transform.position, AnimationTime));
            seq.Append(theNoble.transform.DOScale(0f, AnimationTime));
            seq.onComplete = () =>
            {
                // The noble may or may not have been reserved; List.Remove returns false and
                // changes nothing when the bean is absent.
                playerScript.bean.orderNoble.Remove(nobleScript.bean);
                if (playerScript.bean.userid == NetManager.Instance().userData.userid)
                {
                    myOrderNoble.Remove(theNoble);
                    GameObject num = cardGroup_east.transform.GetChild(41).GetChild(0).gameObject;
                    // Badge after removal: going from 2 to 1 shows num1_stone. Going from 1 to 0
                    // hits default and the block below hides the badge and its number.
                    switch (myOrderNoble.Count)
                    {
                        case 1:
                            num.GetComponent<Image>().sprite = num1_stone;
                            break;
                        case 2:
                            num.GetComponent<Image>().sprite = num2_stone;
                            break;
                        case 3:
                            num.GetComponent<Image>().sprite = num3_stone;
                            break;
                        case 4:
                            num.GetComponent<Image>().sprite = num4_stone;
                            break;
                        case 5:
                            num.GetComponent<Image>().sprite = num5_stone;
                            break;
                        default:
                            break;
                    }
                    if (myOrderNoble.Count == 0)
                    {
                        cardGroup_east.transform.GetChild(41).gameObject.SetActive(false);
                        num.SetActive(false);
                    }
                }

                // The bean already lives in the player's nobles list, so only the on-screen card
                // is removed. Unity destroys it at the end of the frame.
                Destroy(theNoble);

                //技能卡点亮
                if (null != showSkills)
                {
                    foreach (var item in showSkills)
                    {
                        if (item == null) continue;
                        SkillCard c = item.GetComponent<SkillCard>();
                        int count_w = playerScript.bean.whiteCards.Count;
                        int count_b = playerScript.bean.blueCards.Count;
                        int count_g = playerScript.bean.greenCards.Count;
                        int count_r = playerScript.bean.redCards.Count;
                        int count_bn = playerScript.bean.brownCards.Count;

                        bool satisfied_w = count_w >= c.bean.white;
                        bool satisfied_b = count_b >= c.bean.blue;
                        bool satisfied_g = count_g >= c.bean.green;
                        bool satisfied_r = count_r >= c.bean.red;
                        bool satisfied_bn = count_bn >= c.bean.brown;
                        if (item.GetComponent<SkillCard>().bean.id == (int)PlayerSkills.Four)
                        {
                            if (satisfied_w && satisfied_b && satisfied_g && satisfied_r && satisfied_bn)
                            {
                                List<int> ls = new List<int>();
                                ls.Add((int)PlayerSkills.Four);
                                lightenplayerSkillMark(thePlayer, ls);
                                playerScript.bean.playerSkillList.Add((int)PlayerSkills.Four);
                            }
                        }
                    }
                }
                RefreshPlayerView(thePlayer);

                // oneReach becomes true at a score of 15 or more and is reset only in ResetGame,
                // so every later turn in the round also covers its player and checks for the end.
                int score = playerScript.bean.score;
                if (score >= 15) oneReach = true;
                if (oneReach)
                {
                    coverPlayer(true, thePlayer);
                    // In PvE the game ends only when the last seat in turn order (index_turn ==
                    // num - 1) has played. With num 4, reaching 15 at index_turn 1 still passes
                    // the turn so seats 2 and 3 finish the round. Guide ends at once. Other modes
                    // change no state here.
                    if (GameRuleSetting.instance().mode == GameMode.PvE)
                    {
                        if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                        {
                            state = GameState.End;
                            Invoke("InvokeGameOver", 0.4f);
                        }
                        else
                        {
                            state = GameState.Wait;
                            if (needNext)
                                nextTurn();
                        }
                    }
                    else if (GameRuleSetting.instance().mode == GameMode.Guide)
                    {
                        state = GameState.End;
                        Invoke("InvokeGameOver", 0.4f);
                    }
                }
                else
                {
                    if (GameRuleSetting.instance().mode == GameMode.PvE)
                    {
                        state = GameState.Wait;
                        if (needNext)
                            nextTurn();
                    }
                }
            };
            return seq;
        }

        /// <summary>
        /// Grants a city. The player's city list is replaced by a new list holding only this city,
        /// so any earlier city bean is dropped. The flight matches the noble one, and onComplete
        /// marks isGetCityCard and covers the player.
        /// </summary>
        private Sequence ReceiveCity(GameObject thePlayer, GameObject theCity, bool needNext)
        {
            theCity.transform.SetAsLastSibling();//设置游标到最后一个位置
            var cityScript = theCity.GetComponent<CityCard>();
            var playerScript = thePlayer.GetComponent<Player>();
            playerScript.bean.citys = new List<CityCardBean>();
            playerScript.bean.citys.Add(cityScript.bean);
            theCity.transform.SetParent(playersLayer.transform, true);

            Sequence seq = DOTween.Sequence();
            seq.Append(theCity.transform.DOMove(transform.position, AnimationTime));
            seq.Append(theCity.transform.DOScale(2f, 0.5f));
            seq.AppendInterval(0.5f);
            seq.Append(theCity.transform.DOMove(thePlayer.transform.position, AnimationTime));
            seq.Append(theCity.transform.DOScale(0f, AnimationTime));
            seq.onComplete = () =>
            {
                RefreshPlayerView(thePlayer);
                playerScript.bean.isGetCityCard = true;
                Destroy(theCity);
                coverPlayer(true, thePlayer);
                // On the last seat, only a PvE game with the CityExpand version ends here; any
                // other mode or version leaves state unchanged. On other seats, taking a city sets
                // oneReach, so the end condition holds for the rest of the round.
                if (index_turn == GameRuleSetting.instance().gameRule.num - 1)
                {
                    if (GameRuleSetting.instance().mode == GameMode.PvE)
                    {
                        if (GameRuleSetting.instance().stoneVersion == StoneGameVersion.CityExpand)
                        {
                            state = GameState.End;
                            Invoke("InvokeGameOver", 0.4f);
                        }
                    }
                }
                else
                {
                    oneReach = true;
                    state = GameState.Wait;
                    if (needNext)
                        nextTurn();
                }
            };
            return seq;
        }
        #endregion

        /// <summary>
        /// Parameterless wrapper so Invoke can call GameOver by name. It passes null, which only
        /// the PvE and Guide branches of GameOver accept; the online branch reads fields of result.
        /// </summary>
        private void InvokeGameOver()
        {
            GameOver(null);
        }

        /// <summary>
        /// Shows the overlay (child 3) on the players who have already played this round, ending
        /// with thePlayer; passing false hides it on all players. PvE walks players in array order
        /// and stops after thePlayer. Online mode compares seat numbers to firstSeat so the covered
        /// range can wrap past the highest seat.
        /// </summary>
        void coverPlayer(bool isCover, GameObject thePlayer)//是否遮挡玩家区域，玩家区域
        {
            if (isCover)
            {
                if (GameRuleSetting.instance().mode == GameMode.PvE)//单机
                {
                    foreach (var item in players)
                    {
                        item.transform.GetChild(3).gameObject.SetActive(true);
                        if (item == thePlayer)
                            return;
                    }
                }
                else//在线对战
                {
                    foreach (var item in players)
                    {
                        // Example with firstSeat 1 and seats 0 to 3: thePlayer at seat 3 covers
                        // seats 1, 2 and 3.
                        if (thePlayer.GetComponent<Player>().bean.seatnum > firstSeat)//说明不在从0号位出发
                        {
                            if (item.GetComponent<Player>().bean.seatnum >= firstSeat &&
                                item.GetComponent<Player>().bean.seatnum <= thePlayer.GetComponent<Player>().bean.seatnum)
                            {
                                item.transform.GetChild(3).gameObject.SetActive(true);
                            }

                        }
                        else if (thePlayer.GetComponent<Player>().bean.seatnum == firstSeat)//第一个回合，触发终局条件，强制游戏结束
                        {
                            thePlayer.transform.GetChild(3).gameObject.SetActive(true);
                            return;
                        }
                        else
                        {
                            // Wrap-around case, for example firstSeat 2 and thePlayer at seat 0:
                            // seats 2 and 3 (at or above firstSeat) and seat 0 (at or below
                            // thePlayer) are covered, seat 1 is not.
                            if (item.GetComponent<Player>().bean.seatnum >= firstSeat ||
                                item.GetComponent<Player>().bean.seatnum <= thePlayer.GetComponent<Player>().bean.seatnum)
                            {
                                item.transform.GetChild(3).gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var item in players)
                {
                    item.transform.GetChild(3).gameObject.SetActive(false);
                }
            }
        }

        #region 技能卡介绍
        void longTapSkillCard(SkillCard theCard)
        {
            if (GameRuleSetting.instance().mode == GameMode.History) return;
            switch (theCard.bean.id)
            {
                case 1:
                    hideSkillCardIntro();
                    Panel_checkSkillCardIntro.SetActive(true);
                    Panel_checkSkillCardIntro.transform.GetChild(0).gameObject.SetActive(true);
                    Invoke("hideSkillCardIntro", 5f);
                    break;
                case 2:
                    hideSkillCardIntro();
                    Panel_checkSkillCardIntro.SetActive(true);
                    Panel_checkSkillCardIntro.transform.GetChild(1).gameObject.SetActive(true);
                    Invoke("hideSkillCardIntro", 5f);
                    break;
                case 3:
                    hideSkillCardIntro();
                    Panel_checkSkillCardIntro.SetActive(true);
                    Panel_checkSkillCardIntro.transform.GetChild(2).gameObject.SetActive(true);
                    Invoke("hideSkillCardIntro", 5f);
                    break;
                case 4:
                    hideSkillCardIntro();
                    Panel_checkSkillCardIntro.SetActive(true);
                    Panel_checkSkillCardIntro.transform.GetChild(3).gameObject.SetActive(true);
                    Invoke("hideSkillCardIntro", 5f);
                    break;
                case 5:
                    hideSkillCardIntro();
                    Panel_checkSkillCardIntro.SetActive(true);
                    Panel_checkSkillCardIntro.transform.GetChild(4).gameObject.SetActive(true);
                    Invoke("hideSkillCardIntro", 5f);
                    break;
                default:
                    break;
            }
        }

        void hideSkillCardIntro()
        {
            Panel_checkSkillCardIntro.SetActive(false);
            for (int i = 0; i < Panel_checkSkillCardIntro.transform.childCount; i++)
            {
                Panel_checkSkillCardIntro.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        #endregion


        #region 游戏结束
        /// <summary>
        /// Opens the result panel, sets state to End, uncovers all players and clears the turn
        /// highlight, then fills in the panel by mode. PvE times the game from dateStart. Online
        /// and History take time, step count, rewards and surrender from the server result, and
        /// Guide shows zero rewards. result may be null only for PvE and Guide.
        /// </summary>
        void GameOver(GameOverData result)
        {
            view_gameOver.SetActive(true);
            state = GameState.End;
            coverPlayer(false, null);
            HighlightTurePlayer(null);
            // Starts as null so only non-zero parts are appended. Concatenating onto null yields
            // just the appended text, and a game with every part at zero leaves the duration blank
            // in the summary line.
            string gameTime = null;
            if (GameRuleSetting.instance().mode == GameMode.PvE)//单机
            {
                view_gameOver.GetComponent<GameResult>().startSeat = 0;
                view_gameOver.GetComponent<GameResult>().playerNum = players.Length;
                TimeSpan check = DateTime.Now - dateStart;
                if (check.Hours > 0)
                {
                    gameTime = gameTime + check.Hours + "小时";
                }
                if (check.Minutes > 0)
                {
                    gameTime = gameTime + check.Minutes + "分钟";
                }
                if (check.Seconds > 0)
                {
                    gameTime = gameTime + check.Seconds + "秒";
                }
                List<PlayerBean> pls = new List<PlayerBean>();
                foreach (var item in players)
                {
                    pls.Add(item.GetComponent<Player>().bean);
                }
                // The three reward labels are children 0, 1 and 2 under child 3 of the panel's
                // first child; offline games always show +0.
                Text expTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();
                expTxt.text = "+0";
                Text goldTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
                goldTxt.text = "+0";
                Text standsTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(2).GetComponent<Text>();
                standsTxt.text = "+0";
                GameObject[] playerList = new GameObject[players.Length];
                players.CopyTo(playerList, 0);
                view_gameOver.GetComponent<GameResult>().showGameResult(playerList);
            }
            else if (GameRuleSetting.instance().mode == GameMode.Online || GameRuleSetting.instance().mode == GameMode.History)//在线对战
            {
                if (result.surrenderPlayerId != 0)//有玩家认输了 
                {
                    // A spectator (meSeat -1) is told the surrendering player's 1-based position
                    // in the players array; position 0 is used if no player has that userid.
                    if (meSeat == -1)//旁观
                    {
                        int ss = 0;
                        for (int i = 0; i < players.Length; i++)
                        {
                            Player check = players[i].GetComponent<Player>();
                            if (check.bean.userid == result.surrenderPlayerId)
                            {
                                ss = i;
                                break;
                            }
                        }
                        ShowToast(ss + 1 + "号玩家认输了");
                    }
                    else if (result.surrenderPlayerId == NetManager.Instance().userData.userid)//你自己认输了
                    {
                        ShowToast("你认输了");
                    }
                    else
                    {
                        ShowToast("对方认输了");
                    }
                }
                view_gameOver.GetComponent<GameResult>().startSeat = firstSeat;
                view_gameOver.GetComponent<GameResult>().isOnlineGame = true;
                view_gameOver.GetComponent<GameResult>().isOnline = GameRuleSetting.instance().mode == GameMode.Online;
                view_gameOver.GetComponent<GameResult>().playerNum = players.Length;
                // Splits server seconds into parts. Example 3725: 3725 / 3600 = 1 hour, remainder
                // 125; 125 / 60 = 2 minutes, remainder 5; 5 seconds, giving 1小时2分钟5秒. When an hour
                // or minute part is 0, the remainder is already below that unit, so skipping the %
                // gives the same result.
                int time = result.gamecosttime;
                int hour = time / 3600;//获得小时
                if (hour > 0)
                {
                    gameTime = gameTime + hour + "小时";
                    time = time % 3600;
                }
                hour = time / 60;//获得分钟
                if (hour > 0)
                {
                    gameTime = gameTime + hour + "分钟";
                    time = time % 60;
                }
                hour = time;//获得秒钟
                if (hour > 0)
                {
                    gameTime = gameTime + hour + "秒";
                }
                stepCount = result.countor;

                Text expTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();
                Text goldTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
                Text standsTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(2).GetComponent<Text>();
                // A spectator has no entry for the local user, so zeros are set first; the loop
                // below then finds no match.
                if (me == null)
                {
                    expTxt.text = "+0";
                    goldTxt.text = "+0";
                    standsTxt.text = "+0";
                }
                foreach (var item in result.playerlist)
                {
                    if (item.userid == NetManager.Instance().userData.userid)
                    {
                        if (GameRuleSetting.instance().mode == GameMode.Online)
                        {
                            // Only Online games offer an ad button. Negative standings offer
                            // btn_zlbh if CouldPlayAdInGame(false) allows it; zero or positive
                            // standings offer btn_zsjl if CouldPlayAdInGame(true) allows it.
                            if (item.standings < 0)
                            {
                                if (CommonFunc.CouldPlayAdInGame(false))
                                {
                                    btn_zlbh.SetActive(true);
                                }
                            }
                            else
                            {
                                if (CommonFunc.CouldPlayAdInGame(true))
                                {
                                    btn_zsjl.SetActive(true);
                                }
                            }
                        }
                        expTxt.text = item.exp.ToString();
                        goldTxt.text = item.gold.ToString();
                        // A plus sign is added only above zero; zero shows "0", and negatives
                        // already carry their minus sign.
                        if (item.standings > 0)
                        {
                            standsTxt.text = "+" + item.standings.ToString();
                        }
                        else
                        {
                            standsTxt.text = item.standings.ToString();
                        }
                        break;
                    }
                }
                GameObject[] playerList = new GameObject[players.Length];
                players.CopyTo(playerList, 0);
                view_gameOver.GetComponent<GameResult>().ShowGameOver(result.playerlist, playerList);
            }
            else if (GameRuleSetting.instance().mode == GameMode.Guide)//新手引导
            {
                view_gameOver.GetComponent<GameResult>().playerNum = players.Length;
                Text expTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();
                expTxt.text = "+0";
                Text goldTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>();
                goldTxt.text = "+0";
                Text standsTxt = view_gameOver.transform.GetChild(0).GetChild(3).GetChild(2).GetComponent<Text>();
                standsTxt.text = "+0";
                GameObject[] playerList = new GameObject[players.Length];
                players.CopyTo(playerList, 0);
                view_gameOver.GetComponent<GameResult>().showGameResult(playerList);
            }

            Text gameTxt = view_gameOver.transform.GetChild(0).GetChild(1).GetComponent<Text>();
            gameTxt.text = "本局游戏历时" + gameTime + "   " + stepCount + "轮次";

            // The panel's content starts at z 200 and tweens to the origin over AnimationTime.
            view_gameOver.transform.GetChild(0).localPosition = new Vector3(0, 0, 200);
            view_gameOver.transform.GetChild(0).DOLocalMove(new Vector3(0, 0, 0), AnimationTime);
        }

        #region 各种广告
        public void Btn_ZSJL_Click()
        {
            // Both ad buttons pass a flag matching the one used when the button was offered,
            // together with the button object itself.
            CommonFunc.PlayAdsInGame(true, btn_zsjl);
        }
        public void Btn_ZLBH_Click()
        {
            CommonFunc.PlayAdsInGame(false, btn_zlbh);
        }
        #endregion

        /// <summary>
        /// Returns the board to Idle for a local rematch. It destroys every card, noble, city and
        /// stone object in each non-null collection, hides the stone count badges and gives each
        /// player a fresh bean. Only cards_order and each player's stones_pull are emptied; the
        /// other collections keep their destroyed entries.
        /// </summary>
        void ResetGame()//重置一些借货界面的数据
        {
            state = GameState.Idle;
            index_turn = 0; stepCount = 0; oneReach = false;
            view_gameOver.SetActive(false);

            if (null != level3Cards)
                foreach (var item in level3Cards)
                {
                    Destroy(item);
                }
            if (null != level2Cards)
                foreach (var item in level2Cards)
                {
                    Destroy(item);
                }
            if (null != level1Cards)
                foreach (var item in level1Cards)
                {
                    Destroy(item);
                }
            if (null != showNobles)
                foreach (var item in showNobles)
                {
                    Destroy(item);
                }
            if (null != showCards)
                foreach (var item in showCards)
                {
                    Destroy(item);
                }

            if (null != whiteStones)
                foreach (var item in whiteStones)
                {
                    Destroy(item);
                }
            if (null != blueStones)
                foreach (var item in blueStones)
                {
                    Destroy(item);
                }
            if (null != greenStones)
                foreach (var item in greenStones)
                {
                    Destroy(item);
                }
            if (null != redStones)
                foreach (var item in redStones)
                {
                    Destroy(item);
                }
            if (null != brownStones)
                foreach (var item in brownStones)
                {
                    Destroy(item);
                }
            if (null != goldStones)
                foreach (var item in goldStones)
                {
                    Destroy(item);
                }
            if (null != cards_order)
            {
                foreach (var item in cards_order)
                {
                    Destroy(item);
                }
                cards_order.RemoveRange(0, cards_order.Count);
            }
            if (null != showCitys)
                foreach (var item in showCitys)
                {
                    Destroy(item);
                }

            gameObject_whiteNum.SetActive(false);
            gameObject_blueNum.SetActive(false);
            gameObject_greenNum.SetActive(false);
            gameObject_redNum.SetActive(false);
            gameObject_brownNum.SetActive(false);
            gameObject_goldNum.SetActive(false);

            Text rem = label_stonesNum.GetComponent<Text>();
            // The stones-held label restarts at 0 of 10.
            rem.text = "0/10";
            if (null != players)
            {
                foreach (var item in players)
                {
                    item.transform.GetChild(3).gameObject.SetActive(false);
                    Player playerScript = item.GetComponent<Player>();
                    UserActionBean userAction = playerScript.actionBean;

                    if (userAction.stones_pull.Count > 0)
                    {
                        foreach (var item_s in userAction.stones_pull)
                        {
                            Destroy(item_s);
                        }
                        userAction.stones_pull.RemoveRange(0, userAction.stones_pull.Count);
                    }

                    // The new bean keeps only userid and seatnum; score, stones and every card
                    // list start empty.
                    PlayerBean theBean = new PlayerBean();
                    theBean.stones = new StonesBean();
                    theBean.whiteCards = new List<CardBean>();
                    theBean.blueCards = new List<CardBean>();
                    theBean.greenCards = new List<CardBean>();
                    theBean.redCards = new List<CardBean>();
                    theBean.brownCards = new List<CardBean>();
                    theBean.wanteds = new List<CardBean>();
                    theBean.nobles = new List<NobleCardBean>();
                    theBean.citys = new List<CityCardBean>();
                    theBean.goldCards = new List<CardBean>();
                    theBean.orderNoble = new List<NobleCardBean>();
                    theBean.userid = playerScript.bean.userid;
                    theBean.seatnum = playerScript.bean.seatnum;
                    playerScript.bean = theBean;
                    RefreshPlayerView(item);
                }
            }
            // Shows the arrow for whichever layout is in use, matching the needShowEastCard choice
            // made in FinishChooseNoble.
            if (needShowEastCard)
                showBackStoneArrowEast();
            else
                showBackStoneArrow();

        }
        /// <summary>
        /// 再来一局（离线对战）
        /// </summary>
        public void ContinueGame()
        {
            // Only PvE can replay in place. Online, History and Guide all leave through the same
            // exit path as the exit dialog, and other modes do nothing.
            audioPlayer.playSound(audioPlayer.sounds[5]);
			switch (GameRuleSetting.instance().mode)
			{
				case GameMode.PvE:
					ResetGame();
					StartSingleGame();
					break;
				case GameMode.Online:
					Btn_SureExit_Click();
					break;
				case GameMode.History:
					Btn_SureExit_Click();
					break;
				case GameMode.Guide:
					Btn_SureExit_Click();
					break;
				default:
					break;
			}
        }
        /// <summary>
        /// Guide games cannot be shared. Otherwise sharing is handed to the GlobalListener
        /// component, found by object name on each call.
        /// </summary>
        public void shareRecord()
        {
            audioPlayer.playSound(audioPlayer.sounds[4]);
            if (GameRuleSetting.instance().mode == GameMode.Guide)
            {
                ShowToast("此模式不支持分享");
                return;
            }
            GlobalListener ssdk = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
            ssdk.ShareSDK_ShareScore();
        }
        #endregion

        #region 退出游戏

        public void exitGame()
        {
            view_SureExit.SetActive(true);
        }
        public void Btn_CancelExit_Click()
        {
            view_SureExit.SetActive(false);
        }
        /// <summary>
        /// Confirms leaving. Timers are zeroed and screen sleep goes back to the system setting.
        /// Online spectators (me null) request to leave the room before FinishGame; replays return
        /// through ReturnSceneFromReplay; PvE and Guide load the Hall scene. LoadScene takes effect
        /// on the next frame, so the orientation reset below still runs in every mode.
        /// </summary>
        public void Btn_SureExit_Click()
        {
            view_SureExit.SetActive(false);
            timeNow = 0; timeAll = 0;
            audioPlayer.playSound(audioPlayer.sounds[4]);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;//允许系统进入睡眠，息屏

            if (GameRuleSetting.instance().mode == GameMode.Online)
            {
                if (me == null)//观察者
                {//请求离桌
                    NetManager.Instance().RequestLeaveRoom();
                }
                CommonFunc.FinishGame();
            }
            else if (GameRuleSetting.instance().mode == GameMode.History)
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else
            {
                SceneManager.LoadScene("Hall");

            }
            SysInfo.SetScreenOrientation(ScreenOrientation.Portrait);
        }
        #endregion



        #region 收集宝石动画
        /// <summary>
        /// Slides the player's child 1 to local x 180 and marks the box open, keeping y and z. The
        /// flag is set at once, not when the tween ends, so a second call during the slide returns
        /// null. Callers must check for null before using the tween.
        /// </summary>
        Tweener OpenChooseBox(GameObject thePlayer)
        {
            var playerScript = thePlayer.GetComponent<Player>();
            var actionBean = playerScript.actionBean;
            Transform trans = thePlayer.transform.GetChild(1);
            Vector3 theV3 = trans.localPosition;
            if (!actionBean.boxOpened)
            {
                actionBean.boxOpened = true;
                theV3.x = 180;
                return trans.DOLocalMove(theV3, AnimationTime_openChooseBox);
            }
            return null;
        }

        /// <summary>
        /// Mirror of OpenChooseBox: slides child 1 back to local x 0 only if the box is marked
        /// open, and returns null otherwise.
        /// </summary>
        Tweener CloseChooseBox(GameObject thePlayer)
        {
            var playerScript = thePlayer.GetComponent<Player>();
            var actionBean = playerScript.actionBean;
            Transform trans = thePlayer.transform.GetChild(1);
            Vector3 theV3 = trans.localPosition;
            if (actionBean.boxOpened)
            {
                actionBean.boxOpened = false;
                theV3.x = 0;
                return trans.DOLocalMove(theV3, AnimationTime_openChooseBox);
            }
            return null;
        }
        #endregion
    }

}
