/*
 * Runs the end-of-game scoring sequence on this panel. Play stores the game-over data, shows the
 * panel and starts AnimStart, which scores four categories for the opponent first and then for the
 * local player. Each CalculateScore_ method both returns the category's points and adds them to
 * that player's score. For that reason the panel saves the old gold and score first and animates
 * the difference afterwards. Categories worth zero points are skipped with no display or wait, and
 * at the end OnAnimFinish hands the data to eventAnimFinish and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/*
 * 积分动画类
 */
public class Duel_AnimPanelCalculate : MonoBehaviour {
    public EventAnimFinish eventAnimFinish;
    /// <summary>
    /// Indexed by item IDs 0 to 3 in AnimDisplayItem, so it needs at least four sprites, in the
    /// same order as itemNames.
    /// </summary>
    public Sprite[] spriteImage;
    Duel_GameOverData gameOverData;
    string[] itemNames = new string[] { "紫卡分数", "成就分数", "金币分数", "战争分数" };
    public void Play(Duel_GameOverData gameOverData) {
        this.gameOverData = gameOverData;
        Show();
        StartCoroutine(AnimStart());
    }

    IEnumerator AnimStart() {
        Duel_PlayerInfo selfPlayerInfo=Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoPlayerInfo=Duel_Game.Instance().GetOppoPlayerInfo();
        Duel_PanelPlayerInfo selfPanelPlayerInfo = Duel_Game.Instance().GetPanelPlayerInfoById(selfPlayerInfo.playerId);
        Duel_PanelPlayerInfo oppoPanelPlayerInfo = Duel_Game.Instance().GetPanelPlayerInfoById(oppoPlayerInfo.playerId);
        //对手
        for (int itemId = 0; itemId < 4; itemId++) {
            int score = 0;
            // The snapshot is taken before the calculation because the calculation adds to the
            // player's score. The panel then animates from this snapshot to the new value.
            oppoPanelPlayerInfo.SaveOldGoldAndScore(oppoPlayerInfo);
            switch (itemId) {
                case 0: //公会
                    score= CalculateScore_Guild(oppoPlayerInfo); break;
                case 1: //科技
                    score= CalculateScore_Science(oppoPlayerInfo);break;
                case 2: //金币
                    score= CalculateScore_Gold(oppoPlayerInfo); break;
                case 3: //军事
                    score= CalculateScore_Military(oppoPlayerInfo); break;
            }
            // Each scored item takes three seconds: one second with its row visible before the
            // sound and counter animation, then two more before the next category.
            if(score > 0) {
                AnimDisplayItem(oppoPlayerInfo.playerId, itemId, score);
                yield return new WaitForSeconds(1);
                Duel_AudioManager.Instance.PlayGameSound("Sound_CalculateScore");
                oppoPanelPlayerInfo.PlayGoldAndScoreAnim(oppoPlayerInfo);
                oppoPanelPlayerInfo.Refresh_ResPanel(oppoPlayerInfo);
                yield return new WaitForSeconds(2);
            }
            
        }
        //自己
        for (int itemId = 0; itemId < 4; itemId++) {
            int score = 0;
            selfPanelPlayerInfo.SaveOldGoldAndScore(selfPlayerInfo);
            switch (itemId) {
                case 0: //公会
                    score = CalculateScore_Guild(selfPlayerInfo); break;
                case 1: //科技
                    score = CalculateScore_Science(selfPlayerInfo); break;
                case 2: //金币
                    score = CalculateScore_Gold(selfPlayerInfo); break;
                case 3: //军事
                    score = CalculateScore_Military(selfPlayerInfo); break;
            }
            if(score > 0) {
                AnimDisplayItem(selfPlayerInfo.playerId, itemId, score);
                yield return new WaitForSeconds(1);
                Duel_AudioManager.Instance.PlayGameSound("Sound_CalculateScore");
                selfPanelPlayerInfo.PlayGoldAndScoreAnim(selfPlayerInfo);
                selfPanelPlayerInfo.Refresh_ResPanel(selfPlayerInfo);
                yield return new WaitForSeconds(2);
            }
        }
        OnAnimFinish();

    }
    public void OnAnimFinish() {
        // Invoked without a null check, so a listener must be attached before Play.
        eventAnimFinish(gameOverData);
        Dismiss();
    }

