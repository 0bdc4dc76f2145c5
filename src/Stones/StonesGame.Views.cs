/*
 * Redraws the game's on-screen state from each player's data. Card highlights come from judgeCard
 * run against the local player. A player's panel shows card and stone counts per colour, wanted
 * cards, nobles, score and skill icons. Pile badges pick a number sprite from the count in each
 * stone pile. The local player's stone total is shown out of 10, with return arrows once it goes
 * over 10. Every element is found by fixed child indexes in the scene hierarchy, and
 * needShowEastCard switches between two layouts whose child positions differ, so the methods only
 * set UI objects and leave game data untouched.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stones{
	public partial class StonesGame : AlvaraGameControl {

		/// <summary>
		/// 牌是否可用的高亮显示
		/// </summary>
		private void HandleCardHighlight(bool selfTurn){
			// Without a local player there is nothing for judgeCard to test against, so every
			// highlight is left as it was.
			if (me == null) {
				return;
			}
			// Each card object must have at least six children, because child 5 is used as the
			// highlight background. GetChild throws on a missing index, so the null check on bg
			// does not cover a shorter prefab.
			foreach (GameObject cardobj in showCards) {
				if(cardobj != null){
					//从cardbean 判断活动是否可用
					Card c = cardobj.GetComponent<Card>();
					GameObject bg = cardobj.transform.GetChild (5).gameObject;
					if (bg != null) {
						// A card judgeCard accepts shows bg_enableCard on the player's own turn
						// and bg_enableCard2 otherwise, so playable cards stay marked while
						// waiting. A rejected card hides the background entirely.
						if (judgeCard (this.me, c.bean)) {
							bg.SetActive (true);
							if (selfTurn) {
								bg.GetComponent<Image> ().sprite = bg_enableCard;
							} else {
								bg.GetComponent<Image> ().sprite = bg_enableCard2;
							}
						} else {
							bg.SetActive (false);
						}
					}
				}
			}
			// cards_order gets exactly the same rule as showCards; null entries are skipped.
			foreach(GameObject coreder in cards_order){
				if (coreder != null) {
					//从cardbean 判断活动是否可用
					Card c = coreder.GetComponent<Card>();
					GameObject bg = coreder.transform.GetChild (5).gameObject;
					if (bg != null) {
						if (judgeCard (this.me, c.bean)) {
							bg.SetActive (true);
							if (selfTurn) {
								bg.GetComponent<Image> ().sprite = bg_enableCard;
							} else {
								bg.GetComponent<Image> ().sprite = bg_enableCard2;
							}
						} else {
							bg.SetActive (false);
						}
					}
				}
			}
		}


		/// <summary>
		/// 刷新玩家的界面
		/// </summary>
		private void RefreshPlayerView(GameObject thePlayer){
			// m.bean supplies every number drawn below. The locals are reused from one colour row
			// to the next, so each row must assign all of them before use.
			Player m = thePlayer.GetComponent<Player> ();
			Transform item;
			Transform cardParent;
			Transform numParent;
			Image icon;
			Text label;
			// Only the local player gets the side panel. Every player, including the local one,
			// gets the board section after this block.
			if (me == thePlayer) {
				//--------------------------------右侧已有材料显示--------
				Transform sideobjTransform;
				// The east layout uses child 35 of cardGroup_east and the normal layout child 29
				// of cardGroup. Rows 1 to 6 under either are white, blue, green, red, brown and
				// gold.
				if (needShowEastCard) {//东方格子
					sideobjTransform = cardGroup_east.transform.GetChild (35);
				} else {
					sideobjTransform = cardGroup.transform.GetChild (29);
				}
				//白
				item = sideobjTransform.GetChild (1);
				// In each colour row, child 0 is the icon, shown when the player has cards or
				// stones of that colour. Child 1 carries the card count and child 2 the stone
				// count, each hidden at zero. Example: 2 white cards and 0 white stones show the
				// icon and a card badge "2", with the stone badge hidden.
				icon = item.GetChild (0).GetComponent<Image> ();
				if (m.bean.whiteCards.Count > 0 || m.bean.stones.white > 0) {
					icon.gameObject.SetActive (true);
				} else {
					icon.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (1);
				numParent = cardParent.GetChild (0);
				if (m.bean.whiteCards.Count > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.whiteCards.Count + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (2);
				numParent = cardParent.GetChild (0);
				if (m.bean.stones.white > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.stones.white + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				//蓝
				item = sideobjTransform.GetChild (2);
				icon = item.GetChild (0).GetComponent<Image> ();
				if (m.bean.blueCards.Count > 0 || m.bean.stones.blue > 0) {
					icon.gameObject.SetActive (true);
				} else {
					icon.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (1);
				numParent = cardParent.GetChild (0);
				if (m.bean.blueCards.Count > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.blueCards.Count + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (2);
				numParent = cardParent.GetChild (0);
				if (m.bean.stones.blue > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.stones.blue + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				//绿
				item = sideobjTransform.GetChild (3);
				icon = item.GetChild (0).GetComponent<Image> ();
				if (m.bean.greenCards.Count > 0 || m.bean.stones.green > 0) {
					icon.gameObject.SetActive (true);
				} else {
					icon.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (1);
				numParent = cardParent.GetChild (0);
				if (m.bean.greenCards.Count > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.greenCards.Count + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (2);
				numParent = cardParent.GetChild (0);
				if (m.bean.stones.green > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.stones.green + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				//红
				item = sideobjTransform.GetChild (4);
				icon = item.GetChild (0).GetComponent<Image> ();
				if (m.bean.redCards.Count > 0 || m.bean.stones.red > 0) {
					icon.gameObject.SetActive (true);
				} else {
					icon.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (1);
				numParent = cardParent.GetChild (0);
				if (m.bean.redCards.Count > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.redCards.Count + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (2);
				numParent = cardParent.GetChild (0);
				if (m.bean.stones.red > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.stones.red + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				//黑
				item = sideobjTransform.GetChild (5);
				icon = item.GetChild (0).GetComponent<Image> ();
				// The row under the black heading reads the brown fields of the bean.
				if (m.bean.brownCards.Count > 0 || m.bean.stones.brown > 0) {
					icon.gameObject.SetActive (true);
				} else {
					icon.gameObject.SetActive (false);
				}
				cardParent = item.GetChild(1);
				numParent = cardParent.GetChild (0);
				if (m.bean.brownCards.Count > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.brownCards.Count + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				cardParent = item.GetChild (2);
				numParent = cardParent.GetChild (0);
				if (m.bean.stones.brown > 0) {
					label = numParent.GetComponent<Text> ();
					label.text = m.bean.stones.brown + "";
					cardParent.gameObject.SetActive (true);
				} else {
					cardParent.gameObject.SetActive (false);
				}
				//金 ,在普通玩家的手中，金是牌而不是宝石，金宝石数量提示
				if (!needShowEastCard) {
					// In the normal layout the gold row has only an icon and one label set
					// directly on child 1, with no nested number child. It shows the gold stone
					// count alone, and goldCards is not read here.
					item = sideobjTransform.GetChild (6);
					icon = item.GetChild (0).GetComponent<Image> ();
					cardParent = item.GetChild (1);
					/*数量显示逻辑：有宝石就显示宝石的数量*/
					if (m.bean.stones.gold > 0) {
						label = cardParent.GetComponent<Text> ();
						label.text = m.bean.stones.gold + "";
						icon.gameObject.SetActive(true);
						cardParent.gameObject.SetActive (true);
					} else {
						cardParent.gameObject.SetActive (false);
						icon.gameObject.SetActive (false);
					}
				}else{//东方玩家，金是宝石，数量提示和其它宝石一样
					// In the east layout gold gets the same card badge and stone badge pair as the
					// other colours.
					item = sideobjTransform.GetChild(6);
					icon = item.GetChild (0).GetComponent<Image> ();
					if (m.bean.goldCards.Count > 0 || m.bean.stones.gold > 0) {
						icon.gameObject.SetActive (true);
					} else {
						icon.gameObject.SetActive (false);
					}
					cardParent = item.GetChild(1);
					numParent = cardParent.GetChild (0);
					if (m.bean.goldCards.Count > 0) {
						numParent.GetComponent<Text> ().text = m.bean.goldCards.Count + "";
						cardParent.gameObject.SetActive (true);
					} else {
						cardParent.gameObject.SetActive (false);
					}
					cardParent = item.GetChild (2);
					numParent = cardParent.GetChild (0);
					if (m.bean.stones.gold > 0) {
						numParent.GetComponent<Text> ().text = m.bean.stones.gold + "";
						cardParent.gameObject.SetActive (true);
					} else {
						cardParent.gameObject.SetActive (false);
					}
				}
			}
			//---------------------------------玩家榜上材料显示---------
			Transform parentTransform = thePlayer.transform.GetChild(2).GetChild(2);
			// Rows 0 to 4 are the colours in side-panel order and row 5 is gold. Each pass fills
			// the row-specific parts first, then falls through to the shared stone badge code at
			// the end of the loop body.
			for(int i = 0;i < 6;i ++){
				item = parentTransform.GetChild (i);
				if (i < 5) {
					cardParent = item.GetChild(0);
					icon = cardParent.GetComponent<Image> ();
					numParent = cardParent.GetChild (0);
					label = numParent.GetComponent<Text> ();
					// theNum counts the cards held in the colour of this row, picked by index.
					// Gold has no card badge on the board, so this switch stops at case 4.
					int theNum = 0;
					switch(i){
						case 0:
							theNum = m.bean.whiteCards.Count;
							break;
						case 1:
							theNum = m.bean.blueCards.Count;
							break;
						case 2:
							theNum = m.bean.greenCards.Count;
							break;
						case 3:
							theNum = m.bean.redCards.Count;
							break;
						case 4:
							theNum = m.bean.brownCards.Count;
							break;
					}
					if (theNum > 0) {
						cardParent.gameObject.SetActive (true);
						label.text = theNum.ToString ();
					} else {
						cardParent.gameObject.SetActive (false);
					}
					// Pointing cardParent at child 1 here makes the shared tail write the stone
					// count into the second badge of the colour row.
					cardParent = item.GetChild (1);
				} else {
					// The gold row has no card badge, so its stone badge is child 0. In the normal
					// layout, children 1 to 3 show the first three entries of wanteds as level
					// icons, and entries past the third are not drawn.
					cardParent = item.GetChild (0);
					if (!needShowEastCard) {
						for (int j = 0; j < 3; j++) {
							Transform tb = item.GetChild (j + 1);
							if (j < m.bean.wanteds.Count) {
								CardBean cb = m.bean.wanteds [j];
								tb.gameObject.SetActive (true);
								// A level other than 1, 2 or 3 leaves whatever sprite the slot
								// already had, while the slot is still made visible.
								switch (cb.level) {
									case 3:
										tb.GetComponent<Image> ().sprite = icon_card3;
										break;
									case 2:
										tb.GetComponent<Image> ().sprite = icon_card2;
										break;
									case 1:
										tb.GetComponent<Image> ().sprite = icon_card1;
										break;
								}
							} else {
								tb.gameObject.SetActive (false);
							}
						}
					}
				}
				//只有东方的格子才需要显示的东西
				//目标列表
				if (needShowEastCard) {
					// This block sits inside the row loop, so it runs on each of the six passes
					// and produces the same result each time. Child 9 of the player holds three
					// wanted slots, drawn with the same level-to-sprite rule as above.
					Transform tp = thePlayer.transform.GetChild (9);
					for (int j = 0; j < 3; j++) {
						Transform tb = tp.GetChild (j);
						if (j < m.bean.wanteds.Count) {
							CardBean cb = m.bean.wanteds [j];
							tb.gameObject.SetActive (true);
							switch (cb.level) {
								case 3:
									tb.GetComponent<Image> ().sprite = icon_card3;
									break;
								case 2:
									tb.GetComponent<Image> ().sprite = icon_card2;
									break;
								case 1:
									tb.GetComponent<Image> ().sprite = icon_card1;
									break;
							}
						} else {
							tb.gameObject.SetActive (false);
						}
					}
					Transform hl = thePlayer.transform.GetChild (10);
					// Child 10 has five noble slots. The first min(orderNoble.Count, 5) slots are
					// made visible and the rest hidden, and only visibility changes. With no
					// nobles the whole group is hidden.
					if (m.bean.orderNoble.Count > 0) {
						hl.transform.gameObject.SetActive (true);
						for (int i2 = 0; i2 < 5; i2++) {
							Transform ni = hl.GetChild (i2);
							if (i2 < m.bean.orderNoble.Count) {
								NobleCardBean nbean = m.bean.orderNoble [i2];
								ni.gameObject.SetActive (true);
							} else {
								ni.gameObject.SetActive (false);
							}
						}
					} else {
						hl.transform.gameObject.SetActive (false);
					}
					//金，由牌变为宝石
					Transform stone = thePlayer.transform.GetChild(2).GetChild(2).GetChild(5).GetChild(4);
					if (m.bean.goldCards.Count > 0) {
						int undoNum = m.bean.goldCards.Count;
						if (undoNum > 0) {
							stone.gameObject.SetActive (true);
							stone.GetChild (0).GetComponent<Text> ().text = undoNum.ToString ();
						}
					} else {
						stone.gameObject.SetActive (false);
					}
				}



				// For rows 0 to 4, cardParent is child 1 at this point; for row 5 it is child 0.
				// The stone field is picked by the same index order. Example: with i = 5 and 3
				// gold stones, child 0 of the gold row is shown with "3".
				icon = cardParent.GetComponent<Image> ();
				numParent = cardParent.GetChild (0);
				label = numParent.GetComponent<Text> ();
				int theStoneNum = 0;
				switch(i){
					case 0:
						theStoneNum = m.bean.stones.white;
						break;
					case 1:
						theStoneNum = m.bean.stones.blue;
						break;
					case 2:
						theStoneNum = m.bean.stones.green;
						break;
					case 3:
						theStoneNum = m.bean.stones.red;
						break;
					case 4:
						theStoneNum = m.bean.stones.brown;
						break;
					case 5:
						theStoneNum = m.bean.stones.gold;
						break;
				}
				// Zero stones hides the badge instead of showing "0", which matches how the card
				// badges are handled.
				if (theStoneNum > 0) {
					cardParent.gameObject.SetActive (true);
					label.text = theStoneNum.ToString ();
				} else {
					cardParent.gameObject.SetActive (false);
				}
			}
			//----------------------文字显示得分
			parentTransform = thePlayer.transform.GetChild (2).GetChild (1);
			// The score label is child 0 under child 1 of the player's child 2. Its text prefix
			// means "score".
			item = parentTransform.GetChild (0);
			label = item.GetComponent<Text> ();
			label.text = "得分:" + m.bean.score;
			//-----------------------技能图标--------
			if (m.bean.playerSkillList != null && m.bean.playerSkillList.Count > 0) {
				// The skill parent is looked up through players by seatnum rather than through
				// thePlayer, so seatnum must index into players. Skills 1 to 3 are tested as
				// literals and 4 and 5 through PlayerSkills. Sprites are only ever switched on
				// here, never reset when a skill is absent.
				Transform skilParent = this.players [m.bean.seatnum].transform.GetChild (8);
				if (m.bean.playerSkillList.Contains (1)) {
					skilParent.GetChild (0).GetComponent<Image> ().sprite = bg_playerSkill1;
				}
				if (m.bean.playerSkillList.Contains (2)) {
					skilParent.GetChild (1).GetComponent<Image> ().sprite = bg_playerSkill2;
				}
				if (m.bean.playerSkillList.Contains (3)) {
					skilParent.GetChild (2).GetComponent<Image> ().sprite = bg_playerSkill3;
				}
				if (m.bean.playerSkillList.Contains ((int)PlayerSkills.Four)) {
					skilParent.GetChild (3).GetComponent<Image> ().sprite = bg_playerSkill4;
				}
				if (m.bean.playerSkillList.Contains ((int)PlayerSkills.Five)) {
					skilParent.GetChild (4).GetComponent<Image> ().sprite = bg_playerSkill5;
				}
			}

		}
		/*显示右上角的材料数量,只有自己的才显示,另一个人的显示在玩家榜上*/
		private void showStonesNum(int theIndex){
			// theIndex is either a Colours value, which selects the main pile badge object, or 21
			// to 26, which selects child 0 of that child of cardGroup_east for white through gold.
			// C# rejects duplicate case labels, so the Colours values cannot be 21 to 26.
			Image icon = null;
			switch(theIndex){
			case (int)Colours.White:
				if (whiteStones.Count > 0) {
					gameObject_whiteNum.SetActive (true);
					icon = gameObject_whiteNum.GetComponent<Image> ();
					// Counts 1 to 7 map to num1_stone through num7_stone. A count above 7 leaves
					// the previous sprite in place, and zero hides the badge.
					switch(whiteStones.Count){
					case 1:
						icon.sprite = num1_stone;
						break;
					case 2:
						icon.sprite = num2_stone;
						break;
					case 3:
						icon.sprite = num3_stone;
						break;
					case 4:
						icon.sprite = num4_stone;
						break;
					case 5:
						icon.sprite = num5_stone;
						break;
					case 6:
						icon.sprite = num6_stone;
						break;
					case 7:
						icon.sprite = num7_stone;
						break;
					}
				} else {
					gameObject_whiteNum.SetActive (false);
				}
				break;
			// The east white pile uses the same count-to-sprite rule; only the target object
			// differs.
			case 21:
				if (whiteStones.Count > 0) {
					cardGroup_east.transform.GetChild (21).GetChild (0).gameObject.SetActive (true);
					icon = cardGroup_east.transform.GetChild (21).GetChild (0).GetComponent<Image> ();
					switch (whiteStones.Count) {
						case 1:
							icon.sprite = num1_stone;
							break;
						case 2:
							icon.sprite = num2_stone;
							break;
						case 3:
							icon.sprite = num3_stone;
							break;
						case 4:
							icon.sprite = num4_stone;
							break;
						case 5:
							icon.sprite = num5_stone;
							break;
						case 6:
							icon.sprite = num6_stone;
							break;
						case 7:
							icon.sprite = num7_stone;
							break;
					}
				} else {
					cardGroup_east.transform.GetChild (21).GetChild (0).gameObject.SetActive (false);
				}
				break;
			// From here to the end, each colour repeats the pair above: the main badge object,
			// then the matching east child index.
			case (int)Colours.Blue:
				if (blueStones.Count > 0) {
					gameObject_blueNum.SetActive (true);
					icon = gameObject_blueNum.GetComponent<Image> ();
					switch(blueStones.Count){
					case 1:
						icon.sprite = num1_stone;
						break;
					case 2:
						icon.sprite = num2_stone;
						break;
					case 3:
						icon.sprite = num3_stone;
						break;
					case 4:
						icon.sprite = num4_stone;
						break;
					case 5:
						icon.sprite = num5_stone;
						break;
					case 6:
						icon.sprite = num6_stone;
						break;
					case 7:
						icon.sprite = num7_stone;
						break;
					}
				} else {
					gameObject_blueNum.SetActive (false);
				}
				break;
			// 22 is the east blue pile, child 22 of cardGroup_east.
			case 22:
				if (blueStones.Count > 0) {
					cardGroup_east.transform.GetChild (22).GetChild (0).gameObject.SetActive (true);
					icon = cardGroup_east.transform.GetChild (22).GetChild (0).GetComponent<Image> ();
					switch (blueStones.Count) {
						case 1:
							icon.sprite = num1_stone;
							break;
						case 2:
							icon.sprite = num2_stone;
							break;
						case 3:
							icon.sprite = num3_stone;
							break;
						case 4:
							icon.sprite = num4_stone;
							break;
						case 5:
							icon.sprite = num5_stone;
							break;
						case 6:
							icon.sprite = num6_stone;
							break;
						case 7:
							icon.sprite = num7_stone;
							break;
					}
				} else {
					cardGroup_east.transform.GetChild (22).GetChild(0).gameObject.SetActive (false);
				}
				break;
			case (int)Colours.Green:
				if (greenStones.Count > 0) {
					gameObject_greenNum.SetActive (true);
					icon = gameObject_greenNum.GetComponent<Image> ();
					switch(greenStones.Count){
					case 1:
						icon.sprite = num1_stone;
						break;
					case 2:
						icon.sprite = num2_stone;
						break;
					case 3:
						icon.sprite = num3_stone;
						break;
					case 4:
						icon.sprite = num4_stone;
						break;
					case 5:
						icon.sprite = num5_stone;
						break;
					case 6:
						icon.sprite = num6_stone;
						break;
					case 7:
						icon.sprite = num7_stone;
						break;
					}
				} else {
					gameObject_greenNum.SetActive (false);
				}
				break;
			// 23 is the east green pile.
			case 23:
				if (greenStones.Count > 0) {
					cardGroup_east.transform.GetChild (23).GetChild (0).gameObject.SetActive (true);
					icon = cardGroup_east.transform.GetChild (23).GetChild (0).GetComponent<Image> ();
					switch (greenStones.Count) {
						case 1:
							icon.sprite = num1_stone;
							break;
						case 2:
							icon.sprite = num2_stone;
							break;
						case 3:
							icon.sprite = num3_stone;
							break;
						case 4:
							icon.sprite = num4_stone;
							break;
						case 5:
							icon.sprite = num5_stone;
							break;
						case 6:
							icon.sprite = num6_stone;
							break;
						case 7:
							icon.sprite = num7_stone;
							break;
					}
				} else {
					cardGroup_east.transform.GetChild (23).GetChild(0).gameObject.SetActive (false);
				}
				break;
			case (int)Colours.Red:
				if (redStones.Count > 0) {
					gameObject_redNum.SetActive (true);
					icon = gameObject_redNum.GetComponent<Image> ();
					switch(redStones.Count){
					case 1:
						icon.sprite = num1_stone;
						break;
					case 2:
						icon.sprite = num2_stone;
						break;
					case 3:
						icon.sprite = num3_stone;
						break;
					case 4:
						icon.sprite = num4_stone;
						break;
					case 5:
						icon.sprite = num5_stone;
						break;
					case 6:
						icon.sprite = num6_stone;
						break;
					case 7:
						icon.sprite = num7_stone;
						break;
					}
				} else {
					gameObject_redNum.SetActive (false);
				}
				break;
			// 24 is the east red pile.
			case 24:
				if (redStones.Count > 0) {
					cardGroup_east.transform.GetChild (24).GetChild (0).gameObject.SetActive (true);
					icon = cardGroup_east.transform.GetChild (24).GetChild (0).GetComponent<Image> ();
					switch (redStones.Count) {
						case 1:
							icon.sprite = num1_stone;
							break;
						case 2:
							icon.sprite = num2_stone;
							break;
						case 3:
							icon.sprite = num3_stone;
							break;
						case 4:
							icon.sprite = num4_stone;
							break;
						case 5:
							icon.sprite = num5_stone;
							break;
						case 6:
							icon.sprite = num6_stone;
							break;
						case 7:
							icon.sprite = num7_stone;
							break;
					}
				} else {
					cardGroup_east.transform.GetChild (24).GetChild(0).gameObject.SetActive (false);
				}
				break;
			case (int)Colours.Brown:
				if (brownStones.Count > 0) {
					gameObject_brownNum.SetActive (true);
					icon = gameObject_brownNum.GetComponent<Image> ();
					switch(brownStones.Count){
					case 1:
						icon.sprite = num1_stone;
						break;
					case 2:
						icon.sprite = num2_stone;
						break;
					case 3:
						icon.sprite = num3_stone;
						break;
					case 4:
						icon.sprite = num4_stone;
						break;
					case 5:
						icon.sprite = num5_stone;
						break;
					case 6:
						icon.sprite = num6_stone;
						break;
					case 7:
						icon.sprite = num7_stone;
						break;
					}
				} else {
					gameObject_brownNum.SetActive (false);
				}
				break;
			// 25 is the east brown pile.
			case 25:
				if (brownStones.Count > 0) {
					cardGroup_east.transform.GetChild (25).GetChild (0).gameObject.SetActive (true);
					icon = cardGroup_east.transform.GetChild (25).GetChild (0).GetComponent<Image> ();
					switch (brownStones.Count) {
						case 1:
							icon.sprite = num1_stone;
							break;
						case 2:
							icon.sprite = num2_stone;
							break;
						case 3:
							icon.sprite = num3_stone;
							break;
						case 4:
							icon.sprite = num4_stone;
							break;
						case 5:
							icon.sprite = num5_stone;
							break;
						case 6:
							icon.sprite = num6_stone;
							break;
						case 7:
							icon.sprite = num7_stone;
							break;
					}
				} else {
					cardGroup_east.transform.GetChild (25).GetChild(0).gameObject.SetActive (false);
				}
				break;
			// goldStones uses the same seven sprites as every other pile, so gold has the same 1
			// to 7 limit.
			case (int)Colours.Gold:
				if (goldStones.Count > 0) {
					gameObject_goldNum.SetActive (true);
					icon = gameObject_goldNum.GetComponent<Image> ();
					switch(goldStones.Count){
					case 1:
						icon.sprite = num1_stone;
						break;
					case 2:
						icon.sprite = num2_stone;
						break;
					case 3:
						icon.sprite = num3_stone;
						break;
					case 4:
						icon.sprite = num4_stone;
						break;
					case 5:
						icon.sprite = num5_stone;
						break;
					case 6:
						icon.sprite = num6_stone;
						break;
					case 7:
						icon.sprite = num7_stone;
						break;
					}
				} else {
					gameObject_goldNum.SetActive (false);
				}
				break;
			// 26 is the east gold pile, the last index of the 21 to 26 range.
			case 26:
				if (goldStones.Count > 0) {
					cardGroup_east.transform.GetChild (26).GetChild (0).gameObject.SetActive (true);
					icon = cardGroup_east.transform.GetChild (26).GetChild (0).GetComponent<Image> ();
					switch (goldStones.Count) {
						case 1:
							icon.sprite = num1_stone;
							break;
						case 2:
							icon.sprite = num2_stone;
							break;
						case 3:
							icon.sprite = num3_stone;
							break;
						case 4:
							icon.sprite = num4_stone;
							break;
						case 5:
							icon.sprite = num5_stone;
							break;
						case 6:
							icon.sprite = num6_stone;
							break;
						case 7:
							icon.sprite = num7_stone;
							break;
					}
				} else {
					cardGroup_east.transform.GetChild (26).GetChild(0).gameObject.SetActive (false);
				}
				break;
			}
		}

		/// <summary>
		/// There is no null check on me, so this must be called only after the local player exists.
		/// </summary>
		private void ShowSelfStonesNum(bool countClick){
			Text label = null;
			// The east layout keeps the total label under child 35, the same side panel used by
			// RefreshPlayerView. The normal layout uses label_stonesNum.
			if(needShowEastCard){
				label = cardGroup_east.transform.GetChild(35).GetChild(0).GetChild(0).GetComponent<Text>();
			}else{
				label = label_stonesNum.GetComponent<Text> ();
			}
			Player m = me.GetComponent<Player> ();
			UserActionBean uab = m.actionBean;
			// The base value is every stone the player already holds.
			int theNum = m.bean.stones.allStoneNum();
			// With countClick, stones picked in actionBean but not yet taken are added: one per
			// stones_click entry, plus one if stone_gold is set. Example: 7 held, 2 clicked and a
			// gold pick gives "10/10".
			if (countClick) {
				theNum += uab.stones_click.Count;
				if (uab.stone_gold != null) {
					theNum++;
				}
			}
			label.text = theNum + "/10";
		}

		/// <summary>
		/// 显示退回石头的箭头
		/// </summary>
		private void showBackStoneArrow(){
			// Without a local player there is no stone total to test, so the arrows stay as they
			// are.
			if (me == null) {
				return;
			}
			Player m = me.GetComponent<Player> ();
			//总数够超过十之才显示
			if(m.bean.stones.allStoneNum() > 10){
				if (m.bean.stones.white > 0) {
					BackArrowLayer.transform.GetChild (0).gameObject.SetActive (true);
				} else {
					BackArrowLayer.transform.GetChild (0).gameObject.SetActive (false);
				}
				if (m.bean.stones.blue > 0) {
					BackArrowLayer.transform.GetChild (1).gameObject.SetActive (true);
				} else {
					BackArrowLayer.transform.GetChild (1).gameObject.SetActive (false);
				}
				if (m.bean.stones.green > 0) {
					BackArrowLayer.transform.GetChild (2).gameObject.SetActive (true);
				} else {
					BackArrowLayer.transform.GetChild (2).gameObject.SetActive (false);
				}
				if (m.bean.stones.red > 0) {
					BackArrowLayer.transform.GetChild (3).gameObject.SetActive (true);
				} else {
					BackArrowLayer.transform.GetChild (3).gameObject.SetActive (false);
				}
				if (m.bean.stones.brown > 0) {
					BackArrowLayer.transform.GetChild (4).gameObject.SetActive (true);
				} else {
					BackArrowLayer.transform.GetChild (4).gameObject.SetActive (false);
				}
				if (m.bean.stones.gold > 0) {
					BackArrowLayer.transform.GetChild (5).gameObject.SetActive (true);
				} else {
					BackArrowLayer.transform.GetChild (5).gameObject.SetActive (false);
				}
			} else {
				// At 10 or fewer, every child of BackArrowLayer is hidden, including any beyond
				// the six colour arrows.
				for(int i = 0;i < BackArrowLayer.transform.childCount;i++){
					BackArrowLayer.transform.GetChild (i).gameObject.SetActive(false);
				}
			}
		}
	}
}
