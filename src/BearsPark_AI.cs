/*
 * Builds the robot player's moves. ComputPutMap picks a free board slot from a fixed list.
 * ComputPutACard goes through the hand lists in a fixed order and passes the first card of each to
 * JudgeCardAllDirectionToPut. That method tries all 12 rotations against every map piece used as
 * an anchor and returns an OPERATE_CARD action on the first legal fit. JudgeEnabelPutCard decides
 * legality: every rotated piece must land on an existing, unfilled piece that is not of type
 * GET_SCORE_CARD, and one piece must touch a filled neighbour unless this is the player's first
 * card.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

/// <summary>
/// 维尼熊森林AI
/// </summary>
public static class BearsPark_AI
{
	/// <summary>
	/// 摆放伊甸园
	/// </summary>
	/// <returns>The map.</returns>
	/// <param name="playerBean">Player bean.</param>
	/// <param name="type">Type.</param>
	public static BearsPark_ActionBean ComputPutMap(BearsPark_PlayerBean playerBean,int type)
	{
		// If all three candidate slots are taken, this {0,0} is what goes into the action.
		int[] xy= new int[2];

		List<int[]> xyList = new List<int[]>();

		// Slots are tried in this order: {0,1}, then {1,1}, then {1,0}.
		xyList.Add(new int[]{0,1});
		xyList.Add(new int[]{1,1});
		xyList.Add(new int[]{1,0});

		for (int i = 0; i < xyList.Count; i++) {

			int[] newXy = xyList [i];

			bool hasfound = false;

			// A slot counts as taken when any finished map has the same placeXy.
			foreach (BearsPark_MapBean mapBean in playerBean.finishedMaps) {
				if (mapBean.placeXy [0] == newXy [0] && mapBean.placeXy [1] == newXy [1]) {
					hasfound = true;
					break;
				}
			}

			if (!hasfound) {

				xy = xyList [i];
				break;
			}
		}


			
		// mapIndex is not set here, so it stays 0.
		BearsPark_ActionBean actionNest = new BearsPark_ActionBean() {
			isrobot = true,
			playerId = playerBean.playerId,
			seatNum = playerBean.seatNum,
			actionType = (int)(BEARSPARK_ACTION_TYPE.OPERATE_MAP),
			mapType = type,
			xy = xy
		};

		return actionNest;
	}

	/// <summary>
	/// 按照顺序计算摆放牌
	/// </summary>
	/// <param name="playerBean">Player bean.</param>
	public static BearsPark_ActionBean ComputPutACard(BearsPark_PlayerBean playerBean)
	{

		// This stays null when every hand list is empty or no first card fits anywhere; callers
		// get null back.
		BearsPark_ActionBean putCardActionBean = null;

		//万ツ游
		if (playerBean.cards_wc.Count > 0)
		{
			// Only the first card of each list is tried. If cards_wc[0] cannot be placed, the next
			// list is tried, not cards_wc[1].
			BearsPark_CardBean cardBean = playerBean.cards_wc [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}


		//游乐园
		if (putCardActionBean == null && playerBean.cards_playerground.Count > 0)
		{
			BearsPark_CardBean cardBean = playerBean.cards_playerground [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}

		//鸟兽市
		if (putCardActionBean == null && playerBean.cards_foodStreet.Count > 0)
		{
			BearsPark_CardBean cardBean = playerBean.cards_foodStreet [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}

		//河
		if (putCardActionBean == null && playerBean.cards_river.Count > 0)
		{
			BearsPark_CardBean cardBean = playerBean.cards_river [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}

		//百家乡
		if (putCardActionBean == null && playerBean.cards_bjx.Count > 0)
		{
			BearsPark_CardBean cardBean = playerBean.cards_bjx [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}
			
		//六边形
		if (putCardActionBean == null && playerBean.cards_xm.Count > 0)
		{
			BearsPark_CardBean cardBean = playerBean.cards_xm [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}
			

		//广播星
		if (putCardActionBean == null && playerBean.cards_gbx.Count > 0)
		{
			BearsPark_CardBean cardBean = playerBean.cards_gbx [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}

		//五方星
		if (putCardActionBean == null && playerBean.cards_wwx.Count > 0)
		{
			BearsPark_CardBean cardBean = playerBean.cards_wwx [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}
			

		//栅栏
		if (putCardActionBean == null && playerBean.cards_fence.Count > 0)
		{
			BearsPark_CardBean cardBean = playerBean.cards_fence [0];

			putCardActionBean = JudgeCardAllDirectionToPut (playerBean,cardBean);
		}


		return putCardActionBean;
	}

	//判断该牌可摆放的方向信息
	public static BearsPark_ActionBean JudgeCardAllDirectionToPut(BearsPark_PlayerBean playerBean,BearsPark_CardBean cardBean)
	{
		// A result_cardType of 0 means nothing was found, so this search depends on real card
		// types being nonzero.
		int result_cardType = 0;
		int result_cardRotateIndex = 0;
		int[] result_xy = null;

		// Each pass calls ChangeCardBeanForRotateCard on the card before testing, so cardBean is
		// changed in place. After the loop it is called again with 0, so the card is left at
		// rotation 0 whatever was tried.
		for (int rotateIndex = 0; rotateIndex < 12; rotateIndex++)
		{
			//切换各个方向
			BearsPark_Tool.ChangeCardBeanForRotateCard (cardBean, rotateIndex);

			// Every map piece's mapXy is tried as the anchor. The first legal anchor in
			// allMapPices order wins, so the list order decides where the robot plays.
			foreach (BearsPark_MapPiceBean theMapPiceBean in playerBean.allMapPices)
			{
				int newx = theMapPiceBean.mapXy [0];
				int newy = theMapPiceBean.mapXy [1];

				bool isFirstCard = false;

				if (playerBean.finishedCards.Count == 0) {
					isFirstCard = true;
				}

				if (JudgeEnabelPutCard (cardBean, new int[2]{ newx, newy }, playerBean.allMapPices, isFirstCard)) {

					result_cardType = cardBean.type;
					result_cardRotateIndex = rotateIndex;
					result_xy = new int[2]{ newx, newy };
					// This break leaves only the anchor loop; the check below stops the rotation
					// loop.
					break;
				}
			}

			if (result_cardType != 0)
			{
				break;
			}

		}

		//切换回默认状态
		BearsPark_Tool.ChangeCardBeanForRotateCard (cardBean, 0);

		if (result_cardType != 0) {


			BearsPark_ActionBean actionNest = new BearsPark_ActionBean() {
				isrobot = true,
				playerId = playerBean.playerId,
				seatNum = playerBean.seatNum,
				actionType = (int)(BEARSPARK_ACTION_TYPE.OPERATE_CARD),
				cardType = result_cardType,
				cardRotateIndex = result_cardRotateIndex,
				xy = result_xy
			};

			return actionNest;
		}
		return null;
	}



	//判断是否能摆放该牌
	//必须空白，而且上下左右有地图片
	static bool JudgeEnabelPutCard(BearsPark_CardBean theCard,int[] firstXy,List<BearsPark_MapPiceBean> allMapPices, bool isFirstCard)
	{
		// This starts true for a first card. Otherwise it becomes true once any placed piece has a
		// filled orthogonal neighbour. It never goes back to false, but the method can still
		// return false later if a piece lands on a bad cell.
		bool putOKFlag = isFirstCard;

		// Example: offsets {0,0} and {1,0} at anchor (2,3) cover (2,3) and (3,3). Both cells must
		// exist and be unfilled. If (2,4) is filled, the up check on (2,3) sets the flag and the
		// method returns true.
		foreach (BearsPark_CardPiceBean thePiceBean in theCard.rotatePices)     
		{
			int newx = thePiceBean.xy [0];
			int newy = thePiceBean.xy [1];

			//重新计算坐标
			newx += firstXy [0];   
			newy += firstXy [1];

			BearsPark_MapPiceBean tempMapPiceBean = null;
			// Each lookup is a linear scan of allMapPices, so one placement test costs roughly
			// pieces × map pieces × 5 scans.
			foreach (BearsPark_MapPiceBean tempBean in allMapPices) {
				if (newx == tempBean.mapXy [0] && newy == tempBean.mapXy [1]) {

					tempMapPiceBean = tempBean;
					break;
				}
			}

			// If a cell is missing, already filled or of type GET_SCORE_CARD, the whole placement
			// is rejected at once.
			if (tempMapPiceBean != null && tempMapPiceBean.filled == false && tempMapPiceBean.actionType != ((int)(BEARSPARK_ACTION_TYPE.GET_SCORE_CARD))) {
				
				// The neighbour checks run only until one filled neighbour is found. After that,
				// later pieces are checked only for their own cell.
				if (putOKFlag == false) {
					//上
					int upy = newy + 1;

					// Up means y + 1 here, and down means y - 1.
					BearsPark_MapPiceBean tempMapPiceBean_up = null;
					foreach (BearsPark_MapPiceBean tempBean in allMapPices) {
						if (newx == tempBean.mapXy [0] && upy == tempBean.mapXy [1]) {

							tempMapPiceBean_up = tempBean;
							break;
						}
					}
					if (tempMapPiceBean_up != null && tempMapPiceBean_up.filled == true) {

						putOKFlag = true;
					}
				}


				if (putOKFlag == false) {
					//下
					int downy = newy - 1;

					BearsPark_MapPiceBean tempMapPiceBean_down = null;
					foreach (BearsPark_MapPiceBean tempBean in allMapPices) {
						if (newx == tempBean.mapXy [0] && downy == tempBean.mapXy [1]) {

							tempMapPiceBean_down = tempBean;
							break;
						}
					}
					if (tempMapPiceBean_down != null && tempMapPiceBean_down.filled == true) {

						putOKFlag = true;
					}
				}

				if (putOKFlag == false) {
					//左
					int leftx = newx - 1;
					BearsPark_MapPiceBean tempMapPiceBean_left = null;
					foreach (BearsPark_MapPiceBean tempBean in allMapPices) {
						if (leftx == tempBean.mapXy [0] && newy == tempBean.mapXy [1]) {

							tempMapPiceBean_left = tempBean;
							break;
						}
					}
					if (tempMapPiceBean_left != null && tempMapPiceBean_left.filled == true) {

						putOKFlag = true;
					}


				}

				if (putOKFlag == false) {
					//右
					int rightx = newx + 1;
					BearsPark_MapPiceBean tempMapPiceBean_right = null;
					foreach (BearsPark_MapPiceBean tempBean in allMapPices) {
						if (rightx == tempBean.mapXy [0] && newy == tempBean.mapXy [1]) {

							tempMapPiceBean_right = tempBean;
							break;
						}
					}
					if (tempMapPiceBean_right != null && tempMapPiceBean_right.filled == true) {

						putOKFlag = true;
					}

				}




			} else {

				return false;
			}


		}

		// A card that lands entirely on legal cells but touches nothing filled is rejected unless
		// it is the first card.
		if (putOKFlag == false) {

			return false;
		}

		return true;
	}
}