    /// <summary>
    /// Builds one score row from a prefab and puts it under content/self or content/oppo, depending
    /// on the player. It then sets the row's icon, name and "+score" text and fades them in over
    /// half a second.
    /// </summary>
    public void AnimDisplayItem(int playerId, int itemId, int score) {
        GameObject item_calculate = GameObject.Instantiate(Duel_Game.Instance().resourceRoot.prefab_Item_calculate);
        Image imageIcon = item_calculate.transform.Find("item_content/Image").GetComponent<Image>();
        Text textName = item_calculate.transform.Find("item_content/TextName").GetComponent<Text>();
        Text textScore = item_calculate.transform.Find("item_content/TextGoldNum").GetComponent<Text>();
        if (playerId == Duel_Game.Instance().GetSelfPlayerInfo().playerId) {
            item_calculate.transform.SetParent(transform.Find("content/self"));
        } else {
            item_calculate.transform.SetParent(transform.Find("content/oppo"));
        }
        // Reset to unit scale after reparenting, because SetParent keeps the world scale and would
        // otherwise leave the row scaled by the canvas.
        item_calculate.transform.localScale = new Vector3(1, 1, 1);
        
        
        imageIcon.sprite = spriteImage[itemId];
        textName.text = itemNames[itemId];

        textScore.text = "+" + score;
        item_calculate.SetActive(true);
        imageIcon.DOFade(1, 0.5f);
        textName.DOFade(1, 0.5f);
        textScore.DOFade(1, 0.5f);
    }


    /// <summary>
    /// Points come from the shared conflict indicator, where positive values favour the local
    /// player and negative values the opponent. Values from 1 to 2 give 2 points, 3 to 5 give 5,
    /// and 6 or more give 10, mirrored for negatives, while 0 gives nothing. For example, with -4
    /// the opponent gains 5 and the local player gains 0.
    /// </summary>
    int CalculateScore_Military(Duel_PlayerInfo playerInfo) {
        Duel_PlayerInfo selfPlayerInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfo();
        Duel_TableGameData tableGameData = Duel_Game.Instance().GetTableGameData();
        int score_self = 0;
        int score_oppo = 0;
        if (tableGameData.conflictIndicator >= 6) {
            score_self = 10;
        } else if (tableGameData.conflictIndicator >= 3 && tableGameData.conflictIndicator < 6) {
            score_self = 5;
        } else if (tableGameData.conflictIndicator >= 1 && tableGameData.conflictIndicator < 3) {
            score_self = 2;
        } else if (tableGameData.conflictIndicator <= -1 && tableGameData.conflictIndicator > -3) {
            score_oppo = 2;
        } else if (tableGameData.conflictIndicator <= -3 && tableGameData.conflictIndicator > -6) {
            score_oppo = 5;
        } else if (tableGameData.conflictIndicator <= -6) {
            score_oppo = 10;
        }
        // Only the requested player's side is added and returned, so each player is credited once,
        // when the loop reaches them.
        if (playerInfo.playerId == selfPlayerInfo.playerId) {
            selfPlayerInfo.score += score_self;
            return score_self;
        } else {
            oppoPlayerInfo.score += score_oppo;
            return score_oppo;
        }
    }
    /// <summary>
    /// Scores only for a player who holds develop card 406, at three points per owned develop card,
    /// so four of them give 12.
    /// </summary>
    int CalculateScore_Science(Duel_PlayerInfo playerInfo) {
        Duel_PlayerInfo selfPlayerInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfo();
        int score = 0;
        if (playerInfo.playerId == selfPlayerInfo.playerId) {
            if (selfPlayerInfo.HasDevelopCard(406)) {
                score = selfPlayerInfo.ownDevelop.Count * 3;
                selfPlayerInfo.score += score;
            }
        } else {
            if (oppoPlayerInfo.HasDevelopCard(406)) {
                score = oppoPlayerInfo.ownDevelop.Count * 3;
                oppoPlayerInfo.score += score;
            }
        }
        return score;
    }

