using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animates one player taking the trader card at placeIndex from the market row. When placeIndex is
/// above zero, it also pays one spice onto each card before it and redraws the player's reduced
/// stock.
/// </summary>
public class Spice_AnimPickTraderCard
{
    /// <summary>
    /// Receives the same userid, action data and place index that were passed to the constructor.
    /// </summary>
    public delegate void EventOnAnimFinish(int userid, Spice_ActionData actionData, int placeIndex);

    public EventOnAnimFinish eventOnAnimFinish1;
    public EventOnAnimFinish eventOnAnimFinish2;
    public float costTime;
    MonoBehaviour monoBehaviour;
    int userid;
    Spice_ActionData actionData;
    int placeIndex;

    public Spice_AnimPickTraderCard(MonoBehaviour monoBehaviour, int userid, Spice_ActionData actionData, int placeIndex, EventOnAnimFinish eventOnAnimFinish1, EventOnAnimFinish eventOnAnimFinish2)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.actionData = actionData;
        this.eventOnAnimFinish1 = eventOnAnimFinish1;
        this.eventOnAnimFinish2 = eventOnAnimFinish2;
        this.placeIndex = placeIndex;
    }

    /// <summary>
    /// Starts two coroutines that run side by side. The pick coroutine waits for the payment redraw
    /// before it moves the card, while the spices on the skipped cards fade in at the same time.
    /// </summary>
    public void Play()
    {
        monoBehaviour.StartCoroutine(AnimPickStart());

        if (placeIndex > 0)
        {
            monoBehaviour.StartCoroutine(AnimPaySpiceOnCardStart());
        }
    }

    /// <summary>
    /// The spice count on the taken card is read from the table card at the end, after
    /// eventOnAnimFinish2 has run. A handler that changes that card's data changes what the player
    /// gains.
    /// </summary>
    IEnumerator AnimPickStart()
    {
        // The stock is paid down and redrawn first, so the taken spices line up after the reduced
        // stock rather than the old one.
        if (placeIndex > 0)
        {
            yield return AnimPayToUpdatePlayerSpiceStart();
        }

        Spice_AudioManager.Instance.PlayGame1AudioSource("music_pick_trader_card");

        Transform cvs = GameObject.Find("Canvas").transform;
        Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
        bool isMasterUser = (userid == Spice_Game.Instance().GetMasterUserid());

        // The real table card is hidden, and a copy built from its data does the flying. The copy
        // carries the spices already lying on the card.
        Spice_TableTraderCard targetTableTraderCard = Spice_Game.Instance().panelTable.tableTraderCardList[placeIndex];
        targetTableTraderCard.gameObject.SetActive(false);
        Transform transStart = targetTableTraderCard.transform;
        Transform transEnd = (isMasterUser ? Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Center/Cards") : Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content"));

        GameObject objectCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
        objectCard.transform.SetParent(cvs);
        objectCard.transform.position = transStart.position;
        // Multiplying by the canvas scale keeps the copy the same size as the scaled UI it is laid
        // over.
        objectCard.transform.localScale = Vector3.Scale(objectCard.transform.localScale, cvs.localScale);
        Spice_TableTraderCard tableTraderCard = objectCard.transform.GetComponent<Spice_TableTraderCard>();
        tableTraderCard.InitCommonCard(new Spice_TableTraderCardData(cardData.ID, targetTableTraderCard.GetTableTraderCardData().paySpiceOnCardList));
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        Spice_HandTraderCard handTraderCard = null;
        // For the local player the card flies to the parent of the last hand card. This card is
        // presumably the newly added one, and it is shown again once the flight ends.
        if (isMasterUser)
        {
            List<Spice_HandTraderCard> handTraderCardList = panelPlayer.GetHandTraderCardList();
            if (handTraderCardList != null && handTraderCardList.Count > 0)
            {
                handTraderCard = handTraderCardList[handTraderCardList.Count - 1];
                transEnd = handTraderCard.transform.parent;
            }
        }

        objectCard.transform.DOScale(1.1f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        objectCard.transform.DOScale(1.0f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        // Local player: 0.3 s grow, 0.3 s shrink, then a 0.5 s move, 1.1 s in total. Other
        // players: the move and shrink to 0.6 take 0.7 s, but the wait is 1.2 s, which leaves a
        // 0.5 s pause.
        if (isMasterUser)
        {
            // Offsets the target 50 device-scaled units to the right of the hand container.
            objectCard.transform.DOMove(transEnd.position + new Vector3(Spice_Tools.TransformToDeviceX(50), 0, 0), 0.5f);
            objectCard.transform.DOScale(1.0f, 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            objectCard.transform.DOMove(transEnd.position, 0.7f);
            objectCard.transform.DOScale(0.6f, 0.7f);
            yield return new WaitForSeconds(1.2f);
        }
        GameObject.Destroy(objectCard);

        // The hand is rebuilt before the last hand card is re-shown, so that card is never left
        // hidden after the rebuild.
        panelPlayer.UpdateHandTraderCards();
        if (isMasterUser && handTraderCard != null)
        {
            handTraderCard.gameObject.SetActive(true);
        }

        if (eventOnAnimFinish2 != null)
        {
            eventOnAnimFinish2(userid, actionData, placeIndex);
        }

        List<int> paySpiceOnCardList = targetTableTraderCard.GetTableTraderCardData().paySpiceOnCardList;
        if (paySpiceOnCardList.Count > 0)
        {
            Spice_SpiceGroup spiceGroup = new Spice_SpiceGroup();
            // Spice codes 0 to 3 map to yellow, red, green and brown. Any other value is silently
            // ignored, both here and when the stock is credited.
            foreach (int spice in paySpiceOnCardList)
            {
                switch (spice)
                {
                    case 0:
                        spiceGroup.yellow_num++;
                        break;
                    case 1:
                        spiceGroup.red_num++;
                        break;
                    case 2:
                        spiceGroup.green_num++;
                        break;
                    case 3:
                        spiceGroup.brown_num++;
                        break;
                }
            }

            // New tokens are built before the old stock is redrawn. Both use the player's current
            // stock total, which the credit in AnimGetSpice has not yet raised.
            List<Spice_AnimSpiceObject> newObjectSpiceList = AppearNewObjectSpices(spiceGroup);
            List<Spice_AnimSpiceObject> oldObjectSpiceList = AppearOldObjectSpices();
            yield return AnimGetSpice(paySpiceOnCardList, newObjectSpiceList, oldObjectSpiceList);
        }
    }

    /// <summary>
    /// Fades in the top spice of each skipped card, then hands the full lists to the table cards.
    /// Cards whose pay list is empty or null get no fade.
    /// </summary>
    IEnumerator AnimPaySpiceOnCardStart()
    {
        if (placeIndex <= 0)
        {
            yield break;
        }

        Spice_AudioManager.Instance.PlayGame2AudioSource("music_put_spice_on_card");

        Transform cvs = GameObject.Find("Canvas").transform;
        Spice_PanelTable panelTable = Spice_Game.Instance().panelTable;
        List<GameObject> objectSpiceOnCardList = new List<GameObject>();
        for (int i = 0; i < placeIndex; ++i)
        {
            List<int> paySpiceOnCardList = actionData.tableData.traderCards[i].paySpiceOnCardList;
            if (paySpiceOnCardList != null && paySpiceOnCardList.Count > 0)
            {
                Transform transSpiceHeapOnCard = panelTable.tableTraderCardList[i].transform.Find("SpiceHeapOnCard");

                GameObject objectSpiceOnCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().spiceOnCard);
                objectSpiceOnCard.transform.SetParent(transSpiceHeapOnCard);
                objectSpiceOnCard.transform.localScale = Vector3.Scale(objectSpiceOnCard.transform.localScale, cvs.localScale);
                Image imageSpiceOnCard = objectSpiceOnCard.transform.GetComponent<Image>();
                // Only the last entry of each card's pay list is drawn. It is taken to be the
                // spice that was just paid.
                imageSpiceOnCard.sprite = Spice_SpriteManager.Instance().GetSpiceSprite(false, paySpiceOnCardList[paySpiceOnCardList.Count - 1]);
                imageSpiceOnCard.color = new Color32((byte)255, (byte)255, (byte)255, (byte)0);
                imageSpiceOnCard.DOFade(1.0f, 0.5f);
                objectSpiceOnCardList.Add(objectSpiceOnCard);
            }
        }

        // Matches the 0.5 s fade. The temporary tokens are then destroyed and the table cards
        // redraw their own spice heaps.
        yield return new WaitForSeconds(0.5f);

        foreach (GameObject objectSpiceOnCard in objectSpiceOnCardList)
        {
            GameObject.Destroy(objectSpiceOnCard);
        }

        for (int i = 0; i < placeIndex; ++i)
        {
            Spice_Game.Instance().panelTable.tableTraderCardList[i].UpdateSpiceOnCard(actionData.tableData.traderCards[i].paySpiceOnCardList);
        }
    }

    /// <summary>
    /// Removes placeIndex spices from the real player data, taking yellow first, then red, green
    /// and brown. It then animates the removal: paid tokens fade out and the rest slide into the
    /// gaps. For example, with yellow 1, red 2 and placeIndex 2, it pays one yellow and one red,
    /// leaving red 1.
    /// </summary>
    IEnumerator AnimPayToUpdatePlayerSpiceStart()
    {
        // A copy of the stock before payment. It is run through the same payment order to count
        // how many tokens of each colour stay on screen.
        Spice_SpiceGroup ownSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
        Spice_SpiceGroup tempSpiceGroup = new Spice_SpiceGroup();
        tempSpiceGroup.yellow_num = ownSpiceGroup.yellow_num;
        tempSpiceGroup.red_num = ownSpiceGroup.red_num;
        tempSpiceGroup.green_num = ownSpiceGroup.green_num;
        tempSpiceGroup.brown_num = ownSpiceGroup.brown_num;

        List<Spice_AnimSpiceObject> allObjectSpiceList = AppearOldObjectSpices();
        List<Spice_AnimSpiceObject> removeObjectSpiceList = new List<Spice_AnimSpiceObject>();
        List<Spice_AnimSpiceObject> remainObjectSpiceList = new List<Spice_AnimSpiceObject>();

        Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
        // If the stock runs out before placeIndex payments are made, the extra iterations do
        // nothing, and no count goes below zero.
        for (int i = 0; i < placeIndex; ++i)
        {
            if (playerData.spiceGroup.yellow_num > 0)
            {
                playerData.spiceGroup.yellow_num--;
            }
            else if (playerData.spiceGroup.red_num > 0)
            {
                playerData.spiceGroup.red_num--;
            }
            else if (playerData.spiceGroup.green_num > 0)
            {
                playerData.spiceGroup.green_num--;
            }
            else if (playerData.spiceGroup.brown_num > 0)
            {
                playerData.spiceGroup.brown_num--;
            }
        }

        for (int i = 0; i < placeIndex; ++i)
        {
            if (tempSpiceGroup.yellow_num > 0)
            {
                tempSpiceGroup.yellow_num -= 1;
            }
            else if (tempSpiceGroup.red_num > 0)
            {
                tempSpiceGroup.red_num -= 1;
            }
            else if (tempSpiceGroup.green_num > 0)
            {
                tempSpiceGroup.green_num -= 1;
            }
            else if (tempSpiceGroup.brown_num > 0)
            {
                tempSpiceGroup.brown_num -= 1;
            }
        }

        // Each token is kept while its colour still has remaining count, and the rest are faded.
        // Tokens are laid out by colour, so the first of each colour are the ones kept.
        for (int i = 0; i < allObjectSpiceList.Count; ++i)
        {
            Spice_AnimSpiceObject objectSpice = allObjectSpiceList[i];
            if (tempSpiceGroup.yellow_num > 0 && objectSpice.GetFromSpiceType() == 0)
            {
                remainObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.yellow_num -= 1;
            }
            else if (tempSpiceGroup.red_num > 0 && objectSpice.GetFromSpiceType() == 1)
            {
                remainObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.red_num -= 1;
            }
            else if (tempSpiceGroup.green_num > 0 && objectSpice.GetFromSpiceType() == 2)
            {
                remainObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.green_num -= 1;
            }
            else if (tempSpiceGroup.brown_num > 0 && objectSpice.GetFromSpiceType() == 3)
            {
                remainObjectSpiceList.Add(objectSpice);
                tempSpiceGroup.brown_num -= 1;
            }
            else
            {
                removeObjectSpiceList.Add(objectSpice);
            }
        }

        foreach (Spice_AnimSpiceObject objectSpice in removeObjectSpiceList)
        {
            Image imageSpice = objectSpice.GetComponent<Image>();
            imageSpice.DOFade(0, 0.2f);
        }

        yield return new WaitForSeconds(0.2f);

        foreach (Spice_AnimSpiceObject objectSpice in removeObjectSpiceList)
        {
            objectSpice.gameObject.SetActive(false);
        }

        if (remainObjectSpiceList != null && remainObjectSpiceList.Count > 0)
        {
            // The colour difference is weighted twice, so a difference in colour decides the order
            // over a difference in index, and index only breaks ties within the same colour. After
            // sorting, the tokens are renumbered 0..n-1 so they pack to the front of the heap.
            remainObjectSpiceList.Sort((x, y) => { return x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2; });
            for (int i = 0; i < remainObjectSpiceList.Count; ++i)
            {
                remainObjectSpiceList[i].SetToIndex(i);
            }
            AdjustSpicePlace(remainObjectSpiceList);

            yield return new WaitForSeconds(0.5f);
        }

        // All tokens are temporary and are always destroyed. The panel then redraws the real stock
        // from the updated data.
        foreach (Spice_AnimSpiceObject objectSpice in allObjectSpiceList)
        {
            GameObject.Destroy(objectSpice.gameObject);
        }

        Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateSpices(true);
    }

    /// <summary>
    /// Fades in the tokens gained from the card, then packs old and new tokens together by colour.
    /// </summary>
    IEnumerator AnimGetSpice(List<int> paySpiceOnCardList, List<Spice_AnimSpiceObject> newObjectSpiceList, List<Spice_AnimSpiceObject> oldObjectSpiceList)
    {
        Spice_AudioManager.Instance.PlayGame2AudioSource("music_get_spice");

        foreach (Spice_AnimSpiceObject obj in newObjectSpiceList)
        {
            Image img = obj.GetComponent<Image>();
            img.color = new Color32((byte)255, (byte)255, (byte)255, (byte)0);
            img.DOFade(1, 0.5f);
            img.enabled = true;
        }

        yield return new WaitForSeconds(0.5f);

        List<Spice_AnimSpiceObject> allObjectSpiceList = new List<Spice_AnimSpiceObject>();
        allObjectSpiceList.AddRange(oldObjectSpiceList);
        allObjectSpiceList.AddRange(newObjectSpiceList);
        allObjectSpiceList.Sort((x, y) => { return x.GetToIndex().CompareTo(y.GetToIndex()) + x.GetFromSpiceType().CompareTo(y.GetFromSpiceType()) * 2; });
        for (int i = 0; i < allObjectSpiceList.Count; ++i)
        {
            allObjectSpiceList[i].SetToIndex(i);
        }

        // The heap shows up to 10 slots here. With more than 10 tokens, the tokens are passed to
        // the send-back animation instead, and the stock is not credited here.
        if (allObjectSpiceList.Count <= 10)
        {
            AdjustSpicePlace(allObjectSpiceList);
            yield return new WaitForSeconds(0.5f);
            foreach (Spice_AnimSpiceObject objectSpice in allObjectSpiceList)
            {
                GameObject.Destroy(objectSpice.gameObject);
            }

            // The stock is credited only after the tokens settle, so the redraw below shows the
            // final counts.
            Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);
            foreach (int gainSpice in paySpiceOnCardList)
            {
                switch (gainSpice)
                {
                    case 0:
                        playerData.spiceGroup.yellow_num++;
                        break;
                    case 1:
                        playerData.spiceGroup.red_num++;
                        break;
                    case 2:
                        playerData.spiceGroup.green_num++;
                        break;
                    case 3:
                        playerData.spiceGroup.brown_num++;
                        break;
                }
            }
        }
        else
        {
            Spice_Game.Instance().CreateAnimSendbackSpice(userid, allObjectSpiceList);
        }

        Spice_Game.Instance().GetPanelPlayerByUserid(userid).UpdateSpices(true);
    }


    /// <summary>
    /// Hides the real stock and builds one temporary token per spice on top of it, in the order
    /// yellow, red, green, brown. At most 15 tokens are built, because the heap provides 15 slots.
    /// </summary>
    List<Spice_AnimSpiceObject> AppearOldObjectSpices()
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

        int num = (spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num + spiceGroup.brown_num);
        // The local player uses the small prefab and the other players use the little one. The
        // sprite call is passed the opposite flag.
        bool isSmallOrLittle = userid == Spice_Game.Instance().GetMasterUserid();
        for (int i = 0; i < num; ++i)
        {
            if (i >= 15)
            {
                break;
            }

            GameObject objectSpice = isSmallOrLittle ? GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall) : GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle);
            Spice_AnimSpiceObject objectSpiceScript = objectSpice.GetComponent<Spice_AnimSpiceObject>();
            objectSpice.transform.SetParent(cvs);
            objectSpice.transform.position = transSpiceHeap.GetChild(i).position;
            objectSpice.transform.localScale = Vector3.Scale(objectSpice.transform.localScale, cvs.localScale);
            if (i < spiceGroup.yellow_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isSmallOrLittle, 0);
                // Init takes the colour and then the index twice. Old tokens start at their own
                // slot.
                objectSpiceScript.Init(0, i, i);
            }
            else if (i < (spiceGroup.yellow_num + spiceGroup.red_num))
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isSmallOrLittle, 1);
                objectSpiceScript.Init(1, i, i);
            }
            else if (i < (spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num))
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isSmallOrLittle, 2);
                objectSpiceScript.Init(2, i, i);
            }
            else
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isSmallOrLittle, 3);
                objectSpiceScript.Init(3, i, i);
            }

            objectSpiceList.Add(objectSpiceScript);
        }

        return objectSpiceList;
    }

    /// <summary>
    /// Builds hidden tokens for the spices being gained. They are placed in the slots right after
    /// the current stock, and any token beyond slot 15 is skipped.
    /// </summary>
    List<Spice_AnimSpiceObject> AppearNewObjectSpices(Spice_SpiceGroup spiceGroup)
    {
        List<Spice_AnimSpiceObject> objectSpiceList = new List<Spice_AnimSpiceObject>();
        Spice_SpiceGroup ownerSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        Transform cvs = GameObject.Find("Canvas").transform;
        Transform transSpiceHeap = (userid == Spice_Game.Instance().GetMasterUserid() ? panelPlayer.transform.Find("Content/Right/SpiceHeap") : panelPlayer.transform.Find("Content/Center/SpiceHeap"));

        int num = (spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num + spiceGroup.brown_num);
        bool isSmallOrLittle = userid == Spice_Game.Instance().GetMasterUserid();
        for (int i = 0; i < num; ++i)
        {
            int index = ownerSpiceGroup.GetTotalNum() + i;
            if (index >= 15)
            {
                break;
            }

            GameObject objectSpice = isSmallOrLittle ? GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall) : GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle);
            Spice_AnimSpiceObject objectSpiceScript = objectSpice.GetComponent<Spice_AnimSpiceObject>();
            objectSpice.transform.SetParent(cvs);
            objectSpice.transform.position = transSpiceHeap.GetChild(index).position;
            objectSpice.transform.localScale = Vector3.Scale(objectSpice.transform.localScale, cvs.localScale);
            int toIndex;
            if (i < spiceGroup.yellow_num)
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isSmallOrLittle, 0);
                toIndex = index;
                // New tokens have -1 as their last Init argument, which separates them from the
                // old tokens built in AppearOldObjectSpices.
                objectSpiceScript.Init(0, toIndex, -1);
            }
            else if (i < (spiceGroup.yellow_num + spiceGroup.red_num))
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isSmallOrLittle, 1);
                toIndex = index;
                objectSpiceScript.Init(1, toIndex, -1);
            }
            else if (i < (spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num))
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isSmallOrLittle, 2);
                toIndex = index;
                objectSpiceScript.Init(2, toIndex, -1);
            }
            else
            {
                objectSpice.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isSmallOrLittle, 3);
                toIndex = index;
                objectSpiceScript.Init(3, toIndex, -1);
            }
            // Tokens stay hidden until AnimGetSpice fades them in.
            objectSpice.GetComponent<Image>().enabled = false;

            objectSpiceList.Add(objectSpiceScript);
        }

        return objectSpiceList;
    }

    /// <summary>
    /// Moves each token to the heap slot given by its target index over 0.5 s. Callers wait 0.5 s
    /// afterwards to match.
    /// </summary>
    void AdjustSpicePlace(List<Spice_AnimSpiceObject> objectSpiceList)
    {
        Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
        Transform transSpiceHeap = (userid == Spice_Game.Instance().GetMasterUserid() ? panelPlayer.transform.Find("Content/Right/SpiceHeap") : panelPlayer.transform.Find("Content/Center/SpiceHeap"));
        if (objectSpiceList != null)
        {
            foreach (Spice_AnimSpiceObject objectSpice in objectSpiceList)
            {
                objectSpice.transform.DOMove(transSpiceHeap.GetChild(objectSpice.GetToIndex()).position, 0.5f);
            }
        }
    }
}
