/*
 * Drives one player's info panel: a header with gold, score, VIP, speaking and offline markers,
 * and three switchable pages for wonders, resources and era cards in hand. InitPanelInfo has to
 * run first, because it looks up the page toggles and page objects by child path, draws the local
 * player's data and opens the resource page. Refresh_ResPanel stores the given player data, which
 * the resource, gold, score and animation code then read. Card changes are passed through to the
 * child wonder, era and develop panels. Gold and score pop-ups are measured against values saved
 * by SaveOldGoldAndScore, and they float up for the local player and down for others.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 玩家信息面板类
/// </summary>
public class Duel_PanelPlayerInfo : MonoBehaviour
{
    /// <summary>
    /// 或卡资源贴图：单谷物/多资源
    /// </summary>
    [SerializeField]
    private Sprite[] orResSprite;
    /// <summary>
    /// 科技芯片贴图
    /// </summary>
    [SerializeField]
    private Sprite[] scienceSprite;
    /// <summary>
    /// VIP图标
    /// </summary>
    [SerializeField]
    private Image imageVip;
    /// <summary>
    /// 玩家奇迹牌界面类
    /// </summary>
    public Duel_PanelPlayerWondersCard panelPlayerWondersCard;
    /// <summary>
    /// 玩家时代卡管理类
    /// </summary>
    public Duel_PanelPlayerEraCard panelPlayerEraCard;
    /// <summary>
    /// 玩家展示区卡牌管理类
    /// </summary>
    [SerializeField]
    private Duel_PanelPlayerDevelopCard panelPlayerDevelopCard;
    /// <summary>
    /// 玩家游戏数据类
    /// </summary>
    private Duel_PlayerInfo playerInfoData;
    /// <summary>
    /// 页码
    /// </summary>
    private Toggle[] toggle = new Toggle[3];
    /// <summary>
    /// Page objects in the same order as toggle; the indices match the PageNum constants: 0
    /// wonders, 1 resources, 2 hand cards.
    /// </summary>
    private GameObject[] gamePanel = new GameObject[3];
    [SerializeField]
    private Duel_ImageWaterCountDown imageWaterCountDown;

    /// <summary>
    /// 用于标记，是否要刷新，如果需要，记录之前的数值
    /// </summary>
    private int old_gold;
    private int old_score;

    public void InitPanelInfo()
    {
        // These lookups fill the arrays that ShowPanelInfo and the Switch methods index, so they
        // must run before either is called.
        toggle[0] = transform.Find("BtnMenu/ToggleButton/ToggleWonders").GetComponent<Toggle>();
        toggle[1] = transform.Find("BtnMenu/ToggleButton/ToggleResInfo").GetComponent<Toggle>();
        toggle[2] = transform.Find("BtnMenu/ToggleButton/ToggleHandCard").GetComponent<Toggle>();

        gamePanel[0] = transform.Find("PanelPage/Wonders").gameObject;
        gamePanel[1] = transform.Find("PanelPage/ResourceInfo").gameObject;
        gamePanel[2] = transform.Find("PanelPage/Card").gameObject;

        //更新资源显示
        Refresh_ResPanel(Duel_Game.Instance().GetSelfPlayerInfo());

        panelPlayerWondersCard.InitPanel();
        // The era card panel's InitPanel destroys and detaches every card in its heaps; the wonder
        // and develop panels get the same reset call.
        panelPlayerEraCard.InitPanel();
        panelPlayerDevelopCard.InitPanel();

        UpdateSpeakStatus(false);	//开始游戏时，不在讲话状态，所以隐藏；
        UpdateOfflineStatus(false);	//开始游戏时，所有人在线，所以隐藏;

        // Starts on the resource page with the other two pages hidden.
        ShowPanelInfo(PageNum.Page_ResInfo);
    }
    public void Refresh_ResPanel(Duel_PlayerInfo playerInfoData)
    {
        // A null argument leaves the previously stored data and every display unchanged.
        if (playerInfoData == null)
        {
            return;
        }
        // Stored before the refresh calls below, because Refresh_Resource, UpdateGold, UpdateScore
        // and PlayAnim read this field rather than the argument.
        this.playerInfoData = playerInfoData;
        imageVip.gameObject.SetActive(playerInfoData.isVip);

        //更新资源信息
        Refresh_Resource();
        //更新玩家金币信息
        UpdateGold();
        //更新玩家积分信息
        UpdateScore();
        // The develop card panel and the wonder panel refresh from the same data object that was
        // passed in.
        UpdateDevelopCard(playerInfoData);
        //更新玩家奇迹拜访信息
        panelPlayerWondersCard.UpdateWonderCardHight(playerInfoData);
    }

    /// <summary>
    /// c#函数，获取当前玩家的数据结构对象
    /// </summary>
    /// <returns></returns>
    public Duel_PlayerInfo GetPlayerInfoData()
    {
        // Returns the data from the last non-null Refresh_ResPanel call, or null before any such
        // call.
        return playerInfoData;
    }

    /// <summary>
    /// c#函数，获取修建中区域的位置
    /// </summary>
    /// <param name="index">卡牌下标</param>
    /// <returns></returns>
    public Vector3 GetWonderCardPosition(int index)
    {
        // Only indices 0 to 3 are forwarded; anything else gets a zero vector.
        if (index < 0 || index > 3)
        {
            return new Vector3();
        }
        return panelPlayerWondersCard.GetWonderCardPosition(index);
    }

    /// <summary>
    /// c#函数，刷新已展示的科技发展牌面板
    /// </summary>
    /// <param name="playerInfoData"></param>
    private void UpdateDevelopCard(Duel_PlayerInfo playerInfoData)
    {
        if (playerInfoData == null)
        {
            return;
        }
        panelPlayerDevelopCard.Refresh_Develop(playerInfoData);
    }

    /// <summary>
    /// c#函数，更新玩家姓名头像
    /// </summary>
    /// <param name="url">头像的地址</param>
    public void UpdateAvatarIcon(string url)
    {
        //设置玩家头像
        CircleImage imageAvatar = transform.Find("BtnMenu/PlayerInfo/ImageAvatar").GetComponent<CircleImage>();

        // The download goes through an AsyncImageDownload component that must sit on the same
        // GameObject as this panel.
        GetComponent<AsyncImageDownload>().SetAsyncCircleImage(url, imageAvatar);
    }

    /// <summary>
    /// c#函数，更新玩家{断线/在线}状态
    /// </summary>
    /// <param name="flag">true-断线/false-在线</param>
    public void UpdateOfflineStatus(bool flag)
    {
        // The icon is looked up by path on every call, so the prefab must keep it at this path.
        Image imageOffLine = transform.Find("BtnMenu/PlayerInfo/ImageOffLine").GetComponent<Image>();
        imageOffLine.gameObject.SetActive(flag);
    }
    /// <summary>
    /// c#函数，更新玩家{说话/安静}状态
    /// </summary>
    /// <param name="flag">true-在说话/false-安静</param>
    public void UpdateSpeakStatus(bool flag)
    {
        Image imageTalking = transform.Find("BtnMenu/PlayerInfo/ImageTalking").GetComponent<Image>();
        imageTalking.gameObject.SetActive(flag);
    }

    /// <summary>
    /// c#函数，判断玩家是否正在说话
    /// </summary>
    /// <returns></returns>
    public bool IsSpeaking()
    {
        Image imageTalking = transform.Find("BtnMenu/PlayerInfo/ImageTalking").GetComponent<Image>();
        // Reads the talking icon's own active flag, so the result reflects the last
        // UpdateSpeakStatus call even while a parent object is hidden.
        return imageTalking.gameObject.activeSelf;
    }

    /// <summary>
    /// c#函数，添加时代卡
    /// </summary>
    /// <param name="cardNo">卡牌对应的ID</param>
    public void AddEraCard(int cardNo)
    {
        // Rejects zero and negatives, a stricter check than the era panel's own AddCard, which
        // only stops -1.
        if (cardNo <= 0)
        {
            return;
        }
        //加载预制件
        panelPlayerEraCard.AddCard(cardNo);
    }

    /// <summary>
    /// c#函数，废弃卡牌操作
    /// </summary>
    /// <param name="cardNo">卡牌牌号</param>
    /// <param name="cardType">卡牌颜色</param>
    public void AbandonEraCard(int cardNo, int cardType)
    {
        // Range checks on cardNo and cardType are done by the era panel.
        panelPlayerEraCard.AbandonEraCard(cardNo, cardType);
    }

    /// <summary>
    /// 为玩家添加奇迹牌
    /// </summary>
    /// <param name="cardNos">奇迹卡牌的卡号数组</param>
    public void AddWondersCard(int[] cardNos)
    {
        if (cardNos == null || cardNos.Length <= 0)
        {
            return;
        }

        for (int i=0;i<cardNos.Length;i++)
        {
            //判断是否已经存在这张卡牌
            bool isExit = false;
            // A card number already held by any non-null bean in the wonder panel is skipped, so
            // only numbers not yet present are added.
            foreach (Duel_WonderCardBean bean in panelPlayerWondersCard.wonderCradBeans)
            {
                if (bean != null && bean.cardNo == cardNos[i])
                {
                    isExit = true;
                    break;
                }
            }

            if (!isExit)
            {
                //为玩家添加多余的待修建奇迹牌
                Duel_WonderCardBean wonderCardBean = new Duel_WonderCardBean();
                wonderCardBean.cardNo = cardNos[i];
                // New entries are marked unbuilt with foundation -1; BuildWonderFinished later
                // passes the built state to the wonder panel.
                wonderCardBean.foundation = -1;
                wonderCardBean.isBuilt = false;
                panelPlayerWondersCard.AddCard(wonderCardBean);
            }
        }
    }

    /// <summary>
    /// 玩家修建奇迹,如果没有修建则增加奇迹面板对象
    /// </summary>
    /// <param name="wonderCradBean">服务器发来的修建数据结构</param>
    public void BuildWonderFinished(Duel_WonderCardBean wonderCradBean)
    {
        if (wonderCradBean == null)
        {
            return;
        }

        //为玩家修建奇迹
        panelPlayerWondersCard.BuildFinished(wonderCradBean);
    }

    /// <summary>
    /// c#函数，刷新玩家资源面板
    /// </summary>
    private void Refresh_Resource()
    {
        Transform transformResourceInfo = this.transform.Find("PanelPage/ResourceInfo");

        // Returns early if the panel has no resource page, leaving every resource display
        // untouched.
        if (transformResourceInfo == null)
        {
            return;
        }

        //链的相关图标
        Transform transformChainFlag = transformResourceInfo.Find("ChainFlag/Flag");
        //关闭所有
        for (int i = 0; i < transformChainFlag.childCount; i++)
        {
            // All chain icons are hidden first so icons from an earlier refresh don't remain when
            // the list gets shorter.
            transformChainFlag.GetChild(i).gameObject.SetActive(false);
        }
        //显示玩家所拥有的链图标
        if (playerInfoData.chainFlag != null && playerInfoData.chainFlag.Count > 0)
        {
            for (int i = 0; i < playerInfoData.chainFlag.Count; i++)
            {
                // The i-th chain flag fills the i-th child, so the flag list must not be longer
                // than the number of icon slots.
                Image image = transformChainFlag.GetChild(i).GetComponent<Image>();
                image.gameObject.SetActive(true);
                image.sprite = Duel_Game.Instance().GetSpriteManager().GetChainSprite(playerInfoData.chainFlag[i]);
            }
        }


        //Rs_China
        Transform transformChina = transformResourceInfo.Find("Resource");
        Text textNumChina = transformChina.Find("RsChina/TextNum").GetComponent<Text>();
        Text textBuyChina = transformChina.Find("RsChina/TextBuyPrice").GetComponent<Text>();

        // Counts come from resource, while the price condition reads resFixedCost; both must be
        // set on the player data.
        textNumChina.text = string.Format("{0}", playerInfoData.resource.rsChina.resourceNum);
        // When the fixed-cost entry for this resource has a positive price, the buy label shows 1
        // gold whatever that price is; otherwise it shows the resource's own price. A fixed price
        // of 2 still shows "1金", while a fixed price of 0 with a resource price of 3 shows "3金".
        // The same rule repeats for silk, clay, wood and stone.
        if (playerInfoData.resFixedCost.rsChina.resourcePrice > 0)
        {
            textBuyChina.text = string.Format("{0}金",1);
        }
        else
        {
            textBuyChina.text = string.Format("{0}金", playerInfoData.resource.rsChina.resourcePrice);
        }

        //Rs_Silk
        Text textNumSilk = transformChina.Find("RsSilk/TextNum").GetComponent<Text>();
        Text textBuySilk = transformChina.Find("RsSilk/TextBuyPrice").GetComponent<Text>();

        textNumSilk.text = string.Format("{0}", playerInfoData.resource.rsSilk.resourceNum);
        if (playerInfoData.resFixedCost.rsSilk.resourcePrice > 0)
        {
            textBuySilk.text = string.Format("{0}金",1);
        }
        else
        {
            textBuySilk.text = string.Format("{0}金", playerInfoData.resource.rsSilk.resourcePrice);
        }


        //Rs_Clay
        Text textNumClay = transformChina.Find("RsClay/TextNum").GetComponent<Text>();
        Text textBuyClay = transformChina.Find("RsClay/TextBuyPrice").GetComponent<Text>();

        textNumClay.text = string.Format("{0}", playerInfoData.resource.rsClay.resourceNum);
        if (playerInfoData.resFixedCost.rsClay.resourcePrice > 0)
        {
            textBuyClay.text = string.Format("{0}金",1);
        }
        else
        {
            textBuyClay.text = string.Format("{0}金", playerInfoData.resource.rsClay.resourcePrice);
        }

        //Rs_Wood
        Text textNumWood = transformChina.Find("RsWood/TextNum").GetComponent<Text>();
        Text textBuyWood = transformChina.Find("RsWood/TextBuyPrice").GetComponent<Text>();

        textNumWood.text = string.Format("{0}", playerInfoData.resource.rsWood.resourceNum);
        if (playerInfoData.resFixedCost.rsWood.resourcePrice > 0)
        {
            textBuyWood.text = string.Format("{0}金",1);
        }
        else
        {
            textBuyWood.text = string.Format("{0}金", playerInfoData.resource.rsWood.resourcePrice);
        }

        //Rs_Stone
        Text textNumStone = transformChina.Find("RsStone/TextNum").GetComponent<Text>();
        Text textBuyStone = transformChina.Find("RsStone/TextBuyPrice").GetComponent<Text>();

        textNumStone.text = string.Format("{0}", playerInfoData.resource.rsStone.resourceNum);
        if (playerInfoData.resFixedCost.rsStone.resourcePrice > 0)
        {
            textBuyStone.text = string.Format("{0}金",1);
        }
        else
        {
            textBuyStone.text = string.Format("{0}金", playerInfoData.resource.rsStone.resourcePrice);
        }

        //OrResource
        Transform transformOrResource = transformResourceInfo.Find("OrResource");

        //关闭所有
        for(int i=0;i<transformOrResource.childCount;i++)
        {
            // Slots are hidden first, as with the chain flags, then one icon is shown per
            // temporary resource entry in list order.
            transformOrResource.GetChild(i).gameObject.SetActive(false);
        }
        if(playerInfoData.tempResource != null)
        {
            List<Duel_ResourceBean> list = playerInfoData.tempResource;
            if(list != null)
            {
                for (int i=0;i< list.Count;i++)
                {
                    Image image = transformOrResource.GetChild(i).GetComponent<Image>();
                    image.gameObject.SetActive(true);
                    // An entry that matches neither pattern in UpdateOrResSprite gets a null
                    // sprite, but its slot is still shown.
                    image.sprite = UpdateOrResSprite(list[i]);
                }
            }
        }

        //ScienceResource
        Transform transformScience = transformResourceInfo.Find("Science");

        //关闭所有
        for (int i = 0; i < transformScience.childCount; i++)
        {
            // Every science slot is hidden first; a null dictionary leaves them all hidden.
            transformScience.GetChild(i).gameObject.SetActive(false);
        }
        if(playerInfoData.ownScience != null)
        {
            // Slots are filled in dictionary enumeration order; each key is a 1-based index into
            // scienceSprite.
            Dictionary<int, int>.Enumerator enumerator = playerInfoData.ownScience.GetEnumerator();
            int index = 0;
            while(enumerator.MoveNext())
            {
                //科技贴图
                Image imageSp = transformScience.Find("Image"+index).GetComponent<Image>();
                //次数图标
                Image imageScienceNum = transformScience.Find("ImageNum" + index).GetComponent<Image>();
                int key = enumerator.Current.Key;
                int value = enumerator.Current.Value;

                if(key>0)
                {
                    // index only advances for a science that is shown, so entries with zero or
                    // negative counts leave no gap: keys {1:1, 3:0, 4:2} fill Image0 with
                    // scienceSprite[0] and Image1 with scienceSprite[3], and show ImageNum1.
                    if(value>0)
                    {
                        imageSp.gameObject.SetActive(true);
                        imageSp.sprite = scienceSprite[key - 1];

                        index++;
                    }
                    //只有2个图标
                    if(value>=2)
                    {
                        imageScienceNum.gameObject.SetActive(true);
                    }
                }
            }
        }

        //卡牌数量区域
        //数量
        Transform transformCardNum = transformResourceInfo.Find("CardNum");

        Text textGray = transformCardNum.Find("GrayNum/TextNum").GetComponent<Text>();

        // A color missing from earCards shows 0 instead of failing on the lookup, and a present
        // color shows its list's Count. The same pattern runs for all seven colors.
        if (playerInfoData.earCards.ContainsKey(PlayerCardColor.Gray))
        {
            textGray.text = "" + playerInfoData.earCards[PlayerCardColor.Gray].Count;
        }
        else
        {
            textGray.text = "0";
        }

        Text textBrown = transformCardNum.Find("BrownNum/TextNum").GetComponent<Text>();

        if (playerInfoData.earCards.ContainsKey(PlayerCardColor.Brown))
        {
            textBrown.text = "" + playerInfoData.earCards[PlayerCardColor.Brown].Count;
        }
        else
        {
            textBrown.text = "0";
        }

        Text textYellow = transformCardNum.Find("YellowNum/TextNum").GetComponent<Text>();

        if (playerInfoData.earCards.ContainsKey(PlayerCardColor.Yellow))
        {
            textYellow.text = "" + playerInfoData.earCards[PlayerCardColor.Yellow].Count;
        }
        else
        {
            textYellow.text = "0";
        }

        Text textRed = transformCardNum.Find("RedNum/TextNum").GetComponent<Text>();

        if (playerInfoData.earCards.ContainsKey(PlayerCardColor.Red))
        {
            textRed.text = "" + playerInfoData.earCards[PlayerCardColor.Red].Count;
        }
        else
        {
            textRed.text = "0";
        }
        Text textGreen = transformCardNum.Find("GreenNum/TextNum").GetComponent<Text>();

        if (playerInfoData.earCards.ContainsKey(PlayerCardColor.Green))
        {
            textGreen.text = "" + playerInfoData.earCards[PlayerCardColor.Green].Count;
        }
        else
        {
            textGreen.text = "0";
        }

        Text textBlue = transformCardNum.Find("BlueNum/TextNum").GetComponent<Text>();

        if (playerInfoData.earCards.ContainsKey(PlayerCardColor.Blue))
        {
            textBlue.text = "" + playerInfoData.earCards[PlayerCardColor.Blue].Count;
        }
        else
        {
            textBlue.text = "0";
        }

        Text textPurple = transformCardNum.Find("PurpleNum/TextNum").GetComponent<Text>();

        if (playerInfoData.earCards.ContainsKey(PlayerCardColor.Purple))
        {
            textPurple.text = "" + playerInfoData.earCards[PlayerCardColor.Purple].Count;
        }
        else
        {
            textPurple.text = "0";
        }
    }

    /// <summary>
    /// c#函数，刷新或卡
    /// </summary>
    /// <param name="resourceBean"></param>
    /// <returns></returns>
    private Sprite UpdateOrResSprite(Duel_ResourceBean resourceBean)
    {
        Sprite sprite = null;
        if(resourceBean != null)
        {
            // China plus silk is tested first, so a bean with all five at 1 gets orResSprite[0]. A
            // bean matching neither pattern, or a null bean, returns null.
            if (resourceBean.rsChina.resourceNum == 1 && resourceBean.rsSilk.resourceNum == 1)
            {
                sprite = orResSprite[0];
            }
            else if(resourceBean.rsStone.resourceNum == 1 && resourceBean.rsWood.resourceNum == 1 && resourceBean.rsClay.resourceNum == 1)
            {
                sprite = orResSprite[1];
            }
        }

        return sprite;
    }
    /// <summary>
    /// c#函数，更新玩家金币
    /// </summary>
    private void UpdateGold()
    {
        Text textGold = transform.Find("BtnMenu/PlayerInfo/Gold/TextGold").GetComponent<Text>();
        // Negative gold is shown as 0.
        if (playerInfoData.rGold >= 0)
        {
            textGold.text = string.Format("{0}", playerInfoData.rGold);
        }
        else
        {
            textGold.text = "0";
        }
    }
    /// <summary>
    /// c#函数，更新玩家积分
    /// </summary>
    private void UpdateScore()
    {
        Text textScore = transform.Find("BtnMenu/PlayerInfo/Score/TextScore").GetComponent<Text>();
        // Negative score is shown as 0.
        if (playerInfoData.score >= 0)
        {
            textScore.text = string.Format("{0}", playerInfoData.score);
        }
        else
        {
            textScore.text = "0";
        }
    }

    /// <summary>
    /// c#函数，保存旧的金币和积分信息
    /// </summary>
    /// <param name="playerInfo"></param>
    public void SaveOldGoldAndScore(Duel_PlayerInfo playerInfo)
    {
        // Must be called with the data from before an update and ahead of
        // PlayGoldAndScoreAnim(newData); otherwise the differences are taken against 0 or against
        // stale values.
        if(playerInfo != null)
        {
            old_gold = playerInfo.rGold;
            old_score = playerInfo.score;
        }
    }

    /// <summary>
    /// c#函数，传入新的数据，与旧数据比较播放金币和积分增加的动画
    /// </summary>
    /// <param name="newPlayerInfoData"></param>
    public void PlayGoldAndScoreAnim(Duel_PlayerInfo newPlayerInfoData)
    {
        //播放金币和积分增加的动画
        int changeGold = newPlayerInfoData.rGold - old_gold;
        // Both changes are differences from the saved values: old gold 5 and new gold 8 give a
        // gold change of +3.
        int changeScore = newPlayerInfoData.score - old_score;
        PlayGoldAndScoreAnim(changeGold, changeScore);
    }

    /// <summary>
    /// c#函数，传入金币和积分的变化值，播放具体的动画
    /// </summary>
    /// <param name="gold"></param>
    /// <param name="score"></param>
    public void PlayGoldAndScoreAnim(int gold, int score)
    {
        // Runs as a coroutine on this component so the score pop-up can wait for the gold one.
        StartCoroutine(PlayAnim(gold, score));
    }
    /// <summary>
    /// c#方法，播放积分和金币变化动画
    /// </summary>
    /// <param name="gold">-1表示扣除一个金币 正数表示增加</param>
    /// <param name="score"></param>
    /// <returns></returns>
    IEnumerator PlayAnim(int gold, int score)
    {
        // Without stored player data there is no way to tell this player from the others, so
        // nothing plays.
        if (playerInfoData == null)
        {
            yield break;
        }

        bool isSelf = false;
        Duel_PlayerInfo selfPlayerInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        // This player's own pop-ups float upward and other players' float downward.
        if (selfPlayerInfo.playerId == playerInfoData.playerId)
        {
            isSelf = true;
        }

        // With no gold change the score pop-up starts at once; otherwise it follows the gold
        // pop-up by 0.5 seconds.
        if (gold == 0)  //如果没有金币的变化
        {
            PlayAddScoreAnim(score, isSelf);    //直接播放积分的变化
        }
        else//如果有金币的变化 0.5秒后播放金币变化动画
        {
            PlayAddGoldAnim(gold, isSelf);
            yield return new WaitForSeconds(0.5f);
            PlayAddScoreAnim(score, isSelf);
        }

        yield return null;
    }

    /// <summary>
    /// c#函数 播放金币增加动画
    /// </summary>
    /// <param name="gold"></param>
    private void PlayAddGoldAnim(int gold, bool isself)
    {
        if (gold == 0)
        {
            return;
        }

        // Found by name on every call; the pop-up is parented to the root canvas so it can move
        // beyond this panel's bounds.
        Transform transformCanvas = GameObject.Find("Canvas").transform;
        Vector3 pos = transform.Find("BtnMenu/PlayerInfo/StartPosition").transform.position;

        //加载动画预制件
        GameObject animGold = GameObject.Instantiate<GameObject>(Duel_Game.Instance().resourceRoot.prefab_AnimGold);
        // The prefab's scale is multiplied by the canvas scale before SetParent, which keeps world
        // scale by default, so after parenting the local scale equals the prefab's own scale.
        animGold.transform.localScale = new Vector3(
            animGold.transform.localScale.x * transformCanvas.localScale.x,
            animGold.transform.localScale.y * transformCanvas.localScale.y,
            animGold.transform.localScale.z * transformCanvas.localScale.z);
        animGold.transform.SetParent(transformCanvas);

        Text text = animGold.transform.Find("AnimTextGold").GetComponent<Text>();
        // Positive values get an explicit plus sign; a negative value already carries its minus
        // sign, so -1 renders as "-1".
        if (gold > 0)
        {
            text.text = string.Format("<color=#FF0202FF>+{0}</color>", gold);
        }
        else
        {
            text.text = string.Format("<color=#FF0202FF>{0}</color>", gold);
        }
        animGold.transform.position = pos;

        //伙伴
        Vector3 targetPos;
        if(isself)
        {
            // The pop-up travels 200 world units over one second, upward here and downward in the
            // other branch.
            targetPos = new Vector3(pos.x, pos.y + 200, pos.z);
        }
        else
        {
            targetPos = new Vector3(pos.x, pos.y - 200, pos.z);
        }
        //动画结束后删除加载的预制件
        animGold.transform.DOMove(targetPos, 1.0f).OnComplete(
            delegate
        {
            // Each pop-up destroys itself when its tween finishes, so nothing has to track it
            // afterwards.
            Destroy(animGold);
        }
        );
    }

    /// <summary>
    /// c#函数 播放积分增加动画
    /// </summary>
    /// <param name="score"></param>
    private void PlayAddScoreAnim(int score, bool isself)
    {
        // Only increases are animated; a zero or negative score change shows nothing, unlike gold,
        // which also shows losses.
        if (score <= 0)
        {
            return;
        }

        Transform transformCanvas = GameObject.Find("Canvas").transform;
        Vector3 pos = transform.Find("BtnMenu/PlayerInfo/StartPosition").transform.position;
        //加载预制件
        GameObject animScore = GameObject.Instantiate<GameObject>(Duel_Game.Instance().resourceRoot.prefab_AnimScore);
        animScore.transform.localScale = new Vector3(
            animScore.transform.localScale.x * transformCanvas.localScale.x,
            animScore.transform.localScale.y * transformCanvas.localScale.y,
            animScore.transform.localScale.z * transformCanvas.localScale.z);
        animScore.transform.SetParent(transformCanvas);

        Text text = animScore.transform.Find("AnimTextScore").GetComponent<Text>();
        if (score > 0)
        {
            text.text = string.Format("<color=#FF0A0AFF>+{0}</color>", score);
        }
        animScore.transform.position = pos;


        //伙伴
        Vector3 targetPos;
        if (isself)
        {
            targetPos = new Vector3(pos.x, pos.y + 200, pos.z);
        }
        else
        {
            targetPos = new Vector3(pos.x, pos.y - 200, pos.z);
        }
        //动画结束后回收预制件
        animScore.transform.DOMove(targetPos, 1.0f).OnComplete(
            delegate
        {
            Destroy(animScore);
        }
        );
    }

    public void StartCountDown(int time)
    {
        // Activated before Play so the countdown runs on an active object; StopCountDown stops it
        // before hiding it again.
        imageWaterCountDown.gameObject.SetActive(true);
        imageWaterCountDown.Play(time);
    }
    public void StopCountDown()
    {
        imageWaterCountDown.Stop();
        imageWaterCountDown.gameObject.SetActive(false);
    }

    /// <summary>
    /// c#函数，切换至奇迹牌page
    /// </summary>
    public void SwitchWondersPage()
    {
        // Each Switch method copies its toggle's on state to the matching page and plays the click
        // sound, whether the toggle was turned on or off.
        if (toggle[0].isOn)
        {
            gamePanel[0].SetActive(true);
        }
        else
        {
            gamePanel[0].SetActive(false);
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");

    }
    /// <summary>
    /// c#函数，切换至手牌page
    /// </summary>
    public void SwitchHandCardPage()
    {
        if (toggle[2].isOn)
        {
            gamePanel[2].SetActive(true);
        }
        else
        {
            gamePanel[2].SetActive(false);
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
    /// <summary>
    /// c#函数，切换至资源page
    /// </summary>
    public void SwitchResourcePage()
    {
        if (toggle[1].isOn)
        {
            gamePanel[1].SetActive(true);
        }
        else
        {
            gamePanel[1].SetActive(false);
        }
        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    /// <summary>
    /// c#函数，开局默认显示的Page
    /// </summary>
    /// <param name="pageNum"></param>
    public void ShowPanelInfo(int pageNum)
    {
        // Exactly one toggle and page are turned on; a pageNum outside 0 to 2 turns all three off.
        for (int i = 0; i < toggle.Length; i++)
        {
            if (pageNum == i)
            {
                toggle[i].isOn = true;
                gamePanel[i].SetActive(true);
            }
            else
            {
                toggle[i].isOn = false;
                gamePanel[i].SetActive(false);
            }
        }
    }

    public void OnClick_Chat()
    {
        // CommonFunc resolves the chat dialog's parent path for the current scene, and the dialog
        // is opened under it.
        string pathChatDlgParent = CommonFunc.GetChatParentPathInScene();
        CommonFunc.ShowChatDlg(pathChatDlgParent);
    }
}

/// <summary>
/// c#类，PanelPlayerInfo的页码结构
/// </summary>
public class PageNum
{
    /// <summary>
    /// These values index the toggle and gamePanel arrays in Duel_PanelPlayerInfo.
    /// </summary>
    public const int Page_Wonder = 0;
    public const int Page_ResInfo = 1;
    public const int Page_HandCard = 2;

}
