using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
	/// <summary>
	/// The guide pages are the sync messages of the tables the tutorial's pages open on.
	/// </summary>
	public override void InitGuideData() {
		guideDatas = Gizmos_GuideDatas.pages;
	}

	/// <summary>
	/// The counter of a ball colour on a player's panel, where balls fly from and to.
	/// </summary>
	private Transform GetBallNumTransform(Gizmos_PlayerControl playerControl, int ball) {
		switch(ball) {
			case 1:
				return playerControl.image_black_num1.transform;
			case 2:
				return playerControl.image_blue_num1.transform;
			case 3:
				return playerControl.image_yellow_num1.transform;
			default:
				return playerControl.image_red_num1.transform;
		}
	}

	private void PlayBallSound(int ball) {
		switch(ball) {
			case 1:
				audioPlayer.playSound(sound_blackBall);
				break;
			case 2:
				audioPlayer.playSound(sound_blueBall);
				break;
			case 3:
				audioPlayer.playSound(sound_yellowBall);
				break;
			default:
				audioPlayer.playSound(sound_redBall);
				break;
		}
	}

	/// <summary>
	/// A player gives back one ball, delayTime seconds after the call. The ball goes to the bottom
	/// of the box; it flies there, or, when toBox is false, into the exchange row where the
	/// exchange cards use it. callback runs when it arrives.
	/// </summary>
	private void PlayerPayABall(int seatNum, int ball, float delayTime, bool isLight = false, bool toBox = true, Action callback = null) {
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		playerControl.playerBean.MinusBall(ball);
		RefreshPlayerData(seatNum);

		GameObject ballObj = CreateABall(ball, false);
		ballObj.transform.SetParent(layer_activeShow, false);
		ballObj.transform.position = GetBallNumTransform(playerControl, ball).position;

		boxBallsData.Insert(0, ball);
		Vector3 targetPos;
		if(toBox) {
			targetPos = transform_ballBox.position;
		} else {
			exchangeBalls.Add(ballObj);
			targetPos = transform_exchangeBalls.GetChild(exchangeBalls.Count - 1).position;
		}
		if(isLight && lightChain.gameObject.activeInHierarchy) {
			lightChain.target = ballObj.transform;
		}

		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(delayTime);
		sequence.AppendCallback(() => {
			PlayBallSound(ball);
		});
		sequence.Append(ballObj.transform.DOMove(targetPos, 0.5f, false));
		sequence.onComplete = () => {
			if(toBox) {
				Destroy(ballObj);
			}
			if(callback != null) {
				callback();
			}
		};
	}

	/// <summary>
	/// A player takes the ball at randomBallIndex of the box, given by a choose card's skill. One
	/// pending random ball is spent.
	/// </summary>
	private void PlayerRechARandomBall(int seatNum, int randomBallIndex) {
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		Gizmos_PlayerBean playerBean = playerControl.playerBean;

		int ball = boxBallsData[randomBallIndex];
		boxBallsData.RemoveAt(randomBallIndex);
		playerBean.AddBall(ball);
		if(playerBean.randomBallNum > 0) {
			playerBean.randomBallNum -= 1;
		}

		ChangeBoomStatus(true);
		GameObject ballObj = CreateABall(ball, false);
		ballObj.transform.SetParent(layer_activeShow, false);
		ballObj.transform.position = transform_ballBox.position;
		ballObj.transform.DOMove(GetBallNumTransform(playerControl, ball).position, 0.8f, false).onComplete = () => {
			audioPlayer.playSound(sound_receiveBall);
			Destroy(ballObj);
			RefreshPlayerData(seatNum);
			ChangeBoomStatus(false);
			JudgeAfterBoom(playerBean);
		};
	}

	/// <summary>
	/// A player's card shows its skill: the card rises from the player's panel to the middle of
	/// the screen, callback runs there, and the card goes back. The returned sequence completes
	/// when the card is back.
	/// </summary>
	private Sequence ShowUseCard(int seatNum, Gizmos_CardBean cardBean, Action callback) {
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		audioPlayer.playSound(sound_reachSkill);

		GameObject card = CreateACard(cardBean);
		card.transform.SetParent(layer_activeShow, false);
		Vector3 fromPos = playerControl.image_card_num1.transform.position;
		card.transform.position = fromPos;
		card.transform.localScale = Vector3.zero;

		Sequence sequence = DOTween.Sequence();
		sequence.Append(card.transform.DOLocalMove(Vector3.zero, 0.4f)).Join(card.transform.DOScale(1f, 0.4f));
		sequence.AppendCallback(() => {
			if(callback != null) {
				callback();
			}
		});
		sequence.AppendInterval(0.6f);
		sequence.Append(card.transform.DOMove(fromPos, 0.4f)).Join(card.transform.DOScale(0f, 0.4f));
		sequence.onComplete = () => {
			Destroy(card);
		};
		return sequence;
	}

	/// <summary>
	/// A card's skill goes off once per turn. An order card (type 3) answers to a filing; a choose card (type 4) gives a random ball when the
	/// ball taken has one of its colours; a build card (type 5) answers to the card just built,
	/// nowCardBean, by its colour, by having been reserved (isOrder) or by being of level 2.
	/// callback runs after the card has been shown.
	/// </summary>
	private void PlayerBoomACard(int seatNum, Gizmos_CardBean cardBean, int ballColor, bool isOrder, Gizmos_CardBean nowCardBean, Action callback) {
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		Gizmos_PlayerBean playerBean = playerControl.playerBean;
		bool isBoom = false;
		int addScore = 0;

		if(cardBean.type == 3 && cardBean.orderCardSkillBean != null) {
			Gizmos_OrderCardSkillBean skill = cardBean.orderCardSkillBean;
			if(skill.choose1Ball) {
				playerBean.enableChooseBallNum += 1;
			}
			if(skill.random1Ball) {
				playerBean.randomBallNum += 1;
			}
			if(skill.random3Ball) {
				playerBean.randomBallNum += 3;
			}
			if(skill.add1Score) {
				addScore += 1;
			}
			isBoom = skill.choose1Ball || skill.random1Ball || skill.random3Ball;
		} else if(cardBean.type == 4 && cardBean.chooseBallSkillToRandomColors != null) {
			if(cardBean.chooseBallSkillToRandomColors.Contains(ballColor)) {
				playerBean.randomBallNum += 1;
				isBoom = true;
			}
		} else if(cardBean.type == 5 && cardBean.buildCardSkillBean != null && nowCardBean != null) {
			Gizmos_BuildCardSkillBean skill = cardBean.buildCardSkillBean;
			int color = nowCardBean.color;
			if((color == 1 && skill.blackChooseBall) || (color == 2 && skill.blueChooseBall) || (color == 3 && skill.yellowChooseBall) || (color == 4 && skill.redChooseBall)) {
				playerBean.enableChooseBallNum += 1;
				isBoom = true;
			}
			if((color == 1 && skill.blackAdd1Score) || (color == 2 && skill.blueAdd1Score) || (color == 3 && skill.yellowAdd1Score) || (color == 4 && skill.redAdd1Score)) {
				addScore += 1;
			}
			if((color == 1 && skill.blackAdd2Score) || (color == 2 && skill.blueAdd2Score) || (color == 3 && skill.yellowAdd2Score) || (color == 4 && skill.redAdd2Score)) {
				addScore += 2;
			}
			if((color == 1 && skill.blackAppendOrder) || (color == 2 && skill.blueAppendOrder) || (color == 3 && skill.yellowAppendOrder) || (color == 4 && skill.redAppendOrder)) {
				if(!playerBean.forbidOrder && playerBean.wantCards.Count < playerBean.orderMaxNum) {
					playerBean.enableOrderNum += 1;
				}
				isBoom = true;
			}
			if((color == 1 && skill.blackAppendSearch) || (color == 2 && skill.blueAppendSearch) || (color == 3 && skill.yellowAppendSearch) || (color == 4 && skill.redAppendSearch)) {
				if(!playerBean.forbidSearch) {
					playerBean.enableSearchNum += 1;
				}
				isBoom = true;
			}
			if((color == 1 && skill.blackAppendFreeBuyBuildLevel1Card) || (color == 2 && skill.blueAppendFreeBuyBuildLevel1Card) || (color == 3 && skill.yellowAppendFreeBuyBuildLevel1Card) || (color == 4 && skill.redAppendFreeBuyBuildLevel1Card)) {
				playerBean.enableFreeBuildCard1Num += 1;
				isBoom = true;
			}
			if(isOrder && skill.buildOrderCardChoose2Ball) {
				playerBean.enableChooseBallNum += 2;
				isBoom = true;
			}
			if(isOrder && skill.buildOrderCardAdd2Score) {
				addScore += 2;
			}
			if(nowCardBean.level == 2 && skill.buildCard2Choose2Ball) {
				playerBean.enableChooseBallNum += 2;
				isBoom = true;
			}
		}

		if(!isBoom && addScore == 0) {
			if(callback != null) {
				callback();
			}
			return;
		}

		cardBean.hasUse = true;
		playerBean.score += addScore;
		ShowUseCard(seatNum, cardBean, () => {
			if(addScore > 0) {
				PlayerAddScore(seatNum, addScore);
			}
			RefreshPlayerData(seatNum);
			if(callback != null) {
				callback();
			}
		});
	}

	/// <summary>
	/// Shows points a player gained; the bean's score is already raised.
	/// </summary>
	private void PlayerAddScore(int seatNum, int score) {
		if(score <= 0) {
			return;
		}
		Gizmos_PlayerControl playerControl = playerControls[seatNum];
		audioPlayer.playSound(sound_addScore);
		playerControl.RefreshPlayerGameShowInfo();

		GameObject scoreObj = Instantiate(Prefab_Score);
		scoreObj.transform.SetParent(layer_activeShow, false);
		scoreObj.transform.position = playerControl.text_score.transform.position;
		scoreObj.GetComponentInChildren<UnityEngine.UI.Text>().text = "+" + score;
		scoreObj.transform.DOMoveY(scoreObj.transform.position.y + 50f, 1f).onComplete = () => {
			Destroy(scoreObj);
		};
	}

	/// <summary>
	/// Shows a player's new number of score cards.
	/// </summary>
	private void PlayerAddScoreCard(int seatNum, int scoreCardsNum) {
		audioPlayer.playSound(sound_addScoreCard);
		playerControls[seatNum].RefreshPlayerGameShowInfo();
	}
}
