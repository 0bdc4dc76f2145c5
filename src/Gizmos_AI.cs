/*
 * Picks a move for a robot player from its own Gizmos_PlayerBean and the shared table state in
 * Gizmos_Master. ComputePlayerAction tries moves in a fixed priority and returns the first one
 * that applies, ending with a search or a pass. The Search* methods build the follow-up move once
 * a search pile has been named. Where several cards or balls qualify, the choice is random.
 * Buildability and payment come from Gizmos_Tool, and every action is marked as a robot move.
 */
using System.Collections.Generic;

public static class Gizmos_AI {

	/// <summary>
	/// Priority is pull balls, free build from cards1_show, normal build, order, choose ball,
	/// search, pass. Each step runs only while its flag or counter allows it, and falls through
	/// when its helper returns null. ComputePlayerPullBalls and ComputePlayerChooseBall always
	/// return an action, so a set pull flag or a positive choose-ball count ends the method at that
	/// step.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerAction(Gizmos_PlayerBean playerBean, Gizmos_Master master)
	{
		Gizmos_PlayerActionBean playerAction = null;

		if (master.isNeedPullBall) { 
			playerAction = ComputePlayerPullBalls (playerBean);
			if (playerAction != null) {
				return playerAction;
			}
		}

		if (playerBean.enableFreeBuildCard1Num > 0) { 
			playerAction = ComputePlayerFreeBuildCard1 (playerBean,master);
			if (playerAction != null) {
				return playerAction;
			}
		}

		if (playerBean.enableBuildCardNum > 0) {
			playerAction = ComputePlayerBuildCard (playerBean, master);
			if (playerAction != null) {
				return playerAction;
			}
		}

		if (playerBean.enableOrderNum > 0) {
			playerAction = ComputePlayerOrderCard (playerBean, master);
			if (playerAction != null) {
				return playerAction;
			}
		}

		if (playerBean.enableChooseBallNum > 0) {
			playerAction = ComputePlayerChooseBall (playerBean, master.showBalls);
			if (playerAction != null) {
				return playerAction;
			}
		}
	
		// The pile is named by the first non-empty list: cards1 gives DOUBLE5 and cards2 gives
		// DOUBLE4, otherwise DOUBLE3. This is the same pairing that ComputePlayerSearchBuildCard
		// maps back to a list.
		if (playerBean.enableSearchNum > 0) {
			return new Gizmos_PlayerActionBean {
				playerId = playerBean.playerId,
				playerSeat = playerBean.seatNum,
				actionType = (int)Gizmos_PlayerActionType.SEARCH,
				cardFrom = master.cards1.Count>0?(int)Gizmos_PlayerActionCardFrom.DOUBLE5:
					master.cards2.Count>0?(int)Gizmos_PlayerActionCardFrom.DOUBLE4:(int)Gizmos_PlayerActionCardFrom.DOUBLE3,
				isrobot = true,
			};
		}

		// Reached when no counter allows a move or every helper tried returned null.
		return new Gizmos_PlayerActionBean {
			playerId = playerBean.playerId,
			playerSeat = playerBean.seatNum,
			actionType = (int)Gizmos_PlayerActionType.PASS,
			isrobot = true,
		};
	}

