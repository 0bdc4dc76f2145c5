using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class BearsPark_GameControl : AlvaraNormalGameControl
{
    //---------------------引导----------------------//

    /// <summary>
    /// The guide plays on a two-seat board with the local user at seat 1; the pages are restored
    /// from guideDatas by ShowGuidePage.
    /// </summary>
    void StartGuide()
    {
        guideDatas = BearsPark_GuideDatas.pages;
        meSeat = 1;
        watchSeat = meSeat;
        InitGameScene();
        MoveSelfSeat();
        guideView.SetActive(true);
        ShowGuidePage(0);
    }

    //---------------------玩家动作----------------------//

    /// <summary>
    /// Takes the last card of the pool of cardType into the seat's hand: types 1 to 4 are the
    /// tier-1 cards, 5 to 8 the houses, higher types the fences. The card flies from its pile
    /// button to the player's head, and callback runs when it arrives.
    /// </summary>
    private void PlayerChooseACard(int seatNum, int cardType, Action callback)
    {
        soundPlayer.playSound(sound_sendResource);
        // The local player's reward used is the lowest one that allows this card, the same test
        // as ClickAChoosedCard.
        int needCode = cardType < 5 ? 1 : (cardType < 9 ? 2 : 3);
        if (seatNum == meSeat && canChooseResource != null)
        {
            int useIndex = -1;
            for (int i = 0; i < canChooseResource.Count; i++)
            {
                int code = canChooseResource[i];
                if (code != 4 && code >= needCode && (useIndex == -1 || code < canChooseResource[useIndex]))
                {
                    useIndex = i;
                }
            }
            if (useIndex != -1)
            {
                canChooseResource.RemoveAt(useIndex);
            }
        }
        RemoveResourceNums();

        BearsPark_PlayerBean pBean = players[seatNum].bean;
        List<BearsPark_CardBean> pool = null;
        List<BearsPark_CardBean> hand = null;
        Button fromBtn = btn_card1;
        switch (cardType)
        {
            case 1:
                pool = wcCardBeans;
                hand = pBean.cards_wc;
                break;
            case 2:
                pool = playgroundBeans;
                hand = pBean.cards_playerground;
                break;
            case 3:
                pool = foodStreetBeans;
                hand = pBean.cards_foodStreet;
                break;
            case 4:
                pool = riverBeans;
                hand = pBean.cards_river;
                break;
            case 5:
                pool = houses_bjxBeans;
                hand = pBean.cards_bjx;
                fromBtn = btn_card2;
                break;
            case 6:
                pool = houses_xmBeans;
                hand = pBean.cards_xm;
                fromBtn = btn_card2;
                break;
            case 7:
                pool = houses_gbxBeans;
                hand = pBean.cards_gbx;
                fromBtn = btn_card2;
                break;
            case 8:
                pool = houses_wwxBeans;
                hand = pBean.cards_wwx;
                fromBtn = btn_card2;
                break;
            default:
                pool = fenceBeans;
                hand = pBean.cards_fence;
                fromBtn = btn_card3;
                break;
        }
        BearsPark_CardBean bean = null;
        for (int i = pool.Count - 1; i > -1; i--)
        {
            if (pool[i].type == cardType)
            {
                bean = pool[i];
                pool.RemoveAt(i);
                break;
            }
        }
        if (bean == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        hand.Add(bean);
        // The hand below the board is the local player's own.
        if (seatNum == meSeat)
        {
            RefreshCardsView();
        }

        BearsPark_PlayerControl player = players[seatNum];
        GameObject cardUI = CreateAUICard(bean);
        cardUI.transform.SetParent(layer_activeShow, false);
        cardUI.transform.position = fromBtn.transform.position;
        cardUI.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        Sequence seq = DOTween.Sequence();
        var v = seq.Append(cardUI.transform.DOMove(player.headIconImage.transform.position, 1));
        v.Join(cardUI.transform.DOScale(0.5f, 1));
        v.onComplete = delegate {
            Destroy(cardUI);
            if (callback != null)
            {
                callback();
            }
        };
    }

    /// <summary>
    /// Places a card of another seat (or a replayed one) on that seat's board with its first
    /// cell on the map square xy, and books it into the player's data.
    /// </summary>
    private void PlayerPutACard(int seatNum, BearsPark_CardControl cardControl, int[] xy, Action callback)
    {
        BearsPark_PlayerControl playerControl = players[seatNum];
        BearsPark_PlayerBean playerBean = playerControl.bean;
        BearsPark_CardBean cardBean = cardControl.bean;

        cardControl.theCollider.enabled = false;
        cardControl.btn_Sure.SetActive(false);
        cardControl.btn_Cancel.SetActive(false);

        switch (cardBean.type)
        {
            case 1:
                playerBean.cards_wc.Remove(cardBean);
                break;
            case 2:
                playerBean.cards_playerground.Remove(cardBean);
                break;
            case 3:
                playerBean.cards_foodStreet.Remove(cardBean);
                break;
            case 4:
                playerBean.cards_river.Remove(cardBean);
                break;
            case 5:
                playerBean.cards_bjx.Remove(cardBean);
                break;
            case 6:
                playerBean.cards_xm.Remove(cardBean);
                break;
            case 7:
                playerBean.cards_gbx.Remove(cardBean);
                break;
            case 8:
                playerBean.cards_wwx.Remove(cardBean);
                break;
            default:
                playerBean.cards_fence.Remove(cardBean);
                break;
        }
        playerBean.finishedCards.Add(cardBean);
        playerControl.cardControls.Add(cardControl);
        if (seatNum == meSeat)
        {
            RefreshCardsView();
        }

        BearsPark_MapPiceControl firstPice = null;
        foreach (var pice in playerControl.mapPiceControls)
        {
            if (pice.bean.mapXy[0] == xy[0] && pice.bean.mapXy[1] == xy[1])
            {
                firstPice = pice;
                break;
            }
        }
        BearsPark_Tool.PlayerPutACard(playerBean, cardBean, xy);
        if (cardBean.score > 0)
        {
            playerBean.score += cardBean.score;
            PlayerAddScore(seatNum, cardBean.score);
        }
        // The gold cards and the score cards the park now earns go to the seat, as for the own card.
        BearsPark_Tool.JudgePlayerReceiveAGoldCard(playerBean, goldCardBeansList, (listIndex, cardBeans, mapBeans) => {
            BearsPark_GoldCardBean goldCardBean = goldCardBeansList[listIndex][goldCardBeansList[listIndex].Count - 1];
            goldCardBeansList[listIndex].Remove(goldCardBean);
            playerBean.goldCards.Add(goldCardBean);
            playerBean.score += goldCardBean.score;
            GameObject goldCard = goldCards[listIndex][goldCards[listIndex].Count - 1];
            goldCards[listIndex].Remove(goldCard);
            Destroy(goldCard);
            PlayerAddScore(seatNum, goldCardBean.score);
        });
        BearsPark_Tool.JudgePlayerFinishAMap(playerBean, map => {
            BearsPark_ScoreCardBean scoreCardBean = scoreCardBeans[scoreCardBeans.Count - 1];
            scoreCardBeans.RemoveAt(scoreCardBeans.Count - 1);
            playerBean.scoreCards.Add(scoreCardBean);
            playerBean.score += scoreCardBean.score;
            GameObject scoreCard = scoreCards[scoreCards.Count - 1];
            scoreCards.Remove(scoreCard);
            Destroy(scoreCard);
            PlayerAddScore(seatNum, scoreCardBean.score);
            foreach (var piceBean in map.pices)
            {
                if (piceBean.actionType == (int)BEARSPARK_ACTION_TYPE.GET_SCORE_CARD)
                {
                    piceBean.filled = true;
                    scoreCardBean.xyOnMap = piceBean.mapXy;
                    break;
                }
            }
        });

        Transform parent = transform_playersMaps[seatNum].GetChild(1);
        cardControl.transform.SetParent(parent, false);
        if (firstPice != null)
        {
            // The card's first cell is put on the square, as PutTheCard does for the own card.
            Vector3 targetPosition = firstPice.transform.position;
            targetPosition += cardControl.transform.position - cardControl.transform.GetChild(0).GetChild(0).position;
            Vector3 localPosition = parent.InverseTransformPoint(targetPosition);
            localPosition.z = 0;
            cardControl.transform.localPosition = localPosition;
        }
        soundPlayer.playSound(sound_putCard);
        cardControl.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        cardControl.transform.DOScale(1f, 0.5f).onComplete = () => {
            if (callback != null)
            {
                callback();
            }
        };
    }

    /// <summary>
    /// Turns the card's shape to rotateIndex, as BearsPark_Tool turns its cells: 0 to 3 are
    /// quarter turns clockwise, 4 to 7 flip x first, 8 to 11 flip y first.
    /// </summary>
    private void ChangeCardShape(BearsPark_CardControl cardControl, int rotateIndex, bool isAnimate = false, Action callback = null)
    {
        BearsPark_Tool.ChangeCardBeanForRotateCard(cardControl.bean, rotateIndex);
        Transform shape = cardControl.transform.GetChild(0);
        int flip = rotateIndex / 4;
        shape.localScale = new Vector3(flip == 1 ? -1f : 1f, flip == 2 ? -1f : 1f, 1f);
        Vector3 angles = new Vector3(0f, 0f, -90f * (rotateIndex % 4));
        if (isAnimate)
        {
            shape.DOLocalRotate(angles, 0.2f).onComplete = () => {
                if (callback != null)
                {
                    callback();
                }
            };
        }
        else
        {
            shape.localEulerAngles = angles;
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Shows the points a seat just gained above its head; the score label takes the bean's score,
    /// which the caller has already raised.
    /// </summary>
    private void PlayerAddScore(int seatNum, int score)
    {
        BearsPark_PlayerControl player = players[seatNum];
        player.scoreLabel.text = player.bean.score.ToString();
        GameObject scoreObj = Instantiate(Prefab_Score);
        scoreObj.transform.SetParent(layer_activeShow, false);
        scoreObj.transform.position = player.headIconImage.transform.position;
        scoreObj.GetComponent<Text>().text = "+" + score;
        scoreObj.transform.DOMoveY(scoreObj.transform.position.y + 50f, 1f).onComplete = () => {
            Destroy(scoreObj);
        };
    }

    //---------------------资源----------------------//

    /// <summary>
    /// Sparks on the squares whose rewards can now be taken, and their badges on the pile
    /// buttons; the player then chooses from canChooseResource.
    /// </summary>
    private void ShowCoveredResources(BearsPark_PlayerControl playerControl, List<BearsPark_MapPiceBean> pices)
    {
        actionType = BearsPark_PlayerActionState.ChooseResource;
        soundPlayer.playSound(sound_aResource);
        foreach (var piceBean in pices)
        {
            foreach (var pice in playerControl.mapPiceControls)
            {
                if (pice.bean == piceBean)
                {
                    GameObject spark = Instantiate(Prefab_Spark);
                    spark.transform.position = pice.transform.position;
                    Destroy(spark, 1f);
                    break;
                }
            }
        }
        RemoveResourceNums();
    }

    /// <summary>
    /// One more reward of type on its badge: 1 to 3 on the three card piles, 4 on the maps.
    /// </summary>
    private void ChangeResourceNum(int type)
    {
        GameObject num = null;
        Text text = null;
        switch (type)
        {
            case 1:
                num = numCard1;
                text = text_numCard1;
                break;
            case 2:
                num = numCard2;
                text = text_numCard2;
                break;
            case 3:
                num = numCard3;
                text = text_numCard3;
                break;
            case 4:
                num = numMap;
                text = text_numMap;
                break;
            default:
                return;
        }
        int count = num.activeSelf ? int.Parse(text.text) : 0;
        text.text = (count + 1).ToString();
        num.SetActive(true);
    }

    /// <summary>
    /// Clears the badges and draws them again from the rewards still in canChooseResource.
    /// </summary>
    private void RemoveResourceNums()
    {
        numCard1.SetActive(false);
        numCard2.SetActive(false);
        numCard3.SetActive(false);
        numMap.SetActive(false);
        if (canChooseResource != null)
        {
            foreach (int code in canChooseResource)
            {
                ChangeResourceNum(code);
            }
        }
    }

    //---------------------地图缩放----------------------//

    /// <summary>
    /// The parked scale of a seat's board: the further its maps reach from (0,0), the smaller it
    /// is kept, so the whole board stays in its place.
    /// </summary>
    private void RefreshMapScale(int seatNum)
    {
        BearsPark_PlayerControl player = players[seatNum];
        int maxCell = 0;
        foreach (var map in player.bean.finishedMaps)
        {
            if (map.placeXy == null)
            {
                continue;
            }
            maxCell = Mathf.Max(maxCell, Mathf.Abs(map.placeXy[0]), Mathf.Abs(map.placeXy[1]));
        }
        player.scale_hold = player.scale_init / (1 + maxCell);
    }

    private Tweener ScaleMap(int seatNum)
    {
        BearsPark_PlayerControl player = players[seatNum];
        Transform map = transform_playersMaps[seatNum];
        if (seatNum == watchSeat)
        {
            return map.DOScale(map.localScale, 0.5f);
        }
        return map.DOScale(player.scale_hold, 0.5f);
    }

    //---------------------结算----------------------//

    /// <summary>
    /// 显示游戏结果. The first entry is the winner; the win sound plays when that is this user.
    /// </summary>
    private void ShowGameOver(BearsPark_GameOverBean gameOverBean)
    {
        hasGameOver = true;
        timeNow = 0f;
        foreach (var player in players)
        {
            player.ChangePlayerTurnState(false);
        }

        List<PlayerGameResult> gameResult = new List<PlayerGameResult>();
        for (int i = 0; i < gameOverBean.players.Count; i++)
        {
            BearsPark_GameOverPlayerBean playerBean = gameOverBean.players[i];
            if (i == 0)
            {
                if (playerBean.playerId == NetManager.Instance().userData.userid || meSeat == -1)
                {
                    soundPlayer.playSound(sound_victory);
                }
                else
                {
                    soundPlayer.playSound(sound_fail);
                }
            }
            gameResult.Add(new PlayerGameResult()
            {
                userid = playerBean.playerId,
                sortnum = i + 1,
                nickname = playerBean.nickname,
                avatarUrl = (playerBean.skinUrlList != null && playerBean.skinUrlList.Count > 0) ? playerBean.skinUrlList[0] : playerBean.iconUrl,
                score = playerBean.score,
                addExp = playerBean.addExp,
                addGold = playerBean.addGold,
                addStanding = playerBean.addStanding
            });
        }

        CommonFunc.ShowGameOverDlg("Root/UI/Canvas/UI", BearsPark_GameSettingControl.Instance().mode == GameMode.Online, gameOverBean.useStep, gameResult, gameOverBean.useTimeSeconds, () => {
            Btn_Continue_Click();
        });
    }
}
