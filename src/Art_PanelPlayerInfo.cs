/*
 * Drives one player's seat panel in an auction-style game: nickname, avatar, money or wallet icon,
 * bought-card counts per seller type, VIP badge, bid price bubble, offline and speaking flags,
 * director tags and a per-second countdown. InitPanelInfo must run first. It stores the
 * Art_PlayerInfo and id that GetPlayerID, Clicked_Avatar, the countdown sounds and the payout
 * animation rely on, and it resets the bid bubble, countdown, tags and highlight. StartCountDown,
 * StopCountDown and UpdateDownTimeImage share actionTimeTotal, and InvokeRepeating calls
 * UpdateDownTimeImage once a second. CalculatePlayerGold starts a coroutine that animates each
 * bought card's payout, may add it to the player's money, and then zeroes that card count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//玩家面板信息
public class Art_PanelPlayerInfo : MonoBehaviour
{

    public Image imageAvatar;
    [SerializeField]
    Image imageBuyerFlag;
    [SerializeField]
    Text textNickName;
    [SerializeField]
    Text textMoney;
    [SerializeField]
    GameObject gameObjectMoney;
    [SerializeField]
    Image imageVip;
    [SerializeField]
    GameObject rootPrice;
    [SerializeField]
    Image[] imageCardNum;
    [SerializeField]
    Transform[] rootCrardNum;
    [SerializeField]
    GameObject imageOffline;

    [SerializeField]
    GameObject rootDownTime;
    [SerializeField]
    Image imageHundred;
    [SerializeField]
    Image imageTenBit;
    [SerializeField]
    Image imageUnit;

    [SerializeField]
    Image imageBorder;

    [SerializeField]
    Transform transformFlagAuctor;

    [SerializeField]
    private Image imageSpeakStatus;

    /// <summary>
    /// Stays -1 until InitPanelInfo runs; Clicked_Avatar ignores clicks while it is negative.
    /// </summary>
    int userid = -1;
    Art_PlayerInfo playerInfo = null;

    /// <summary>
    /// Seconds left in the countdown; each UpdateDownTimeImage tick lowers it by one.
    /// </summary>
    int actionTimeTotal = 0;

    /// <summary>
    /// 创建玩家信息面板
    /// </summary>
    /// <param name="playerInfo"></param>
    public void InitPanelInfo(Art_PlayerInfo playerInfo)
    {
        // A null info returns early and leaves the panel as it was, including any earlier player's
        // data and its active state.
        if (playerInfo == null)
            return;

        rootPrice.SetActive(false);

        this.playerInfo = playerInfo;
        userid = playerInfo.playerId;

        if (textNickName != null)
        {
            textNickName.text = string.Format("{0}", playerInfo.nickname);
        }

        if (imageAvatar != null)
        {
            // The avatar is loaded asynchronously by an AsyncImageDownload component that must sit
            // on the same GameObject.
            GetComponent<AsyncImageDownload>().SetAsyncImage(playerInfo.avatarUrl, imageAvatar);
        }

        if (imageBuyerFlag != null)
        {
            imageBuyerFlag.sprite = Art_SpriteManager.Instance().GetBuyerFlag(playerInfo.symbol);
        }

        //观战显示钱包图标
        if (textMoney != null && gameObjectMoney != null)
        {
            // Spectators see only the wallet icon; players see the amount instead, e.g. money 120
            // shows "120W".
            if (Art_Game.Instance().IsRunMode(RunMode.Watch))
            {
                textMoney.gameObject.SetActive(false);
                gameObjectMoney.SetActive(true);
            }
            else
            {
                textMoney.gameObject.SetActive(true);
                textMoney.text = string.Format("{0}W", playerInfo.money);
                gameObjectMoney.SetActive(false);
            }
        }

        //竞拍到的牌数量
        if (playerInfo.buyCardNum != null)
        {
            // Each key is passed as a seller type; UpdateBuyedCardNum ignores keys outside the
            // imageCardNum range.
            foreach (int seller in playerInfo.buyCardNum.Keys)
            {
                UpdateBuyedCardNum(seller, playerInfo.buyCardNum[seller]);
            }
        }

        //装扮框
        if (playerInfo.skinUrl != null)
        {
            // The skin is applied only when both the "Skin" and "SkinSeat" children exist.
            Transform headFrame = transform.Find("Skin");
            Transform seatFrame = transform.Find("SkinSeat");

            if (headFrame != null && seatFrame != null)
            {
                Image skin = headFrame.GetComponent<Image>();
                GetComponent<AsyncImageDownload>().SetAsyncImage(playerInfo.skinUrl, skin);

                //装扮座位框
                seatFrame.gameObject.SetActive(true);
            }
        }

        //Vip
        imageVip.gameObject.SetActive(playerInfo.isVip);
        
        //出价框
        ClosedBidPriceHint();

        //倒数框
        rootDownTime.SetActive(false);

        // The panel is shown only after its contents are filled in.
        gameObject.SetActive(true);

        //setup的时候要关闭
        DismissFlagAuctor();

        DismissPanelHighLight();
    }

    /// <summary>
    /// 出价提示
    /// </summary>
    public void ShowBidPrice(int price, bool isHighestPrice)
    {
        // A price of 0 leaves the bubble as it was; any negative price shows the pass text instead
        // of an amount, e.g. 35 shows "35W".
        if (price == 0)
            return;

        rootPrice.SetActive(true);

        Text wPriceText = rootPrice.transform.Find("Text").GetComponent<Text>();
        wPriceText.text = price <= -1 ? "放弃" : string.Format("{0}W", price);
        UpdateBidPriceColor(isHighestPrice, false);
    }

    /// <summary>
    /// 最后最高价展示
    /// </summary>
    /// <param name="price"></param>
    public void ShowFixedPrice(int price)
    {
        // Unlike ShowBidPrice there is no zero check, and the fixed style is always used.
        rootPrice.SetActive(true);

        Text wPriceText = rootPrice.transform.Find("Text").GetComponent<Text>();
        wPriceText.text = string.Format("{0}W", price);
        UpdateBidPriceColor(true, true);
    }

    /// <summary>
    /// 出价背景颜色刷新
    /// </summary>
    public void UpdateBidPriceColor(bool isHighestPrice, bool isFixedPrice = false)
    {
        // Sprite index 2 with cyan text is the fixed price, 0 with green is the highest bid, and 1
        // with red is any other bid; the fixed flag wins over the highest flag, and bidPriceIcon
        // needs at least three entries.
        Image priceImage = rootPrice.GetComponent<Image>();

        Text wPriceText = rootPrice.transform.Find("Text").GetComponent<Text>();

        if (isFixedPrice)
        {
            priceImage.sprite = Art_SpriteManager.Instance().bidPriceIcon[2];
            wPriceText.color = new Color32(0, 221, 255, 255);
        }
        else if (isHighestPrice)
        {
            priceImage.sprite = Art_SpriteManager.Instance().bidPriceIcon[0];
            wPriceText.color = new Color32(84, 246, 74, 255);
        }
        else
        {
            priceImage.sprite = Art_SpriteManager.Instance().bidPriceIcon[1];
            wPriceText.color = new Color32(232, 0, 0, 255);
        }
    }

    /// <summary>
    /// 关闭提示
    /// </summary>
    public void ClosedBidPriceHint()
    {
        rootPrice.SetActive(false);
    }

    /// <summary>
    /// 更新购来的卡牌
    /// </summary>
    public void UpdateBuyedCardNum(int sellerType, int num)
    {
        // With four card images only 0 to 3 are accepted; -1 or 4 is ignored silently.
        if (sellerType < 0 || sellerType > imageCardNum.Length - 1)
            return;

        imageCardNum[sellerType].sprite = Art_SpriteManager.Instance().GetCardNumIcon(num);
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public void Dismiss()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新玩家离开状态
    /// </summary>
    /// <param name="isOffline"></param>
    public void UpdatePlayerOfflineStatus(bool isOffline)
    {
        imageOffline.SetActive(isOffline);
    }

    /// <summary>
    /// 玩家是否处于离开状态
    /// </summary>
    /// <returns></returns>
    public bool IsPlayerOffline()
    {
        // activeInHierarchy also reads false while the panel or a parent is inactive, even if the
        // offline flag was set.
        return imageOffline.activeInHierarchy;
    }

    /// <summary>
    /// 查看玩家
    /// </summary>
    public void Clicked_Avatar()
    {
        // No gift dialog in replay or tutorial mode, nor before InitPanelInfo has set a player id.
        if(Art_Game.Instance().IsRunMode(RunMode.Replay, RunMode.Tutorial))
        {
            return;
        }

        if (userid < 0)
            return;

        CommonFunc.ShowGiftDlg("/Canvas", userid);
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    public void StartCountDown(int time)
    {
        // A non-positive time is ignored and leaves any running countdown untouched.
        if(time <= 0)
        {
            return;
        }

        // Stopping first clears the old count and highlight, and the lines below then turn the
        // digits and highlight back on.
        StopCountDown();

        rootDownTime.SetActive(true);

        ShowPanelHighLight();

        actionTimeTotal = time;

        if (IsInvoking("UpdateDownTimeImage"))
            CancelInvoke("UpdateDownTimeImage");

        // The first tick runs at once and then repeats every second. For a time of 3 the ticks
        // show 3, 2, 1 and 0, and the fifth tick finds -1 and stops.
        InvokeRepeating("UpdateDownTimeImage", 0, 1);
    }

    /// <summary>
    /// 停止倒计时
    /// </summary>
    public void StopCountDown()
    {
        actionTimeTotal = 0;

        CancelInvoke("UpdateDownTimeImage");

        rootDownTime.SetActive(false);

        DismissPanelHighLight();
    }

    /// <summary>
    /// Draws actionTimeTotal as digit sprites and then decrements it. Three digits use 20-wide
    /// cells and two digits use 30-wide cells; the one-digit branch keeps whatever cell size was
    /// last set.
    /// </summary>
    void UpdateDownTimeImage()
    {
        //3位数秒
        if (actionTimeTotal >= 100)
        {
            rootDownTime.GetComponent<GridLayoutGroup>().cellSize = new Vector2(20f, 60f);

            imageHundred.gameObject.SetActive(true);
            // For 125 the hundreds digit is 1, the tens digit is 25 / 10 = 2 and the unit digit is
            // 5.
            imageHundred.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal / 100);

            imageTenBit.gameObject.SetActive(true);
            imageTenBit.sprite = Art_SpriteManager.Instance().GetNumberIcon((actionTimeTotal % 100) / 10);

            imageUnit.gameObject.SetActive(true);
            imageUnit.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal % 10);
        }
        //2位数秒
        else if (actionTimeTotal >= 10)
        {
            rootDownTime.GetComponent<GridLayoutGroup>().cellSize = new Vector2(30f, 60f);

            // This sound plays once, at exactly 10 seconds, and only on the local player's own
            // panel.
            if (actionTimeTotal == 10 && GetPlayerID() == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_CountDown_Time10");
            }
            

            imageHundred.gameObject.SetActive(false);

            imageTenBit.gameObject.SetActive(true);
            imageTenBit.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal / 10);

            imageUnit.gameObject.SetActive(true);
            imageUnit.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal % 10);
        }
        //1位数秒
        else if (actionTimeTotal >= 0)
        {
            // From 5 down to 0 the local player hears this sound on every tick, up to six times.
            if(actionTimeTotal <= 5 && GetPlayerID() == NetManager.Instance().userData.userid)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_CountDown_Time5");
            }

            imageHundred.gameObject.SetActive(false);
            imageTenBit.gameObject.SetActive(false);

            imageUnit.gameObject.SetActive(true);
            imageUnit.sprite = Art_SpriteManager.Instance().GetNumberIcon(actionTimeTotal);
        }
        else
        {
            // This branch is reached only on the tick after 0 was shown, once the count has
            // dropped to -1.
            imageHundred.gameObject.SetActive(false);
            imageTenBit.gameObject.SetActive(false);
            imageUnit.gameObject.SetActive(false);

            StopCountDown();
        }

        // This also runs after StopCountDown has reset the field, so the field ends at -1 until
        // the next StartCountDown.
        actionTimeTotal--;
    }

    /// <summary>
    /// 获取玩家id
    /// </summary>
    public int GetPlayerID()
    {
        return userid;
    }

    /// <summary>
    /// 获得玩家信息
    /// </summary>
    public Art_PlayerInfo GetPlayerInfo()
    {
        return playerInfo;
    }

    /// <summary>
    /// 玩家是否面板放在左边（锚点在右边即为左边）
    /// </summary>
    /// <returns></returns>
    public bool IsLocateLeft()
    {
        // A positive anchored x counts as left; an x of exactly 0 counts as right.
        return transform.GetComponent<RectTransform>().anchoredPosition.x > 0 ? true : false;
    }

    //玩家计算奖励动画与数值
    public void CalculatePlayerGold(Art_PlayerInfo playerInfo, Dictionary<string, int> artRankInfo, int[]artRank)
    {
        if(playerInfo == null || artRankInfo == null)
        {
            return;
        }

        // The work runs as a coroutine on this component, so deactivating the panel's GameObject
        // stops it partway.
        StartCoroutine(PlayAnimCalculateGold(playerInfo, artRankInfo, artRank));
    }

    IEnumerator PlayAnimCalculateGold(Art_PlayerInfo playerInfo, Dictionary<string, int> artRankInfo, int[] artRank)
    {
        if (playerInfo == null || artRankInfo == null)
        {
            yield return null;
        }

        if(playerInfo.buyCardNum != null)
        {
            // Reads buyCardNum[i] for i from 0 to Count-1, so the keys are taken to be the seller
            // types 0 through Count-1.
            for (int i = 0; i < playerInfo.buyCardNum.Keys.Count; ++i)
            {
                //多于1个牌，需要延迟
                if (i !=0 && playerInfo.buyCardNum[i] > 0)
                {
                    yield return new WaitForSeconds(0.3f);
                }
    
                if (playerInfo.buyCardNum[i] > 0)
                {
                    // The counter's position is captured before scaling so the floating text
                    // starts at its resting place.
                    Vector3 endPosition = imageCardNum[i].transform.position;
    
                    //牌放大动画
                    rootCrardNum[i].DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
                    yield return new WaitForSeconds(0.5f);
                    rootCrardNum[i].DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.5f);
    
                    //资产值动画
                    GameObject goldnum = Instantiate(Art_Game.Instance().resourceRoot.prefab_GoldNum);
                    Transform cvs = GameObject.Find("Canvas").transform;
                    // SetParent keeps the world transform, so scaling by the canvas first leaves
                    // the prefab's own local scale once it sits under the canvas.
                    goldnum.transform.localScale = new Vector3(goldnum.transform.localScale.x * cvs.localScale.x, goldnum.transform.localScale.y * cvs.localScale.y, goldnum.transform.localScale.z * cvs.localScale.z);
    
                    goldnum.transform.position = endPosition;
                    goldnum.transform.SetParent(cvs);
    
                    Text textNum = goldnum.transform.Find("TextGoldNum").GetComponent<Text>();
                    // The payout is the reward for this seller type's string key times the card
                    // count. A reward of 20 with 3 cards shows "+60W", and an unranked type shows
                    // "+0W".
                    if (isUpRank(i, artRank))
                    {
                        textNum.text = string.Format("+{0}W", artRankInfo[i.ToString()] * playerInfo.buyCardNum[i]);
                    }
                    else
                    {
                        textNum.text = string.Format("+{0}W", 0);
                    }
    
                    // The text rises 100 canvas-scaled units over 0.7 s and is destroyed when the
                    // tween completes.
                    goldnum.transform.DOMove(new Vector3(endPosition.x, endPosition.y + 100f * cvs.localScale.y, endPosition.z), 0.7f).OnComplete(() =>
                    {
                        Destroy(goldnum);
                    });
    
                    yield return new WaitForSeconds(0.7f);
                    Art_AudioManager.Instance.PlayAnimSound("Sound_Gold_Get");
    
                    //自己或者回放的时候更新钱数
                    if (playerInfo.playerId == NetManager.Instance().userData.userid ||
                        Art_Game.Instance().IsRunMode(RunMode.Replay))
                    {
                        if (isUpRank(i, artRank))
                        {
                            playerInfo.money = playerInfo.money + artRankInfo[i.ToString()] * playerInfo.buyCardNum[i];
                        }
    
                        if (textMoney != null)
                        {
                            textMoney.text = string.Format("{0}W", playerInfo.money);
                        }
                    }
                    // After its payout the card counter shows the sprite for zero.
                    UpdateBuyedCardNum(i, 0);
                }
            }
        }
    }

    /// <summary>
    /// 判断是否入围
    /// </summary>
    bool isUpRank(int type, int[] artRank)
    {
        // True if the type appears anywhere in artRank; an empty array gives false.
        bool iseRank = false;
        for (int i = 0; i < artRank.Length; ++i)
        {
            if (type == artRank[i])
            {
                iseRank = true;
                break;
            }
        }
        return iseRank;
    }

    /// <summary>
    /// 显示导播和副导
    /// </summary>
    /// <param name="flag"></param>
    public void ShowFlagAuctor(int flag)
    {
        // Both tag images are looked up by child name on every call.
        Image master = transformFlagAuctor.Find("Master").GetComponent<Image>();
        Image Assistant = transformFlagAuctor.Find("Assistant").GetComponent<Image>();

        // 1 shows only Master and 2 shows only Assistant; any other value leaves both tags as they
        // were.
        if (flag == 1)
        {
            master.gameObject.SetActive(true);
            Assistant.gameObject.SetActive(false);
        }
        else if (flag == 2)
        {
            master.gameObject.SetActive(false);
            Assistant.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭导播和副导标签
    /// </summary>
    public void DismissFlagAuctor()
    {
        Image master = transformFlagAuctor.Find("Master").GetComponent<Image>();
        Image Assistant = transformFlagAuctor.Find("Assistant").GetComponent<Image>();

        master.gameObject.SetActive(false);
        Assistant.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示当前玩家信息高亮面板
    /// </summary>
    public void ShowPanelHighLight()
    {
        // A panel without a border image is allowed, and the call then does nothing.
        if (imageBorder != null)
        {
            imageBorder.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭当前玩家信息高亮面板
    /// </summary>
    public void DismissPanelHighLight()
    {
        if (imageBorder != null)
        {
            imageBorder.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 玩家在说话状态
    /// </summary>
    /// <param name="status"></param>
    public void UpdateSpeakStatus(bool status)
    {
        if (imageSpeakStatus != null)
        {
            imageSpeakStatus.gameObject.SetActive(status);
        }
    }

    /// <summary>
    /// 是否正在说话
    /// </summary>
    /// <returns></returns>
    public bool IsSpeaking()
    {
        // Uses activeSelf, unlike IsPlayerOffline, so this still reports the flag while the panel
        // itself is hidden.
        return imageSpeakStatus != null ? imageSpeakStatus.gameObject.activeSelf : false;
    }
}