	/// <summary>
	/// Tries cards3_show, then cards2_show, then cards1_show, then the player's wantCards, and
	/// picks at random among the buildable cards of the first group that has any. Returns null when
	/// no group has one, so ComputePlayerAction can go on to ordering.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerBuildCard(Gizmos_PlayerBean playerBean, Gizmos_Master master)
	{
		Gizmos_PlayerActionBean playerAction = new Gizmos_PlayerActionBean {
			playerId = playerBean.playerId,
			playerSeat = playerBean.seatNum,
			actionType = (int)Gizmos_PlayerActionType.BUILD_CARD,
			isrobot = true,
		};

		Gizmos_CardBean cardTemp = null;
		// Shared by all groups. A later group runs only when the earlier ones added nothing, so
		// the list is still empty when it starts.
		List<Gizmos_CardBean> cardAllay = new List<Gizmos_CardBean>();

		foreach (var item in master.cards3_show) {
			if (item != null) {
				if(Gizmos_Tool.ComputePlayerCanBuildCard(playerBean,item,false,true)){
					cardAllay.Add(item);
				}
			}
		}
		if (cardAllay.Count > 0) {
			cardTemp = cardAllay [new System.Random ().Next (0, cardAllay.Count)];
			playerAction.cardFrom = (int)Gizmos_PlayerActionCardFrom.LV3_CARD;
			// IndexOf gives the slot position in the shown row, which is what cardIndex carries,
			// not the position in cardAllay.
			playerAction.cardIndex = master.cards3_show.IndexOf (cardTemp);

		} else {
			foreach (var item in master.cards2_show) {
				if (item != null) {
					if(Gizmos_Tool.ComputePlayerCanBuildCard(playerBean,item,false,true)){
						cardAllay.Add(item);
					}
				}
			}

			if (cardAllay.Count > 0) {
				cardTemp = cardAllay [new System.Random ().Next (0, cardAllay.Count)];
				playerAction.cardFrom = (int)Gizmos_PlayerActionCardFrom.LV2_CARD;
				playerAction.cardIndex = master.cards2_show.IndexOf (cardTemp);

			} else {
				foreach (var item in master.cards1_show) {
					if (item != null) {
						if(Gizmos_Tool.ComputePlayerCanBuildCard(playerBean,item,false,true)){
							cardAllay.Add(item);
						}
					}
				}

				if (cardAllay.Count > 0) {
					cardTemp = cardAllay [new System.Random ().Next (0, cardAllay.Count)];
					playerAction.cardFrom = (int)Gizmos_PlayerActionCardFrom.BOZ_CARD;
					playerAction.cardIndex = master.cards1_show.IndexOf (cardTemp);
				} else {
					foreach (var item in playerBean.wantCards) {
						
						if(Gizmos_Tool.ComputePlayerCanBuildCard(playerBean,item,false,true)){
							cardAllay.Add(item);
						}
					}

					if (cardAllay.Count > 0) {
						cardTemp = cardAllay [new System.Random ().Next (0, cardAllay.Count)];
						playerAction.cardFrom = (int)Gizmos_PlayerActionCardFrom.BOZ_WANT;
						// For BOZ_WANT, cardIndex is the position in the player's wantCards.
						playerAction.cardIndex = playerBean.wantCards.IndexOf (cardTemp);
					}
				}
			}
		}

		if (cardTemp != null) {
			// Payment is worked out only for the chosen card, with the same false flag used as the
			// third argument of the buildability test.
			playerAction.payBalls = Gizmos_Tool.ComputePlayerBuildCardPayBalls(playerBean,cardTemp,false);
			return playerAction;
		}

		return null;
	}

	/// <summary>
	/// Builds the first non-null slot of cards1_show with an empty payment (no balls and no card
	/// actions). Returns null when every slot in that row is null.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerFreeBuildCard1(Gizmos_PlayerBean playerBean, Gizmos_Master master)
	{
		foreach (var item in master.cards1_show) {
			if (item != null) {
				return new Gizmos_PlayerActionBean {
					playerId = playerBean.playerId,
					playerSeat = playerBean.seatNum,
					actionType = (int)Gizmos_PlayerActionType.BUILD_CARD,
					isrobot = true,
					cardFrom = (int)Gizmos_PlayerActionCardFrom.BOZ_CARD,
					cardIndex = master.cards1_show.IndexOf(item),
					payBalls = new Gizmos_PayBallActionBean {
						payBalls = new List<int>(),
						useCardActions = new List<Gizmos_PayBallCardActionBean>(),
					},
				};
			}
		}

		return null;
	}

