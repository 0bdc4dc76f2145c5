//熊熊公园
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using DG.Tweening;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class BearsPark_GameControl : AlvaraNormalGameControl
{

    //---------------------引导逻辑----------------------//

    public void ShowGuidePage(int pageIndex)
    {
        // Reset first, so the page's saved state loads onto empty boards, seats and card piles.
        // SetUpGuidePlayers then fills seats 0 and 1 before RecoverDatas reads them. The old page
        // is hidden before the new one replaces it, so only one page is ever active.
        ResetSingleGame();
        ChangeWatcher(meSeat);
        SetUpGuidePlayers();
        if (ParentGameObjec != null)
        {
            ParentGameObjec.SetActive(false);
        }
        // Guide pages are the children of guideView in order, and guideDatas holds the JSON state
        // for each page at the same index. Page 2 is the third child and reads guideDatas[2].
        ParentGameObjec = guideView.transform.GetChild(pageIndex).gameObject;
        ParentGameObjec.SetActive(true);
        guideIndex = pageIndex;
        BearsPark_RecoverBean bean = JsonMapper.ToObject<BearsPark_RecoverBean>(guideDatas[pageIndex]); ;
        // RecoverDatas rebuilds the board from the deserialized bean. ShowGuideStep(0) then shows
        // the first step, and it needs ParentGameObjec to be set already.
        RecoverDatas(bean);
        ShowGuideStep(0);
    }

    public void ShowGuideStep(int stepIndex)
    {
        // The current step is hidden before anything else, so a call with -1 only hides it.
        // ChildGameObjec still points at that hidden object, and hiding it again on the next call
        // does no harm.
        if (ChildGameObjec != null)
        {
            ChildGameObjec.SetActive(false);
        }
        if (stepIndex == -1)
        {
            return;
        }
        // Steps are children of the active page in order, so a step index is only valid within the
        // page that ShowGuidePage set.
        ChildGameObjec = ParentGameObjec.transform.GetChild(stepIndex).gameObject;
        ChildGameObjec.SetActive(true);
        guideStep = stepIndex;
    }

    void ShowGuideGameOver()
    {
        // The guide result always uses players 0 and 1 as SetUpGuidePlayers filled them. The loop
        // runs downward, so seat 1 (score 86) is added before seat 0 (score 62).
        List<BearsPark_GameOverPlayerBean> beans = new List<BearsPark_GameOverPlayerBean>();
        for (int i = 1; i > -1; i--)
        {
            var playerBean = players[i].bean;
            BearsPark_GameOverPlayerBean overBean = new BearsPark_GameOverPlayerBean
            {
                playerId = playerBean.playerId,
                nickname = playerBean.nickname,
                iconUrl = playerBean.iconUrl,
                isVip = playerBean.isVip,
                skinUrlList = playerBean.skinUrlList
            };
            if (i == 0)
            {
                overBean.score = 62;
            }
            else
            {
                overBean.score = 86;
            }
            beans.Add(overBean);
        }
        // A fixed zero time and step count are shown because the guide never plays a real match.
        BearsPark_GameOverBean gameOverBean = new BearsPark_GameOverBean
        {
            useTime = "0秒",
            useStep = 0,
            players = beans
        };
        ShowGameOver(gameOverBean);
    }

    //---------------------单机逻辑----------------------//

    void StartSingleGame(bool isRestart)
    {
        // UnityEngine.Random.Range with int arguments leaves out the maximum, so playerNum 3 gives
        // a seat of 0, 1 or 2.
        meSeat = UnityEngine.Random.Range(0, BearsPark_GameSettingControl.Instance().playerNum);
        watchSeat = meSeat; ;
        // InitGameScene destroys the player objects that are not needed for playerNum. It runs
        // only on the first start, because on a restart those objects are already gone and the
        // lists are already trimmed.
        if (!isRestart)
        {
            InitGameScene();
        }
        // The seat lists are rotated before the watcher is set and before the master starts, so
        // views and beans agree on list positions.
        MoveSelfSeat();
        ChangeWatcher(meSeat);
        // The master sends its messages back through ReceiveMessage, the same path a server
        // message would take. The player list must be built before StartMaster, because
        // CreateSingleGamePlayers also fills the seat views.
        singleMaster = new BearsPark_Master
        {
            callback_SendMsg = new Action<string>(ReceiveMessage),
            mode = 1
        };
        singleMaster.StartMaster(CreateSingleGamePlayers());
    }

    void ResetSingleGame()
    {
        // Clearing hasGameOver and every piece list lets the same scene host a new game or a guide
        // page without reloading.
        hasGameOver = false;
        wcCardBeans = null;
        playgroundBeans = null;
        foodStreetBeans = null;
        riverBeans = null;
        houses_bjxBeans = null;
        houses_xmBeans = null;
        houses_gbxBeans = null;
        houses_wwxBeans = null;
        fenceBeans = null;
        coverPices = null;
        // Each map root keeps placed content under children 0 and 1. Destroy is deferred to the
        // end of the frame, so the children stay in place while the loop runs and GetChild(k) with
        // a count taken once still reaches every child.
        for (int i = 0; i < players.Count; i++)
        {
            Transform obj = transform_playersMaps[i];
            var childCount = obj.GetChild(0).childCount;
            for (int k = 0; k < childCount; k++)
            {
                Destroy(obj.GetChild(0).GetChild(k).gameObject);
            }
            childCount = obj.GetChild(1).childCount;
            for (int j = 0; j < childCount; j++)
            {
                Destroy(obj.GetChild(1).GetChild(j).gameObject);
            }
            BearsPark_PlayerControl player = players[i];
            player.ResetPlayer();
            // position_init and scale_init were recorded by InitGameScene, so each board returns
            // to where it was first laid out.
            obj.position = player.position_init;
            obj.localScale = player.scale_init;
        }
        foreach (var obj in scoreCards)
        {
            Destroy(obj);
        }
        foreach (var list in goldCards)
        {
            foreach (var obj in list)
            {
                Destroy(obj);
            }
        }
        RefreshCardsView();
        // ResetSelfSeat runs after the per-seat loop, so each map is still paired with its player
        // while the loop clears them. It then undoes the rotation from MoveSelfSeat, and restores
        // list order before the next start rotates again.
        ResetSelfSeat();
        ResetMessagesHolder();
    }

    void InitGameScene()
    {
        // removeIndex picks which list entries go. With 1 the last entries are removed, and with 2
        // the second-to-last ones are.
        int removeIndex = meSeat == -1 ? 1 : 2;//测试用
        // Case 2 removes two seats and case 3 removes one. Any other count keeps every seat
        // already in the scene.
        switch (BearsPark_GameSettingControl.Instance().playerNum)
        {
            case 2:
                // With four seats, removeIndex 2 and playerNum 2, the first pass removes index 2,
                // leaving seats 0, 1 and 3. The second pass then removes index 1, leaving seats 0
                // and 3.
                BearsPark_PlayerControl player = players[players.Count - removeIndex];
                players.Remove(player);
                Destroy(player.gameObject);
                // The map is removed by the same index as the player, so players[i] and
                // transform_playersMaps[i] stay paired. Every later loop relies on that pairing.
                Transform map = transform_playersMaps[transform_playersMaps.Count - removeIndex];
                transform_playersMaps.Remove(map);
                Destroy(map.gameObject);

                player = players[players.Count - removeIndex];
                players.Remove(player);
                Destroy(player.gameObject);
                map = transform_playersMaps[transform_playersMaps.Count - removeIndex];
                transform_playersMaps.Remove(map);
                Destroy(map.gameObject);
                break;
            case 3:
                player = players[players.Count - removeIndex];
                players.Remove(player);
                Destroy(player.gameObject);
                // This index is taken from transform_playersMaps.Count, so the removed map root
                // matches the removed player slot.
                map = transform_playersMaps[transform_playersMaps.Count - removeIndex];
                transform_playersMaps.Remove(map);
                Destroy(map.gameObject);
                break;
        }
        var num = players.Count;
        // This loop runs after trimming, so callbacks and layout are set only on seats that stay.
        for (int i = 0; i < num; i++)
        {
            Transform obj = transform_playersMaps[i];
            BearsPark_PlayerControl player = players[i];
            player.clickCallBack = new Action<BearsPark_PlayerControl>(ClickPlayer);
            player.clickMapCallBack = new Action<int>(Btn_ClickMap);
            // transform_map holds a screen-space anchor, so the camera turns it into a world point
            // for the board.
            Vector3 position = MainCamera.ScreenToWorldPoint(player.transform_map.position);
            // The board is placed 2 units nearer on z than it was, which keeps it in front of what
            // sits at its old depth.
            position.z = obj.position.z - 2;
            obj.position = position;
            // The init values are used by ResetSingleGame to restore the board. The hold values
            // start equal to them.
            player.position_init = position;
            player.scale_init = obj.localScale;
            player.position_hold = position;
            player.scale_hold = obj.localScale;
        }
    }

    void MoveSelfSeat()
    {
        // The front entry moves to the back players.Count - 1 - meSeat times. With four seats and
        // meSeat 1 it runs twice, so 0,1,2,3 becomes 1,2,3,0 and then 2,3,0,1, which puts seat 1
        // last.
        for (int i = 0; i < players.Count - 1 - meSeat; i++)
        {
            BearsPark_PlayerControl temp = players[0];
            players.Remove(temp);
            players.Add(temp);
            // Maps rotate in step with players so index pairing holds.
            Transform tempTransform = transform_playersMaps[0];
            transform_playersMaps.Remove(tempTransform);
            transform_playersMaps.Add(tempTransform);
        }
    }

    void ResetSelfSeat()
    {
        // The loop runs the same number of times as in MoveSelfSeat, but moves the last entry to
        // the front. That reverses the rotation: 2,3,0,1 becomes 1,2,3,0 and then 0,1,2,3.
        for (int i = players.Count - 1; i > meSeat; i--)
        {
            BearsPark_PlayerControl temp = players[players.Count - 1];
            players.Remove(temp);
            players.Insert(0, temp);
            // Insert has already put players back to full length, so players.Count - 1 is still
            // the last index of the map list.
            Transform tempTransform = transform_playersMaps[players.Count - 1];
            transform_playersMaps.Remove(tempTransform);
            transform_playersMaps.Insert(0, tempTransform);
        }
    }

    void SetUpGameData(BearsPark_GameBean gameBean)
    {
        // Every list is stored before SetUpGameObjects runs, because that method reads
        // scoreCardBeans and goldCardBeansList.
        wcCardBeans = gameBean.wcCards;
        playgroundBeans = gameBean.playgrounds;
        foodStreetBeans = gameBean.foodStreets;
        riverBeans = gameBean.rivers;
        houses_bjxBeans = gameBean.houses_bjx;
        houses_xmBeans = gameBean.houses_xm;
        houses_gbxBeans = gameBean.houses_gbx;
        houses_wwxBeans = gameBean.houses_wwx;
        fenceBeans = gameBean.fences;
        maps1Beans = gameBean.maps1;
        maps2Beans = gameBean.maps2;
        scoreCardBeans = gameBean.scoreCards;
        goldCardBeansList = gameBean.goldCardBeansList;
        SetUpGameObjects();
    }

    void SetUpGameObjects()
    {
        // Every score card is stacked on the same anchor, transform_socre, in bean order. A long
        // press and a release are routed to the same handlers the gold cards use for release.
        foreach (var bean in scoreCardBeans)
        {
            var obj = CreateAUIScoreCard(bean);
            BearsPark_ScoreCardControl scoreCard = obj.GetComponent<BearsPark_ScoreCardControl>();
            scoreCard.downTouchCallback = new Action(LongTouchScoreCard);
            scoreCard.touchUpCallback = new Action(UpFromGoldCard);
            // SetParent with false keeps local values. The world position is then set directly, so
            // the prefab's own offset does not matter.
            obj.transform.SetParent(layer_activeShow, false);
            obj.transform.position = transform_socre.position;
            scoreCards.Add(obj);
        }
        // Pile i of goldCardBeansList goes to anchor transform_golds[i] and list goldCards[i], so
        // both need at least as many entries as there are piles.
        for (int i = 0; i < goldCardBeansList.Count; i++)
        {
            List<BearsPark_GoldCardBean> beans = goldCardBeansList[i];
            for (int j = 0; j < beans.Count; j++)
            {
                var bean = beans[j];
                GameObject obj = CreateAGoldCard(bean);
                BearsPark_GoldCardControl goldCard = obj.GetComponent<BearsPark_GoldCardControl>();
                // The pile index is stored on the card, so LongTouchGoldCard learns which pile was
                // pressed.
                goldCard.index = i;
                goldCard.downTouchCallback = new Action<int>(LongTouchGoldCard);
                goldCard.touchUpCallback = new Action(UpFromGoldCard);
                obj.transform.SetParent(layer_activeShow, false);
                obj.transform.position = transform_golds[i].position;
                goldCards[i].Add(obj);
            }
        }
    }

    GameObject CreateAMap(BearsPark_MapBean theMapBean)
    {
        var obj = GameObject.Instantiate(Prefab_Map);
        BearsPark_MapControl map = obj.GetComponent<BearsPark_MapControl>();
        List<BearsPark_MapPiceBean> mapPices = theMapBean.pices;
        for (int i = 0; i < mapPices.Count; i++)
        {
            var mapPice = mapPices[i];
            if (mapPice.actionType != 0)
            {
                // Cells use index x - 4·y; for example xy (1, -2) gives 1 + 8 = 9. actionType 0
                // leaves the cell as it is. Any other value n uses resourceSprites[n - 1].
                map.theResoucesSpriteRender[mapPice.xy[0] - mapPice.xy[1] * 4].sprite = resourceSprites[mapPice.actionType - 1];
            }
        }
        map.bean = theMapBean;
        return obj;
    }

    GameObject CreateAUIMap(BearsPark_MapBean theMapBean)
    {
        var obj = GameObject.Instantiate(Prefab_Map_UI);
        List<BearsPark_MapPiceBean> mapPices = theMapBean.pices;
        for (int i = 0; i < mapPices.Count; i++)
        {
            var mapPice = mapPices[i];
            if (mapPice.actionType != 0)
            {
                // The UI map uses the same cell index as CreateAMap, but its cells are child
                // objects. They must be shown before their image is set.
                Transform child = obj.transform.GetChild(mapPice.xy[0] - mapPice.xy[1] * 4);
                child.gameObject.SetActive(true);
                child.GetComponent<Image>().sprite = resourceSprites[mapPice.actionType - 1];
            }
        }
        return obj;
    }

    GameObject CreateAUICard(BearsPark_CardBean cardBean)
    {
        var obj = GameObject.Instantiate(Prefab_Card_UI);
        BearsPark_CardUIControl card = obj.GetComponent<BearsPark_CardUIControl>();
        switch (cardBean.type)
        {
            // Types 5 to 8 have their own sprite arrays for scores of 2 and up, starting at index
            // score - 2. Type 5 with score 3 uses bjxHouseSprites_UI[1], while score 1 or less
            // falls back to cardSprites_UI[4].
            case 5:
                if (cardBean.score > 1)
                {
                    card.theImage.sprite = bjxHouseSprites_UI[cardBean.score - 2];
                }
                else
                {
                    card.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                }
                break;
            case 6:
                if (cardBean.score > 1)
                {
                    card.theImage.sprite = xmHouseSprites_UI[cardBean.score - 2];
                }
                else
                {
                    card.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                }
                break;
            case 7:
                if (cardBean.score > 1)
                {
                    card.theImage.sprite = gbxHouseSprites_UI[cardBean.score - 2];
                }
                else
                {
                    card.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                }
                break;
            case 8:
                if (cardBean.score > 1)
                {
                    card.theImage.sprite = wwxHouseSprites_UI[cardBean.score - 2];
                }
                else
                {
                    card.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                }
                break;
            default:
                // Every other type takes its sprite from cardSprites_UI at index type - 1.
                card.theImage.sprite = cardSprites_UI[cardBean.type - 1];
                break;
        }
        card.bean = cardBean;
        return obj;
    }

    GameObject CreateACard(int seatNum, BearsPark_CardBean cardBean, int type)
    {
        BearsPark_PlayerBean playerBean = players[seatNum].bean;
        // With a null bean, the card is taken from the player's hand. Types 1 to 8 take the first
        // card of their own list. Any other type takes the first matching card in cards_fence.
        if (cardBean == null)
        {
            switch (type)
            {
                case 1:
                    cardBean = playerBean.cards_wc[0];
                    break;
                case 2:
                    cardBean = playerBean.cards_playerground[0];
                    break;
                case 3:
                    cardBean = playerBean.cards_foodStreet[0];
                    break;
                case 4:
                    cardBean = playerBean.cards_river[0];
                    break;
                case 5:
                    cardBean = playerBean.cards_bjx[0];
                    break;
                case 6:
                    cardBean = playerBean.cards_xm[0];
                    break;
                case 7:
                    cardBean = playerBean.cards_gbx[0];
                    break;
                case 8:
                    cardBean = playerBean.cards_wwx[0];
                    break;
                default:
                    foreach (var bean in playerBean.cards_fence)
                    {
                        if (bean.type == type)
                        {
                            cardBean = bean;
                            break;
                        }
                    }
                    break;
            }
        }
        // The prefab is picked by the bean's own type, not by the type argument, and index type -
        // 1 is used.
        var card = GameObject.Instantiate(Prefab_Cards[cardBean.type - 1]);
        BearsPark_CardControl cardControl = card.GetComponent<BearsPark_CardControl>();
        // A score of 0 keeps the prefab's score sprite. Score n uses numSprites[n - 1], so score 1
        // uses the first sprite.
        if (cardBean.score > 0)
        {
            cardControl.theScoreSpriteRender.sprite = numSprites[cardBean.score - 1];
        }
        cardControl.bean = cardBean;
        return card;
    }

    GameObject CreateAScoreCard(BearsPark_ScoreCardBean theScoreCardBean)
    {
        var card = GameObject.Instantiate(Prefab_ScoreCard);
        SpriteRenderer sr = card.transform.GetChild(0).GetComponent<SpriteRenderer>();
        // Scores start at 1, so numSprites[0] shows a score of 1. The same rule holds for the UI
        // score card below.
        sr.sprite = numSprites[theScoreCardBean.score - 1];
        return card;
    }

    GameObject CreateAUIScoreCard(BearsPark_ScoreCardBean theScoreCardBean)
    {
        var card = GameObject.Instantiate(Prefab_ScoreCard_UI);
        Image img = card.transform.GetChild(0).GetComponent<Image>();
        img.sprite = numSprites[theScoreCardBean.score - 1];
        return card;
    }

    GameObject CreateAGoldCard(BearsPark_GoldCardBean theGoldCardBean)
    {
        var card = GameObject.Instantiate(Prefab_GoldCard_UI);
        Image img = card.GetComponent<Image>();
        // The type picks the background sprite at index type - 1, and the child text shows the
        // score as a number.
        img.sprite = goldSprites_UI[theGoldCardBean.type - 1];
        Text text = card.transform.GetChild(0).GetComponent<Text>();
        text.text = theGoldCardBean.score.ToString();
        return card;
    }

    GameObject CreateAChooseCard(BearsPark_CardBean theCardBean, int countNum)
    {
        var card = GameObject.Instantiate(Prefab_ChooseCard);
        BearsPark_CardChooseControl cardControl = card.GetComponent<BearsPark_CardChooseControl>();
        cardControl.clickCallBack = new Action<BearsPark_CardChooseControl>(ClickAChoosedCard);
        // Sprites are chosen by the same rules as CreateAUICard.
        switch (theCardBean.type)
        {
            case 5:
                if (theCardBean.score > 1)
                {
                    cardControl.theImage.sprite = bjxHouseSprites_UI[theCardBean.score - 2];
                }
                else
                {
                    cardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                }
                break;
            case 6:
                if (theCardBean.score > 1)
                {
                    cardControl.theImage.sprite = xmHouseSprites_UI[theCardBean.score - 2];
                }
                else
                {
                    cardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                }
                break;
            case 7:
                if (theCardBean.score > 1)
                {
                    cardControl.theImage.sprite = gbxHouseSprites_UI[theCardBean.score - 2];
                }
                else
                {
                    cardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                }
                break;
            case 8:
                if (theCardBean.score > 1)
                {
                    cardControl.theImage.sprite = wwxHouseSprites_UI[theCardBean.score - 2];
                }
                else
                {
                    cardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                }
                break;
            default:
                cardControl.theImage.sprite = cardSprites_UI[theCardBean.type - 1];
                break;
        }
        // The count badge is shown only when more than one copy is grouped. A count of 1 or less
        // leaves it as the prefab has it.
        if (countNum > 1)
        {
            cardControl.bg_num.SetActive(true);
            cardControl.text_num.text = countNum.ToString();
        }
        cardControl.bean = theCardBean;
        return card;
    }

    GameObject CreateAChooseMap(BearsPark_MapBean theMapBean, int mapIndex)
    {
        var map = GameObject.Instantiate(Prefab_ChooseMap);
        BearsPark_MapChooseControl mapControl = map.GetComponent<BearsPark_MapChooseControl>();
        mapControl.clickCallBack = new Action<BearsPark_MapChooseControl>(ClickTheMap);

        mapControl.bean = theMapBean;
        // mapIndex goes back to ClickTheMap together with the bean, so the handler can tell which
        // offered map was chosen.
        mapControl.mapIndex = mapIndex;
        var theResourcesImage = mapControl.theResourcesImage;
        foreach (var pice in theMapBean.pices)
        {
            if (pice.actionType != 0)
            {
                // Uses the same cell index x - 4·y as the other map builders. The image is shown
                // first and then given its resource sprite.
                theResourcesImage[pice.xy[0] - pice.xy[1] * 4].gameObject.SetActive(true);
                theResourcesImage[pice.xy[0] - pice.xy[1] * 4].sprite = resourceSprites[pice.actionType - 1];
            }
        }
        return map;
    }

    void SetUpGuidePlayers()
    {
        // In the guide, seat 1 shows the local user's own profile under the fixed id -1000, and
        // seat 0 is a robot with id 0. Both use the first skin URL as the head icon, so
        // skinUrlList must not be empty.
        var other = players[1];
        BearsPark_PlayerBean otherBean = new BearsPark_PlayerBean
        {
            playerId = -1000,
            nickname = NetManager.Instance().userData.nickname,
            seatNum = 1,
            isVip = NetManager.Instance().userData.isvip,
            skinUrlList = NetManager.Instance().userData.wearedUrlList,
            iconUrl = NetManager.Instance().userData.iconurl,
        };
        other.bean = otherBean;
        other.nicknameLabel.text = otherBean.nickname;
        other.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(otherBean.skinUrlList[0], other.headIconImage);
        other.vip.SetActive(otherBean.isVip);
        // Seat sprites are set by list position, because ShowGuidePage does not rotate seats.
        other.seatNum.sprite = seatNumSprites[1];

        var me = players[0];
        BearsPark_PlayerBean meBean = new BearsPark_PlayerBean
        {
            isrobot = true,
            playerId = 0,
            nickname = "机器人1号",
            seatNum = 0,
            skinUrlList = new List<string> { "http://assets.example/wao/skin/base.png" },
        };
        me.bean = meBean;
        me.nicknameLabel.text = meBean.nickname;
        me.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(meBean.skinUrlList[0], me.headIconImage);
        me.vip.SetActive(meBean.isVip);
        me.seatNum.sprite = seatNumSprites[0];
    }

    List<AlvaraBasePlayerBean> CreateSingleGamePlayers()
    {
        List<AlvaraBasePlayerBean> playerBeans = new List<AlvaraBasePlayerBean>();
        // Each seat gets two separate beans with the same values. The base bean goes into the list
        // that is returned for the master, and the BearsPark bean drives the seat's view.
        for (int i = 0; i < players.Count; i++)
        {
            BearsPark_PlayerControl player = players[i];
            // The seat whose list index equals meSeat gets the local user's data, and every other
            // seat gets a robot.
            if (i == meSeat)
            {
                AlvaraBasePlayerBean meBean = new AlvaraBasePlayerBean
                {
                    playerId = NetManager.Instance().userData.userid,
                    nickname = NetManager.Instance().userData.nickname,
                    seatNum = i,
                    isVip = NetManager.Instance().userData.isvip,
                    skinUrlList = NetManager.Instance().userData.wearedUrlList,
                    iconUrl = NetManager.Instance().userData.iconurl
                };
                playerBeans.Add(meBean);
                BearsPark_PlayerBean mePlayerBean = new BearsPark_PlayerBean
                {
                    playerId = NetManager.Instance().userData.userid,
                    nickname = NetManager.Instance().userData.nickname,
                    seatNum = i,
                    isVip = NetManager.Instance().userData.isvip,
                    skinUrlList = NetManager.Instance().userData.wearedUrlList,
                    iconUrl = NetManager.Instance().userData.iconurl
                };
                player.bean = mePlayerBean;
                player.nicknameLabel.text = mePlayerBean.nickname;
                player.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(mePlayerBean.skinUrlList[0], player.headIconImage);
                player.vip.SetActive(mePlayerBean.isVip);
            }
            else
            {
                // Robots use their seat index as playerId and seat index + 1 in the nickname, so
                // seat 2 shows the number 3.
                AlvaraBasePlayerBean botBean = new AlvaraBasePlayerBean
                {
                    isrobot = true,
                    playerId = i,
                    nickname = "机器人" + (i + 1) + "号",
                    seatNum = i,
                    skinUrlList = new List<string> { "http://assets.example/wao/skin/base.png" },
                };
                playerBeans.Add(botBean);
                BearsPark_PlayerBean playerBean = new BearsPark_PlayerBean
                {
                    isrobot = true,
                    playerId = i,
                    nickname = "机器人" + (i + 1) + "号",
                    seatNum = i,
                    skinUrlList = new List<string> { "http://assets.example/wao/skin/base.png" },
                };
                player.bean = playerBean;
                player.nicknameLabel.text = playerBean.nickname;
                player.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.skinUrlList[0], player.headIconImage);
                player.vip.SetActive(playerBean.isVip);
            }
            // Seat sprites follow list position i, which is also the seatNum written into both
            // beans.
            player.seatNum.sprite = seatNumSprites[i];
        }
        return playerBeans;
    }

    //---------------------多人逻辑----------------------//

    public void RefreshOnlineGamePlayers()
    {
        //遍历所有玩家数据，更新显示
        foreach (var roomMemberData in NetManager.Instance().userData.roomMemberDataList)
        {
            //初始化玩家
            BearsPark_PlayerBean playerBean = new BearsPark_PlayerBean
            {
                playerId = roomMemberData.userid,
                nickname = roomMemberData.nickName,
                iconUrl = roomMemberData.iconUrl,
                seatNum = roomMemberData.seatNum,
                offLine = roomMemberData.offLine,
                skinUrlList = roomMemberData.skinUrlList,
                isVip = roomMemberData.isvip
            };
            // Each room member is written into the seat given by its seatNum. Seats with no member
            // keep their current bean.
            RefreshplayerState(playerBean);
        }
    }

    void RefreshplayerState(BearsPark_PlayerBean playerBean)
    {
        //刷新
        BearsPark_PlayerControl player = players[playerBean.seatNum];
        // Fields are copied into the existing bean instead of replacing it, so other code that
        // holds the same bean sees the changes.
        player.bean.playerId = playerBean.playerId;
        player.bean.nickname = playerBean.nickname;
        player.bean.iconUrl = playerBean.iconUrl;
        player.bean.seatNum = playerBean.seatNum;
        player.bean.offLine = playerBean.offLine;
        player.bean.skinUrlList = playerBean.skinUrlList;
        player.bean.isVip = playerBean.isVip;

        player.seatNum.sprite = seatNumSprites[playerBean.seatNum];
        player.nicknameLabel.text = playerBean.nickname;
        player.vip.SetActive(playerBean.isVip);
        // The first skin URL is used for the head icon, so an empty skinUrlList would fail here.
        // The offline flag follows offLine on every refresh.
        player.headIconImage.GetComponent<AsyncImageDownload>().SetAsyncImage(playerBean.skinUrlList[0], player.headIconImage);
        player.offLineFlag.SetActive(playerBean.offLine);
    }

    void ClickCardUI(BearsPark_CardBean cardBean)
    {
        // In guide mode a card click is accepted only on pages 1 and 2 at step 0, and it moves on
        // to step 1. Any other page or step ignores the click.
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            if (guideIndex == 1)
            {
                if (guideStep == 0)
                {
                    ShowGuideStep(1);
                }
                else
                {
                    return;
                }
            }
            else if (guideIndex == 2)
            {
                if (guideStep == 0)
                {
                    ShowGuideStep(1);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        // Outside that check, the click has an effect only while the player may act.
        if (actionType != BearsPark_PlayerActionState.CanAction) return;
        soundPlayer.playSound(sound_sendResource);
        // Only one card is held at a time. An earlier one is deleted before a new card is made
        // from the player's hand.
        if (createCard_hold != null)
        {
            DeleteCardHold();
        }
        // The null bean makes CreateACard take the first card of this type from the hand of the
        // player at players[meSeat].
        var card = CreateACard(meSeat, null, cardBean.type);
        createCard_hold = card.GetComponent<BearsPark_CardControl>();
        // The held card starts unturned, with its cells worked out for turn 0 as the fit check
        // reads them.
        BearsPark_Tool.ChangeCardBeanForRotateCard(createCard_hold.bean, 0);
        createCard_hold.ShowHelpLight(true);
        createCard_hold.theCollider.enabled = true;
        card.transform.SetParent(transform.GetChild(0), false);
        Vector3 pos = card.transform.position;
        // The card is placed 0.2 units in front of transform_center's second child on z, so it
        // draws over the board.
        pos.z = transform_center.GetChild(1).position.z - 0.2f;
        card.transform.position = pos;

        createCard_hold.clickCallBack = new Action<BearsPark_CardControl>(ClickCard);
        createCard_hold.dragCallBack = new Action<Vector3>(DragCard);
        createCard_hold.sureCallBack = new Action(PutCardSureClick);
        createCard_hold.cancelCallBack = new Action(CancelCardClick);

        // actionBean_hold is the move under way for this held card, stored as actionType 4 with
        // the card's type.
        actionBean_hold = new BearsPark_ActionBean
        {
            seatNum = meSeat,
            playerId = NetManager.Instance().userData.userid,
            actionType = 4,
            cardType = cardBean.type
        };

        createCard_hold.btn_Cancel.SetActive(true);
        // The trigger entries are added in code on each new card. Each delegate reads the
        // createCard_hold field when the event fires, not the local card, so it acts on whichever
        // card is held at that time.
        EventTrigger theEventTrigger = createCard_hold.transform.GetChild(0).GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback = new EventTrigger.TriggerEvent();
        UnityAction<BaseEventData> callBack = new UnityAction<BaseEventData>(delegate (BaseEventData arg0) { createCard_hold.Touch_Down_Bind(arg0); });
        entry.callback.AddListener(callBack);
        theEventTrigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Drag;
        entry.callback = new EventTrigger.TriggerEvent();
        callBack = new UnityAction<BaseEventData>(delegate (BaseEventData arg0) { createCard_hold.Touch_Drag_Bind(arg0); });
        entry.callback.AddListener(callBack);
        theEventTrigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback = new EventTrigger.TriggerEvent();
        callBack = new UnityAction<BaseEventData>(delegate (BaseEventData arg0) { createCard_hold.Touch_Up_Bind(arg0); });
        entry.callback.AddListener(callBack);
        theEventTrigger.triggers.Add(entry);

        // The confirm and cancel buttons get click entries the same way and call the card's own
        // handlers, which then call PutCardSureClick and CancelCardClick.
        theEventTrigger = createCard_hold.btn_Sure.GetComponent<EventTrigger>();
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback = new EventTrigger.TriggerEvent();
        callBack = new UnityAction<BaseEventData>(delegate (BaseEventData arg0) { createCard_hold.Btn_Sure_Click(); });
        entry.callback.AddListener(callBack);
        theEventTrigger.triggers.Add(entry);

        theEventTrigger = createCard_hold.btn_Cancel.GetComponent<EventTrigger>();
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback = new EventTrigger.TriggerEvent();
        callBack = new UnityAction<BaseEventData>(delegate (BaseEventData arg0) { createCard_hold.Btn_Cancel_Click(); });
        entry.callback.AddListener(callBack);
        theEventTrigger.triggers.Add(entry);
    }

    void ClickCard(BearsPark_CardControl theCard)
    {
        soundPlayer.playSound(sound_rotateCard);
        int preIndex = theCard.bean.rotateIndex;
        // During the guide, page 1 moves to step 2 on a turn from index 6 and blocks the turn from
        // index 7. Page 2 does the same with indexes 0 and 1, which holds the card at the turn the
        // guide wants.
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            if (guideIndex == 1)
            {
                if (preIndex == 6)
                {
                    ShowGuideStep(2);
                }
                else if (preIndex == 7)
                {
                    return;
                }
            }
            else if (guideIndex == 2)
            {
                if (preIndex == 0)
                {
                    ShowGuideStep(2);
                }
                else if (preIndex == 1)
                {
                    return;
                }
            }
        }
        preIndex++;
        // Turns run from 0 to 11 and wrap, so one click from 11 goes back to 0.
        if (preIndex == 12)
        {
            preIndex = 0;
        }
        // The confirm button and highlights are hidden before the shape changes. They come back
        // only if the new shape still fits.
        createCard_hold.btn_Sure.SetActive(false);
        ShowHighlightMapPices(false);
        ChangeCardShape(createCard_hold, preIndex, true, () =>
        {
            createCard_hold.btn_Sure.SetActive(false);
            ShowHighlightMapPices(false);
            BearsPark_PlayerControl player = players[meSeat];
            List<BearsPark_MapPiceControl> pices = player.mapPiceControls;
            // After the change, the map cell nearest to the card's first cell is found by 2D
            // distance, so z depth is ignored. That cell anchors the fit check.
            BearsPark_MapPiceControl pice = pices[0];
            for (int i = 0; i < pices.Count; i++)
            {
                if (i != 0)
                {
                    BearsPark_MapPiceControl temp = pices[i];
                    if (Vector2.Distance(temp.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position) < Vector2.Distance(pice.transform.position, createCard_hold.transform.GetChild(0).GetChild(0).position))
                    {
                        pice = temp;
                    }
                }
            }
            coverFirstPice = pice;
            // JudgeCanPutCard returns the cells the card would cover, or null when it does not
            // fit. coverPices and coverFirstPice keep that result for the later confirm.
            coverPices = JudgeCanPutCard(createCard_hold, pice);
            if (coverPices != null)
            {
                createCard_hold.btn_Sure.SetActive(true);
                // The confirm button pops in, scaling from 0 to 1 over 0.2 seconds with DOTween.
                createCard_hold.btn_Sure.transform.localScale = Vector3.zero;
                createCard_hold.btn_Sure.transform.DOScale(1f, 0.2f);
                ShowHighlightMapPices(true);
            }
        });
    }
}
