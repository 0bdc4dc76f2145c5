/*
 * Animates a player taking a score card from the table, using up to three coroutines that Play
 * starts side by side on the given MonoBehaviour. The first flies a copy of the card to the
 * player's score card area and flips it face down. The second, only for coin numbers 1 and 2,
 * flies a gold or silver coin to the player's score, adds the points and refreshes the table
 * coins. The third thins and repacks the player's spice heap by what the card costs. The spice
 * coroutine calls eventOnAnimFinish1 and the card coroutine calls eventOnAnimFinish2. The table
 * state before the action is read from the game at construction; the state after comes from the
 * action data.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spice_AnimPickScoreCard
{
    public delegate void EventOnAnimFinish(int userid, Spice_ActionData actionData);
    public EventOnAnimFinish eventOnAnimFinish1 = null;
    public EventOnAnimFinish eventOnAnimFinish2 = null;
    public float costTime;

    private MonoBehaviour monoBehaviour = null;
    private int userid;
    private Spice_ActionData actionData;
    private int placeIndex;

    private Spice_TableData tableDataBefore;
    private Spice_TableData tableDataAfter;

    public Spice_AnimPickScoreCard(MonoBehaviour monoBehaviour,
        int userid, Spice_ActionData actionData, int placeIndex,
        EventOnAnimFinish eventOnAnimFinish1, EventOnAnimFinish eventOnAnimFinish2)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.actionData = actionData;
        this.placeIndex = placeIndex;
        this.eventOnAnimFinish1 = eventOnAnimFinish1;
        this.eventOnAnimFinish2 = eventOnAnimFinish2;

        // The snapshot is taken at construction, so this object must be built before the game's
        // table data is updated for this action; AnimCoinStart checks its gold coin count.
        tableDataBefore = Spice_Game.Instance().GetTableData();
        tableDataAfter = actionData.tableData;
    }

    /// <summary>
    /// The spice coroutine ends after about 1.2 s and the card coroutine fires its callback after
    /// about 2.2 s, so eventOnAnimFinish1 comes first. Neither callback waits for the coin part.
    /// </summary>
    public void Play()
    {
        if (actionData.coinNo == 1 || actionData.coinNo == 2)
        {
            monoBehaviour.StartCoroutine(AnimCoinStart());
        }
        monoBehaviour.StartCoroutine(AnimPickStart());
        monoBehaviour.StartCoroutine(AnimSpiceStart());
    }

    //监听个人资产栏
    private IEnumerator AnimPickStart()
    {
        Spice_AudioManager.Instance.PlayGame1AudioSource("music_pick_trader_card");
        Transform cvs = GameObject.Find("Canvas").transform;
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();

        Spice_TableScoreCard targetTableScoreCard = Spice_Game.Instance().panelTable.tableScoreCardList[placeIndex];
        // The real slot at placeIndex is hidden so that only the flying copy is seen leaving it.
        targetTableScoreCard.gameObject.SetActive(false);

        Transform transStart = targetTableScoreCard.transform;
        // Master and other players' panels use different paths. The master's card also ends
        // larger, at 0.44 against 0.29.
        Transform transEnd = isMasterUser ? Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Left/Right/ScoreCardSet")
            : Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Right/ScoreCardSet");

        GameObject objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableScoreCard);
        objectCard.transform.SetParent(cvs);
        objectCard.transform.position = transStart.position;
        objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);

        Spice_TableScoreCard tableScoreCard = objectCard.transform.GetComponent<Spice_TableScoreCard>();
        tableScoreCard.InitCommonCard(cardData.ID);

        // DOScale with one float tweens to a uniform local scale and replaces the scale set above.
        // The card pulses to 1.1 and back in 0.6 s.
        objectCard.transform.DOScale(1.1f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        objectCard.transform.DOScale(1.0f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        // The move and shrink run for 1.6 s. The first rotation takes 0.8 s to turn the card
        // edge-on at -90 degrees on Y.
        objectCard.transform.DOMove(transEnd.position, 1.6f);
        objectCard.transform.DOScale(isMasterUser ? 0.44f : 0.29f, 1.6f);
        objectCard.transform.DOLocalRotate(new Vector3(0, -90f, 0), 0.8f);
        yield return new WaitForSeconds(0.8f);

        // While the card is edge-on, its face is swapped for the card back and its details are
        // hidden, so the switch is not seen.
        objectCard.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetScoreCardBg();
        objectCard.transform.Find("Region").gameObject.SetActive(false);
        objectCard.transform.Find("Text").gameObject.SetActive(false);
        // A further -180 puts the card at the opposite edge-on angle, and the tween back to 0
        // turns the back face into view.
        objectCard.transform.Rotate(new Vector3(0, -180, 0));
        objectCard.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.8f);
        // Waiting 0.5 s and then fading for 0.3 s ends the card just as the 0.8 s rotation and the
        // 1.6 s move finish.
        yield return new WaitForSeconds(0.5f);

        objectCard.GetComponent<Image>().DOFade(0, 0.3f);
        objectCard.transform.Find("Text").GetComponent<Text>().DOFade(0, 0.3f);

        Transform transRegion = objectCard.transform.Find("Region");
        for (int i = 0; i < transRegion.childCount; i++)
        {
            transRegion.GetChild(i).GetComponent<Image>().DOFade(0, 0.3f);
        }
        yield return new WaitForSeconds(0.3f);
        GameObject.Destroy(objectCard);

        if (eventOnAnimFinish2 != null)
        {
            eventOnAnimFinish2(userid, actionData);
        }

        //积分快乐动画
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        // The celebration plays only if the panel has an "AnimScoreHappy" child. It is shown,
        // played once and hidden after 1.6 s.
        Transform transAnimScoreHappy = panelPlayer.transform.Find("AnimScoreHappy");
        if (transAnimScoreHappy != null)
        {
            transAnimScoreHappy.gameObject.SetActive(true);
            transAnimScoreHappy.GetComponent<Spice_Anim_Frame>().play_once(null);
            yield return new WaitForSeconds(1.6f);
            transAnimScoreHappy.gameObject.SetActive(false);
        }
    }

    //监听内存分数
    private IEnumerator AnimCoinStart()
    {
        Transform cvs = GameObject.Find("Canvas").transform;
        bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
        // Play starts this only for coin numbers 1 and 2, so false here means 2, the silver coin.
        bool isGoldCoin = actionData.coinNo == 1;
        Spice_AudioManager.Instance.PlayGame2AudioSource((isGoldCoin) ? "music_score_gold_coin" : "music_score_sliver_coin");

        Spice_PanelTable panelTable = Spice_Game.Instance().panelTable;
        // The condition reduces to "gold or placeIndex 0". A gold coin, or a silver coin taken
        // with the card at index 0, starts from the gold coin position. A silver coin with any
        // other index starts from the second silver position.
        Transform transStart = isGoldCoin || (!isGoldCoin && placeIndex == 0) ? panelTable.transPos0GoldCoin.Find("Image") : panelTable.transPos1SilverCoin.Find("Image");
        Transform transEnd = isMasterUser ? Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Left/Right/ScoreSet")
            : Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Right/ScoreSet");

        GameObject objectCoin = GameObject.Instantiate(Spice_PrefabsManager.Instance().animCoin);
        objectCoin.transform.SetParent(cvs);
        objectCoin.transform.position = transStart.position;
        objectCoin.transform.localScale = Vector3.Scale(objectCoin.transform.localScale, cvs.localScale);
        objectCoin.transform.GetComponent<Image>().sprite = actionData.coinNo == 1 ? Spice_SpriteManager.Instance().GetGoldCoinSprite() : Spice_SpriteManager.Instance().GetSilverCoinSprite();

        // The coin flies for 1.0 s, fades toward 0.2 alpha over the last 0.2 s, and is destroyed
        // at the 1.0 s mark.
        objectCoin.transform.DOMove(transEnd.position, 1.0f);
        yield return new WaitForSeconds(0.8f);

        objectCoin.GetComponent<Image>().DOFade(0.2f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        GameObject.Destroy(objectCoin);

        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);


        // Player data is changed here directly. Gold adds 3 points and one gold coin; silver adds
        // 1 point and one silver coin. The score display is then refreshed.
        if (actionData.coinNo == 1)
        {
            playerData.score += 3;
            playerData.goldCoin++;
        }
        else if (actionData.coinNo == 2)
        {
            playerData.score++;
            playerData.silverCoin++;
        }
        panelPlayer.UpdateScoreNum();

        // The table may have held exactly one gold coin before and the player took it. In that
        // case the silver coin first slides into the emptied place, and the coins refresh after
        // that 1 s. Otherwise the coins refresh at once from the after state.
        if (tableDataBefore.goldCoinNum == 1 && isGoldCoin)
        {
            // Yielding the IEnumerator makes Unity run the nested coroutine to completion before
            // this one continues.
            yield return AnimSilverCoinToGoldPlaceStart();
        }
        else
        {
            Spice_Game.Instance().panelTable.UpdateTableCoins(tableDataAfter, true);
        }
    }

    //监听银币移动至金币底位
    private IEnumerator AnimSilverCoinToGoldPlaceStart()
    {
        Transform transPos0GoldCoin = Spice_Game.Instance().panelTable.transPos0GoldCoin;
        Transform transPos0SilverCoin = Spice_Game.Instance().panelTable.transPos0SilverCoin;
        Transform transPos1SilverCoin = Spice_Game.Instance().panelTable.transPos1SilverCoin;

        // The gold position is hidden, and the real second silver coin transform itself is moved
        // onto the first silver position before the redraw.
        transPos0GoldCoin.gameObject.SetActive(false);
        transPos1SilverCoin.transform.DOMove(transPos0SilverCoin.position, 1.0f);
        yield return new WaitForSeconds(1.0f);
        Spice_Game.Instance().panelTable.UpdateTableCoins(tableDataAfter, true);
    }

    //监听香料移动至香料堆，并删除去掉的香料
    private IEnumerator AnimSpiceStart()
    {
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);

        // The spices kept per colour are the owned count minus the card's cost. Owned counts are
        // read when Play runs, so the player data must still hold the counts from before the
        // action. For example, owning 3 yellow and paying 2 keeps 1.
        Spice_SpiceGroup ownSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
        Spice_SpiceGroup needSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
        Spice_SpiceGroup tempSpiceGroup = new Spice_SpiceGroup();
        tempSpiceGroup.yellow_num = ownSpiceGroup.yellow_num - needSpiceGroup.yellow_num;
        tempSpiceGroup.red_num = ownSpiceGroup.red_num - needSpiceGroup.red_num;
        tempSpiceGroup.green_num = ownSpiceGroup.green_num - needSpiceGroup.green_num;
        tempSpiceGroup.brown_num = ownSpiceGroup.brown_num - needSpiceGroup.brown_num;

        List<Spice_AnimSpiceObject> allObjectSpiceList = AppearOldObjectSpices();
        List<Spice_AnimSpiceObject> removeObjectSpiceList = new List<Spice_AnimSpiceObject>();
        List<Spice_AnimSpiceObject> remainObjectSpiceList = new List<Spice_AnimSpiceObject>();
        // Objects arrive in colour blocks, and the first N of each colour are kept, where N is
        // that colour's remainder; the rest are removed. For example, 3 yellow and 2 red with a
        // cost of 2 yellow keeps yellow 0 and both reds, and removes yellows 1 and 2. A remainder
        // of zero or less removes the whole colour.
        for (int i = 0; i < allObjectSpiceList.Count; i++)
        {
            Spice_AnimSpiceObject animSpiceObject = allObjectSpiceList[i];
            if (tempSpiceGroup.yellow_num > 0 && animSpiceObject.GetFromSpiceType() == 0)
            {
                remainObjectSpiceList.Add(animSpiceObject);
                tempSpiceGroup.yellow_num--;
            }
            else if (tempSpiceGroup.red_num > 0 && animSpiceObject.GetFromSpiceType() == 1)
            {
                remainObjectSpiceList.Add(animSpiceObject);
                tempSpiceGroup.red_num--;
            }
            else if (tempSpiceGroup.green_num > 0 && animSpiceObject.GetFromSpiceType() == 2)
            {
                remainObjectSpiceList.Add(animSpiceObject);
                tempSpiceGroup.green_num--;
            }
            else if (tempSpiceGroup.brown_num > 0 && animSpiceObject.GetFromSpiceType() == 3)
            {
                remainObjectSpiceList.Add(animSpiceObject);
                tempSpiceGroup.brown_num--;
            }
            else
            {
                removeObjectSpiceList.Add(animSpiceObject);
            }
        }

        foreach (Spice_AnimSpiceObject animSpiceObject in removeObjectSpiceList)
        {
            Image image = animSpiceObject.GetComponent<Image>();
            image.DOFade(0.0f, 0.5f);
        }

        // Removed spices are deactivated after their 0.5 s fade, but they stay in
        // allObjectSpiceList and are destroyed with the rest.
        yield return new WaitForSeconds(0.5f);

        foreach (Spice_AnimSpiceObject animSpiceObject in removeObjectSpiceList)
        {
            animSpiceObject.gameObject.SetActive(false);
        }

        if (remainObjectSpiceList != null && remainObjectSpiceList.Count > 0)
        {
            remainObjectSpiceList.Sort((x, y) =>
            {
                // Int32.CompareTo gives -1, 0 or 1, so the doubled colour term decides whenever
                // colours differ. The target index orders spices within a colour.
                return x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2;
            });
            // Renumbering from 0 packs the kept spices into the first heap slots. With yellow 0
            // and reds 3 and 4 kept, they move to slots 0, 1 and 2.
            for (int i = 0; i < remainObjectSpiceList.Count; i++)
            {
                remainObjectSpiceList[i].SetToIndex(i);
            }

            AdjustSpicePlace(remainObjectSpiceList);
            yield return new WaitForSeconds(0.7f);
        }

        // All temporary spices are destroyed before eventOnAnimFinish1 fires.
        foreach (Spice_AnimSpiceObject animSpiceObject in allObjectSpiceList)
        {
            GameObject.Destroy(animSpiceObject.gameObject);
        }

        if (eventOnAnimFinish1 != null)
        {
            eventOnAnimFinish1(userid, actionData);
        }
    }

    private List<Spice_AnimSpiceObject> AppearOldObjectSpices()
    {
        List<Spice_AnimSpiceObject> objectSpiceList = new List<Spice_AnimSpiceObject>();

        Spice_SpiceGroup spiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;

        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        panelPlayer.UpdateSpices(false);
        Transform cvs = GameObject.Find("Canvas").transform;
        Transform transSpiceHeap = null;
        if (userid == Spice_Game.Instance().GetMasterUserid())
        {
            transSpiceHeap = panelPlayer.transform.Find("Content/Right/SpiceHeap");
        }
        else
        {
            transSpiceHeap = panelPlayer.transform.Find("Content/Center/SpiceHeap");
        }

        // One temporary spice is spawned for each owned spice, placed on the heap child with the
        // same index, so the heap needs at least that many children.
        int oldTotalSpice = spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num + spiceGroup.brown_num;
        bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
        for (int i = 0; i < oldTotalSpice; i++)
        {
            GameObject animSpice = isMasterUser ? GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall) : GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle);
            Spice_AnimSpiceObject animSpiceObject = animSpice.GetComponent<Spice_AnimSpiceObject>();
            animSpice.transform.SetParent(cvs);
            animSpice.transform.position = transSpiceHeap.GetChild(i).position;
            animSpice.transform.localScale = Vector3.Scale(animSpice.transform.localScale, cvs.localScale);
            // Indices are split into colour blocks by running totals. With 3 yellow and 2 red,
            // indices 0 to 2 get colour 0 and indices 3 to 4 get colour 1. The first Init argument
            // is that colour number.
            if (i < spiceGroup.yellow_num)
            {
                animSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMasterUser, 0);
                animSpiceObject.Init(0, i, i);
            }
            else if (i < spiceGroup.yellow_num + spiceGroup.red_num)
            {
                animSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMasterUser, 1);
                animSpiceObject.Init(1, i, i);
            }
            else if (i < spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num)
            {
                animSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMasterUser, 2);
                animSpiceObject.Init(2, i, i);
            }
            else
            {
                animSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMasterUser, 3);
                animSpiceObject.Init(3, i, i);
            }
            objectSpiceList.Add(animSpiceObject);
        }

        return objectSpiceList;
    }

    private void AdjustSpicePlace(List<Spice_AnimSpiceObject> objectSpiceList)
    {
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        Transform transSpiceHeap;
        if (userid == Spice_Game.Instance().GetMasterUserid())
        {
            transSpiceHeap = panelPlayer.transform.Find("Content/Right/SpiceHeap");
        }
        else
        {
            transSpiceHeap = panelPlayer.transform.Find("Content/Center/SpiceHeap");
        }

        if (objectSpiceList != null)
        {
            foreach (Spice_AnimSpiceObject spiceObject in objectSpiceList)
            {
                // Each kept spice moves over 0.7 s to the heap child at its renumbered index;
                // AnimSpiceStart waits the same 0.7 s.
                spiceObject.transform.DOMove(transSpiceHeap.GetChild(spiceObject.GetToIndex()).position, 0.7f);
            }
        }
    }
}