	/// <summary>
	/// Runs only when ordering isn't forbidden and wantCards holds fewer than orderMaxNum cards. It
	/// orders the first non-null shown card, searching cards1_show, then cards2_show, then
	/// cards3_show. No buildability check and no random choice are made. Returns null otherwise.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerOrderCard(Gizmos_PlayerBean playerBean, Gizmos_Master master)
	{
		if (!playerBean.forbidOrder) {
			if (playerBean.wantCards.Count < playerBean.orderMaxNum) {
				Gizmos_PlayerActionBean playerAction = new Gizmos_PlayerActionBean {
					playerId = playerBean.playerId,
					playerSeat = playerBean.seatNum,
					actionType = (int)Gizmos_PlayerActionType.ORDER_CARD,
					isrobot = true,
				};

				foreach (var item in master.cards1_show) {
					if (item != null) {
						playerAction.cardFrom = (int)Gizmos_PlayerActionCardFrom.BOZ_CARD;
						playerAction.cardIndex = master.cards1_show.IndexOf(item);
						return playerAction;
					}
				}

				foreach (var item in master.cards2_show) {
					if (item != null) {
						playerAction.cardFrom = (int)Gizmos_PlayerActionCardFrom.LV2_CARD;
						playerAction.cardIndex = master.cards2_show.IndexOf(item);
						return playerAction;
					}
				}

				foreach (var item in master.cards3_show) {
					if (item != null) {
						playerAction.cardFrom = (int)Gizmos_PlayerActionCardFrom.LV3_CARD;
						playerAction.cardIndex = master.cards3_show.IndexOf(item);
						return playerAction;
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns a random index in [0, balls.Count), e.g. 0 to 4 for five shown balls.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerChooseBall(Gizmos_PlayerBean playerBean, List<int> balls)
	{
		return new Gizmos_PlayerActionBean {
			playerId = playerBean.playerId,
			playerSeat = playerBean.seatNum,
			actionType = (int)Gizmos_PlayerActionType.CHOOSE_BALL,
			isrobot = true,
			chooseBallIndex = new System.Random().Next(0, balls.Count),
		};
	}

	/// <summary>
	/// Chooses BallNum - ballMaxNum balls to give back, one random colour per pick, coded 1 black,
	/// 2 blue, 3 yellow, 4 red. When BallNum is at or below ballMaxNum the loop doesn't run and
	/// pullBalls is empty.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerPullBalls(Gizmos_PlayerBean playerBean)
	{
		// These are local int copies, so counting them down leaves playerBean unchanged.
		int black = playerBean.black;
		int blue = playerBean.blue;
		int yellow = playerBean.yellow;
		int red = playerBean.red;

		List<int> pullBalls = new List<int>();
		for (int i = 0; i < (playerBean.BallNum - playerBean.ballMaxNum); i++) {
			// Only colours still held after earlier picks are candidates. E.g. black 0, blue 1,
			// yellow 0, red 2 with two to pull: the first pick is from {2, 4}, and if it is blue,
			// the second must be red.
			List<int> tempBalls = new List<int> ();
			if (black > 0) {
				tempBalls.Add (1);
			}
			if (blue > 0) {
				tempBalls.Add (2);
			}
			if (yellow > 0) {
				tempBalls.Add (3);
			}
			if (red > 0) {
				tempBalls.Add (4);
			}
			int pullBall = tempBalls [new System.Random ().Next (0, tempBalls.Count)];
			pullBalls.Add (pullBall);

			// The decrement keeps a colour from being picked more times than the player holds it.
			switch (pullBall) {
			case 1:
				black -= 1;
				break;
			case 2:
				blue -= 1;
				break;
			case 3:
				yellow -= 1;
				break;
			case 4: 
				red -= 1;
				break;
			}
		}

		Gizmos_PlayerActionBean playerAction = new Gizmos_PlayerActionBean {
			playerId = playerBean.playerId,
			playerSeat = playerBean.seatNum,
			actionType = (int)Gizmos_PlayerActionType.PULL_BALLS,
			isrobot = true,
			pullBalls = pullBalls,
		};

		return playerAction;
	}

	/// <summary>
	/// cardFrom selects cards1, cards2 or cards3 (DOUBLE5, DOUBLE4, DOUBLE3). Only the last
	/// searchMaxNum cards of that list are tested, with the first flag set to true. A random
	/// buildable card is chosen and its payment computed with the same flag. Returns null when none
	/// qualifies.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerSearchBuildCard(Gizmos_PlayerBean playerBean, Gizmos_Master master,int cardFrom)
	{
		Gizmos_PlayerActionBean playerAction = new Gizmos_PlayerActionBean {
			playerId = playerBean.playerId,
			playerSeat = playerBean.seatNum,
			actionType = (int)Gizmos_PlayerActionType.BUILD_CARD,
			isrobot = true,
		};

		List<Gizmos_CardBean> cardSearch = null;
		switch (cardFrom) {
		case (int)Gizmos_PlayerActionCardFrom.DOUBLE5:
			cardSearch = master.cards1;
			break;
		case (int)Gizmos_PlayerActionCardFrom.DOUBLE4:
			cardSearch = master.cards2;
			break;
		case (int)Gizmos_PlayerActionCardFrom.DOUBLE3:
			cardSearch = master.cards3;
			break;
		}
			
		Gizmos_CardBean cardBuild = null;
		List<Gizmos_CardBean> cardAllay = new List<Gizmos_CardBean>();
		// i counts back from the end of the list, and steps beyond a short pile are skipped. E.g.
		// Count 10 with searchMaxNum 3 tests indices 9, 8 and 7.
		for (int i = 0; i < playerBean.searchMaxNum; i++) {
			if (i < cardSearch.Count) {
				Gizmos_CardBean card = cardSearch [cardSearch.Count - 1 - i];
				if (Gizmos_Tool.ComputePlayerCanBuildCard (playerBean, card, true, true)) {
					cardAllay.Add (card);
				}
			}
		}

		if (cardAllay.Count > 0) {
			cardBuild = cardAllay [new System.Random ().Next (0, cardAllay.Count)];
			playerAction.cardFrom = cardFrom;
			// cardIndex counts from the end of the list: with Count 10, list index 8 becomes
			// cardIndex 1.
			playerAction.cardIndex = cardSearch.Count - 1 - cardSearch.IndexOf (cardBuild);
		}


		if (cardBuild != null) {
			playerAction.payBalls = Gizmos_Tool.ComputePlayerBuildCardPayBalls(playerBean,cardBuild,true);
			return playerAction;
		}

		return null;
	}

	/// <summary>
	/// Applies the same forbidOrder and orderMaxNum limits as ComputePlayerOrderCard. cardIndex is
	/// 0, which in the numbering of ComputePlayerSearchBuildCard is the last card of the list.
	/// Returns null when the pile is empty or ordering isn't allowed.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerSearchOrderCard(Gizmos_PlayerBean playerBean, Gizmos_Master master,int cardFrom)
	{
		if (!playerBean.forbidOrder) {
			if (playerBean.wantCards.Count < playerBean.orderMaxNum) {

				List<Gizmos_CardBean> cardSearch = null;
				switch (cardFrom) {
				case (int)Gizmos_PlayerActionCardFrom.DOUBLE5:
					cardSearch = master.cards1;
					break;
				case (int)Gizmos_PlayerActionCardFrom.DOUBLE4:
					cardSearch = master.cards2;
					break;
				case (int)Gizmos_PlayerActionCardFrom.DOUBLE3:
					cardSearch = master.cards3;
					break;
				}

				if(cardSearch.Count>0){
					Gizmos_PlayerActionBean playerAction = new Gizmos_PlayerActionBean {
						playerId = playerBean.playerId,
						playerSeat = playerBean.seatNum,
						actionType = (int)Gizmos_PlayerActionType.ORDER_CARD,
						isrobot = true,
						cardFrom = cardFrom,
						cardIndex = 0,
					};
					return playerAction;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Builds cards1 (DOUBLE5) at cardIndex 0 with an empty payment. Returns null when cards1 is
	/// empty.
	/// </summary>
	public static Gizmos_PlayerActionBean ComputePlayerSearchFreeBuildCard1(Gizmos_PlayerBean playerBean, Gizmos_Master master)
	{
		if (master.cards1.Count > 0) {
			return new Gizmos_PlayerActionBean {
				playerId = playerBean.playerId,
				playerSeat = playerBean.seatNum,
				actionType = (int)Gizmos_PlayerActionType.BUILD_CARD,
				isrobot = true,
				cardFrom = (int)Gizmos_PlayerActionCardFrom.DOUBLE5,
				cardIndex = 0,
				payBalls = new Gizmos_PayBallActionBean {
					payBalls = new List<int>(),
					useCardActions = new List<Gizmos_PayBallCardActionBean>(),
				},
			};
		}

		return null;
	}
}
