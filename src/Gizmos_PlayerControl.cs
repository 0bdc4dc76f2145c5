/*
 * Draws one player's seat panel: a score text, and as digit sprites the card score, reserved cards
 * against their limit, the search limit, card count, the four ball colours, and ball count against
 * its limit. RefreshPlayerGameShowInfo redraws everything from playerBean, so the bean is changed
 * first and the refresh called after. ResetPlayerControl swaps in a fresh bean and then refreshes.
 * The two click handlers pass this seat's number to callbacks set by the owner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Gizmos_PlayerControl : AlvaraBasePlayerControl
{
	
	/// <summary>
	/// Indexed by digit value, so entry 0 must be the zero sprite and at least ten entries are
	/// needed for the tens and units split.
	/// </summary>
	public List<Sprite> numSprites;
	/// <summary>
	/// Indexed by whole values for order count, order limit and search limit, so those values must
	/// stay below the list's count.
	/// </summary>
	public List<Sprite> bigNumSprites;

    public Image image_bg;

    public Text text_seatNum;
    public Text text_score;

    public Image image_cardScore_num1, image_cardScore_num2;

    public Image image_order_num1, image_order_num2;

    public Image image_search_num;

    public Image image_card_num1, image_card_num2;

    public Image image_black_num1, image_black_num2;

    public Image image_blue_num1, image_blue_num2;

    public Image image_yellow_num1, image_yellow_num2;

    public Image image_red_num1, image_red_num2;

    public Image image_ball_num1, image_ball_num2;

    public Image image_ball_num3, image_ball_num4;

	/// <summary>
	/// Public but hidden from the Inspector. The search and board dialogs read this same object
	/// directly through playerControls.
	/// </summary>
	[HideInInspector]
	public Gizmos_PlayerBean playerBean = new Gizmos_PlayerBean();

    /// <summary>
    /// Both callbacks receive the seat number. While they are null the buttons do nothing.
    /// </summary>
    public System.Action<int> callback_ShowCardBoard;

    public System.Action<int> callback_ShowOrderCards;

	public override AlvaraBasePlayerBean GetPlayerBean(){
		return playerBean;
	}

	public override void ResetPlayerControl()
	{
		// The bean is replaced, not cleared. The refresh at the end then draws the new bean's
		// values.
		playerBean = new Gizmos_PlayerBean();
		label_nickname.text = null; 

		if(image_skin!=null)
			image_skin.sprite = null;
		if(image_headIcon!=null)
			image_headIcon.sprite = null;

		flag_vip.SetActive(false);
		flag_offLine.SetActive(false);
		flag_turn.SetActive(false);
		flag_speaking.SetActive(false);
		flag_cover.SetActive(false);

        this.RefreshPlayerGameShowInfo();
	}

    public override void RefreshPlayerGameShowInfo()
    {
        text_score.text = string.Format("得分：{0}", playerBean.score);
		//卡牌分数
        if (playerBean.scoreCardsNum > 9)
        {
            // Layouts differ between pairs. Card score, the colours and the ball limit put a
            // single digit in the first image and hide the second. Card count and ball count hide
            // the first image and put the digit in the second.
            image_cardScore_num2.gameObject.SetActive(true);
            // 23 gives 2 in num1 and 3 in num2.
            int tens = playerBean.scoreCardsNum / 10;
            int units = playerBean.scoreCardsNum % 10;
            this.image_cardScore_num1.sprite = this.numSprites[tens];
            this.image_cardScore_num2.sprite = this.numSprites[units];
        }
        else 
        {
            image_cardScore_num2.gameObject.SetActive(false);
            this.image_cardScore_num1.sprite = this.numSprites[playerBean.scoreCardsNum];
        }

        // Reserved count and order limit are each drawn as one digit, with no tens split.
        this.image_order_num1.sprite = this.bigNumSprites[playerBean.wantCards.Count];
        this.image_order_num2.sprite = this.bigNumSprites[playerBean.orderMaxNum];

        this.image_search_num.sprite = this.bigNumSprites[playerBean.searchMaxNum];

        if (playerBean.CardNum > 9)
        {
            image_card_num1.gameObject.SetActive(true);
            int tens = playerBean.CardNum / 10;
            int units = playerBean.CardNum % 10;
            this.image_card_num1.sprite = this.bigNumSprites[tens];
            this.image_card_num2.sprite = this.bigNumSprites[units];
        }
        else
        {
            image_card_num1.gameObject.SetActive(false);
            this.image_card_num2.sprite = this.bigNumSprites[playerBean.CardNum];
        }

        if (playerBean.black > 9)
        {
            image_black_num2.gameObject.SetActive(true);
            int tens = playerBean.black / 10;
            int units = playerBean.black % 10;
            this.image_black_num1.sprite = this.numSprites[tens];
            this.image_black_num2.sprite = this.numSprites[units];
        }
        else
        {
            image_black_num2.gameObject.SetActive(false);
            this.image_black_num1.sprite = this.numSprites[playerBean.black];
        }

        if (playerBean.blue > 9)
        {
            image_blue_num2.gameObject.SetActive(true);
            int tens = playerBean.blue / 10;
            int units = playerBean.blue % 10;
            this.image_blue_num1.sprite = this.numSprites[tens];
            this.image_blue_num2.sprite = this.numSprites[units];
        }
        else
        {
            image_blue_num2.gameObject.SetActive(false);
            this.image_blue_num1.sprite = this.numSprites[playerBean.blue];
        }

        if (playerBean.yellow > 9)
        {
            image_yellow_num2.gameObject.SetActive(true);
            int tens = playerBean.yellow / 10;
            int units = playerBean.yellow % 10;
            this.image_yellow_num1.sprite = this.numSprites[tens];
            this.image_yellow_num2.sprite = this.numSprites[units];
        }
        else
        {
            image_yellow_num2.gameObject.SetActive(false);
            this.image_yellow_num1.sprite = this.numSprites[playerBean.yellow];
        }

        if (playerBean.red > 9)
        {
            image_red_num2.gameObject.SetActive(true);
            int tens = playerBean.red / 10;
            int units = playerBean.red % 10;
            this.image_red_num1.sprite = this.numSprites[tens];
            this.image_red_num2.sprite = this.numSprites[units];
        }
        else
        {
            image_red_num2.gameObject.SetActive(false);
            this.image_red_num1.sprite = this.numSprites[playerBean.red];
        }

        if (playerBean.BallNum > 9)
        {
            // Ball count uses images 1 and 2, and its limit below uses images 3 and 4.
            image_ball_num1.gameObject.SetActive(true);
            int tens = playerBean.BallNum / 10;
            int units = playerBean.BallNum % 10;
            this.image_ball_num1.sprite = this.numSprites[tens];
            this.image_ball_num2.sprite = this.numSprites[units];
        }
        else
        {
            image_ball_num1.gameObject.SetActive(false);
            this.image_ball_num2.sprite = this.numSprites[playerBean.BallNum];
        }

        if (playerBean.ballMaxNum > 9)
        {
            image_ball_num4.gameObject.SetActive(true);
            int tens = playerBean.ballMaxNum / 10;
            int units = playerBean.ballMaxNum % 10;
            this.image_ball_num3.sprite = this.numSprites[tens];
            this.image_ball_num4.sprite = this.numSprites[units];
        }
        else
        {
            image_ball_num4.gameObject.SetActive(false);
            this.image_ball_num3.sprite = this.numSprites[playerBean.ballMaxNum];
        }
    }

	public override void RefreshPlayerActionTime (float persent, bool hasChanged, int second)
	{
		// Unity clamps Image.fillAmount to 0..1, so persent acts as the fraction of the turn flag
		// that is filled.
		flag_turn.GetComponent<Image> ().fillAmount = persent;
	}

    public void Btn_ShowOrderCards_Click()
    {
        if (this.callback_ShowOrderCards != null)
            this.callback_ShowOrderCards(this.GetPlayerBean().seatNum);
    }

    public void Btn_ShowCardsBoard_Click()
    {
        if (this.callback_ShowCardBoard != null)
            this.callback_ShowCardBoard(this.GetPlayerBean().seatNum);
    }
}
