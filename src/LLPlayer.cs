/*
 * Drives one seat on the table from an LLPlayerData: name, VIP mark, score pips, out and guarded
 * state, self marker and skin. It also keeps face-down card objects under PlayerCard, plays the
 * turn animation, and marks itself as the drop target while a collider overlaps it. RefreshPlayer
 * caches the data in llPlayerData, and the partial refreshes for score, out and guard read that
 * cache, so RefreshPlayer must run before them. PlayAnim and StopAnim pair up around a turn,
 * sharing the cor coroutine, the lantern fire children and the SeatBg flash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LLPlayer : MonoBehaviour
{
    public LLPlayerData llPlayerData;

    public Sprite scoreEmpty;
    public Sprite scoreFull;

    public Sprite seatBg;
    public Sprite seatBgOut;

    /// <summary>
    /// Turn light frames: IPlayAnim cycles indices 0..3 and StopAnim rests on index 1, so at least
    /// four sprites are needed.
    /// </summary>
    public Sprite[] playerLights;

    private Coroutine cor;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Creates one card object per code under PlayerCard, turned 90° about local Y with its
    /// ImageBack child shown; worldPositionStays false keeps the prefab's local layout.
    /// </summary>
    public void InitPlayerCard(List<int> cardcodes)
    {
        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            return;
        }

        for (int i = 0; i < cardcodes.Count; i++)
        {
            int cardCode = cardcodes[i];
            string prefabName = LL_Static_Data.GetCardPrefabName(cardCode);
            GameObject go = llGame.GetCardPrefab(cardCode);
            if (go == null)
            {
                Debug.LogWarning("+++++ " + cardCode);
                continue;
            }
            // When the prefab lookup fails, the warning is logged and the card is skipped.
            GameObject playerCardGo = Instantiate<GameObject>(go);
            playerCardGo.name = prefabName;
            playerCardGo.transform.Rotate(0, 90, 0, Space.Self);
            playerCardGo.transform.Find("ImageBack").gameObject.SetActive(true);
            playerCardGo.transform.SetParent(transform.Find("PlayerCard"), false);
        }
    }

    /// <summary>
    /// Adds a single drawn card the same way InitPlayerCard builds each card.
    /// </summary>
    public void AddPlayerCard(int cardCode) //摸牌 增加牌数
    {
        LLGame llGame = LLGame.GetLLGameScript();
        if (llGame == null)
        {
            return;
        }
        
        string prefabName = LL_Static_Data.GetCardPrefabName(cardCode);
        GameObject playerCardGo = Instantiate<GameObject>(llGame.GetCardPrefab(cardCode));
        playerCardGo.name = prefabName;
        playerCardGo.transform.Rotate(0, 90, 0, Space.Self);
        playerCardGo.transform.Find("ImageBack").gameObject.SetActive(true);
        playerCardGo.transform.SetParent(transform.Find("PlayerCard"), false);
    }

    public void AbandonPlayerCard(int cardcode)
    {
        LLGame llGame = LLGame.GetLLGameScript();
        
        if (llGame == null)
        {
            return;
        }

        Transform playerCardRoot = transform.Find("PlayerCard");
        for (int i = 0; i < playerCardRoot.childCount; i++)
        {
            Transform card = playerCardRoot.GetChild(i);
            if (card.GetComponent<LLCard>().cardCode == cardcode)
            {
                
            }
        }
    }

    public void RefreshPlayer(LLPlayerData playerData)
    {
        llPlayerData = playerData;
        RoomMemberData roomMemberData = null;
        // A userid of 0 gets placeholder member data with a fixed robot nickname, no VIP and seat
        // 1, instead of a lookup.
        if (llPlayerData.userid == 0)
        {
            roomMemberData = new RoomMemberData()
            {
                skinUrlList = new List<string>()
                {
                    "http://assets.example/wao/skin/base.png"
                },
                nickName = "机器人",
                isvip = false,
                userid = 0,
                seatNum = 1
            };
        }
        else
        {
            roomMemberData = NetManager.Instance().userData.GetRoomMemberDataByUserID(llPlayerData.userid);
        }

        // The seat number from the member data is written into both the passed data and the cached
        // llPlayerData.
        playerData.seatnum = roomMemberData.seatNum;
        llPlayerData.seatnum = roomMemberData.seatNum;

        gameObject.SetActive(true);
        Transform textName = transform.Find("TextName");
        textName.GetComponent<Text>().text = roomMemberData.nickName;

        GameObject isVip = transform.Find("IsVip").gameObject;
        isVip.SetActive(roomMemberData.isvip);

        LLGame llGame = LLGame.GetLLGameScript();

        Transform score = transform.Find("Score");
        // The visible pip count depends on the player count: 7 for two players, 5 for three, 4
        // otherwise. A pip's number is its sibling index plus one; it is shown when within that
        // count, and full when within playerscore. Example: three players and score 2 give pips
        // 1-2 full, pips 3-5 empty, and the rest hidden.
        foreach (Transform sc in score)
        {
            int num = 0;
            if (LLData.Instance().allPlayerData.Count == 2)
            {
                num = 7;
            }
            else if (LLData.Instance().allPlayerData.Count == 3)
            {
                num = 5;
            }
            else
            {
                num = 4;
            }

            int index = sc.GetSiblingIndex() + 1;
            if (index > num)
            {
                if (sc.gameObject.activeSelf)
                {
                    sc.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!sc.gameObject.activeSelf)
                {
                    sc.gameObject.SetActive(true);
                }
            }

            if (index <= llPlayerData.playerscore)
            {
                sc.GetComponent<Image>().sprite = scoreFull;
            }
            else
            {
                sc.GetComponent<Image>().sprite = scoreEmpty;
            }
        }

        Transform seatBg = transform.Find("SeatBg");
        // playerisout equal to 1 marks the player out with the out background and the gray
        // material; any other value restores the normal look.
        seatBg.GetComponent<Image>().sprite = llPlayerData.playerisout == 1 ? seatBgOut : this.seatBg;
        if (llPlayerData.playerisout == 1)
        {
            SetPlayerAllImageToGray();
        }
        else
        {
            ResetPlayerAllImageToNormal();
        }

        Transform isGuard = transform.Find("IsGuard");
        isGuard.gameObject.SetActive(llPlayerData.playeriswudi == 1);
        
        int userid = NetManager.Instance().userData.userid;
        // The self marker compares against the watched user in Watch and PlayVideo modes, and
        // against the local account otherwise.
        if (LLData.runMode == LLRunMode.Watch || LLData.runMode == LLRunMode.PlayVideo)
        {
            userid = LLData.Instance().watchUserid;
        }
        GameObject selfFlag = transform.Find("SelfFlag").gameObject;
        selfFlag.SetActive(true);
        
        Image img = selfFlag.GetComponent<Image>();
        if (roomMemberData.userid == userid)
        {
            img.sprite = llGame.sprSeatNumImgMe;
        }
        else
        {
            img.sprite = llGame.sprSeatNumImgOther;
        }

        Transform skin = transform.Find("Skin");
        AsyncImageDownload skinMgr = llGame.GetComponent<AsyncImageDownload>();
        // Only the first skin URL is loaded, and nothing loads for an empty list.
        if (roomMemberData.skinUrlList.Count > 0) // 测试 虚拟玩家没有用户数据
        {
            skinMgr.SetAsyncImage(roomMemberData.skinUrlList[0], skin.GetComponent<Image>());
        }
    }

    /// <summary>
    /// Updates pip sprites only; which pips are visible stays as RefreshPlayer set it.
    /// </summary>
    public void RefreshPlayerScore()
    {
        Transform score = transform.Find("Score");
        foreach (Transform sc in score)
        {
            int index = sc.GetSiblingIndex() + 1;
            if (index <= llPlayerData.playerscore)
            {
                sc.GetComponent<Image>().sprite = scoreFull;
            }
            else
            {
                sc.GetComponent<Image>().sprite = scoreEmpty;
            }
        }
    }

    public void RefreshPlayerIsout()
    {
        Transform seatBg = transform.Find("SeatBg");
        seatBg.GetComponent<Image>().sprite = llPlayerData.playerisout == 1 ? seatBgOut : this.seatBg;
        if (llPlayerData.playerisout == 1)
        {
            SetPlayerAllImageToGray();
        }
        else
        {
            ResetPlayerAllImageToNormal();
        }
    }

    /// <summary>
    /// Applies the out look without reading or changing llPlayerData.
    /// </summary>
    public void ChangePlayerToOut()
    {
        Transform seatBg = transform.Find("SeatBg");
        seatBg.GetComponent<Image>().sprite = seatBgOut;
        SetPlayerAllImageToGray();
    }

    public void RefreshPlayerIsGuarded()
    {
        Transform isGuard = transform.Find("IsGuard");
        isGuard.gameObject.SetActive(llPlayerData.playeriswudi == 1);
    }

    /// <summary>
    /// Runs the three partial refreshes after a turn, all from the cached llPlayerData.
    /// </summary>
    public void OverTurnRefreshPlayer()
    {
        RefreshPlayerScore();
        RefreshPlayerIsout();
        RefreshPlayerIsGuarded();
    }

    public void PlayGetScoreExf()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.redHeart);
    }

    /// <summary>
    /// Any 2D collider entering highlights this seat and sets it as LLGame.toPlayer.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        transform.Find("ImageSelect").gameObject.SetActive(true);
        LLGame llGame = LLGame.GetLLGameScript();
        llGame.toPlayer = this.gameObject;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        transform.Find("ImageSelect").gameObject.SetActive(false);
        LLGame llGame = LLGame.GetLLGameScript();
        // The target is matched by GameObject name, so leaving clears it only if the target still
        // has this seat's name.
        if (llGame.toPlayer != null && llGame.toPlayer.name == this.name)
        {
            llGame.toPlayer = null;
        }
    }

    // 轮到玩家出牌时的动画
    public void PlayAnim()
    {
        // Coroutines cannot start on an inactive object, so inactive seats skip the whole
        // animation. A running cycle is stopped first, so two cycles never alternate the light.
        if (this.gameObject.activeSelf)
        {
            if (cor != null)
            {
                StopCoroutine(cor);
            }

            cor = StartCoroutine(IPlayAnim());
            ShowLightFire();

            transform.Find("SeatBg").GetComponent<LLNumFlash>().StartFlash();
        }
    }

    // 有效加牌成功后停止动画
    public void StopAnim()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        transform.Find("Light").GetComponent<Image>().sprite = playerLights[1];
        
        DestroyFire();
        transform.Find("SeatBg").GetComponent<LLNumFlash>().StopFlash();
    }

    IEnumerator IPlayAnim()
    {
        // Starting at 2, the light shows frames 2, 3, 0, 1 and repeats, one every 0.5 s, until the
        // coroutine is stopped.
        int i = 2;

        WaitForSeconds wait = new WaitForSeconds(0.5f);
        
        Image light_ = transform.Find("Light").GetComponent<Image>();
        while (true)
        {
            light_.sprite = playerLights[i % 4];
            i++;
            yield return wait;
        }
    }

    void ShowLightFire()
    {
        GameObject lightFire = LLGame.GetLLGameScript().playerRoot.GetComponent<LLPlayerRoot>().lightfire;
        Transform fire1 = transform.Find("ImageDenglong1");
        Transform fire2 = transform.Find("ImageDenglong2");
        
        // A lantern gets a fire only when it has no child yet, so repeated PlayAnim calls do not
        // stack effects.
        if (fire1.childCount == 0)
        {
            GameObject lightFire1 = Instantiate(lightFire, transform.Find("ImageDenglong1"), false);
            Vector2 size = fire1.GetComponent<RectTransform>().rect.size;
            Vector2 pivot = fire1.GetComponent<RectTransform>().pivot;
            // The offset moves from the pivot to the rect centre, then 4 units down; e.g. pivot
            // (0,0) and size (40,60) give (20,26).
            lightFire1.transform.localPosition = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y - 4, 0);    
        }

        if (fire2.childCount == 0)
        {
            GameObject lightFire2 = Instantiate(lightFire, transform.Find("ImageDenglong2"), false);
            Vector2 size = fire2.GetComponent<RectTransform>().rect.size;
            Vector2 pivot = fire2.GetComponent<RectTransform>().pivot;
            lightFire2.transform.localPosition = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y - 4, 0);   
        }
    }

    /// <summary>
    /// Removes every child of both lanterns; Destroy is deferred, so the children remain until the
    /// end of the frame.
    /// </summary>
    void DestroyFire()
    {
        Transform fire1 = transform.Find("ImageDenglong1");
        Transform fire2 = transform.Find("ImageDenglong2");
        foreach (Transform t in fire1)
        {
            Destroy(t.gameObject);
        }
        
        foreach (Transform t in fire2)
        {
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Puts LLGame's shared mat on this object's Image and every child Image, including SeatBg,
    /// where it replaces any flash material set by LLNumFlash.
    /// </summary>
    public void SetPlayerAllImageToGray()
    {
        LLGame llGame = LLGame.GetLLGameScript();
        Image mainImage = transform.GetComponent<Image>();
        if (mainImage != null)
        {
            mainImage.material = llGame.mat;
        }
        
        Image[] images = transform.GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            image.material = llGame.mat;
        }
    }

    /// <summary>
    /// Null makes each Image fall back to its default UI material.
    /// </summary>
    public void ResetPlayerAllImageToNormal()
    {
        Image mainImage = transform.GetComponent<Image>();
        if (mainImage != null)
        {
            mainImage.material = null;
        }
        
        Image[] images = transform.GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            image.material = null;
        }
    }
}
