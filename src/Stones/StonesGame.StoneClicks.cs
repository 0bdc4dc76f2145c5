/*
 * Handles the local player's taps on stones and cards during a turn, moving stones between the
 * table piles and the player's selection slots, and cards into the chosen or reserved area.
 * clickStone and longTapCard first filter by game mode and state, undo any conflicting earlier
 * choice through sendBackStone and the card send-back helpers, then open the choose box and, once
 * its tween ends, hand off to playerChooseStone, playerChooseCard or the PlayerOrderIn helpers,
 * whose completion shows the submit button. Shared state lives in the player's actionBean
 * (stones_click, card_click, stone_gold, index_click, isWanted) and in forbidClick, which drops
 * taps while the choose box animates. sendBackStone is the common path that returns a stone to its
 * pile, re-slots the remaining picks and hides the submit button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

namespace Stones
{
	public partial class StonesGame : AlvaraGameControl
	{
		//玩家选择宝石
		private void clickStone(Stone stoneScript)
		{
			// History mode only replays, so stone taps are ignored.
			if (GameRuleSetting.instance().mode == GameMode.History) {
				return;
			}
			if (GameRuleSetting.instance().mode == GameMode.Guide)
			{
				// In guide mode a tap passes only if it is on the stone whose index is White's
				// value plus the current step, and only while the step is below 3; every other tap
				// is dropped.
				if (this.guidePageIndex == 1 && stoneScript.index == (int)Colours.White + this.guidePageStep && this.guidePageStep < 3)
				{
					this.StartNextGuideStep();
				}
				else
				{
					return;
				}
			}
			// Stones can be picked only on the player's own turn or while choosing a replacement
			// stone after a rejection.
			if (this.state != GameState.PlayerTurn && this.state != GameState.ChooseExtStone)
			{
				return;
			}
			UserActionBean actionBean = this.me.GetComponent<Player>().actionBean;
			//收回黄金宝石
			if (stoneScript.index == (int)Colours.Gold)
			{
				// A gold tap matters only if it is the gold stone already tied to this turn's
				// reservation; returning it also returns the card, since gold is taken together
				// with a reservation.
				if (stoneScript.gameObject == actionBean.stone_gold)
				{
					this.sendBackStone(actionBean.stone_gold);
					this.sendBackCard();
				}
			}
			else
			{
				// Tapping an already chosen stone deselects it.
				if (stoneScript.choosed)
				{
					GameObject stoneBack = stoneScript.gameObject;
					sendBackStone(stoneBack);
				}
				else
				{
					//先收回两个地方的牌
					if (actionBean.card_click != null)
					{
						// Picking a stone cancels any card choice first, each branch using the
						// send-back helper that matches where the card sits; Special0 and Special3
						// cards also hide the paste-card picker.
						Card card = actionBean.card_click.GetComponent<Card>();
						if (card.state == CardState.IsOrder)
						{
							SendBackOrderCard();
							if(card.bean.special == (int)SpecialCardType.Special0 || card.bean.special == (int)SpecialCardType.Special3)
							{
								this.view_choosePasteCard.SetActive(false);
							}
						}
						else if (card.state == CardState.IsShowing)
						{
							sendBackCard();
							if (card.bean.special == (int)SpecialCardType.Special0 || card.bean.special == (int)SpecialCardType.Special3)
							{
								this.view_choosePasteCard.SetActive(false);
							}
						}
						else
						{
							SendBackOrderInCards();
						}
						//重置黄金宝石
						if (actionBean.stone_gold != null)
						{
							// The gold stone came with the cancelled card, so it goes back to its
							// pile too.
							sendBackStone(actionBean.stone_gold);
						}
					}
					//当被拒绝要选择除x外的宝石时，点击到x宝石给予提示
					if (this.state == GameState.ChooseExtStone && stoneScript.index == this.rejectStoneIndex)
					{
						ShowToast("请选择其他宝石");
						return;
					}
					//当处于选择除x外的宝石时，点击除此之外的第二颗宝石给予提示
					if (this.state == GameState.ChooseExtStone && actionBean.stones_click.Count == 1)
					{
						ShowToast("已经选了一个了");
						return;
					}
					//判断是否可以点击左侧玩家的宝石
					bool ret = JudgeStone(this.me, stoneScript.index);
					if (ret)
					{
						
						// forbidClick drops repeated taps until the choose box tween completes;
						// when OpenChooseBox returns null the flag is cleared at once and the
						// stone is taken without waiting.
						if(this.forbidClick)return;
						this.forbidClick = true;
						Tweener seq = OpenChooseBox(this.me);
						if (seq != null)
						{
							seq.onComplete = () =>
							{
								this.forbidClick = false;
								playerChooseStone(this.me, stoneScript.index).onComplete += () =>
								{
									if (this.state != GameState.ChooseExtStone)
									{
										// The submit button appears once three stones are picked
										// in a normal turn, or earlier when JudgeHaveStones
										// returns false.
										if (actionBean.stones_click.Count == 3 || !JudgeHaveStones())
										{
											ShowSubmitBtn();
										}
									}
									else
									{
										// In ChooseExtStone a single stone is enough to submit.
										if (actionBean.stones_click.Count == 1 || !JudgeHaveStones())
										{
											ShowSubmitBtn();
										}
									}
								};
							};
						}
						else
						{
							this.forbidClick = false;
							playerChooseStone(this.me, stoneScript.index).onComplete += () =>
							{
								if (this.state != GameState.ChooseExtStone)
								{
									if (actionBean.stones_click.Count == 3 || !JudgeHaveStones())
									{
										ShowSubmitBtn();
									}
								}
								else
								{
									if (actionBean.stones_click.Count == 1 || !JudgeHaveStones())
									{
										ShowSubmitBtn();
									}
								}
							};
						}				
					}
				}
			}
		}
		//玩家删除三个宝石中的一个
		private void clickDeleteStone(DeleteStone deleteStoneScript)
		{
			if (GameRuleSetting.instance().mode == GameMode.Guide)
			{
				return;
			}
			// Returning a stone through the delete control is disabled in guide mode.
			this.audioPlayer.playSound(this.audioPlayer.sounds[5]);
			GameObject stoneBack = deleteStoneScript.stone;
			sendBackStone(stoneBack);
		}

		//收回宝石
		private Tweener sendBackStone(GameObject stone_back)
		{
			UserActionBean actionBean = me.GetComponent<Player>().actionBean;
			// Any change to the pick hides the submit button; the next completed pick shows it
			// again.
			btn_submit.SetActive(false);//隐藏提交按钮
			GameObject graphic = stone_back.transform.GetChild(0).gameObject;
			graphic.SetActive(false);
			Stone stone_script = stone_back.GetComponent<Stone>();
			stone_script.choosed = false;
			// Gold is not kept in stones_click, so only coloured stones need removing and
			// re-slotting.
			if (stone_script.index != (int)Colours.Gold)
			{
				//删除此宝石
				actionBean.stones_click.Remove(stone_back);
				//重新设置后面是否填充前面宝石的空位
				Transform stonesSetTransform = this.me.transform.GetChild(1);
				// Compacts the picks into slots starting at child 1: with A, B, C in slots 1 to 3
				// and A removed, B moves to slot 1 and C to slot 2.
				for (int i = 0; i < actionBean.stones_click.Count; i++)
				{
					GameObject stoneOn = actionBean.stones_click[i];
					if (stoneOn != null)
					{
						Stone stone_cell_script = stoneOn.GetComponent<Stone>();
						if (stone_cell_script.index_choose != i+1)
						{
							stone_cell_script.index_choose = i+1;
							Transform posTrans = stonesSetTransform.GetChild(i+1);
							stoneOn.transform.DOMove(posTrans.position, AnimationTime);
						}
					}
				}
			}
			//收回
			Transform origin_parent_trans = null;
			// In the east layout each pile is the card group child at colour index plus 6;
			// otherwise the child index equals the colour index.
			if (this.needShowEastCard)
			{
				origin_parent_trans = this.cardGroup_east.transform.GetChild(stone_script.index + 6);
			}
			else
			{
				origin_parent_trans = this.cardGroup.transform.GetChild(stone_script.index);
			}
			Vector3 origin_parent_pos = origin_parent_trans.localPosition;
			// The pile position is offset by the pile's count before the stone is added, so it
			// stacks on top; the count label uses ids 21 to 26 in the east layout and the colour
			// index otherwise.
			switch (stone_script.index)
			{
				case (int)Colours.White:
					origin_parent_pos = ChangeStonePosition(origin_parent_pos, this.whiteStones.Count);
					this.whiteStones.Add(stone_back);
					if (this.needShowEastCard)
					{
						showStonesNum(21);
					}
					else
					{
						showStonesNum((int)Colours.White);
					}
					break;
				case (int)Colours.Blue:
					origin_parent_pos = ChangeStonePosition(origin_parent_pos,this.blueStones.Count);
					this.blueStones.Add(stone_back);
					if (this.needShowEastCard)
					{
						showStonesNum(22);
					}
					else
					{
						showStonesNum((int)Colours.Blue);
					}
					break;
				case (int)Colours.Green:
					origin_parent_pos = ChangeStonePosition(origin_parent_pos, this.greenStones.Count);
					this.greenStones.Add(stone_back);
					if (this.needShowEastCard)
					{
						showStonesNum(23);
					}
					else
					{
						showStonesNum((int)Colours.Green);
					}
					break;
				case (int)Colours.Red:
					origin_parent_pos = ChangeStonePosition(origin_parent_pos, this.redStones.Count);
					this.redStones.Add(stone_back);
					if (this.needShowEastCard)
					{
						showStonesNum(24);
					}
					else
					{
						showStonesNum((int)Colours.Red);
					}
					break;
				case (int)Colours.Brown:
					origin_parent_pos = ChangeStonePosition(origin_parent_pos, this.brownStones.Count);
					this.brownStones.Add(stone_back);
					if (this.needShowEastCard)
					{
						showStonesNum(25);
					}
					else
					{
						showStonesNum((int)Colours.Brown);
					}
					break;
				case (int)Colours.Gold:
					origin_parent_pos = ChangeStonePosition(origin_parent_pos, this.goldStones.Count);
					// Clearing stone_gold marks that no gold stone is attached to the reservation
					// any more.
					actionBean.stone_gold = null;
					this.goldStones.Add(stone_back);
					if (this.needShowEastCard)
					{
						showStonesNum(26);
					}
					else
					{
						showStonesNum((int)Colours.Gold);
					}
					break;
				default:
					break;
			}
			//设置游戏中宝石的数量(自己的)
			ShowSelfStonesNum(true);
			// Reparenting keeps the world position, so the stone animates from where it currently
			// sits.
			stone_back.transform.SetParent(this.stonesLayer.transform, true);
			stone_back.transform.localPosition = this.stonesLayer.transform.InverseTransformPoint(stone_back.transform.position);
			// Pile positions are local to the card group, so they are turned into world space for
			// DOMove.
			Tweener seq = stone_back.transform.DOMove(origin_parent_trans.parent.TransformPoint(origin_parent_pos), AnimationTime);
			// The pile sound plays only when the stone lands.
			seq.onComplete = () =>
			{
				AlvaraAudioPlayer cap = stone_back.GetComponent<AlvaraAudioPlayer>();
				cap.playSound(cap.sounds[1]);
			};
			//隐藏选择框
			if (stone_script.index != (int)Colours.Gold && actionBean.stones_click.Count == 0)
			{
				CloseChooseBox(me);
			}
			// Callers may ignore the tween; it is returned for chaining.
			return seq;
		}

		//玩家选择三个卡牌中的一个
		private void longTapCard(Card cardScript)
		{
			if (GameRuleSetting.instance().mode == GameMode.History) {
				return;
			}
			if (GameRuleSetting.instance().mode == GameMode.Guide)
			{
				UserActionBean actionBeanGuide = me.GetComponent<Player>().actionBean;
				// Guide mode lets through only the card with index 9 at step 2, and only while no
				// card is chosen.
				if (this.guidePageStep == 2 && cardScript.index == 9 && actionBeanGuide.card_click == null)
				{
					this.StartNextGuideStep();
				}
				else
				{
					return;
				}
			}
			// Cards can be taken only in PlayerTurn, not while choosing a replacement stone.
			if (this.state != GameState.PlayerTurn)
			{
				return;
			}
			// Card indices listed in unableCardIndex ignore taps.
			if (this.unableCardIndex.Contains(cardScript.index))
			{
				return;
			}
			UserActionBean actionBean = me.GetComponent<Player>().actionBean;
			if (cardScript.state == CardState.IsShowing)
			{
				//被表示者固定的牌
				if (cardScript.bean.fortresses.Count > 0 && !cardScript.bean.fortresses.Contains(NetManager.Instance().userData.userid))
				{
					ShowToast("此卡不能操作");
					return;
				}
				Player player_script = this.me.GetComponent<Player>();
				//被预定的卡，不能点击
				if (player_script.bean.wanteds.Count < 3)
				{
					//得到预定，先把选中的宝石和另一个牌返回
					if (actionBean.stones_click.Count > 0)
					{
						// Each sendBackStone removes the first entry from stones_click, so index 0
						// is returned count times; with three stones, three calls empty the list.
						int number = actionBean.stones_click.Count;
						for (int i = 0; i < number; i++)
						{
							sendBackStone(actionBean.stones_click[0]);
						}
					}
					// Tapping the card already chosen by index changes nothing.
					if (actionBean.index_click != cardScript.index)
					{
						//点击选中的牌,先收回
						if (actionBean.card_click != null)
						{
							Card card = actionBean.card_click.GetComponent<Card>();
							if (card.state == CardState.IsOrder)
							{
								SendBackOrderCard();
								if (card.bean.special == (int)SpecialCardType.Special0 || card.bean.special == (int)SpecialCardType.Special3)
								{
									this.view_choosePasteCard.SetActive(false);
								}
							}
							else if (card.state == CardState.IsShowing)
							{
								sendBackCard();
								if (card.bean.special == (int)SpecialCardType.Special0 || card.bean.special == (int)SpecialCardType.Special3)
								{
									this.view_choosePasteCard.SetActive(false);
								}
							}
							else
							{
								SendBackOrderInCards();
							}
							//重置黄金宝石
							if (actionBean.stone_gold != null)
							{
								sendBackStone(actionBean.stone_gold);
							}
						}
						//允许点击后开启选择框
						if(this.forbidClick)return;
						this.forbidClick = true;
						Tweener seq = OpenChooseBox(me);
						if (seq != null)
						{
							seq.onComplete = () => 
							{
								this.forbidClick = false;
								playerChooseCard(me, cardScript.index).onComplete = () =>
								{
									ShowSubmitBtn();
								};
								// A reservation takes a gold stone automatically whenever the gold
								// pile is not empty.
								actionBean.isWanted = true;
								if (this.goldStones.Count > 0)
								{
									playerChooseStone(me, (int)Colours.Gold);
								}
							};
						}
						else 
						{
							this.forbidClick = false;
							playerChooseCard(me, cardScript.index).onComplete = () =>
							{
								ShowSubmitBtn();
							};
							actionBean.isWanted = true;
							if (this.goldStones.Count > 0)
							{
								playerChooseStone(me, (int)Colours.Gold);
							}	
						}
					}
				}
			}
			else
			{
				//判断是否相同等级的牌
				if (actionBean.card_click != null)
				{
					// A second, different card in the same state and level as the chosen one is
					// ignored.
					if (actionBean.card_click.GetComponent<Card>().state == cardScript.state && actionBean.card_click.GetComponent<Card>().bean.level == cardScript.bean.level && actionBean.card_click.GetComponent<Card>().bean.id != cardScript.bean.id)
					{
						return;
					}
				}
				Player player_script = this.me.GetComponent<Player>();
				//被预定的卡，不能点击
				if (player_script.bean.wanteds.Count < 3)
				{
					//得到预定，先把选中的宝石和另一个牌返回
					if (actionBean.stones_click.Count > 0)
					{
						int number = actionBean.stones_click.Count;
						for (int i = 0; i < number; i++)
						{
							sendBackStone(actionBean.stones_click[0]);
						}
					}
					//点击已经选中的牌（只有选中两张预留牌的时候才收起，其他情况都是看看而已）
					if (actionBean.card_click != null && actionBean.card_click.GetComponent<Card>().bean.id == cardScript.bean.id)
					{
						SendBackOrderInCards();
						//重置黄金宝石
						if (actionBean.stone_gold != null)
						{
							sendBackStone(actionBean.stone_gold);
						}
					}
					else
					{
						//点击选中的牌,先收回
						if (actionBean.card_click != null)
						{
							Card card = actionBean.card_click.GetComponent<Card>();
							if (card.state == CardState.IsOrder)
							{
								SendBackOrderCard();
								if (card.bean.special == (int)SpecialCardType.Special0 || card.bean.special == (int)SpecialCardType.Special3)
								{
									this.view_choosePasteCard.SetActive(false);
								}
							}
							else if (card.state == CardState.IsShowing)
							{
								sendBackCard();
								if (card.bean.special == (int)SpecialCardType.Special0 || card.bean.special == (int)SpecialCardType.Special3)
								{
									this.view_choosePasteCard.SetActive(false);
								}
							}
							else
							{
								SendBackOrderInCards();
							}
							//重置黄金宝石
							if (actionBean.stone_gold != null)
							{
								sendBackStone(actionBean.stone_gold);
							}
						}
						//允许点击后开启选择框
						if(this.forbidClick)return;
						this.forbidClick = true;
						Tweener seq = OpenChooseBox(me);
						if (seq != null)
						{
							seq.onComplete = () => 
							{
								this.forbidClick = false;
								actionBean.isWanted = true;
								// Cards with a non-zero special, rcolor or fnum go to the east
								// reserve area; all others go to the normal one.
								if (cardScript.bean.special > 0 || cardScript.bean.rcolor > 0 || cardScript.bean.fnum > 0)//东方神话情况下需要挪动到皇后牌位置
								{
									//显示预定区有牌（此显示耿对全部的牌有效）
									PlayerOrderInEastCards(me, cardScript.bean.level).onComplete = () =>
									{
										ShowSubmitBtn();
									};
								}
								else
								{
									//显示预定区有牌（此显示耿对全部的牌有效）
									PlayerOrderInCards(me, cardScript.bean.level).onComplete = () =>
									{
										ShowSubmitBtn();
									};
								}
								if (this.goldStones.Count > 0)
								{
									playerChooseStone(me, (int)Colours.Gold);
								}
							};
						}
						else 
						{
							this.forbidClick = false;
							actionBean.isWanted = true;
							// Same choice as in the tween path, made at once because no box
							// animation is pending.
							if (cardScript.bean.special > 0 || cardScript.bean.rcolor > 0 || cardScript.bean.fnum > 0)//东方神话情况下需要挪动到皇后牌位置
							{
								//显示预定区有牌（此显示耿对全部的牌有效）
								PlayerOrderInEastCards(me, cardScript.bean.level).onComplete = () =>
								{
									ShowSubmitBtn();
								};
							}
							else
							{
								//显示预定区有牌（此显示耿对全部的牌有效）
								PlayerOrderInCards(me, cardScript.bean.level).onComplete = () =>
								{
									ShowSubmitBtn();
								};
							}
							if (this.goldStones.Count > 0)
							{
								playerChooseStone(me, (int)Colours.Gold);
							}
						}
					}
				}
			}
		}
	}
}
