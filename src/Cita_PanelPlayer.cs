/*
 * Drives one player's seat in the table UI: name, hand size, coins, score, crown, hero portrait,
 * skill buttons, built cards and status flags, all read from the Cita_PlayerData reference stored
 * by Init. Most refresh methods compare playerData.userid with Cita_Game's master user id to
 * choose between the local player's interactive view and the restricted view of other players.
 * Most methods dereference playerData without a check, so Init must run first. Clicks on the panel
 * are routed by clickPanelType, which SetPanelClickEnabale sets, and end in a message, the
 * destroy-card panel or a skill request.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

/// <summary>
/// 玩家信息面板.
/// </summary>
public class Cita_PanelPlayer : MonoBehaviour
{
	/*----------------- Public ---------------*/
	[SerializeField]
	public Image imageHero;

	/*---------------- Private ---------------*/
	//昵称
	[SerializeField]
	private Text textPlayerName;
    //手牌数量
	[SerializeField]
	private Text textCardNum;
    //金币数量
	[SerializeField]
	private Text textCoinNum;
    //分数
	[SerializeField] 
	private Text textScoreNum;
    //皇冠
	[SerializeField]
	private GameObject crown;
    //皮肤
    public Image imageSkin;

	//行动标签
	[SerializeField]
	private GameObject bgActionFlag;
	//被选中
	[SerializeField]
	private GameObject bgSelectedFlag;

	//被点击的区域
	[SerializeField]
	private Button btnClickPanel;

	//说话状态
	[SerializeField]
	private Image imageSpeakStatus;

	/*----------- Skill ------------*/
	private Cita_ButtonHeroSkill heroSkill_1;
	/// <summary>
	/// Not serialized: both buttons are assigned only in Init on the panel named "PanelPlayer0",
	/// and stay null everywhere else, so every skill block in this class is skipped on other
	/// panels.
	/// </summary>
	private Cita_ButtonHeroSkill heroSkill_2;

	/// <summary>
	/// Toggled by UpdatePlayerOfflineStatus with no null check, so it must be wired in the
	/// inspector.
	/// </summary>
	[SerializeField]
	private GameObject offLine;

	[SerializeField]
	private GameObject objectVip;

	/// <summary>
	/// Each hint is shown together with its skill button only while that skill's flag is false (see
	/// SetSkillClickEnable).
	/// </summary>
	[SerializeField]
	private GameObject heroSkill1Hint;
	[SerializeField]
	private GameObject heroSkill2Hint;
	///////////////////////////// Public Method ///////////////////////////////
    //玩家信息
    public Cita_PlayerData playerData;
    //面板的点击类型
	private Cita_ClickPanelType clickPanelType = Cita_ClickPanelType.None;

	/// <summary>
	/// 初始化数据.
	/// </summary>
	/// <param name="playerData">Player data.</param>
    public void Init(Cita_PlayerData playerData)
    {
        this.playerData = playerData;
        // Only this panel name looks up the skill buttons by child path; the lookup needs
        // Content/Hero/Skill1 and Skill2 to carry Cita_ButtonHeroSkill.
        if (this.transform.name.Equals("PanelPlayer0"))
        {
            heroSkill_1 = transform.Find("Content/Hero/Skill1").GetComponent<Cita_ButtonHeroSkill>();
            heroSkill_2 = transform.Find("Content/Hero/Skill2").GetComponent<Cita_ButtonHeroSkill>();
        }

		// UpdatePlayerInfo needs playerData, which is why the assignment above comes first;
		// SetSkillClickEnable(false) may activate buttons by skill count and disable them.
		UpdatePlayerInfo(); 
        crown.SetActive(false);
		SetSkillClickEnable(false);

		clickPanelType = Cita_ClickPanelType.None;

        // Hides the buttons SetSkillClickEnable may just have activated, so after Init they stay
        // hidden until a later SetSkillClickEnable call.
        if (heroSkill_1 != null)
        {
            heroSkill_1.gameObject.SetActive(false);
			heroSkill1Hint.SetActive(false);
        }

        if (heroSkill_2 != null)
        {
            heroSkill_2.gameObject.SetActive(false);
			heroSkill2Hint.SetActive(false);
        }

        if (bgActionFlag != null)
        {
            bgActionFlag.SetActive(false);
        }
        if (bgSelectedFlag != null)
        {
            bgSelectedFlag.SetActive(false);
        }
        //小Skin 好友面板显示
        if (playerData.skinUrlList != null && playerData.skinUrlList.Count > 0)
        {
            // Only the first skin URL is used, and the panel object must also carry an
            // AsyncImageDownload component.
            this.GetComponent<AsyncImageDownload>().SetAsyncImage(playerData.skinUrlList[0], imageSkin);
        }

        objectVip.SetActive(playerData.isvip);
    }

    /// <summary>
    /// 刷新主玩家手牌.
    /// </summary>
    /// <param name="cards">Cards.</param>
    public void UpdateMasterPlayerHandCards(List<int> cards)
    {
        // Find returns null on panels without Content/Cards, and then nothing is refreshed.
        Transform cardtrans = this.gameObject.transform.Find("Content/Cards");
        if (cardtrans != null)
        {
            cardtrans.GetComponent<Cita_UpdateSelfHandCard>().Refresh_HandCardView(cards);
        }
    }

	/// <summary>
	/// 刷新本玩家手牌.
	/// </summary>
    public void UpdatePlayerHandCards()
    {
        if (textCardNum != null)
        {
            textCardNum.text = Convert.ToString(playerData.cards.Count);
        }

        // Only the local player's panel renders card faces; other panels show just the count set
        // above.
        if (playerData.userid == Cita_Game.Instance().GetMasterUserid())
        {
            UpdateMasterPlayerHandCards(playerData.cards);
        }
    }

	/// <summary>
	/// 刷新已经建造的城.
	/// </summary>
	/// <param name="cards">Cards.</param>
	public void UpdateBuildCards(List<int> cards)
	{
		Transform buildCardTrans = this.gameObject.transform.Find("Content/BuildCards");
		if (buildCardTrans != null)
		{
			// Other players: slot i shows card i and surplus slots are hidden. With 8 slots and 3
			// cards, slots 0–2 show sprites and 3–7 are deactivated; cards beyond the slot count
			// are not shown.
			if (playerData.userid != Cita_Game.Instance().GetMasterUserid())
			{ 
				for (int i = 0; i < buildCardTrans.childCount; i++)
				{
					if (i < cards.Count)
					{ 
						buildCardTrans.GetChild(i).GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cards[i]); 
						buildCardTrans.GetChild(i).gameObject.SetActive(true);
					}
					else
					{
						buildCardTrans.GetChild(i).gameObject.SetActive(false);
					}
				}
			}
			else
			{  
				// Local player: every slot gets OnPointerUp(null) before the second loop rewrites
				// its card id.
				for (int i = 0; i < buildCardTrans.childCount; i++)
				{ 
					buildCardTrans.GetChild(i).GetComponent<Cita_BuildCardClick>().OnPointerUp(null);     
				}   

				// Every slot stays visible here. With 3 cards and 8 slots, slots 3–7 get the self
				// background sprite and id -1, which marks an empty slot.
				for (int i = 0; i < buildCardTrans.childCount; i++)
				{
					if (i < cards.Count)
					{ 
						buildCardTrans.GetChild(i).GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetCardSprite(cards[i]);
						buildCardTrans.GetChild(i).GetComponent<Cita_BuildCardClick>().UpdateBuildedCardId(cards[i]);
					}
					else
					{
						buildCardTrans.GetChild(i).GetComponent<Image>().sprite = Cita_SpriteManager.Instance().GetBgBuildCardSelf();
						buildCardTrans.GetChild(i).GetComponent<Cita_BuildCardClick>().UpdateBuildedCardId(-1);
					}
					buildCardTrans.GetChild(i).gameObject.SetActive(true);      
				}
			}
		}
    }

	/// <summary>
	/// 刷新数据.
	/// </summary>
	public void UpdatePlayerInfo()
	{
		// Each text field is optional; missing ones are skipped, so panel layouts without a field
		// still refresh.
		if (textPlayerName != null)
		{
			textPlayerName.text = playerData.nickName; 
		}

		if (textCardNum != null)
		{ 
			textCardNum.text = Convert.ToString(playerData.cards.Count);
		}

		if (textCoinNum != null)
		{
			textCoinNum.text = Convert.ToString(playerData.coin);
		}
		if (textScoreNum != null)
		{ 
			textScoreNum.text = Convert.ToString(playerData.score);
		} 

		// With no hero chosen the skill buttons and hints are hidden; showing them again is left
		// to SetSkillClickEnable.
		if (playerData.heroid == Cita_HeroRole.None)
		{
			if (heroSkill_1 != null)
			{
				heroSkill_1.gameObject.SetActive(false); 
				heroSkill1Hint.SetActive(false);
			}

			if (heroSkill_2 != null)
			{
				heroSkill_2.gameObject.SetActive(false);
				heroSkill2Hint.SetActive(false);
			}
		}

        if (playerData.userid == Cita_Game.Instance().GetMasterUserid())
        {
            UpdateMasterPlayerHandCards(playerData.cards);
        }

        // Built cards are always refreshed, for every player, as part of a full refresh.
        UpdateBuildCards(playerData.buildCards);
	}

	/// <summary>
	/// 刷新英雄角色.
	/// </summary>
	public void UpdateHeroRole()
	{
		if (playerData != null)
		{	
			// The local player always sees their own chosen hero and may always enlarge it.
			if (playerData.userid == Cita_Game.Instance().GetMasterUserid())
			{  
				if (playerData.heroid == Cita_HeroRole.None)
				{ 
					imageHero.gameObject.SetActive(false);
				}
				else
				{ 
					imageHero.gameObject.SetActive(true);
					imageHero.sprite = Cita_SpriteManager.Instance().GetHeroSprite(playerData.heroid);
				}

				imageHero.transform.GetComponent<Cita_PreviewHero>().clickeEnlarge = true;
			}
			else
			{  
				// For other players a revealed hero shows its real sprite; a chosen but unrevealed
				// hero shows GetHeroSprite(0) instead, and enlarging is allowed only after the
				// reveal.
				if (playerData.isHeroAppear)
				{
					imageHero.gameObject.SetActive(true);
					imageHero.sprite = Cita_SpriteManager.Instance().GetHeroSprite(playerData.heroid);
				}
				else
				{  
					if (playerData.heroid == Cita_HeroRole.None)
					{
						imageHero.gameObject.SetActive(false);
					}
					else
					{
						imageHero.gameObject.SetActive(true);
						imageHero.sprite = Cita_SpriteManager.Instance().GetHeroSprite(0);
					}
				}

				imageHero.transform.GetComponent<Cita_PreviewHero>().clickeEnlarge = playerData.isHeroAppear;
			}  

			// Stops when there are no skill buttons or the player has no skills.
			if (heroSkill_1 == null || heroSkill_2 == null || playerData.skill.Count <= 0)
			{
				return;
			}

			// Both buttons are made non-interactable; key 0 goes to the first button, key 1 to the
			// second, and further keys are ignored. SetSkillClickEnable re-enables them.
			heroSkill_1.transform.GetComponent<Button>().interactable = false;
			heroSkill_2.transform.GetComponent<Button>().interactable = false;
			for (int i = 0; i < playerData.skillKeys.Count; i++)
			{
				if (i == 0)
				{   
					heroSkill_1.UpdateHeroSkill(playerData.skillKeys[i]); 
				} 
				if (i == 1)
				{  
					heroSkill_2.UpdateHeroSkill(playerData.skillKeys[i]); 
				} 
			}
		}
	}

	/// <summary>
	/// 显示或者隐藏皇冠
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void UpdateCrown(bool isShow)
	{
		crown.SetActive(isShow);
	}

	/// <summary>
	/// Show this panel
	/// </summary>
	public void Show()
    {
		this.gameObject.SetActive(true);
    }

	/// <summary>
	/// Dismiss this panel
	/// </summary>
	public void Dismiss()
    {
		this.gameObject.SetActive(false);
    }

	/// <summary>
	/// 预览已经建造的城（卡牌）.
	/// </summary>
	public void Click_PreviewCard()
    {  
		// Nothing to preview when the player has built nothing.
		if (playerData == null || playerData.buildCards.Count <= 0)
		{
			return;
		}

		// Preview works in Online, Single and Watch modes only.
		if (Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single, RunMode.Watch) == false)
		{
			return;
		}

		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");

		// The canvas and preview panel are looked up by name on each click.
		Transform canvasTrans = GameObject.Find("Canvas").transform;
		if (canvasTrans != null)
		{
			canvasTrans.Find("PanelPreviewOrDestroyCard").GetComponent<Cita_PanelPreviewOrDestroyCard>().ShowPreviewBuildedCards(playerData.buildCards);
		}
    } 

	/// <summary>
	/// 获取选中的牌
	/// </summary>
	/// <returns>The selected cardid.</returns>
	public List<int> GetSelectedCardid()
	{
		List<int> cardidList = new List<int>();
		Transform cardsTrans = this.transform.Find("Content/Cards").transform;
		if (cardsTrans != null)
		{
			cardidList.AddRange(cardsTrans.GetComponent<Cita_UpdateSelfHandCard>().GetSelectedIds());
		}
		return cardidList ;
	}

	/// <summary>
	/// 点击当前玩家.
	/// </summary>
	public void OnClickedPanelPlayer()
	{
		// In Tutorial mode a click on "PanelPlayer2" only completes the guide step and skips every
		// check below.
		if (Cita_Game.Instance().IsRunMode(RunMode.Tutorial) && this.transform.name.Equals("PanelPlayer2"))
		{
			Cita_GameGuide.Instance().OnStepFinish();
			return;
		}

		// Panels without a selection flag ignore clicks.
		if (bgSelectedFlag == null)
		{
			return;
		}

		if (Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single) == false)
		{
			return;
		}

		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		// The type comes from the last SetPanelClickEnabale call; None and other values only play
		// the sound.
		switch (clickPanelType)
		{  
			case Cita_ClickPanelType.Type_DestroyCard:
				{ 
					// Cita_Game decides whether this player's buildings may be destroyed.
					if (Cita_Game.Instance().IsDestroyCardByUserid(playerData.userid) == false)
					{
						CommonFunc.ShowMessage("此玩家不能被拆！");
						return;
					}

					if (playerData.buildCards == null || playerData.buildCards.Count <= 0)
					{ 
						CommonFunc.ShowMessage("此玩家暂无可拆建筑！");
					}
					else
					{ 
						Cita_Game.Instance().panelPreviewOrDestroyCard.ShowDestroyCards(playerData.buildCards, playerData.userid);
					}
				}
				break; 
			case Cita_ClickPanelType.Type_ExchangeCards:
				{ 
					// The flag is marked before the request is sent; the target is this panel's
					// player.
					bgSelectedFlag.SetActive(true);
					Cita_SkillData skillData = new Cita_SkillData(3);
					skillData.targetUserid = playerData.userid;
					Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);
				}
				break;
		}
	}

	/// <summary>
	/// 自己的牌被拆，显示重选界面.
	/// </summary>
	public void OnDestroyCardBySelf()
	{
		if (Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single) == false)
		{
			return;
		}

		// This local shadows the field, so the master player's data is used whichever panel this
		// is called on.
		Cita_PlayerData playerData = Cita_Game.Instance().GetPlayerDataByUserid(Cita_Game.Instance().GetMasterUserid());
		if (playerData == null)
		{
			return;
		}

		if (Cita_Game.Instance().IsDestroyCardByUserid(playerData.userid) == false)
		{
			CommonFunc.ShowMessage("您不能被拆！");
			return;
		}

		if (playerData.buildCards == null || playerData.buildCards.Count <= 0)
		{ 
			CommonFunc.ShowMessage("您暂无可拆建筑！");
		}
		else
		{
			Cita_Game.Instance().panelPreviewOrDestroyCard.ShowDestroyCards(playerData.buildCards, playerData.userid);
		}
	}

	/// <summary>
	/// 设置技能按钮能否点击.
	/// </summary>
	public void SetSkillClickEnable(bool clickEnable)
	{
		if (heroSkill_1 == null || heroSkill_2 == null)
		{
			return;
		}

		// One skill shows only the first button, two show both; any other count leaves their
		// active state unchanged.
		if (playerData.skill.Count == 1)
		{
			heroSkill_1.gameObject.SetActive(true);
			heroSkill_2.gameObject.SetActive(false);
		}
		else if (playerData.skill.Count == 2)
		{
			heroSkill_1.gameObject.SetActive(true);
			heroSkill_2.gameObject.SetActive(true);
		}

        // Disabling also hides both hints and skips the per-skill check below.
        if (clickEnable == false)
        {
            heroSkill_1.transform.GetComponent<Button>().interactable = false;
			heroSkill1Hint.SetActive(false);
            heroSkill_2.transform.GetComponent<Button>().interactable = false;
			heroSkill2Hint.gameObject.SetActive(false);
            return;
        }

        if (playerData != null)
		{
			for (int i = 0; i < playerData.skillKeys.Count; i++)
			{  
				if (i == 0)
				{  
					// playerData.skill is keyed by the key's string form; a button is clickable
					// and its hint shown only while the flag is false. With skillKeys [5, 7] and
					// skill {"5": true, "7": false}, only the second button is enabled.
					heroSkill_1.transform.GetComponent<Button>().interactable = !playerData.skill[playerData.skillKeys[i].ToString()];
					heroSkill1Hint.SetActive(!playerData.skill[playerData.skillKeys[i].ToString()]);	
				} 
				if (i == 1)
				{  
					heroSkill_2.transform.GetComponent<Button>().interactable = !playerData.skill[playerData.skillKeys[i].ToString()];
					heroSkill2Hint.SetActive(!playerData.skill[playerData.skillKeys[i].ToString()]);
				} 
			} 
		} 
	}

	/// <summary>
	/// 显示行动序列.
	/// </summary>
	public void ShowActionFlag()
	{
		if (bgActionFlag != null)
		{
			// Re-evaluated on each call: only the panel whose player is Cita_Game's current user
			// shows the flag.
			bgActionFlag.SetActive(Cita_Game.Instance().GetCurrentUserid() == playerData.userid);
		}
	}

	/// <summary>
	/// 消除选中.
	/// </summary>
	public void DismissSelectedFlag()
	{
		if (bgSelectedFlag != null)
		{
			bgSelectedFlag.SetActive(false);
		} 

		// Also hides the click area and resets the click type to None.
		SetPanelClickEnabale(false, Cita_ClickPanelType.None);
	}

	/// <summary>
	/// 设置手牌的显示状态.
	/// </summary>
	/// <param name="selectedType">Selected type.</param>
	public void SetHandCardSelectedType(Cita_HandCardSelectedType selectedType)
	{
		Transform cardsTrans = this.transform.Find("Content/Cards").transform;
		if (cardsTrans != null)
		{
			cardsTrans.GetComponent<Cita_UpdateSelfHandCard>().SetSelectedStatus(selectedType);
		}
	}

	/// <summary>
	/// 设置面板点击.
	/// </summary>
	/// <param name="isEanble">If set to <c>true</c> is eanble.</param>
	public void SetPanelClickEnabale(bool isEanble, Cita_ClickPanelType clickPanelType)
	{
		if (btnClickPanel != null)
		{ 
			btnClickPanel.gameObject.SetActive(isEanble);
			// The type is stored only when a click area exists; without one the previous type
			// remains.
			this.clickPanelType = clickPanelType;
		}
	} 

	/// <summary>
	/// 更新说话状态
	/// </summary>
	/// <param name="status">If set to <c>true</c> status.</param>
	public void UpdateSpeakStatus(bool status)
	{
		if (imageSpeakStatus != null)
		{
			imageSpeakStatus.gameObject.SetActive(status);
		}
	}

	/// <summary>
	/// Determines whether this instance is speaking.
	/// </summary>
	/// <returns><c>true</c> if this instance is speaking; otherwise, <c>false</c>.</returns>
	public bool IsSpeaking()
	{
		// The indicator's own active flag holds the speaking state; with no indicator it reports
		// false.
		return imageSpeakStatus != null ? imageSpeakStatus.gameObject.activeSelf : false;
	}

	/// 更新用户是否离线  
	public void UpdatePlayerOfflineStatus(bool isOffline)
	{ 
		offLine.SetActive(isOffline); 
	} 

    //显示皮肤界面
    public void Clicked_Skin()
    {
        // The gift dialog opens only in Online and Watch modes.
        if (Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Watch))
        {
            // Negative user ids return without a dialog.
            if (playerData.userid < 0)
            {
                //机器人
                return;
            }

            CommonFunc.ShowGiftDlg("/Canvas", playerData.userid);
        }
    }
}
