/*
 * Drives the on-screen playback of one player's actions in a ball-and-card game: flags and count
 * badges, card highlights, paying, exchanging and collecting balls, and turn-ending checks.
 * PlayerAction is the entry point; it first charges the action against the player's per-turn
 * counters through ChangeEnableActionNum and only animates when that call returns false.
 * Animations run as DOTween sequences whose completion callbacks chain the next step, so the
 * shared isBooming flag (set by ChangeBoomStatus) marks a chain in progress and keeps the turn
 * from ending until JudgeAfterBoom runs. In Replay mode each finished step schedules
 * InvokeRunNextReplayMsg so the next recorded message plays only after the animation.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class Gizmos_GameControl : AlvaraBaseGameControl
{
	/// <summary>
	/// Reads the shown count from the badge sprite's index in numSprites and animates the flag
	/// toward aimNum. A flag going from 0 to a count takes the next free slot in its row (child
	/// index = current hold count, e.g. two held flags puts it on child 2) and scales in; one
	/// dropping to 0 leaves the hold list and scales out before being deactivated.
	/// </summary>
	private void RefreshFlagAndTextNum(GameObject aimFlag, Image aimText, int aimNum, int flagType = 1)
	{
		int num = this.numSprites.IndexOf(aimText.sprite);
		if (aimNum == num)
		{
			return;
		}
		// Flag currently hidden; flagType 1 uses row 1 slots and flag1_hold, any other value uses
		// row 2.
		if (num == 0)
		{
			if (flagType == 1)
			{
				aimFlag.transform.position = this.transform_flags_1.GetChild(this.flag1_hold.Count).position;
				this.flag1_hold.Add(aimFlag);
			}
			else
			{
				aimFlag.transform.position = this.transform_flags_2.GetChild(this.flag2_hold.Count).position;
				this.flag2_hold.Add(aimFlag);
			}
			if (this.lightChain.gameObject.activeInHierarchy)
			{
				this.lightChain.target = aimFlag.transform;
			}
			aimFlag.SetActive(true);
			// The number badge is only shown for counts above 1; a single item shows just the
			// flag.
			if (aimNum > 1)
			{
				aimText.transform.parent.gameObject.SetActive(true);
			}
			aimText.sprite = this.numSprites[aimNum];
			aimFlag.transform.localScale = Vector3.zero;
			DOTween.Sequence().Append(aimFlag.transform.DOScale(1f, 0.5f));
			return;
		}
		if (aimNum == 0)
		{
			aimText.sprite = this.numSprites[aimNum];
			if (flagType == 1)
			{
				this.flag1_hold.Remove(aimFlag);
			}
			else
			{
				this.flag2_hold.Remove(aimFlag);
			}
			DOTween.Sequence().Append(aimFlag.transform.DOScale(0f, 0.5f)).onComplete = delegate()
			{
				aimFlag.SetActive(false);
			};
			return;
		}
		// Count changes between two non-zero values keep the flag in place and only update the
		// badge.
		if (this.lightChain.gameObject.activeInHierarchy)
		{
			this.lightChain.target = aimFlag.transform;
		}
		if (aimNum > 1)
		{
			aimText.transform.parent.gameObject.SetActive(true);
			// Flips the badge edge-on in 0.1s, swaps the sprite while it is invisible, then turns
			// it back over 0.5s.
			DOTween.Sequence().Append(aimText.transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.1f, RotateMode.Fast)).AppendCallback(delegate()
			{
				aimText.sprite = this.numSprites[aimNum];
			}).Append(aimText.transform.DOLocalRotate(Vector3.zero, 0.5f, RotateMode.Fast));
			return;
		}
		// Count dropped to exactly 1, so the badge is hidden and the sprite swapped without
		// animation.
		aimText.transform.parent.gameObject.SetActive(false);
		aimText.sprite = this.numSprites[aimNum];
	}
	/// <summary>
	/// Boolean form of the flag update that always uses row 1; nothing happens when the flag's
	/// active state already matches isShow.
	/// </summary>
	private void RefreshFlagShow(GameObject aimFlag, bool isShow)
	{
		if (aimFlag.activeSelf == isShow)
		{
			return;
		}
		if (isShow)
		{
			aimFlag.transform.position = this.transform_flags_1.GetChild(this.flag1_hold.Count).position;
			this.flag1_hold.Add(aimFlag);
			if (this.lightChain.gameObject.activeInHierarchy)
			{
				this.lightChain.target = aimFlag.transform;
			}
			aimFlag.SetActive(true);
			aimFlag.transform.localScale = Vector3.zero;
			DOTween.Sequence().Append(aimFlag.transform.DOScale(1f, 0.5f));
			return;
		}
		this.flag1_hold.Remove(aimFlag);
		DOTween.Sequence().Append(aimFlag.transform.DOScale(0f, 0.5f)).onComplete = delegate()
		{
			aimFlag.SetActive(false);
		};
	}
	/// <summary>
	/// Switches on the highlight of every visible card the seat's player can build now; it never
	/// switches highlights off, so CancelHightlightAllCards clears old ones. With justFree set only
	/// cards in cards1_show are checked.
	/// </summary>
	private void HighlightBuildCards(int seatNum, bool justFree)
	{
		Gizmos_PlayerBean playerBean = this.playerControls[seatNum].playerBean;
		for (int i = 0; i < this.cards1_show.Count; i++)
		{
			GameObject card = this.cards1_show[i];
			// Null entries in the show lists are empty slots and are skipped.
			if (card != null)
			{
				Gizmos_CardControl cardControl = card.GetComponent<Gizmos_CardControl>();
				if (Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardControl.cardBean, false, false))
				{
					cardControl.bg_hightlight.SetActive(true);
				}
			}
		}
		if (!justFree)
		{
			for (int j = 0; j < this.cards2_show.Count; j++)
			{
				GameObject card = this.cards2_show[j];
				if (card != null)
				{
					Gizmos_CardControl cardControl = card.GetComponent<Gizmos_CardControl>();
					if (Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardControl.cardBean, false, false))
					{
						cardControl.bg_hightlight.SetActive(true);
					}
				}
			}
			for (int k = 0; k < this.cards3_show.Count; k++)
			{
				GameObject card = this.cards3_show[k];
				if (card != null)
				{
					Gizmos_CardControl cardControl = card.GetComponent<Gizmos_CardControl>();
					if (Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardControl.cardBean, false, false))
					{
						cardControl.bg_hightlight.SetActive(true);
					}
				}
			}
			// wantedCards is indexed in step with playerBean.wantCards, so entry l of one matches
			// entry l of the other.
			for (int l = 0; l < playerBean.wantCards.Count; l++)
			{
				Gizmos_CardBean cardBean = playerBean.wantCards[l];
				if (!justFree || cardBean.level == 1)
				{
					if (Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, cardBean, false, false))
					{
						this.wantedCards[l].GetComponent<Gizmos_CardControl>().bg_hightlight.SetActive(true);
					}
				}
			}
		}
	}
	/// <summary>
	/// Clears the highlight on every wanted card and every non-null card in the three show rows.
	/// </summary>
	private void CancelHightlightAllCards()
	{
		for (int i = 0; i < this.wantedCards.Count; i++)
		{
			this.wantedCards[i].GetComponent<Gizmos_CardControl>().bg_hightlight.SetActive(false);
		}
		for (int j = 0; j < this.cards1_show.Count; j++)
		{
			GameObject card = this.cards1_show[j];
			if (card != null)
			{
				card.GetComponent<Gizmos_CardControl>().bg_hightlight.SetActive(false);
			}
		}
		for (int k = 0; k < this.cards2_show.Count; k++)
		{
			GameObject card = this.cards2_show[k];
			if (card != null)
			{
				card.GetComponent<Gizmos_CardControl>().bg_hightlight.SetActive(false);
			}
		}
		for (int l = 0; l < this.cards3_show.Count; l++)
		{
			GameObject card = this.cards3_show[l];
			if (card != null)
			{
				card.GetComponent<Gizmos_CardControl>().bg_hightlight.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Applies one action message: the counters are charged first, and each case animates only when
	/// ChangeEnableActionNum returns false, since true means the game was recovered or continued
	/// after a data error.
	/// </summary>
	private void PlayerAction(Gizmos_PlayerActionBean actionBean)
	{
		Gizmos_PlayerControl gizmos_PlayerControl = this.playerControls[actionBean.playerSeat];
		Gizmos_PlayerBean playerBean = gizmos_PlayerControl.playerBean;
		// Outside Replay, the local seat's own actions (other than type 4) were already played
		// locally and are ignored, unless the message comes from a robot, which first cancels the
		// local pending action.
		if (AlvaraBaseGameControl.mode != RunMode.Replay && actionBean.playerSeat == this.meSeat && actionBean.actionType != 4)
		{
			if (!actionBean.isrobot)
			{
				return;
			}
			this.CancelSelfAction();
		}
		switch (actionBean.actionType)
		{
		case 1:
			if (!this.ChangeEnableActionNum(playerBean, 1, null, null))
			{
				this.PlayerChooseBall(actionBean.playerSeat, actionBean.chooseBallIndex);
				return;
			}
			break;
		case 2:
		{
			Gizmos_CardBean gizmos_CardBean = this.GetTheCardBean(playerBean, actionBean.cardFrom, actionBean.cardIndex);
			// Cards taken from a source numbered 4 or below are charged as a normal build (counter
			// type 2); higher sources use the search-build rules (type 7).
			if (!this.ChangeEnableActionNum(playerBean, (actionBean.cardFrom <= 4) ? 2 : 7, gizmos_CardBean, null))
			{
				this.ShowPlayerBuidACard(actionBean, playerBean);
				return;
			}
			break;
		}
		case 3:
			// Same split for ordering a card: type 3 for a normal source, type 6 for a searched
			// one.
			if (!this.ChangeEnableActionNum(playerBean, (actionBean.cardFrom <= 4) ? 3 : 6, null, null))
			{
				this.PlayerOrderCard(actionBean.playerSeat, actionBean.cardFrom, actionBean.cardIndex);
				return;
			}
			break;
		// Random-ball actions bypass the counters entirely.
		case 4:
			this.PlayerRechARandomBall(actionBean.playerSeat, actionBean.randomBallIndex);
			return;
		case 5:
			if (!this.ChangeEnableActionNum(playerBean, 5, null, null))
			{
				// Remembers where the search draws from; counter type 8 refuses to close a search
				// while this is 0.
				this.nowSearchCardFrom = actionBean.cardFrom;
				if (AlvaraBaseGameControl.mode == RunMode.Replay)
				{
					base.Invoke("InvokeRunNextReplayMsg", 1f);
					return;
				}
				return;
			}
			break;
		case 6:
			// Returning balls is checked as counter type 9, which verifies the player holds enough
			// of each colour.
			if (!this.ChangeEnableActionNum(playerBean, 9, null, actionBean.pullBalls))
			{
				// Balls are paid with a 0.1s stagger per index; only the last one carries the
				// callback, so the turn-end check runs once after all balls have left.
				for (int i = 0; i < actionBean.pullBalls.Count; i++)
				{
					int num = actionBean.pullBalls[i];
					if (i == actionBean.pullBalls.Count - 1)
					{
						this.PlayerPayABall(actionBean.playerSeat, num, 0.1f * (float)i, false, true, delegate
						{
							if (!this.isBooming && playerBean.enableChooseBallNum == 0 && playerBean.enableOrderNum == 0 && playerBean.enableSearchNum == 0 && playerBean.enableBuildCardNum == 0 && playerBean.enableFreeBuildCard1Num == 0)
							{
								this.RefreshPlayerActionNum(true);
								if (!this.hasGameOver)
								{
									this.JudgeGameOver(gizmos_PlayerControl.playerBean);
									if (this.hasGameOver)
									{
										this.CoverForPlayerFinished(gizmos_PlayerControl.playerBean.seatNum);
									}
								}
								else
								{
									gizmos_PlayerControl.flag_cover.SetActive(true);
								}
							}
							if (AlvaraBaseGameControl.mode == RunMode.Replay)
							{
								base.Invoke("InvokeRunNextReplayMsg", 2f);
							}
						});
					}
					else
					{
						this.PlayerPayABall(actionBean.playerSeat, num, 0.1f * (float)i, false, true, null);
					}
				}
				return;
			}
			break;
		case 7:
			// An explicit finish ends the turn directly: action numbers are refreshed, the pending
			// action reset and game over checked.
			this.RefreshPlayerActionNum(true);
			this.ResetNowPlayerAction();
			if (!this.hasGameOver)
			{
				this.JudgeGameOver(gizmos_PlayerControl.playerBean);
				if (this.hasGameOver)
				{
					this.CoverForPlayerFinished(gizmos_PlayerControl.playerBean.seatNum);
				}
			}
			else
			{
				gizmos_PlayerControl.flag_cover.SetActive(true);
			}
			if (AlvaraBaseGameControl.mode == RunMode.Replay)
			{
				base.Invoke("InvokeRunNextReplayMsg", 1f);
				return;
			}
			break;
		case 8:
			if (!this.ChangeEnableActionNum(playerBean, 8, null, null))
			{
				if (AlvaraBaseGameControl.mode == RunMode.Replay)
				{
					base.Invoke("InvokeRunNextReplayMsg", 1f);
					return;
				}
				return;
			}
			break;
		default:
			return;
		}
	}
	private void ShowPlayerBuidACard(Gizmos_PlayerActionBean actionBean, Gizmos_PlayerBean playerBean)
	{
		// Marks an animation chain as running so the finish button stays disabled until the build
		// is shown.
		this.ChangeBoomStatus(true);
		// With no balls to pay, the card is built at once; otherwise the build waits for the last
		// paid ball.
		if (actionBean.payBalls.payBalls.Count > 0)
		{
			for (int i = 0; i < actionBean.payBalls.payBalls.Count; i++)
			{
				int num = actionBean.payBalls.payBalls[i];
				if (i == actionBean.payBalls.payBalls.Count - 1)
				{
					this.PlayerPayABall(actionBean.playerSeat, num, 0.1f * (float)i, false, actionBean.payBalls.useCardActions.Count == 0, delegate
					{
						// Cards used to exchange balls are played one after another before the
						// build, which then runs from ShowExchangeList's final callback.
						if (actionBean.payBalls.useCardActions.Count > 0)
						{
							this.ShowExchangeList(actionBean.playerSeat, playerBean, actionBean.payBalls.useCardActions, 0, delegate
							{
								this.PlayerBuildCard(actionBean.playerSeat, actionBean.cardFrom, actionBean.cardIndex);
							});
							return;
						}
						this.PlayerBuildCard(actionBean.playerSeat, actionBean.cardFrom, actionBean.cardIndex);
					});
				}
				else
				{
					this.PlayerPayABall(actionBean.playerSeat, num, 0.1f * (float)i, false, actionBean.payBalls.useCardActions.Count == 0, null);
				}
			}
			return;
		}
		this.PlayerBuildCard(actionBean.playerSeat, actionBean.cardFrom, actionBean.cardIndex);
	}
	/// <summary>
	/// Recursively plays exchangeBeanList from index onward: each step shows the used card and, on
	/// its completion, either moves to index + 1 or, after the last entry, collapses and destroys
	/// every exchange ball and calls finishCallback.
	/// </summary>
	private void ShowExchangeList(int playerSeat, Gizmos_PlayerBean playerBean, List<Gizmos_PayBallCardActionBean> exchangeBeanList, int index, Action finishCallback)
	{
		Gizmos_PayBallCardActionBean payBallCardActionBean = exchangeBeanList[index];
		Gizmos_CardBean cardBean = playerBean.exchangeCards[payBallCardActionBean.cardIndex];
		this.ShowUseCard(playerSeat, cardBean, delegate
		{
			this.audioPlayer.playSound(this.sound_exchangeBall);
			// A toColor of 5 recolours existing balls; any other value duplicates a ball instead.
			if (cardBean.exchangeCardSkillBean.exchangeList[0].toColor == 5)
			{
				List<Gizmos_BallControl> findBallControls = new List<Gizmos_BallControl>();
				for (int j = 0; j < this.exchangeBalls.Count; j++)
				{
					Gizmos_BallControl ballControl = this.exchangeBalls[j].GetComponent<Gizmos_BallControl>();
					if (ballControl.ball == payBallCardActionBean.useBall)
					{
						findBallControls.Add(ballControl);
						// Stops after num matching balls, so only as many balls as the action
						// names are recoloured.
						if (findBallControls.Count == payBallCardActionBean.num)
						{
							break;
						}
					}
				}
				if (this.lightChain.gameObject.activeInHierarchy)
				{
					this.lightChain.target = findBallControls[0].gameObject.transform;
				}
				Sequence sequence = DOTween.Sequence();
				for (int k = 0; k < findBallControls.Count; k++)
				{
					Gizmos_BallControl gizmos_BallControl = findBallControls[k];
					if (k == 0)
					{
						// The first fade is appended and the rest joined, so all chosen balls dim
						// together over 0.25s.
						sequence.Append(gizmos_BallControl.ballImage.DOFade(0.5f, 0.25f));
					}
					else
					{
						sequence.Join(gizmos_BallControl.ballImage.DOFade(0.5f, 0.25f));
					}
				}
				sequence.AppendCallback(delegate()
				{
					foreach (Gizmos_BallControl gizmos_BallControl3 in findBallControls)
					{
						// ballSprites is zero-based while ball colours start at 1, hence toBall -
						// 1.
						gizmos_BallControl3.ballImage.sprite = this.ballSprites[payBallCardActionBean.toBall - 1];
					}
				});
				for (int l = 0; l < findBallControls.Count; l++)
				{
					Gizmos_BallControl gizmos_BallControl2 = findBallControls[l];
					if (l == 0)
					{
						sequence.Append(gizmos_BallControl2.ballImage.DOFade(1f, 0.25f));
					}
					else
					{
						sequence.Join(gizmos_BallControl2.ballImage.DOFade(1f, 0.25f));
					}
				}
				// The logical colour is only written once the fade back finishes, after the sprite
				// has already changed.
				sequence.onComplete = delegate()
				{
					foreach (Gizmos_BallControl gizmos_BallControl3 in findBallControls)
					{
						gizmos_BallControl3.ball = payBallCardActionBean.toBall;
					}
				};
			}
			else
			{
				// Finds the first exchange ball of the used colour; num keeps its index for the
				// insert below.
				int num = 0;
				Gizmos_BallControl gizmos_BallControl = null;
				for (int m = 0; m < this.exchangeBalls.Count; m++)
				{
					num = m;
					gizmos_BallControl = this.exchangeBalls[m].GetComponent<Gizmos_BallControl>();
					if (gizmos_BallControl.ball == payBallCardActionBean.useBall)
					{
						break;
					}
				}
				if (this.lightChain.gameObject.activeInHierarchy)
				{
					this.lightChain.target = gizmos_BallControl.gameObject.transform;
				}
				GameObject newBall = this.CreateABall(payBallCardActionBean.useBall, false);
				newBall.transform.SetParent(this.layer_activeShow, false);
				newBall.transform.position = gizmos_BallControl.transform.position;
				// The copy goes right after the matched ball, and that ball and everything later
				// slide to the slot with the same child index; e.g. a match at index 1 in three
				// balls inserts at 2 and moves indices 2 and 3.
				this.exchangeBalls.Insert(num + 1, newBall);
				Sequence sequence2 = DOTween.Sequence();
				for (int n = num + 1; n < this.exchangeBalls.Count; n++)
				{
					sequence2.Join(this.exchangeBalls[n].transform.DOMove(this.transform_exchangeBalls.GetChild(n).position, 0.5f, false));
				}
			}
		}).onComplete += delegate()
		{
			if (index == exchangeBeanList.Count - 1)
			{
				Sequence sequence = DOTween.Sequence();
				foreach (GameObject exchangeBall in this.exchangeBalls)
				{
					// Every ball flies to slot 0 and shrinks to zero in parallel; the cleanup
					// assigned to the shared sequence is replaced each loop, so it runs once when
					// the whole sequence ends.
					sequence.Join(exchangeBall.transform.DOMove(this.transform_exchangeBalls.GetChild(0).position, 0.5f, false)).Join(exchangeBall.transform.DOScale(0f, 0.5f)).onComplete = delegate()
					{
						// The count is captured first because RemoveAt shrinks the list while the
						// loop destroys from the front.
						int ballCount = this.exchangeBalls.Count;
						int removed = 0;
						while (removed < ballCount)
						{
							UnityEngine.Object.Destroy(this.exchangeBalls[0]);
							this.exchangeBalls.RemoveAt(0);
							removed++;
						}
						if (finishCallback != null)
						{
							finishCallback();
						}
					};
				}
				return;
			}
			this.ShowExchangeList(playerSeat, playerBean, exchangeBeanList, index + 1, finishCallback);
		};
	}
	/// <summary>
	/// Validates an action against the player's remaining allowances and consumes them; returns
	/// true only when invalid data forced a recovery (Online or Watch) or a continue (Offline), in
	/// any other mode an invalid action falls through without consuming anything.
	/// </summary>
	private bool ChangeEnableActionNum(Gizmos_PlayerBean playerBean, int actionType, Gizmos_CardBean theCard = null, List<int> pullBalls = null)
	{
		RunMode mode;
		switch (actionType)
		{
		case 1:
			if (playerBean.enableChooseBallNum <= 0 || this.showBalls.Count <= 0)
			{
				mode = AlvaraBaseGameControl.mode;
				if (mode == RunMode.Online || mode == RunMode.Watch)
				{
					this.ShowToast("数据错误！");
					NetManager.Instance().RecoverGame();
					return true;
				}
				if (mode == RunMode.Offline)
				{
					this.ShowToast("数据错误！");
					this.Btn_Continue_Click();
					return true;
				}
			}
			else
			{
				playerBean.enableChooseBallNum--;
			}
			break;
		case 2:
			// A level-1 card uses a free build first; otherwise a paid build must be left and the
			// card affordable.
			if (theCard.level == 1 && playerBean.enableFreeBuildCard1Num > 0)
			{
				playerBean.enableFreeBuildCard1Num--;
			}
			else if (playerBean.enableBuildCardNum > 0 && Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, theCard, false, false))
			{
				playerBean.enableBuildCardNum--;
				// payNum is copied, so discounts spend tokens without changing the card; e.g.
				// payNum 3, one ordered-card token and two level-2 tokens on an ordered level-2
				// card uses all three tokens.
				int num = theCard.payNum;
				if (num > 0)
				{
					if (playerBean.wantCards.Contains(theCard))
					{
						while (num > 0 && playerBean.enableBuildOrderCardMinus1BallNum > 0)
						{
							playerBean.enableBuildOrderCardMinus1BallNum--;
							num--;
						}
					}
					if (num > 0 && theCard.level == 2)
					{
						while (num > 0 && playerBean.enableBuildCard2Minus1BallNum > 0)
						{
							playerBean.enableBuildCard2Minus1BallNum--;
							num--;
						}
					}
				}
			}
			else
			{
				mode = AlvaraBaseGameControl.mode;
				if (mode == RunMode.Online || mode == RunMode.Watch)
				{
					this.ShowToast("数据错误！");
					NetManager.Instance().RecoverGame();
					return true;
				}
				if (mode == RunMode.Offline)
				{
					this.ShowToast("数据错误！");
					this.Btn_Continue_Click();
					return true;
				}
			}
			break;
		case 3:
			// Ordering needs an order left, room below orderMaxNum wanted cards and no order ban.
			if (playerBean.enableOrderNum > 0 && playerBean.wantCards.Count < playerBean.orderMaxNum && !playerBean.forbidOrder)
			{
				playerBean.enableOrderNum--;
			}
			else
			{
				mode = AlvaraBaseGameControl.mode;
				if (mode == RunMode.Online || mode == RunMode.Watch)
				{
					this.ShowToast("数据错误！");
					NetManager.Instance().RecoverGame();
					return true;
				}
				if (mode == RunMode.Offline)
				{
					this.ShowToast("数据错误！");
					this.Btn_Continue_Click();
					return true;
				}
			}
			break;
		case 5:
			if (playerBean.enableSearchNum > 0 && !playerBean.forbidSearch)
			{
				playerBean.enableSearchNum--;
			}
			else
			{
				mode = AlvaraBaseGameControl.mode;
				if (mode == RunMode.Online || mode == RunMode.Watch)
				{
					this.ShowToast("数据错误！");
					NetManager.Instance().RecoverGame();
					return true;
				}
				if (mode == RunMode.Offline)
				{
					this.ShowToast("数据错误！");
					this.Btn_Continue_Click();
					return true;
				}
			}
			break;
		case 6:
			if (playerBean.enableOrderNum > 0 && playerBean.wantCards.Count < playerBean.orderMaxNum && !playerBean.forbidOrder)
			{
				playerBean.enableOrderNum--;
			}
			else
			{
				mode = AlvaraBaseGameControl.mode;
				if (mode == RunMode.Online || mode == RunMode.Watch)
				{
					this.ShowToast("数据错误！");
					NetManager.Instance().RecoverGame();
					return true;
				}
				if (mode == RunMode.Offline)
				{
					this.ShowToast("数据错误！");
					this.Btn_Continue_Click();
					return true;
				}
			}
			// Ordering from a search also uses the extra build granted when the search started and
			// clears the flag for the extra order.
			playerBean.addSearchOrder = false;
			playerBean.enableBuildCardNum--;
			break;
		case 7:
			if (theCard.level == 1 && playerBean.enableFreeBuildCard1Num > 0)
			{
				playerBean.enableFreeBuildCard1Num--;
			}
			else if (playerBean.enableBuildCardNum > 0 && Gizmos_Tool.ComputePlayerCanBuildCard(playerBean, theCard, false, false))
			{
				playerBean.enableBuildCardNum--;
				int num2 = theCard.payNum;
				if (num2 > 0)
				{
					// Search builds first spend search discounts, then level-2 discounts while the
					// card is level 2.
					while (num2 > 0 && playerBean.enableBuildSearchCardMinus1BallNum > 0)
					{
						playerBean.enableBuildSearchCardMinus1BallNum--;
						num2--;
					}
					while (num2 > 0 && theCard.level == 2 && playerBean.enableBuildCard2Minus1BallNum > 0)
					{
						playerBean.enableBuildCard2Minus1BallNum--;
						num2--;
					}
				}
			}
			else
			{
				mode = AlvaraBaseGameControl.mode;
				if (mode == RunMode.Online || mode == RunMode.Watch)
				{
					this.ShowToast("数据错误！");
					NetManager.Instance().RecoverGame();
					return true;
				}
				if (mode == RunMode.Offline)
				{
					this.ShowToast("数据错误！");
					this.Btn_Continue_Click();
					return true;
				}
			}
			// Building from a search takes back the extra order the search granted, if it granted
			// one.
			if (playerBean.addSearchOrder)
			{
				playerBean.addSearchOrder = false;
				playerBean.enableOrderNum--;
			}
			break;
		case 8:
			if (this.nowSearchCardFrom != 0)
			{
				if (playerBean.addSearchOrder)
				{
					playerBean.addSearchOrder = false;
					playerBean.enableOrderNum--;
				}
				playerBean.enableBuildCardNum--;
				// Closing a search also spends the granted build and returns the drawn cards.
				this.PutBackSearchingCards(playerBean, true);
			}
			else
			{
				mode = AlvaraBaseGameControl.mode;
				if (mode == RunMode.Online || mode == RunMode.Watch)
				{
					this.ShowToast("数据错误！");
					NetManager.Instance().RecoverGame();
					return true;
				}
				if (mode == RunMode.Offline)
				{
					this.ShowToast("数据错误！");
					this.Btn_Continue_Click();
					return true;
				}
			}
			break;
		case 9:
		{
			int blackCount = 0;
			int blueCount = 0;
			int yellowCount = 0;
			int redCount = 0;
			// Counts returned balls per colour (1 black, 2 blue, 3 yellow, 4 red) to compare with
			// what the player holds.
			foreach (int ball in pullBalls)
			{
				if (ball == 1)
				{
					blackCount++;
				}
				else if (ball == 2)
				{
					blueCount++;
				}
				else if (ball == 3)
				{
					yellowCount++;
				}
				else if (ball == 4)
				{
					redCount++;
				}
			}
			if (!this.isNeedPullBall || playerBean.black < blackCount || playerBean.blue < blueCount || playerBean.yellow < yellowCount || playerBean.red < redCount)
			{
				mode = AlvaraBaseGameControl.mode;
				if (mode == RunMode.Online || mode == RunMode.Watch)
				{
					this.ShowToast("数据错误！");
					NetManager.Instance().RecoverGame();
					return true;
				}
				if (mode == RunMode.Offline)
				{
					this.ShowToast("数据错误！");
					this.Btn_Continue_Click();
					return true;
				}
			}
			break;
		}
		}
		// After the first counted action the normal counters are zeroed, so only the free level-1
		// build allowance is kept from the start.
		if (this.isFirstAct)
		{
			this.isFirstAct = false;
			playerBean.enableOrderNum = 0;
			playerBean.enableSearchNum = 0;
			playerBean.enableBuildCardNum = 0;
			playerBean.enableChooseBallNum = 0;
		}
		// Starting a search grants one build, plus one order flagged by addSearchOrder when the
		// player may still order; types 6, 7 and 8 take these back.
		if (actionType == 5)
		{
			if (playerBean.wantCards.Count < playerBean.orderMaxNum && !playerBean.forbidOrder)
			{
				playerBean.addSearchOrder = true;
				playerBean.enableOrderNum++;
			}
			playerBean.enableBuildCardNum++;
		}
		// Only a search start or close can end the turn here, and only if no animation runs and
		// every counter is zero; other actions just refresh the displayed numbers.
		if ((actionType != 5 && actionType != 8) || (this.isBooming || playerBean.enableChooseBallNum != 0 || playerBean.enableOrderNum != 0 || playerBean.enableSearchNum != 0 || playerBean.enableBuildCardNum != 0 || playerBean.enableFreeBuildCard1Num != 0))
		{
			this.RefreshPlayerActionNum(false);
			return false;
		}
		this.RefreshPlayerActionNum(true);
		if (this.playerActionState == 1)
		{
			this.Btn_FinishAction.SetActive(false);
		}
		if (!this.hasGameOver)
		{
			this.JudgeGameOver(playerBean);
			if (this.hasGameOver)
			{
				this.CoverForPlayerFinished(playerBean.seatNum);
			}
		}
		else
		{
			this.playerControls[playerBean.seatNum].flag_cover.SetActive(true);
		}
		return false;
	}
	/// <summary>
	/// Sets isBooming; starting a chain locks the finish button in action state 1, and ending one
	/// in Tutorial mode advances the guide at three specific index and step pairs.
	/// </summary>
	private void ChangeBoomStatus(bool boomStatus)
	{
		this.isBooming = boomStatus;
		if (this.isBooming)
		{
			if (this.playerActionState == 1)
			{
				this.Btn_FinishAction.GetComponent<Button>().interactable = false;
				return;
			}
		}
		else if (AlvaraBaseGameControl.mode == RunMode.Tutorial)
		{
			if (this.guideIndex == 0 && this.guideStep == 2)
			{
				this.ShowGuideStep();
				return;
			}
			if (this.guideIndex == 0 && this.guideStep == 3)
			{
				this.ShowGuidePage();
				return;
			}
			if (this.guideIndex == 1 && this.guideStep == 7)
			{
				this.ShowGuideGameOver();
			}
		}
	}
	/// <summary>
	/// Runs after a ball-and-card chain ends and decides whether the turn continues, needs balls
	/// returned or ends.
	/// </summary>
	private void JudgeAfterBoom(Gizmos_PlayerBean playerBean)
	{
		if (this.playerActionState == 0)
		{
			this.Btn_FinishAction.SetActive(false);
		}
		// The turn is only reconsidered once no random balls are pending for the player.
		if (playerBean.randomBallNum == 0)
		{
			if (this.playerActionState == 1)
			{
				this.Btn_FinishAction.GetComponent<Button>().interactable = true;
				// When balls must be returned, all three action buttons are hidden and a toast
				// prompts the player; the turn-end check below then does not fire.
				if (this.isNeedPullBall)
				{
					this.RefreshPullBallFlags();
					this.Btn_FinishAction.SetActive(false);
					this.Btn_SubmitPullBalls.SetActive(false);
					this.Btn_CancelPullBalls.SetActive(false);
					this.ShowToast("请退球");
				}
			}
			if (!this.isBooming && !this.isNeedPullBall && playerBean.enableChooseBallNum == 0 && playerBean.enableOrderNum == 0 && playerBean.enableSearchNum == 0 && playerBean.enableBuildCardNum == 0 && playerBean.enableFreeBuildCard1Num == 0)
			{
				if (this.playerActionState == 1)
				{
					this.Btn_FinishAction.SetActive(false);
				}
				this.RefreshPlayerActionNum(true);
				if (!this.hasGameOver)
				{
					this.JudgeGameOver(playerBean);
					if (this.hasGameOver)
					{
						this.CoverForPlayerFinished(playerBean.seatNum);
					}
				}
				else
				{
					this.playerControls[playerBean.seatNum].flag_cover.SetActive(true);
				}
			}
		}
		// Replay continues after a 0.5s pause whether or not the turn ended.
		if (AlvaraBaseGameControl.mode == RunMode.Replay)
		{
			base.Invoke("InvokeRunNextReplayMsg", 0.5f);
		}
	}
	/// <summary>
	/// Moves a displayed ball to the player: the ball is added to the player's data immediately,
	/// but the panel only refreshes once the ball reaches its colour counter after 0.8s.
	/// </summary>
	private void PlayerChooseBall(int seatNum, int ballIndex)
	{
		float time_use = 0.8f;
		GameObject ball = this.showBalls[ballIndex];
		this.showBalls.Remove(ball);
		int ballColor = ball.GetComponent<Gizmos_BallControl>().ball;
		Gizmos_PlayerControl gizmos_PlayerControl = this.playerControls[seatNum];
		gizmos_PlayerControl.playerBean.AddBall(ballColor);
		// Puts the flying ball last in its parent so it draws above the other balls.
		ball.transform.SetAsLastSibling();
		this.ChangeBoomStatus(true);
		Transform transform = null;
		switch (ballColor)
		{
		case 1:
			transform = gizmos_PlayerControl.image_black_num1.transform;
			break;
		case 2:
			transform = gizmos_PlayerControl.image_blue_num1.transform;
			break;
		case 3:
			transform = gizmos_PlayerControl.image_yellow_num1.transform;
			break;
		case 4:
			transform = gizmos_PlayerControl.image_red_num1.transform;
			break;
		}
		// Colours outside 1 to 4 leave transform null, so the target must be one of the four
		// counters.
		ball.transform.DOMove(transform.position, time_use, false).onComplete = delegate()
		{
			this.audioPlayer.playSound(this.sound_receiveBall);
			UnityEngine.Object.Destroy(ball);
			this.RefreshPlayerData(seatNum);
			// If the player has cards triggered by choosing, they fire in sequence; otherwise the
			// chain ends here.
			if (gizmos_PlayerControl.playerBean.chooseCards.Count > 0)
			{
				this.StartChooseBoom(seatNum, gizmos_PlayerControl.playerBean.chooseCards[0], ballColor);
				return;
			}
			this.ChangeBoomStatus(false);
			this.JudgeAfterBoom(gizmos_PlayerControl.playerBean);
		};
		// The row is refilled at the taken index right away, while the removed ball is still
		// flying.
		this.AddABall(ballIndex);
	}
	/// <summary>
	/// Walks playerBean.chooseCards from cardBean to the end, firing each card not yet used and
	/// skipping used ones; after the last card the chain is released and the turn rechecked.
	/// </summary>
	private void StartChooseBoom(int seatNum, Gizmos_CardBean cardBean, int ballColor)
	{
		Gizmos_PlayerControl gizmos_PlayerControl = this.playerControls[seatNum];
		Gizmos_PlayerBean playerBean = gizmos_PlayerControl.playerBean;
		if (!cardBean.hasUse)
		{
			this.PlayerBoomACard(seatNum, cardBean, ballColor, false, null, delegate
			{
				// The next card is located by IndexOf after the current one finishes, so the list
				// is read as it stands at that moment.
				int num = playerBean.chooseCards.IndexOf(cardBean);
				if (num != playerBean.chooseCards.Count - 1)
				{
					num++;
					this.StartChooseBoom(seatNum, playerBean.chooseCards[num], ballColor);
					return;
				}
				this.ChangeBoomStatus(false);
				this.JudgeAfterBoom(playerBean);
			});
			return;
		}
		int num2 = playerBean.chooseCards.IndexOf(cardBean);
		if (num2 != playerBean.chooseCards.Count - 1)
		{
			num2++;
			this.StartChooseBoom(seatNum, playerBean.chooseCards[num2], ballColor);
			return;
		}
		this.ChangeBoomStatus(false);
		this.JudgeAfterBoom(playerBean);
	}
}