    /// <summary>
    /// Scores each guild card, stored under key 7 in earCards, by the first entry of its reward
    /// element types. For each card it counts both players and uses the larger count. A player with
    /// no key 7 scores nothing, and element types outside the cases below add nothing.
    /// </summary>
    int CalculateScore_Guild(Duel_PlayerInfo playerInfo) {
        int score = 0;
        // The opponent is looked up from this player's ID, so the comparison works for either
        // side.
        Duel_PlayerInfo oppoPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfoById(playerInfo.playerId);
        if (!playerInfo.earCards.ContainsKey(7)) {
            return score;
        }
        List<int> guildCardIds = playerInfo.earCards[7];
        //遍历每一张当前玩家建造的公会卡
        foreach (int id in guildCardIds) {
            Duel_EraCard_Data eraCardData = Duel_Game.Instance().GetCardInfo(id);
            Duel_EraCard_Data.AdvancedSameTypeReward worth = eraCardData.worth.advReward;
            if (worth != null) {
                if (worth.elementTypes != null && worth.elementTypes.Length > 0) {
                    int elementType = worth.elementTypes[0];
                    int num_self = 0;
                    int num_oppo = 0;
                    int max_num = 0;
                    #region switch 获得双方符合条件的卡片数量
                    switch (elementType) {
                        case 1:
                        // Types 1 and 2 are pooled, so a player with two cards of type 1 and one
                        // of type 2 counts 3.
                        case 2: //黄卡(1,2)的卡数量
                            if (playerInfo.earCards.ContainsKey(1)) {
                                num_self += playerInfo.earCards[1].Count;
                            }
                            if (playerInfo.earCards.ContainsKey(2)) {
                                num_self += playerInfo.earCards[2].Count;
                            }
                            if (oppoPlayerInfo.earCards.ContainsKey(1)) {
                                num_oppo += oppoPlayerInfo.earCards[1].Count;
                            }
                            if (oppoPlayerInfo.earCards.ContainsKey(2)) {
                                num_oppo += oppoPlayerInfo.earCards[2].Count;
                            }
                            //获得较大数量
                            max_num = num_self > num_oppo ? num_self : num_oppo;
                            score += max_num;
                            break;

                        case 3:
                        case 4:
                        case 5:
                        case 6://类型(3,4,5,6)的卡片数量
                            if (playerInfo.earCards.ContainsKey(elementType)) {
                                num_self = playerInfo.earCards[elementType].Count;
                            }
                            if (oppoPlayerInfo.earCards.ContainsKey(elementType)) {
                                num_oppo = oppoPlayerInfo.earCards[elementType].Count;
                            }
                            //获得较大数量
                            max_num = num_self > num_oppo ? num_self : num_oppo;
                            score += max_num;
                            break;

                        // Gold counts one point per full three coins of the richer player. With 10
                        // and 7 coins the larger value is 10, which gives 3.
                        case 9: //金币数量
                            num_self = playerInfo.rGold;
                            num_oppo = oppoPlayerInfo.rGold;


                            //获得较大数量
                            max_num = num_self > num_oppo ? num_self : num_oppo;
                            //除3向下取整计算
                            score += max_num / 3;
                            break;

                        // Only wonders marked as built count, worth two points each for the player
                        // with more. Three built wonders against two give 6.
                        case 8: //完成的奇迹数量
                            foreach (Duel_WonderCardBean wonderBean in playerInfo.wonders.Values) {
                                if (wonderBean.isBuilt) {
                                    num_self++;
                                }
                            }
                            foreach (Duel_WonderCardBean wonderBean in oppoPlayerInfo.wonders.Values) {
                                if (wonderBean.isBuilt) {
                                    num_oppo++;
                                }
                            }
                            //获得较大数量
                            max_num = num_self > num_oppo ? num_self : num_oppo;
                            score += max_num * 2;
                            break;
                    }
                    #endregion
                }
            }
            
        }
        // The total over all guild cards is added once, at the end, and for this player only.
        playerInfo.score += score;
        return score;
    }

    /// <summary>
    /// Integer division rounds the gold down: 11 coins give 3 points, and 2 coins give none, so
    /// AnimStart skips the row.
    /// </summary>
    int CalculateScore_Gold(Duel_PlayerInfo playerInfo) {
        Duel_PlayerInfo selfPlayerInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        Duel_PlayerInfo oppoPlayerInfo = Duel_Game.Instance().GetOppoPlayerInfo();
        int score = 0;
        if (playerInfo.playerId == selfPlayerInfo.playerId) {
                score =selfPlayerInfo.rGold/3;
            selfPlayerInfo.score += score;
        } else {
            score = oppoPlayerInfo.rGold / 3;
            oppoPlayerInfo.score += score;
        }
        return score;

    }



    public void Show() {
        gameObject.SetActive(true);
    }
    public void Dismiss() {
        gameObject.SetActive(false);
    }
    public delegate void EventAnimFinish(Duel_GameOverData gameOverData);
}
