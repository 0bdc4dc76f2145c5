/*
 * Works out whether a player can afford a card, and which balls and exchange cards to spend on it.
 * Both methods first apply the same discounts to payNum. They then sort the player's exchange
 * cards into two sets of per-color lists. ballList keeps, for each of colors 1 to 4, the balls
 * gained by exchange at [0] and the balls held at [1]. ComputePlayerCanBuildCard simulates
 * spending the other colors into the pay color and compares the result with the cost.
 * ComputePlayerBuildCardPayBalls runs a shorter version of that walk and records each ball and
 * card it uses. Color 5 acts as any color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public static class Gizmos_Tool {
	/// <summary>
	/// isSearch applies the search discount, and isSimple skips the pre-pass that tops up the other
	/// colors. Example: the cost is 3 in color 1, with one color-1 ball, two color-2 balls, one
	/// card in array1List[1] and one in array2List[0]. One color-2 ball becomes gained 1, the
	/// array2 card raises it to 2, and 2+1=3, so the result is true.
	/// </summary>
	public static bool ComputePlayerCanBuildCard(Gizmos_PlayerBean playerBean,Gizmos_CardBean cardBean,bool isSearch,bool isSimple){
		int realPayNum=cardBean.payNum;
		// A level-1 card is free while any free-build count remains; the later discounts then do
		// nothing, because each one needs realPayNum>0.
		if(cardBean.level==1&&playerBean.enableFreeBuildCard1Num>0){
			realPayNum=0;
		}
		// Each discount sets the cost to zero when it is larger than the cost, and otherwise
		// subtracts, so an equal discount also leaves 0. Example: cost 4, search discount 1 and
		// order discount 2 on a wanted card give 4, then 3, then 1.
		if(realPayNum>0&&isSearch){
			if(playerBean.enableBuildSearchCardMinus1BallNum>realPayNum){
				realPayNum=0;
			}else{
				realPayNum-=playerBean.enableBuildSearchCardMinus1BallNum;
			}
		}
		if(realPayNum>0&&playerBean.wantCards.Contains(cardBean)){
			if(playerBean.enableBuildOrderCardMinus1BallNum>realPayNum){
				realPayNum=0;
			}else{
				realPayNum-=playerBean.enableBuildOrderCardMinus1BallNum;
			}
		}
		if(realPayNum>0&&cardBean.level==2){
			if(playerBean.enableBuildCard2Minus1BallNum>realPayNum){
				realPayNum=0;
			}else{
				realPayNum-=playerBean.enableBuildCard2Minus1BallNum;
			}
		}
		// array1List[c] holds cards that turn a color c+1 ball into any color, plus from-any
		// cards, which go into all four lists.
		List<List<Gizmos_CardBean>> array1List = new List<List<Gizmos_CardBean>>(){new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>()};
		//俩消耗变一个的兑换卡牌数组
		List<List<Gizmos_CardBean>> array2List = new List<List<Gizmos_CardBean>>(){new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>()};
		//排序序号:  1(消耗1变1)<5(消耗1变1消耗1)<6(消耗1变2)<8(消耗1变2消耗1)
		foreach(Gizmos_CardBean exchangeCard in playerBean.exchangeCards){
			Gizmos_ExchangeCardSkillBean exchangeCardSkill=exchangeCard.exchangeCardSkillBean;
			foreach(Gizmos_ExchangeBallBean exchangeBall in exchangeCardSkill.exchangeList){
				if(exchangeBall.fromColor==5){
					array1List[0].Add(exchangeCard);
					array1List[1].Add(exchangeCard);
					array1List[2].Add(exchangeCard);
					array1List[3].Add(exchangeCard);
				}else{
					int fromIndex=exchangeBall.fromColor-1;
					// Insertion order matters, because the passes below always take the card at
					// index 0 first.
					if(exchangeBall.toColor==5){
						if(array1List[fromIndex].Count==0){
							array1List[fromIndex].Add(exchangeCard);
						}else {
							// A card giving two balls is inserted before the last card whose first
							// entry is not from any color, or at index 0.
							if(exchangeBall.toNum==2){
								for(int index=array1List[fromIndex].Count-1;index>-1;index--){
									Gizmos_CardBean oldCard=array1List[fromIndex][index];
									if(oldCard.exchangeCardSkillBean.exchangeList[0].fromColor!=5||index==0){
										array1List[fromIndex].Insert(index,exchangeCard);
										break;
									}
								}
							}else if(exchangeCard.exchangeCardSkillBean.exchangeList.Count==2){
								for(int index=array1List[fromIndex].Count-1;index>-1;index--){
									Gizmos_CardBean oldCard=array1List[fromIndex][index];
									if((oldCard.exchangeCardSkillBean.exchangeList[0].toNum!=2&&oldCard.exchangeCardSkillBean.exchangeList[0].fromColor!=5)||index==0){
										array1List[fromIndex].Insert(index,exchangeCard);
										break;
									}
								}
							}else{
								array1List[fromIndex].Insert(0,exchangeCard);
							}
						}
					}else if(exchangeCard.exchangeCardSkillBean.exchangeList.Count==2){
						array2List[fromIndex].Add(exchangeCard);
					}else{
						array2List[fromIndex].Insert(0,exchangeCard);
					}
				}
			}
		}
		// Spending always takes gained balls at [0] first and held balls at [1] after them.
		List<List<int>> ballList=new List<List<int>>(){new List<int>(){0,0},new List<int>(){0,0},new List<int>(){0,0},new List<int>(){0,0}};
		ballList[0][1]=playerBean.black;
		ballList[1][1]=playerBean.blue;
		ballList[2][1]=playerBean.yellow;
		ballList[3][1]=playerBean.red;
		int payColor=cardBean.payColor;
		// For a pay-any card, each color scores its held balls, its array2 cards and the array1
		// cards of the other three colors. The highest score wins, and a tie goes to the lower
		// color: scores 2, 4, 4, 1 choose color 2.
		if(payColor==5){
			int num1=ballList[0][1]+array2List[0].Count+array1List[1].Count+array1List[2].Count+array1List[3].Count;
			int num2=ballList[1][1]+array2List[1].Count+array1List[0].Count+array1List[2].Count+array1List[3].Count;
			int num3=ballList[2][1]+array2List[2].Count+array1List[0].Count+array1List[1].Count+array1List[3].Count;
			int num4=ballList[3][1]+array2List[3].Count+array1List[0].Count+array1List[1].Count+array1List[2].Count;
			int color=1;
			if(num2>num1&&num2>=num3&&num2>=num4){
				color=2;
			}else if(num3>num1&&num3>num2&&num3>=num4){
				color=3;
			}else if(num4>num1&&num4>num2&&num4>num3){
				color=4;
			}
			payColor=color;
		}
		int payIndex=payColor-1;
		// Pre-pass: each color other than the pay color tries to reach the sum of toNum over its
		// array1 cards, so that the payment pass has balls to spend.
		if(!isSimple){
			List<int> remainIndexList=new List<int>(){0,1,2,3};
			remainIndexList.Remove(payIndex);
			for(int i=0,length1=remainIndexList.Count;i<length1;i++){
				//先计算不同color的1变1数组
				int balls1Num=0;
				//找出当前color下，兑换卡能兑换的球数总和
				foreach(Gizmos_CardBean oldCard in array1List[remainIndexList[i]]){
					balls1Num+=oldCard.exchangeCardSkillBean.exchangeList[0].toNum;
				}
				//如果数量不够
				bool isResolve=false;
				// isResolve stays true only when an iteration finds no way to add a ball, and that
				// ends the loop.
				while(balls1Num>(ballList[remainIndexList[i]][0]+ballList[remainIndexList[i]][1])&&(array2List[remainIndexList[i]].Count>0&&!isResolve)){
					isResolve=true;
					//当前球的总数>0
					if((ballList[remainIndexList[i]][0]+ballList[remainIndexList[i]][1])>0){
						array2List[remainIndexList[i]].RemoveAt(0);
						if(ballList[remainIndexList[i]][0]>0){
							ballList[remainIndexList[i]][0]=ballList[remainIndexList[i]][0]+1;
						}else{
							ballList[remainIndexList[i]][1]=ballList[remainIndexList[i]][1]-1;
							ballList[remainIndexList[i]][0]=ballList[remainIndexList[i]][0]+2;
						}
						isResolve=false;
						continue;
					}else{
						// With no balls of this color, the code looks for another color that still
						// has balls and an array1 card that this color does not share.
						List<int> subRemainIndexList=new List<int>(){0,1,2,3};
						subRemainIndexList.Remove(remainIndexList[i]);
						foreach( int item in subRemainIndexList){
							bool canBreak=false;
							foreach(Gizmos_CardBean oldCard in array1List[item]){
								if(!array1List[remainIndexList[i]].Contains(oldCard)){
									canBreak=true;
									break;
								}
							}
							if(canBreak&&ballList[item][0]+ballList[item][1]>0){
								// The candidate is dropped when some other color has array2 cards
								// but no balls, has more of those cards than this color, and this
								// color's array1 cards now sum to more than balls1Num.
								Gizmos_CardBean sellCard=array1List[item][0];
								//新兑换数组内查找当前兑换球数最大的兑换卡
								List<int> subList=new List<int>(){0,1,2,3};
								subList.Remove(remainIndexList[i]);
								foreach(int subItem in subList){
									if(array2List[subItem].Count>0&&(ballList[subItem][0]+ballList[subItem][1])==0){
										int isFind1Num=0;
										foreach(Gizmos_CardBean oldSellCard in array1List[remainIndexList[i]]){
											isFind1Num+=(oldSellCard.exchangeCardSkillBean.exchangeList[0].toNum);
										}
										if(array2List[subItem].Count>array2List[remainIndexList[i]].Count&&isFind1Num>balls1Num){
											sellCard=null;
											break;
										}
									}
								}
								// The trade costs one ball of the other color. It removes the used
								// card from every list and the first array2 card of this color,
								// and adds two gained balls here. The loop then runs again.
								if(sellCard!=null){
									if(ballList[item][0]>0){
										ballList[item][0]=ballList[item][0]-1;
									}else{
										ballList[item][1]=ballList[item][1]-1;
									}
									array1List[0].Remove(sellCard);
									array1List[1].Remove(sellCard);
									array1List[2].Remove(sellCard);
									array1List[3].Remove(sellCard);
									array2List[remainIndexList[i]].RemoveAt(0);
									ballList[remainIndexList[i]][0]=ballList[remainIndexList[i]][0]+2;
									isResolve=false;
									break;
								}
							}
						}
					}
				}
			}
		}
		// Payment pass: each other color is spent into the pay color through its array1 cards,
		// until that color runs out of balls.
		List<int> remainIndexList2=new List<int>(){0,1,2,3};
		remainIndexList2.Remove(payIndex);
		//先计算用于支付的不同color的1变1数组
		foreach(int remainIndex in remainIndexList2){
			// canUseNum is reset to 1 for each card, so only a card that takes two balls uses
			// two.
			int canUseNum=1;
			// The bound is fixed at the starting count, and each step removes the card at index 0,
			// so index 0 stays valid.
			for(int loopIndex=0,length1=array1List[remainIndex].Count;loopIndex<length1;loopIndex++){
				if((ballList[remainIndex][0]+ballList[remainIndex][1])>0){
					Gizmos_CardBean oldCard=array1List[remainIndex][0];
					canUseNum=1;
					//如果一消2并且剩余球数量不小于两个
					if(oldCard.exchangeCardSkillBean.exchangeList[0].fromNum==2&&(ballList[remainIndex][0]+ballList[remainIndex][1])>1){
						canUseNum=2;
					}
					for(int canUseIndex=0;canUseIndex<canUseNum;canUseIndex++){
						if(ballList[remainIndex][0]>0){
							ballList[remainIndex][0]=ballList[remainIndex][0]-1;
						}else{
							ballList[remainIndex][1]=ballList[remainIndex][1]-1;
						}
					}
					ballList[payIndex][0]=ballList[payIndex][0]+canUseNum;
					// Removing the card from all four lists makes sure a shared from-any card is
					// spent only once.
					array1List[0].Remove(oldCard);
					array1List[1].Remove(oldCard);
					array1List[2].Remove(oldCard);
					array1List[3].Remove(oldCard);
				}else{
					break;
				}
			}
		}
		// Each array2 card of the pay color adds one ball, but only while the pay color has at
		// least one ball.
		for(int loopIndex=0,length=array2List[payIndex].Count;loopIndex<length;loopIndex++){
			Gizmos_CardBean oldCard=array2List[payIndex][0];
			if((ballList[payIndex][0]+ballList[payIndex][1])>0){
				if(ballList[payIndex][0]>0){
					ballList[payIndex][0]=ballList[payIndex][0]+1;
				}else{
					ballList[payIndex][1]=ballList[payIndex][1]-1;
					ballList[payIndex][0]=ballList[payIndex][0]+2;
				}
				array2List[0].Remove(oldCard);
				array2List[1].Remove(oldCard);
				array2List[2].Remove(oldCard);
				array2List[3].Remove(oldCard);
			}else{
				break;
			}
		}
		return ballList[payIndex][0]+ballList[payIndex][1]>=realPayNum;
	}

	/// <summary>
	/// payBalls lists the colors of the balls to hand over. useCardActions lists each card used, by
	/// its index in exchangeCards. Exchanges happen only when the held balls of the pay color are
	/// fewer than the cost; otherwise realPayNum balls of that color are paid.
	/// </summary>
	public static Gizmos_PayBallActionBean ComputePlayerBuildCardPayBalls (Gizmos_PlayerBean playerBean,Gizmos_CardBean cardBean,bool isSearch) {
		int realPayNum=cardBean.payNum;
		if(cardBean.level==1&&playerBean.enableFreeBuildCard1Num>0){
			realPayNum=0;
		}
		if(realPayNum>0&&isSearch){
			if(playerBean.enableBuildSearchCardMinus1BallNum>realPayNum){
				realPayNum=0;
			}else{
				realPayNum-=playerBean.enableBuildSearchCardMinus1BallNum;
			}
		}
		if(realPayNum>0&&playerBean.wantCards.Contains(cardBean)){
			if(playerBean.enableBuildOrderCardMinus1BallNum>realPayNum){
				realPayNum=0;
			}else{
				realPayNum-=playerBean.enableBuildOrderCardMinus1BallNum;
			}
		}
		if(realPayNum>0&&cardBean.level==2){
			if(playerBean.enableBuildCard2Minus1BallNum>realPayNum){
				realPayNum=0;
			}else{
				realPayNum-=playerBean.enableBuildCard2Minus1BallNum;
			}
		}
		Gizmos_PayBallActionBean payBallBean = new Gizmos_PayBallActionBean(){payBalls=new List<int>(),useCardActions=new List<Gizmos_PayBallCardActionBean>()};
		List<List<Gizmos_CardBean>> array1List = new List<List<Gizmos_CardBean>>(){new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>()};
		//俩消耗变一个的兑换卡牌数组
		List<List<Gizmos_CardBean>> array2List = new List<List<Gizmos_CardBean>>(){new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>(),new List<Gizmos_CardBean>()};
		//排序序号:  1(消耗1变1)<5(消耗1变1消耗1)<6(消耗1变2)<8(消耗1变2消耗1)
		foreach(Gizmos_CardBean exchangeCard in playerBean.exchangeCards){
			Gizmos_ExchangeCardSkillBean exchangeCardSkill=exchangeCard.exchangeCardSkillBean;
			foreach(Gizmos_ExchangeBallBean exchangeBall in exchangeCardSkill.exchangeList){
				if(exchangeBall.fromColor==5){
					array1List[0].Add(exchangeCard);
					array1List[1].Add(exchangeCard);
					array1List[2].Add(exchangeCard);
					array1List[3].Add(exchangeCard);
				}else{
					int fromIndex=exchangeBall.fromColor-1;
					if(exchangeBall.toColor==5){
						if(array1List[fromIndex].Count==0){
							array1List[fromIndex].Add(exchangeCard);
						}else {
							if(exchangeBall.toNum==2){
								for(int index=array1List[fromIndex].Count-1;index>-1;index--){
									Gizmos_CardBean oldCard=array1List[fromIndex][index];
									if(oldCard.exchangeCardSkillBean.exchangeList[0].fromColor!=5||index==0){
										array1List[fromIndex].Insert(index,exchangeCard);
										break;
									}
								}
							}else if(exchangeCard.exchangeCardSkillBean.exchangeList.Count==2){
								for(int index=array1List[fromIndex].Count-1;index>-1;index--){
									Gizmos_CardBean oldCard=array1List[fromIndex][index];
									if((oldCard.exchangeCardSkillBean.exchangeList[0].toNum!=2&&oldCard.exchangeCardSkillBean.exchangeList[0].fromColor!=5)||index==0){
										array1List[fromIndex].Insert(index,exchangeCard);
										break;
									}
								}
							}else{
								array1List[fromIndex].Insert(0,exchangeCard);
							}
						}
					}else if(exchangeCard.exchangeCardSkillBean.exchangeList.Count==2){
						array2List[fromIndex].Add(exchangeCard);
					}else{
						array2List[fromIndex].Insert(0,exchangeCard);
					}
				}
			}
		}
		List<List<int>> ballList=new List<List<int>>(){new List<int>(){0,0},new List<int>(){0,0},new List<int>(){0,0},new List<int>(){0,0}};
		ballList[0][1]=playerBean.black;
		ballList[1][1]=playerBean.blue;
		ballList[2][1]=playerBean.yellow;
		ballList[3][1]=playerBean.red;
		int payColor=cardBean.payColor;
		if(payColor==5){
			int num1=ballList[0][1]+array2List[0].Count+array1List[1].Count+array1List[2].Count+array1List[3].Count;
			int num2=ballList[1][1]+array2List[1].Count+array1List[0].Count+array1List[2].Count+array1List[3].Count;
			int num3=ballList[2][1]+array2List[2].Count+array1List[0].Count+array1List[1].Count+array1List[3].Count;
			int num4=ballList[3][1]+array2List[3].Count+array1List[0].Count+array1List[1].Count+array1List[2].Count;
			int color=1;
			if(num2>num1&&num2>=num3&&num2>=num4){
				color=2;
			}else if(num3>num1&&num3>num2&&num3>=num4){
				color=3;
			}else if(num4>num1&&num4>num2&&num4>num3){
				color=4;
			}
			payColor=color;
		}
		int payIndex=payColor-1;
		int payColorNum=0;
		switch(payColor){
		case 1:
			payColorNum=playerBean.black;
			break;
		case 2:
			payColorNum=playerBean.blue;
			break;
		case 3:
			payColorNum=playerBean.yellow;
			break;
		case 4:
			payColorNum=playerBean.red;
			break;
		}
		if(realPayNum>payColorNum){
			List<int> remainIndexList=new List<int>(){0,1,2,3};
			remainIndexList.Remove(payIndex);
			foreach(int remainIndex in remainIndexList){
				// Spends only until the pay total reaches the cost, where
				// ComputePlayerCanBuildCard spends every ball it can.
				while(realPayNum>(ballList[payIndex][0]+ballList[payIndex][1])&&(array1List[remainIndex].Count>0&&(ballList[remainIndex][0]+ballList[remainIndex][1])>0)){
					Gizmos_CardBean oldCard=array1List[remainIndex][0];
					int canUseNum=1;
					if(oldCard.exchangeCardSkillBean.exchangeList[0].fromNum==2&&(ballList[remainIndex][0]+ballList[remainIndex][1])>1){
						canUseNum=2;
					}
					for(int canUseIndex=0;canUseIndex<canUseNum;canUseIndex++){
						if(ballList[remainIndex][0]>0){
							ballList[remainIndex][0]=ballList[remainIndex][0]-1;
						}else{
							ballList[remainIndex][1]=ballList[remainIndex][1]-1;
						}
					}
					ballList[payIndex][0]=ballList[payIndex][0]+canUseNum;
					payBallBean.useCardActions.Add(new Gizmos_PayBallCardActionBean(){cardIndex=playerBean.exchangeCards.IndexOf(oldCard),useBall=remainIndex+1,toBall=payColor,num=canUseNum});
					array1List[0].Remove(oldCard);
					array1List[1].Remove(oldCard);
					array1List[2].Remove(oldCard);
					array1List[3].Remove(oldCard);
				}
			}
			// Every array2 card of the pay color is applied. When gained is 0, each card moves one
			// held ball to gained and adds one more.
			while(array2List[payIndex].Count>0){
				Gizmos_CardBean oldCard=array2List[payIndex][0];
				array2List[0].Remove(oldCard);
				array2List[1].Remove(oldCard);
				array2List[2].Remove(oldCard);
				array2List[3].Remove(oldCard);
				if(ballList[payIndex][0]>0){
					ballList[payIndex][0]=ballList[payIndex][0]+1;
				}else{
					ballList[payIndex][1]=ballList[payIndex][1]-1;
					ballList[payIndex][0]=ballList[payIndex][0]+2;
				}
				// Only cardIndex and useBall are set on this action.
				payBallBean.useCardActions.Add(new Gizmos_PayBallCardActionBean(){cardIndex=playerBean.exchangeCards.IndexOf(oldCard),useBall=payColor});
			}
			// For each other color, the balls paid are the held ones used up by exchanges: the
			// starting count minus what remains.
			List<int> ballOtherList=new List<int>(){1,2,3,4};
			ballOtherList.Remove(payColor);
			foreach(int ballOtherIndex in ballOtherList){
				switch(ballOtherIndex){
				case 1:
					for(int i=0;i<playerBean.black-ballList[0][1];i++){
						payBallBean.payBalls.Add(1);
					}
					break;
				case 2:
					for(int i=0;i<playerBean.blue-ballList[1][1];i++){
						payBallBean.payBalls.Add(2);
					}
					break;
				case 3:
					for(int i=0;i<playerBean.yellow-ballList[2][1];i++){
						payBallBean.payBalls.Add(3);
					}
					break;
				case 4:
					for(int i=0;i<playerBean.red-ballList[3][1];i++){
						payBallBean.payBalls.Add(4);
					}
					break;
				}
			}
			// The held pay-color balls owed are the cost minus the gained ones. Example: cost 3 in
			// black, with one black and two blue held, one blue card and one black array2 card.
			// Blue gives gained 1, the array2 card makes it 2, and payBalls ends up as one blue
			// and one black.
			for(int i=0;i<realPayNum-ballList[payIndex][0];i++){
				payBallBean.payBalls.Add(payColor);
			}
		}else{
			for(int i=0;i<realPayNum;i++){
				payBallBean.payBalls.Add(payColor);
			}
		}
		return payBallBean;
	}
}
