/*
 * Plays the on-screen sequence for a player spending a trader card: the card flies out of the
 * hand, temporary spice objects act out the card's effect, then the card flips face down into the
 * used pile and the caller's callback fires. Play starts AnimStart on the supplied MonoBehaviour.
 * AnimStart runs the discard start, then one produce, upgrade or transform routine chosen by the
 * card type, then the discard finish, awaiting each as a nested coroutine so they never overlap.
 * AppearOldObjectSpices and AppearNewObjectSpices place spice objects on the canvas over the
 * player's spice-heap slots, the type routine gives each a target slot and type, and
 * AdjustSpicePlace tweens them there. allObjectSpiceList and objectDiscardCard carry state between
 * these steps, and the discard start also moves the card id from the player's trader list to the
 * used list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Spice_AnimActionSpice
{

	[HideInInspector]
	public float costTime = 0.3f;

	/// <summary>
	/// Receives the same userid and actionData the object was built with, after the whole sequence
	/// and the spice teardown have run.
	/// </summary>
	public delegate void EventOnAnimFinish(int userid, Spice_ActionData actionData);
	public EventOnAnimFinish eventOnAnimFinish;

	/// <summary>
	/// Only used to host the coroutine started by Play.
	/// </summary>
	private MonoBehaviour monoBehaviour;

	private int userid;
	private Spice_ActionData actionData;
	/// <summary>
	/// Null until the produce, upgrade or transform routine fills it; AnimStart reads it afterwards
	/// to dispose of the temporary spice objects.
	/// </summary>
	private List<Spice_AnimSpiceObject> allObjectSpiceList;
	private Spice_SpiceGroup afterSendbackSpiceGroup;
	/// <summary>
	/// Created by AnimDiscardTraderCardStart and destroyed and set to null at the end of
	/// DiscardTraderCardComplete, so those two must run in that order.
	/// </summary>
	private GameObject objectDiscardCard;


	/// <summary>
	/// Only stores its arguments; nothing is shown until Play is called.
	/// </summary>
	public Spice_AnimActionSpice(MonoBehaviour monoBehaviour, int userid, Spice_ActionData actionData, EventOnAnimFinish eventOnAnimFinish)
	{
		this.monoBehaviour = monoBehaviour;
		this.userid = userid;
		this.actionData = actionData;
		this.eventOnAnimFinish = eventOnAnimFinish;
		this.costTime = 0.3f;
	}

	/// <summary>
	/// Returns at once; the end of the sequence is reported only through eventOnAnimFinish.
	/// </summary>
	public void Play()
	{
		monoBehaviour.StartCoroutine(AnimStart());
	}

	/// <summary>
	/// Runs the steps strictly one after another, because each nested yield waits for the inner
	/// routine to finish before the next starts.
	/// </summary>
	private IEnumerator AnimStart()
	{
		//弃置交易牌牌
		yield return AnimDiscardTraderCardStart();

		Transform cvs = GameObject.Find("Canvas").transform;
		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
		List<Spice_AnimSpiceObject> oldObjectSpiceList = new List<Spice_AnimSpiceObject>();
		List<Spice_AnimSpiceObject> newObjectSpiceList = new List<Spice_AnimSpiceObject>();

		// Type 0 adds the spices in content1, type 1 applies actionData.upgradeSpiceGroup, type 2
		// trades content1 for content2; each case builds the object lists its routine expects.
		switch (cardData.type)
		{
			case 0:
				Spice_SpiceGroup spiceGroup0 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
				newObjectSpiceList = AppearNewObjectSpices(spiceGroup0);
				oldObjectSpiceList = AppearOldObjectSpices();

				yield return AnimSpiceProduce(newObjectSpiceList, oldObjectSpiceList);
				break;
			case 1:
				oldObjectSpiceList = AppearOldObjectSpices();

				yield return AnimSpiceUpgrade(oldObjectSpiceList);
				break;
			case 2:
				Spice_SpiceGroup fromSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
				Spice_SpiceGroup toSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);
				int tempTotalNum = 0;
				// A transformTimes of zero or less counts as one trade. Example: from group of 2,
				// to group of 3, times 2 gives (3 - 2) * 2 = 2 extra objects.
				if (actionData.transformTimes > 0)
				{
					tempTotalNum = (toSpiceGroup.GetTotalNum() - fromSpiceGroup.GetTotalNum()) * actionData.transformTimes;
				}
				else
				{
					tempTotalNum = toSpiceGroup.GetTotalNum() - fromSpiceGroup.GetTotalNum();
				}

				// When the trade gives no more spices than it takes, no new objects are made and
				// surplus old ones are hidden later. Extra objects start as yellow;
				// AnimSpiceTransform sets the type they end with.
				if (tempTotalNum > 0)
				{
					Spice_SpiceGroup tempSpiceGroup = new Spice_SpiceGroup();
					tempSpiceGroup.yellow_num = tempTotalNum;
					newObjectSpiceList = AppearNewObjectSpices(tempSpiceGroup);
				}

				oldObjectSpiceList = AppearOldObjectSpices();

				yield return AnimSpiceTransform(newObjectSpiceList, oldObjectSpiceList);
				break;
		}

		// Comes after the spice routine so the card stays on show while the spices change.
		yield return DiscardTraderCardComplete();

		//回收
		if (allObjectSpiceList.Count <= 10)
		{
			// At ten objects or fewer they are simply destroyed; above that the list is passed to
			// Spice_Game.CreateAnimSendbackSpice instead.
			foreach (var objectSpice in allObjectSpiceList)
			{
				GameObject.Destroy(objectSpice.gameObject);
			}
		}
		else
		{
			Spice_Game.Instance().CreateAnimSendbackSpice(userid, allObjectSpiceList);
		}

		// Fires the callback only after teardown, so the caller sees the sequence fully finished.
		OnAnimFinish();
	}

	//生成辣椒动画
	private IEnumerator AnimSpiceProduce(List<Spice_AnimSpiceObject> newObjectSpiceList, List<Spice_AnimSpiceObject> oldObjectSpiceList)
	{
		// Timeline: 0.7 s smoke, 0.5 s pause, then 0.7 s move into place.
		Spice_AudioManager.Instance.PlayGame1AudioSource("music_discard_trader_produce");

		// New objects were created with their image disabled; each stays invisible until its
		// AnimYanwu frame animation has played.
		for (int i = 0; i < newObjectSpiceList.Count; i++)
		{
			Transform tempAnimYanwu = newObjectSpiceList[i].transform.Find("AnimYanwu");
			tempAnimYanwu.gameObject.SetActive(true);
			tempAnimYanwu.GetComponent<Spice_Anim_Frame>().play_once();
		}

		yield return new WaitForSeconds(0.7f);

		foreach (var item in newObjectSpiceList)
		{
			item.transform.Find("AnimYanwu").gameObject.SetActive(false);
			item.GetComponent<Image>().enabled = true;
		}

		yield return new WaitForSeconds(0.5f);

		// oldSpiceGroup is the count read from player data now, the same count
		// AppearNewObjectSpices and AppearOldObjectSpices used for the starting slots.
		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
		Spice_SpiceGroup newSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
		Spice_SpiceGroup oldSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;

		Spice_SpiceGroup tempSpiceGroup = new Spice_SpiceGroup();
		foreach (var item in newObjectSpiceList)
		{
			// A new spice goes after all old and new spices of earlier types, then after the old
			// ones of its own type and the new ones of that type already placed. Example: old 2
			// yellow and 1 red, new 1 yellow and 1 red: new yellow gets 2 + 0 = 2, new red gets 2
			// + 1 + 1 + 0 = 4.
			int tempToIndex = -1;
			switch (item.GetFromSpiceType())//FromSpicetype Set into yelloy,red,green,brown
			{
				case 0:
					tempToIndex = oldSpiceGroup.yellow_num + tempSpiceGroup.yellow_num;
					tempSpiceGroup.yellow_num += 1;
					break;
				case 1:
					tempToIndex = oldSpiceGroup.yellow_num + newSpiceGroup.yellow_num + oldSpiceGroup.red_num + tempSpiceGroup.red_num;
					tempSpiceGroup.red_num += 1;
					break;
				case 2:
					tempToIndex = oldSpiceGroup.yellow_num + newSpiceGroup.yellow_num + oldSpiceGroup.red_num + newSpiceGroup.red_num + oldSpiceGroup.green_num + tempSpiceGroup.green_num;
					tempSpiceGroup.green_num += 1;
					break;
				case 3:
					tempToIndex = oldSpiceGroup.yellow_num + newSpiceGroup.yellow_num + oldSpiceGroup.red_num + newSpiceGroup.red_num + oldSpiceGroup.green_num + newSpiceGroup.green_num + oldSpiceGroup.brown_num + tempSpiceGroup.brown_num;
					tempSpiceGroup.brown_num += 1;
					break;
			}

			item.SetToIndex(tempToIndex);
		}
		// Old spices keep their slot, shifted right by the new spices of earlier types. With the
		// example above the old red moves from 2 to 2 + 1 = 3, giving yellow, yellow, yellow, red,
		// red in slots 0 to 4.
		foreach (var item in oldObjectSpiceList)
		{
			int tempToIndex = -1;
			switch (item.GetFromSpiceType())
			{
				case 0:
					tempToIndex = item.GetFromIndex();
					break;
				case 1:
					tempToIndex = item.GetFromIndex() + newSpiceGroup.yellow_num;
					break;
				case 2:
					tempToIndex = item.GetFromIndex() + newSpiceGroup.yellow_num + newSpiceGroup.red_num;
					break;
				case 3:
					tempToIndex = item.GetFromIndex() + newSpiceGroup.yellow_num + newSpiceGroup.red_num + newSpiceGroup.green_num;
					break;
			}

			item.SetToIndex(tempToIndex);
		}

		allObjectSpiceList = new List<Spice_AnimSpiceObject>();
		allObjectSpiceList.AddRange(oldObjectSpiceList);
		allObjectSpiceList.AddRange(newObjectSpiceList);
		// Only ten or fewer objects are moved into heap slots; above that the list goes straight
		// to CreateAnimSendbackSpice with no wait.
		if (allObjectSpiceList.Count <= 10)
		{
			AdjustSpicePlace(allObjectSpiceList);
			yield return new WaitForSeconds(0.7f);
		}
		else
		{
			Spice_Game.Instance().CreateAnimSendbackSpice(userid, allObjectSpiceList);
		}
	}

	//辣椒转换动画
	private IEnumerator AnimSpiceTransform(List<Spice_AnimSpiceObject> newObjectSpiceList, List<Spice_AnimSpiceObject> oldObjectSpiceList)
	{

		// Timeline: 0.7 s transform effect, 0.5 s pause, then 0.7 s move into place.
		Spice_AudioManager.Instance.PlayGame1AudioSource("music_discard_trader_transform");

		Spice_CardData cardData = Spice_CardHelper.Instance().GetCardDataByID(actionData.cardid);
		Spice_SpiceGroup tempFromSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
		Spice_SpiceGroup tempToSpiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);
		// Both groups are scaled by the trade count. Example: from 1 green to 2 red with times 2
		// becomes from 2 green, to 4 red.
		int tempTransformTimes = actionData.transformTimes > 0 ? actionData.transformTimes : 1;
		tempFromSpiceGroup.yellow_num *= tempTransformTimes;
		tempFromSpiceGroup.red_num *= tempTransformTimes;
		tempFromSpiceGroup.green_num *= tempTransformTimes;
		tempFromSpiceGroup.brown_num *= tempTransformTimes;
		tempToSpiceGroup.yellow_num *= tempTransformTimes;
		tempToSpiceGroup.red_num *= tempTransformTimes;
		tempToSpiceGroup.green_num *= tempTransformTimes;
		tempToSpiceGroup.brown_num *= tempTransformTimes;


		// New objects come first here, but the final order is set by the sort below, not by this
		// list.
		allObjectSpiceList = new List<Spice_AnimSpiceObject>();
		allObjectSpiceList.AddRange(newObjectSpiceList);
		allObjectSpiceList.AddRange(oldObjectSpiceList);
		// Holds every object that plays the transform effect: all new objects plus each old one
		// consumed below.
		List<Spice_AnimSpiceObject> transformObjectSpiceList = new List<Spice_AnimSpiceObject>();
		transformObjectSpiceList.AddRange(newObjectSpiceList);
		// Running position in the to group, advanced by consumed old spices first and then by the
		// new objects.
		int tempToIndex = 0;
		// Walks from the highest slot down, so the rightmost spices of each owed type are
		// consumed. Each old object is consumed at most once, and a type owed more times than the
		// player holds is just left short.
		for (int i = oldObjectSpiceList.Count - 1; i >= 0; i--)//transform yellow red green brown
		{
			Spice_AnimSpiceObject item = oldObjectSpiceList[i];
			if (tempFromSpiceGroup.yellow_num > 0 && item.GetFromSpiceType() == 0)
			{
				transformObjectSpiceList.Add(item);
				tempFromSpiceGroup.yellow_num -= 1;
				// Consumed spices take the to group's types in order; once that group runs out
				// they get -2. Example: from 3 yellow to 1 brown gives the first consumed yellow
				// index 0's type and the other two -2.
				if (tempToIndex < tempToSpiceGroup.GetTotalNum())
				{
					item.SetToSpiceType(tempToSpiceGroup.GetSpiceTypeByIndex(tempToIndex));
				}
				else
				{
					// -2 marks an object with no counterpart: its image is hidden after the effect
					// and it is filtered out before the final placement.
					item.SetToSpiceType(-2);
				}
				tempToIndex += 1;
			}
			else if (tempFromSpiceGroup.red_num > 0 && item.GetFromSpiceType() == 1)
			{
				transformObjectSpiceList.Add(item);
				tempFromSpiceGroup.red_num -= 1;
				if (tempToIndex < tempToSpiceGroup.GetTotalNum())
				{
					item.SetToSpiceType(tempToSpiceGroup.GetSpiceTypeByIndex(tempToIndex));
				}
				else
				{
					item.SetToSpiceType(-2);
				}
				tempToIndex += 1;
			}
			else if (tempFromSpiceGroup.green_num > 0 && item.GetFromSpiceType() == 2)
			{
				transformObjectSpiceList.Add(item);
				tempFromSpiceGroup.green_num -= 1;
				if (tempToIndex < tempToSpiceGroup.GetTotalNum())
				{
					item.SetToSpiceType(tempToSpiceGroup.GetSpiceTypeByIndex(tempToIndex));
				}
				else
				{
					item.SetToSpiceType(-2);
				}
				tempToIndex += 1;
			}
			else if (tempFromSpiceGroup.brown_num > 0 && item.GetFromSpiceType() == 3)
			{
				transformObjectSpiceList.Add(item);
				tempFromSpiceGroup.brown_num -= 1;
				if (tempToIndex < tempToSpiceGroup.GetTotalNum())
				{
					item.SetToSpiceType(tempToSpiceGroup.GetSpiceTypeByIndex(tempToIndex));
				}
				else
				{
					item.SetToSpiceType(-2);
				}
				tempToIndex += 1;
			}
		}
		// With every owed spice consumed, tempToIndex starts here at the from total. Example: from
		// 2 and to 3 gives the one new object position 2 of the to group.
		for (int i = 0; i < newObjectSpiceList.Count; i++)
		{
			newObjectSpiceList[i].SetToSpiceType(tempToSpiceGroup.GetSpiceTypeByIndex(tempToIndex));
			tempToIndex += 1;
		}

		foreach (var item in transformObjectSpiceList)
		{
			Transform tempTransformItem = item.transform.Find("AnimTransform");
			tempTransformItem.gameObject.SetActive(true);
			tempTransformItem.GetComponent<Spice_Anim_Frame>().play_once();
		}

		yield return new WaitForSeconds(0.7f);

		foreach (var item in transformObjectSpiceList)
		{
			item.transform.Find("AnimTransform").gameObject.SetActive(false);

			// Master and other players use different sprite sets, chosen by this flag.
			bool tempIsMasterUser = userid == Spice_Game.Instance().GetMasterUserid();

			int toSpiceType = item.GetToSpiceType();
			// Objects with a real type take its sprite and now report it as their from type, which
			// the sort relies on; -2 objects only disappear.
			if (toSpiceType >= 0)
			{
				item.transform.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!tempIsMasterUser, toSpiceType);
				item.SetFromSpiceType(toSpiceType);
				item.transform.GetComponent<Image>().enabled = true;
			}
			else
			{
				item.transform.GetComponent<Image>().enabled = false;
			}
		}

		yield return new WaitForSeconds(0.5f);

		// Only ten or fewer objects are tidied into slots; above that the list goes to
		// CreateAnimSendbackSpice unsorted.
		if (allObjectSpiceList.Count <= 10)
		{
			List<Spice_AnimSpiceObject> tempObjectSpiceList = new List<Spice_AnimSpiceObject>();
			foreach (var item in allObjectSpiceList)
			{
				if (item.GetToSpiceType() != -2)
				{
					tempObjectSpiceList.Add(item);
				}
			}
			allObjectSpiceList = tempObjectSpiceList;
			// The type term is weighted 2 and the index term 1, and int CompareTo yields -1, 0 or
			// 1, so type decides first and slot only breaks ties. Example: x type 0 index 5, y
			// type 1 index 2 gives 1 - 2 = -1, so x comes first.
			allObjectSpiceList.Sort(delegate (Spice_AnimSpiceObject x, Spice_AnimSpiceObject y)
			{
				int tempCompare = x.GetToIndex().CompareTo(y.GetToIndex()) + 2 * x.GetFromSpiceType().CompareTo(y.GetFromSpiceType());
				return tempCompare;
			});
			// Renumbers the survivors 0, 1, 2 and so on, closing the gaps left by removed and
			// moved spices.
			for (int i = 0; i < allObjectSpiceList.Count; i++)
			{
				allObjectSpiceList[i].SetToIndex(i);
			}
			AdjustSpicePlace(allObjectSpiceList);
			yield return new WaitForSeconds(0.7f);
		}
		else
		{
			Spice_Game.Instance().CreateAnimSendbackSpice(userid, allObjectSpiceList);
		}
	}

	//辣椒升级动画
	private IEnumerator AnimSpiceUpgrade(List<Spice_AnimSpiceObject> oldObjectSpiceList)
	{

		// Timeline: 0.7 s upgrade effect, 0.5 s pause, then 0.7 s move into place.
		Spice_AudioManager.Instance.PlayGame1AudioSource("music_discard_trader_upgrade");

		// A copy, so entries can be removed as they are matched without changing actionData.
		List<Spice_UpgradeSpice> upgradeSpiceList = new List<Spice_UpgradeSpice>();
		upgradeSpiceList.AddRange(actionData.upgradeSpiceGroup);
		// Walks from the highest slot down; each spice matches at most one entry and each entry is
		// used once. fromIndex -1 marks an upgraded spice, and toIndex i + 100 puts it after
		// unchanged spices of its new type. Example: old yellow 0, yellow 1, red 2 with one yellow
		// to red: slot 1 gets 101, so the order becomes yellow, red (2), red (101).
		for (int i = oldObjectSpiceList.Count - 1; i >= 0; i--)
		{
			Spice_AnimSpiceObject oldAnimSpice = oldObjectSpiceList[i];
			for (int j = upgradeSpiceList.Count - 1; j >= 0; j--)
			{
				Spice_UpgradeSpice upgradeSpice = upgradeSpiceList[j];
				if (oldAnimSpice.GetFromSpiceType() == upgradeSpice.fromSpiceType)
				{
					oldAnimSpice.SetFromIndex(-1);
					oldAnimSpice.SetToIndex(i + 100);
					oldAnimSpice.SetToSpiceType(upgradeSpice.toSpiceType);
					upgradeSpiceList.Remove(upgradeSpice);
					break;
				}
			}
		}

		// Only spices marked with fromIndex -1 play the upgrade effect.
		foreach (var item in oldObjectSpiceList)
		{
			if (item.GetFromIndex() == -1)
			{
				Transform tempAnimUpgrade = item.transform.Find("AnimUpgrade");
				tempAnimUpgrade.gameObject.SetActive(true);
				tempAnimUpgrade.GetComponent<Spice_Anim_Frame>().play_once();
			}
		}

		yield return new WaitForSeconds(0.7f);

		// After the effect, marked spices switch sprite and from type to their upgraded type so
		// the sort groups them correctly.
		foreach (var item in oldObjectSpiceList)
		{
			bool tempIsMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
			if (item.GetFromIndex() == -1)
			{
				item.transform.Find("AnimUpgrade").gameObject.SetActive(false);
				item.GetComponent<Image>().enabled = true;
				item.transform.transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!tempIsMasterUser, item.GetToSpiceType());
				item.SetFromSpiceType(item.GetToSpiceType());
			}
		}

		yield return new WaitForSeconds(0.5f);

		oldObjectSpiceList.Sort(delegate (Spice_AnimSpiceObject x, Spice_AnimSpiceObject y)
		{
			int tempCompare = x.GetToIndex().CompareTo(y.GetToIndex()) + 2 * x.GetFromSpiceType().CompareTo(y.GetFromSpiceType());
			return tempCompare;
		});
		for (int i = 0; i < oldObjectSpiceList.Count; i++)
		{
			oldObjectSpiceList[i].SetToIndex(i);
		}
		// An upgrade adds or removes no objects, so the same objects are just reordered and moved.
		allObjectSpiceList = new List<Spice_AnimSpiceObject>();
		allObjectSpiceList.AddRange(oldObjectSpiceList);
		AdjustSpicePlace(allObjectSpiceList);

		yield return new WaitForSeconds(0.7f);
	}

	/// <summary>
	/// The spent card is removed from traderCards and added to usedTraderCards before any motion. A
	/// fresh card image then flies for 0.5 s from the hand: for the master user to the discard
	/// panel's Pos, growing to 1.5; for others to the panel's AnimDiscardCard, reaching 1.0, then
	/// showing the trade count.
	/// </summary>
	private IEnumerator AnimDiscardTraderCardStart()
	{
		Spice_Game.Instance().panelDiscardCard.ShowBackground();
		Spice_Game.Instance().panelDiscardCard.DismissTraderCard();

		Spice_AudioManager.Instance.PlayGame1AudioSource("music_discard_trader_card");

		Transform cvs = GameObject.Find("Canvas").transform;

		bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
		Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);

		//定位并修改数据
		playerData.traderCards.Remove(actionData.cardid);
		playerData.usedTraderCards.Add(actionData.cardid);

		//手牌位置
		Spice_HandTraderCard tempHandTraderCard = Spice_Game.Instance().GetPanelPlayerByUserid(userid).GetHandTraderCard(actionData.cardid);

		// The hand card was looked up before UpdateHandTraderCards refreshes the hand from the
		// shortened list; its position is read for the start point.
		if (isMasterUser)
		{
			Transform transStart = tempHandTraderCard.transform.parent;
			Transform transEnd = Spice_Game.Instance().panelDiscardCard.transform.Find("Pos");

			panelPlayer.UpdateHandTraderCards();
			objectDiscardCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
			Spice_TableTraderCard tempTableTraderCard = objectDiscardCard.transform.GetComponent<Spice_TableTraderCard>();
			tempTableTraderCard.InitCommonCard(new Spice_TableTraderCardData(actionData.cardid));

			objectDiscardCard.transform.SetParent(cvs);
			objectDiscardCard.transform.position = transStart.position;
			// Starts at 0.3 of the prefab scale times the canvas scale, while DOScale tweens to a
			// uniform absolute value. Example: prefab 1 and canvas 0.5 start at 0.15.
			objectDiscardCard.transform.localScale = Vector3.Scale(objectDiscardCard.transform.localScale * 0.3f, cvs.localScale);
			objectDiscardCard.transform.DOMove(transEnd.position, 0.5f);
			objectDiscardCard.transform.DOScale(1.5f, 0.5f);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			Transform transStart = tempHandTraderCard.transform;
			Transform transEnd = Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("AnimDiscardCard");

			panelPlayer.UpdateHandTraderCards();
			objectDiscardCard = GameObject.Instantiate(Spice_PrefabsManager.Instance().tableTraderCard);
			Spice_TableTraderCard tempTableTraderCard = objectDiscardCard.transform.GetComponent<Spice_TableTraderCard>();
			tempTableTraderCard.InitCommonCard(new Spice_TableTraderCardData(actionData.cardid));

			objectDiscardCard.transform.SetParent(cvs);
			objectDiscardCard.transform.position = transStart.position;
			objectDiscardCard.transform.localScale = Vector3.Scale(objectDiscardCard.transform.localScale * 0.3f, cvs.localScale);
			objectDiscardCard.transform.DOMove(transEnd.position, 0.5f);
			objectDiscardCard.transform.DOScale(1.0f, 0.5f);
			yield return new WaitForSeconds(0.5f);

			// Only other players' cards show the trade count, and DiscardTraderCardComplete hides
			// it again on that same branch.
			tempTableTraderCard.ShowTransformTimes(actionData.transformTimes);
		}
	}

	/// <summary>
	/// The card moves and shrinks over 0.8 s toward the used pile while it flips: 0.4 s to edge-on,
	/// swap to the card back with Region hidden, 0.4 s back. The waits 0.4 + 0.2 + 0.2 add up to
	/// the 0.8 s move.
	/// </summary>
	private IEnumerator DiscardTraderCardComplete()
	{
		Spice_Game.Instance().panelDiscardCard.DismissBackground();

		Transform cvs = GameObject.Find("Canvas").transform;

		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
		Spice_PlayerData playerData = Spice_Game.Instance().GetPlayerDataByUserid(userid);

		bool isMasterUser = userid == Spice_Game.Instance().GetMasterUserid();
		if (isMasterUser)
		{
			Transform transEnd = panelPlayer.transform.Find("Content/Right/UsedCardHeap/UsedTraderCard");
			objectDiscardCard.transform.DOMove(transEnd.position, 0.8f);
			objectDiscardCard.transform.DOScale(0.46f, 0.8f);
		}
		else
		{
			Spice_TableTraderCard tempTableTraderCard = objectDiscardCard.transform.GetComponent<Spice_TableTraderCard>();
			tempTableTraderCard.DismissTransformTimes();

			Transform transEnd = Spice_Game.Instance().GetPanelPlayerByUserid(userid).transform.Find("Content/Center/UsedCardHeap");
			objectDiscardCard.transform.DOMove(transEnd.position, 0.8f);
			objectDiscardCard.transform.DOScale(0.2f, 0.8f);
		}

		objectDiscardCard.transform.DOLocalRotate(new Vector3(0.0f, 90, 0.0f), 0.4f);
		yield return new WaitForSeconds(0.4f);

		objectDiscardCard.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetTraderCardBg();
		objectDiscardCard.transform.Find("Region").gameObject.SetActive(false);
		objectDiscardCard.transform.DOLocalRotate(new Vector3(0.0f, 0, 0.0f), 0.4f);
		yield return new WaitForSeconds(0.2f);

		// The count already includes this card, so it fades only when an earlier used card lies
		// beneath it; the first used card stays opaque until destroyed.
		if (playerData.usedTraderCards.Count > 1)
		{
			Image cvsImage = objectDiscardCard.GetComponent<Image>();
			cvsImage.DOFade(0.0f, 0.2f);
			Transform cvsRegion = objectDiscardCard.transform.Find("Region");
			for (int i = 0; i < cvsRegion.childCount; i++)
			{
				Image cvsRegionImage = cvsRegion.GetChild(i).GetComponent<Image>();
				cvsRegionImage.DOFade(0.0f, 0.2f);
			}
		}
		yield return new WaitForSeconds(0.2f);


		// The used pile is refreshed before the flying image is destroyed.
		panelPlayer.UpdateUsedTraderCards();

		if (objectDiscardCard != null)
		{
			GameObject.Destroy(objectDiscardCard);
			objectDiscardCard = null;
		}
	}

	/// <summary>
	/// Tweens each object over 0.7 s to the heap child at its toIndex, which callers then wait out.
	/// Each toIndex must be a valid child index of the heap; a null list does nothing.
	/// </summary>
	private void AdjustSpicePlace(List<Spice_AnimSpiceObject> objectSpiceList)
	{
		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
		Transform spicesSparameter = userid == Spice_Game.Instance().GetMasterUserid() ? panelPlayer.transform.Find("Content/Right/SpiceHeap") : panelPlayer.transform.Find("Content/Center/SpiceHeap");

		if (objectSpiceList != null)
		{
			foreach (var item in objectSpiceList)
			{
				item.transform.DOMove(spicesSparameter.GetChild(item.GetToIndex()).position, 0.7f);
			}
		}
	}

	/// <summary>
	/// Makes one hidden object per spice in the group, in type order 0 to 3, at slots following the
	/// player's current total. Example: group of 1 yellow and 2 red with 4 spices held gives yellow
	/// at slot 4 and red at slots 5 and 6. Slots past the heap's last child are skipped, so the
	/// list may hold fewer objects than the group.
	/// </summary>
	private List<Spice_AnimSpiceObject> AppearNewObjectSpices(Spice_SpiceGroup spiceGroup)
	{
		List<Spice_AnimSpiceObject> result = new List<Spice_AnimSpiceObject>();
		Spice_SpiceGroup oldSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);
		Transform cvs = GameObject.Find("Canvas").transform;
		// The master user's heap is under Content/Right, every other player's under
		// Content/Center.
		Transform spicesSparameter = userid == Spice_Game.Instance().GetMasterUserid() ? panelPlayer.transform.Find("Content/Right/SpiceHeap") : panelPlayer.transform.Find("Content/Center/SpiceHeap");
		int spiceNum = spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num + spiceGroup.brown_num;
		bool isMaster = userid == Spice_Game.Instance().GetMasterUserid();
		for (int i = 0; i < spiceNum; i++)
		{
			int tempToIndex = oldSpiceGroup.GetTotalNum() + i;
			if (tempToIndex < spicesSparameter.childCount)
			{
				GameObject go;
				if (isMaster)
					go = GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall);
				else
					go = GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle);
				Spice_AnimSpiceObject goAnimSpiceData = go.GetComponent<Spice_AnimSpiceObject>();
				go.transform.SetParent(cvs);
				go.transform.position = spicesSparameter.GetChild(tempToIndex).position;
				go.transform.localScale = Vector3.Scale(go.transform.localScale, cvs.localScale);
				if (i < spiceGroup.yellow_num)
				{
					go.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, 0);
					goAnimSpiceData.Init(0, tempToIndex, -1);
				}
				else if (i < spiceGroup.yellow_num + spiceGroup.red_num)
				{
					go.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, 1);
					goAnimSpiceData.Init(1, tempToIndex, -1);
				}
				else if (i < spiceGroup.yellow_num + spiceGroup.red_num + spiceGroup.green_num)
				{
					go.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, 2);
					goAnimSpiceData.Init(2, tempToIndex, -1);
				}
				else
				{
					go.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, 3);
					goAnimSpiceData.Init(3, tempToIndex, -1);
				}
				// Kept hidden until the produce or transform effect reveals it.
				go.GetComponent<Image>().enabled = false;
				result.Add(goAnimSpiceData);
			}
		}
		return result;
	}

	/// <summary>
	/// Makes one visible object for each spice the player holds, at slot i and with its starting
	/// slot also i, grouped by type in order 0 to 3. The heap's refreshed slot positions are read
	/// only after UpdateSpices.
	/// </summary>
	private List<Spice_AnimSpiceObject> AppearOldObjectSpices()
	{
		List<Spice_AnimSpiceObject> result = new List<Spice_AnimSpiceObject>();
		Spice_SpiceGroup oldSpiceGroup = Spice_Game.Instance().GetPlayerDataByUserid(userid).spiceGroup;
		Spice_PanelPlayer panelPlayer = Spice_Game.Instance().GetPanelPlayerByUserid(userid);

		panelPlayer.UpdateSpices();//Fix HandTraderCard Change Spices Num

		Transform cvs = GameObject.Find("Canvas").transform;
		Transform spicesSparameter = null;
		if (userid == Spice_Game.Instance().GetMasterUserid())
		{
			spicesSparameter = panelPlayer.transform.Find("Content/Right/SpiceHeap");
		}
		else
		{
			spicesSparameter = panelPlayer.transform.Find("Content/Center/SpiceHeap");
		}

		int spiceNum = oldSpiceGroup.yellow_num + oldSpiceGroup.red_num + oldSpiceGroup.green_num + oldSpiceGroup.brown_num;
		bool isMaster = userid == Spice_Game.Instance().GetMasterUserid();
		// Unlike new spices there is no slot-count check here, so the held total must fit the
		// heap.
		for (int i = 0; i < spiceNum; i++)
		{
			GameObject go;
			if (isMaster)
				go = GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceSmall);
			else
				go = GameObject.Instantiate(Spice_PrefabsManager.Instance().animSpiceLittle);
			Spice_AnimSpiceObject goAnimSpiceData = go.GetComponent<Spice_AnimSpiceObject>();
			go.transform.SetParent(cvs);
			go.transform.position = spicesSparameter.GetChild(i).position;
			go.transform.localScale = Vector3.Scale(go.transform.localScale, cvs.localScale);
			if (i < oldSpiceGroup.yellow_num)
			{
				go.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, 0);
				goAnimSpiceData.Init(0, i, i);
			}
			else if (i < oldSpiceGroup.yellow_num + oldSpiceGroup.red_num)
			{
				go.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, 1);
				goAnimSpiceData.Init(1, i, i);
			}
			else if (i < oldSpiceGroup.yellow_num + oldSpiceGroup.red_num + oldSpiceGroup.green_num)
			{
				go.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, 2);
				goAnimSpiceData.Init(2, i, i);
			}
			else
			{
				go.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetSpiceSprite(!isMaster, 3);
				goAnimSpiceData.Init(3, i, i);
			}
			result.Add(goAnimSpiceData);
		}

		return result;
	}

	/// <summary>
	/// Does nothing when no callback was given.
	/// </summary>
	private void OnAnimFinish()
	{
		if (eventOnAnimFinish != null)
		{
			eventOnAnimFinish(userid, actionData);
		}
	}
}
