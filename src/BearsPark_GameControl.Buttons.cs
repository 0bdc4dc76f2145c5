/*
 * Handles the player-facing controls of the board game and the animations that move map tiles into
 * a player's area. Button handlers open and close pop-up views; most are blocked in guide mode or
 * allowed only at certain guide steps. The views are filled with the top card or map of each
 * shared pile. A map tile is dealt in three steps: PlayerReceiveStartMap gives each seat its
 * starting tile at grid 0,0. PlayerChooseAMap moves a tile from a shared deck into the player's
 * hand and shows the free edges. PlayerPutAMap then places it at a grid cell. In each step the
 * player's bean lists change at once, while the scene objects are built or revealed when DOTween
 * animations finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using UnityEngine.EventSystems;

public partial class BearsPark_GameControl : AlvaraNormalGameControl
{
    /// <summary>
    /// Drops the card the local player is holding. It turns off the map-piece highlight, resets the
    /// card bean's rotation to 0, destroys its object and clears the cover-piece references so
    /// nothing later reads the destroyed card.
    /// </summary>
    private void DeleteCardHold()
    {
        if (createCard_hold != null)
        {
            ShowHighlightMapPices(false);
			BearsPark_Tool.ChangeCardBeanForRotateCard(createCard_hold.bean, 0);
            Destroy(createCard_hold.gameObject);
            createCard_hold = null;
            coverFirstPice = null;
            coverPices = null;
        }
    }

	#region 分值卡点击信息
	/// <summary>
	/// Opens the shared help panel with fixed text for the score card. The same panel is used by
	/// LongTouchGoldCard and is hidden by UpFromGoldCard.
	/// </summary>
	public void LongTouchScoreCard(){
		helpINfo_goldCard.SetActive (true);
		text_helpInfo_goldCard.text = "当你拼满了1张地图块时，即可获得这张分值卡，该成就可获得多次";
	}
	/// <summary>
	/// Only the first bean in the pile at this index decides the message. Types 1 to 10 each set
	/// their own text. Any other type leaves whatever text the panel showed last.
	/// </summary>
	private void LongTouchGoldCard(int index){
		helpINfo_goldCard.SetActive (true);
		BearsPark_GoldCardBean bean = goldCardBeansList [index][0];
		switch (bean.type) {
		case 1:
			text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的拥有北极熊的拼图时，即可获得这张成就，该成就只能获得一次";
			break;
		case 2:
			text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的拥有熊猫的拼图时，即可获得这张成就，该成就只能获得一次";
			break;
		case 3:
			text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的拥有棕熊的拼图时，即可获得这张成就，该成就只能获得一次";
			break;
		case 4:
			text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的拥有黑熊的拼图时，即可获得这张成就，该成就只能获得一次";
			break;
		case 5:
			text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的动物房拼图时，即可获得这张成就，该成就只能获得一次";
			break;
        case 6:
            text_helpInfo_goldCard.text = "当你拼好的地图上包含6张及以上的相互连接的绿地拼图时，即可获得这张成就，该成就只能获得一次";
            break;
        case 7:
            text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的垂直相连的美食街拼图时，即可获得这张成就，该成就只能获得一次";
            break;
        case 8:
            text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的相互连接的围栏区拼图时，即可获得这张成就，该成就只能获得一次";
            break;
        case 9:
            text_helpInfo_goldCard.text = "当你拼好的地图上包含3张及以上的相互连接的河流拼图时，即可获得这张成就，该成就只能获得一次";
            break;
		case 10:
			text_helpInfo_goldCard.text = "当你同时拼满了2张地图块时，即可获得这张成就，该成就只能获得一次";
			break;
		}
	}

	/// <summary>
	/// Hides the help panel when the long touch ends, whichever card opened it.
	/// </summary>
	public void UpFromGoldCard(){
		helpINfo_goldCard.SetActive (false);
	}
	#endregion

	#region 观察点击
	/// <summary>
	/// Clicks are ignored in guide mode and when the clicked seat is already being watched, so
	/// ChangeWatcher never re-centres the same map.
	/// </summary>
	private void Btn_ClickMap(int watcherSeat){
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            return;
        }
		if (watcherSeat == watchSeat) {
			return;
		}
		ChangeWatcher (watcherSeat);
	}

	/// <summary>
	/// Only one player's map sits in the centre at a time. The previous one is put back at the
	/// position and scale stored in its player's hold fields, and the new one is moved to
	/// transform_center. A watchSeat of -1 means no map was centred, so there is nothing to
	/// restore.
	/// </summary>
	void ChangeWatcher(int watcherSeat){
		if (watchSeat != -1) {
			transform_playersMaps[watchSeat].position = players [watchSeat].position_hold;
			transform_playersMaps[watchSeat].localScale = players [watchSeat].scale_hold;	
		}
		watchSeat = watcherSeat;
		transform_playersMaps[watchSeat].position = transform_center.position;
		transform_playersMaps[watchSeat].localScale = transform_center.localScale;
		if (watchSeat == meSeat) {
			view_watch.SetActive (false);
		} else {
			// A held card is dropped before another player's board is shown, so it cannot be
			// placed on the wrong map.
			DeleteCardHold ();
			view_watch.SetActive (true);
			// Seats are 0-based, so the banner shows watchSeat + 1; seat 2 is shown as player 3.
			text_watch.text = "正在查看" + (watchSeat + 1) + "号玩家";
			// The close button only appears when the local player has a seat; with meSeat -1 there
			// is no own map to return to.
			if (meSeat != -1) {
				btn_watch_close.SetActive (true);
			}
		}
	}
	public void Btn_CloseWatch(){
		ChangeWatcher (meSeat);	
	}
	#endregion

	#region 按钮事件
	/// <summary>
	/// In guide mode this button works only at guide 0 step 0 or guide 1 step 3, and it moves the
	/// guide on to step 1 or 4. Every other guide state returns before the view opens.
	/// </summary>
	public void Btn_Card1_Click(){
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            if (guideIndex == 0 && guideStep == 0)
            {
                ShowGuideStep(1);
            }
            else if (guideIndex == 1 && guideStep == 3)
            {
                ShowGuideStep(4);
            }
            else
            {
                return;
            }
        }
		soundPlayer.playSound (sound_openCards);
		ShowCardsView (1);
		view_cards.SetActive (true);
	}
	public void Btn_Card2_Click(){
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            return;
        }
		soundPlayer.playSound (sound_openCards);
		ShowCardsView (2);
		view_cards.SetActive (true);
	}
	public void Btn_Card3_Click(){
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            return;
        }
		soundPlayer.playSound (sound_openCards);
		ShowCardsView (3);
		view_cards.SetActive (true);
	}
	public void Btn_Cards_Close_Click(){
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            return;
        }
		soundPlayer.playSound (sound_normalBtn);
		CloseCardsView ();
	}
	/// <summary>
	/// Each slot under the view's second child holds at most one card made by ShowCardsView.
	/// Destroying that child empties the slot, so reopening does not stack cards on top of each
	/// other.
	/// </summary>
	private void CloseCardsView(){
		view_cards.SetActive (false);
		int childLength = view_cards.transform.GetChild(1).childCount;
		for (int i = 0; i < childLength; i++) {
			Transform trans = view_cards.transform.GetChild (1).GetChild (i);
			if (trans.childCount > 0) {
				Destroy (trans.GetChild(0).gameObject);
			}
		}
	}
	/// <summary>
	/// Fills the card pop-up with the top card of each pile in one group. Groups 1 and 2 check four
	/// piles. An empty pile is skipped, so later piles move forward into the free slots. The slots
	/// used are 2, 3, 8 and 9, because the index jumps from 4 to 8.
	/// </summary>
	private void ShowCardsView(int viewType){
		switch (viewType) {
		case 1:
			// Example: with the wc pile empty, the playground card goes into slot 2 and the
			// food-street card into slot 3. The river card then goes into slot 8, since the index
			// passed 4 and jumped to 8.
			int childIndex = 2;
			Transform trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			if (wcCardBeans.Count > 0) {
				BearsPark_CardBean bean = wcCardBeans [wcCardBeans.Count - 1];
				GameObject obj = CreateAChooseCard (bean,wcCardBeans.Count);
				obj.transform.SetParent (trans, false);
				childIndex++;
				trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			}
			if (playgroundBeans.Count > 0) {
				BearsPark_CardBean bean = playgroundBeans [playgroundBeans.Count - 1];
				// The second argument is the pile's size, passed with the top card, which is the
				// last element of the list.
				GameObject obj = CreateAChooseCard (bean,playgroundBeans.Count);
				obj.transform.SetParent (trans, false);
				childIndex++;
				if (childIndex == 4) {
					childIndex = 8;
				}
				trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			}
			if (foodStreetBeans.Count > 0) {
				BearsPark_CardBean bean = foodStreetBeans [foodStreetBeans.Count - 1];
				GameObject obj = CreateAChooseCard (bean,foodStreetBeans.Count);
				obj.transform.SetParent (trans, false);
				childIndex++;
				if (childIndex == 4) {
					childIndex = 8;
				}
				trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			}
			if (riverBeans.Count > 0) {
				BearsPark_CardBean bean = riverBeans [riverBeans.Count - 1];
				GameObject obj = CreateAChooseCard (bean,riverBeans.Count);
				obj.transform.SetParent (trans, false);
				childIndex++;
				if (childIndex == 4) {
					childIndex = 8;
				}
				trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			}
			break;
		case 2:
			childIndex = 2;
			trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			if (houses_bjxBeans.Count > 0) {
				BearsPark_CardBean bean = houses_bjxBeans [houses_bjxBeans.Count - 1];
				GameObject obj = CreateAChooseCard (bean,houses_bjxBeans.Count);
				obj.transform.SetParent (trans, false);
				childIndex++;
				trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			}
			if (houses_xmBeans.Count > 0) {
				BearsPark_CardBean bean = houses_xmBeans [houses_xmBeans.Count - 1];
				GameObject obj = CreateAChooseCard (bean,houses_xmBeans.Count);
				obj.transform.SetParent (trans, false);
				childIndex++;
				if (childIndex == 4) {
					childIndex = 8;
				}
				trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			}
			if (houses_gbxBeans.Count > 0) {
				BearsPark_CardBean bean = houses_gbxBeans [houses_gbxBeans.Count - 1];
				GameObject obj = CreateAChooseCard (bean,houses_gbxBeans.Count);
				obj.transform.SetParent (trans, false);
				childIndex++;
				if (childIndex == 4) {
					childIndex = 8;
				}
				trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			}
			if (houses_wwxBeans.Count > 0) {
				BearsPark_CardBean bean = houses_wwxBeans [houses_wwxBeans.Count - 1];
				GameObject obj = CreateAChooseCard (bean,houses_wwxBeans.Count);
				obj.transform.SetParent (trans, false);
				childIndex++;
				if (childIndex == 4) {
					childIndex = 8;
				}
				trans = view_cards.transform.GetChild (1).GetChild (childIndex);
			}
			break;
		case 3:
			// Fence cards are not one pile. Every fence bean gets its own slot starting at 0, each
			// with a count of 1.
			childIndex = 0;
			Transform t = null;
			foreach (BearsPark_CardBean bean in fenceBeans) {
				t = view_cards.transform.GetChild (1).GetChild (childIndex);
				GameObject obj = CreateAChooseCard (bean,1);
				obj.transform.SetParent (t, false);
				childIndex++;
			}
			break;
		}
	}

	/// <summary>
	/// In guide mode the map view opens only at guide 1 step 6, which moves on to step 7. The top
	/// tile of each shared map deck is shown: deck 1 in slot 0 and deck 2 in slot 1.
	/// </summary>
	public void Btn_map_Click(){
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            if (guideIndex == 1 && guideStep == 6)
            {
                ShowGuideStep(7);
            }
            else
            {
                return;
            }
        }
		soundPlayer.playSound (sound_openCards);
		view_map.SetActive (true);
		if (maps1Beans.Count > 0) {
			BearsPark_MapBean bean = maps1Beans [maps1Beans.Count - 1];
			GameObject obj = CreateAChooseMap (bean,1);
			obj.transform.SetParent (view_map.transform.GetChild (1).GetChild (0), false);
		}
		if (maps2Beans.Count > 0) {
			BearsPark_MapBean bean = maps2Beans [maps2Beans.Count - 1];
			GameObject obj = CreateAChooseMap (bean,2);
			obj.transform.SetParent (view_map.transform.GetChild (1).GetChild (1), false);
		}
	}
	/// <summary>
	/// Destroys the map previews created by Btn_map_Click, the same way CloseCardsView empties the
	/// card slots.
	/// </summary>
	public void Btn_Map_Close_Click(){
		soundPlayer.playSound (sound_normalBtn);
		view_map.SetActive (false);
		int childLength = view_map.transform.GetChild(1).childCount;
		for (int i = 0; i < childLength; i++) {
			Transform trans = view_map.transform.GetChild (1).GetChild (i);
			if (trans.childCount > 0) {
				Destroy (trans.GetChild(0).gameObject);
			}
		}
	}
	/// <summary>
	/// Only single-player mode restarts in place, with a reset followed by a new start. Every other
	/// mode goes through the exit-confirm handler.
	/// </summary>
	public void Btn_Continue_Click(){
		soundPlayer.playSound (sound_normalBtn);
        GameMode mode = BearsPark_GameSettingControl.Instance().mode;
        switch(mode)
        {
            case GameMode.Single:
                ResetSingleGame();
                StartSingleGame(true);
                break;
            default:
                Btn_AlertExit_Sure_Click();
                break;
        }
	}
	/// <summary>
	/// Sharing is refused in guide mode with a toast. Otherwise the scene object named
	/// GlobalListener is looked up by name and asked to share the score.
	/// </summary>
	public void Btn_Share_Click(){
        soundPlayer.playSound(sound_normalBtn);
        if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
        {
            ShowToast("此模式不支持分享");
            return;
        }
        GlobalListener gl = GameObject.Find("GlobalListener").GetComponent<GlobalListener>();
		gl.ShareSDK_ShareScore ();
	}
	#endregion

	#region 贴图片方法
	/// <summary>
	/// Shows or hides the edge markers on each map of the local player. Index 0 is up (y+1), 1 is
	/// down (y-1), 2 is left (x-1) and 3 is right (x+1). A marker is shown only when no placed map
	/// fills that neighbouring cell.
	/// </summary>
	private void ShowMapsChooseSides(bool show){
		BearsPark_PlayerControl pc = players [meSeat];
		List<BearsPark_MapControl> maps = pc.maps;
		foreach (BearsPark_MapControl mc in maps) {
			for (int i = 0; i < 4; i++) {
				if (show) {
					int x = mc.bean.placeXy [0];
					int y = mc.bean.placeXy [1];
					switch (i) {
					case 0:
						y++;
						break;
					case 1:
						y--;
						break;
					case 2:
						x--;
						break;
					case 3:
						x++;
						break;
					}
					BearsPark_MapControl choosing = null;
					foreach(BearsPark_MapControl temp in maps){
						if (temp.bean.placeXy [0] == x && temp.bean.placeXy[1] == y) {
							choosing = temp;
							break;
						}
					}
					if (choosing == null) {
						// Maps in row 0 never offer the downward edge, so nothing is placed below
						// that row. Example: a map at 0,0 with nothing around it shows up, left
						// and right, but not down.
						if (mc.bean.placeXy [1] == 0 && i == 1) {
							
						} else {
							mc.chooseSides [i].SetActive (true);
						}
					}
				} else {
					// Hiding clears all four markers, whatever they showed before.
					mc.chooseSides [i].SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the local player's hand. Unity's Destroy takes effect at the end of the frame, so
	/// the old children still exist while the new ones are added after them. Each non-empty pile
	/// adds one card with the pile size as its count, and ClickCardUI handles taps.
	/// </summary>
	private void RefreshCardsView(){
		int childLength = view_mineCards.childCount;
		for (int i = 0; i < childLength; i++) {
			Destroy (view_mineCards.transform.GetChild (i).gameObject);
		}
		BearsPark_PlayerBean bean = players [meSeat].bean;
		if (bean != null) {
			if (bean.cards_wc.Count > 0) {
				BearsPark_CardBean card = bean.cards_wc [0];
				GameObject obj = CreateAUICard (card);
				BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl> ();
				uiControl.bg.enabled = true;
				uiControl.bean = card;
				uiControl.clickCallBack = ClickCardUI;
				uiControl.num.SetActive (true);
				uiControl.text_num.text = bean.cards_wc.Count.ToString ();
				obj.transform.SetParent (view_mineCards, false);
			}
			if (bean.cards_playerground.Count > 0) {
				BearsPark_CardBean card = bean.cards_playerground [0];
				GameObject obj = CreateAUICard (card);
				BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl> ();
				uiControl.bg.enabled = true;
				uiControl.bean = card;
				uiControl.clickCallBack = ClickCardUI;
				uiControl.num.SetActive (true);
				uiControl.text_num.text = bean.cards_playerground.Count.ToString ();
				obj.transform.SetParent (view_mineCards, false);
			}
			if (bean.cards_foodStreet.Count > 0) {
				BearsPark_CardBean card = bean.cards_foodStreet [0];
				GameObject obj = CreateAUICard (card);
				BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl> ();
				uiControl.bg.enabled = true;
				uiControl.bean = card;
				uiControl.clickCallBack = ClickCardUI;
				uiControl.num.SetActive (true);
				uiControl.text_num.text = bean.cards_foodStreet.Count.ToString ();
				obj.transform.SetParent (view_mineCards, false);
			}
			if (bean.cards_river.Count > 0) {
				BearsPark_CardBean card = bean.cards_river [0];
				GameObject obj = CreateAUICard (card);
				BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl> ();
				uiControl.bg.enabled = true;
				uiControl.bean = card;
				uiControl.clickCallBack = ClickCardUI;
				uiControl.num.SetActive (true);
				uiControl.text_num.text = bean.cards_river.Count.ToString ();
				obj.transform.SetParent (view_mineCards, false);
			}
			if (bean.cards_bjx.Count > 0) {
				BearsPark_CardBean card = bean.cards_bjx [0];
				GameObject obj = CreateAUICard (card);
				BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl> ();
				uiControl.bg.enabled = true;
				uiControl.bean = card;
				uiControl.clickCallBack = ClickCardUI;
				uiControl.num.SetActive (true);
				uiControl.text_num.text = bean.cards_bjx.Count.ToString ();
				obj.transform.SetParent (view_mineCards, false);
			}
			if (bean.cards_xm.Count > 0) {
				BearsPark_CardBean card = bean.cards_xm [0];
				GameObject obj = CreateAUICard (card);
				BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl> ();
				uiControl.bg.enabled = true;
				uiControl.bean = card;
				uiControl.clickCallBack = ClickCardUI;
				uiControl.num.SetActive (true);
				uiControl.text_num.text = bean.cards_xm.Count.ToString ();
				obj.transform.SetParent (view_mineCards, false);
			}
			if (bean.cards_gbx.Count > 0) {
				BearsPark_CardBean card = bean.cards_gbx [0];
				GameObject obj = CreateAUICard (card);
				BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl> ();
				uiControl.bg.enabled = true;
				uiControl.bean = card;
				uiControl.clickCallBack = ClickCardUI;
				uiControl.num.SetActive (true);
				uiControl.text_num.text = bean.cards_gbx.Count.ToString ();
				obj.transform.SetParent (view_mineCards, false);
			}
			if (bean.cards_wwx.Count > 0) {
				BearsPark_CardBean card = bean.cards_wwx [0];
				GameObject obj = CreateAUICard (card);
				BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl> ();
				uiControl.bg.enabled = true;
				uiControl.bean = bean.cards_wwx [bean.cards_wwx.Count - 1];
				uiControl.clickCallBack = ClickCardUI;
				uiControl.num.SetActive (true);
				uiControl.text_num.text = bean.cards_wwx.Count.ToString ();
				obj.transform.SetParent (view_mineCards, false);
			}
            // Fence cards are not grouped: each one gets its own entry with a count of 1.
            foreach (BearsPark_CardBean card in players[meSeat].bean.cards_fence)
            {
                GameObject obj = CreateAUICard(card);
                BearsPark_CardUIControl uiControl = obj.GetComponent<BearsPark_CardUIControl>();
                uiControl.bg.enabled = true;
                uiControl.bean = card;
                uiControl.clickCallBack = ClickCardUI;
                uiControl.num.SetActive(true);
                uiControl.text_num.text = "1";
                obj.transform.SetParent(view_mineCards, false);
            }
		}
	}

	/// <summary>
	/// Gives a seat its starting map at grid 0,0. It builds new piece beans from the template for
	/// this type, and types are 1-based in StartMapList. The bean is added to finishedMaps and
	/// allMapPices right away, so game logic sees it before the animation ends.
	/// </summary>
	private void PlayerReceiveStartMap(int seatNum, int type){
		soundPlayer.playSound (sound_normalBtn);
		BearsPark_MapBean mapBean = new BearsPark_MapBean {
			type = type,
			placeXy = new int[2]
		};
		BearsPark_MapBean sMapBean = BearsPark_GameDatas.StartMapList [type - 1];
		foreach (BearsPark_MapPiceBean mapPiceBean in sMapBean.pices) {
			mapBean.pices.Add (new BearsPark_MapPiceBean () {
				xy = mapPiceBean.xy,
				actionType = mapPiceBean.actionType
			});
		}
		BearsPark_Tool.ChangeMapBeanForAddMap (mapBean, new int[]{ 0, 0 });
		BearsPark_PlayerControl playerControl = players [seatNum];
		playerControl.bean.finishedMaps.Add (mapBean);
		foreach (BearsPark_MapPiceBean mapPiceBean in mapBean.pices) {
			playerControl.bean.allMapPices.Add (mapPiceBean);
		}
		GameObject mapUI = CreateAUIMap (mapBean);
		mapUI.transform.SetParent (layer_activeShow, false);
		// A small preview flies from the map button to the player's head icon over 1 second,
		// growing from 0.2 to 0.5 scale. The real map is built only when that tween completes.
		mapUI.transform.position = btn_map.transform.position;
		mapUI.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
		Sequence seq1 = DOTween.Sequence ();
		var v0 = seq1.Append (mapUI.transform.DOMove (playerControl.headIconImage.transform.position, 1));
		v0.Join (mapUI.transform.DOScale (0.5f, 1));
		v0.onComplete = delegate {
			Destroy(mapUI);
			GameObject map = CreateAMap(mapBean);
			BearsPark_MapControl mapControl = map.GetComponent<BearsPark_MapControl>();
			mapControl.playerSeat = seatNum;
			mapControl.dragCallBack = DragMap;
			mapControl.chooseCallback = ChooseMapSide;
			List<BearsPark_MapPiceControl> piceControls = mapControl.piceControls;
			// Controls are matched to beans by index, so piceControls must be in the same order as
			// mapBean.pices.
			for(int i = 0; i < piceControls.Count; i++){
				BearsPark_MapPiceControl pice = piceControls[i];
				pice.bean = mapBean.pices[i];
				playerControl.mapPiceControls.Add(pice);
			}
			// The map's first child gets PointerDown, Drag and PointerUp entries that pass events
			// on to the map control's touch handlers.
			EventTrigger et = mapControl.transform.GetChild(0).GetComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback = new EventTrigger.TriggerEvent ();
			entry.callback.AddListener (delegate(BaseEventData arg0) {
				mapControl.Touch_Down_Bind (arg0);
			});
			et.triggers.Add (entry);
			entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.Drag;
			entry.callback = new EventTrigger.TriggerEvent ();
			entry.callback.AddListener (delegate(BaseEventData arg0) {
				mapControl.Touch_Drag_Bind (arg0);
			});
			et.triggers.Add (entry);
			entry = new EventTrigger.Entry ();
			entry.eventID = EventTriggerType.PointerUp;
			entry.callback = new EventTrigger.TriggerEvent ();
			entry.callback.AddListener (delegate(BaseEventData arg0) {
				mapControl.Touch_Up_Bind (arg0);
			});
			et.triggers.Add (entry);
			// The map is parented under the seat's map holder at 0.2 scale and grows to full size
			// over 1 second.
			map.transform.SetParent(transform_playersMaps[seatNum].GetChild(0), false);
			playerControl.maps.Add(map.GetComponent<BearsPark_MapControl>());
			map.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			Sequence seq = DOTween.Sequence();
            seq.Append(map.transform.DOScale(1f, 1f));
		};
	}

	/// <summary>
	/// Moves the top tile of deck 1 (index 1) or deck 2 (any other index) into the seat's held
	/// maps. needPutMap is set so the later edge display knows a placement is pending.
	/// </summary>
	private void PlayerChooseAMap(int seatNum, int index, Action callback){
		soundPlayer.playSound (sound_sendResource);
        if (canChooseResource != null)
        {
            for (int i = 0; i < canChooseResource.Count; i++)
            {
                int res = canChooseResource[i];
                // Resource value 4 is taken out of the choosable resources when a map is taken.
                if (res == 4)
                {
                    canChooseResource.RemoveAt(i);
                }
            }
        }
        RemoveResourceNums();
        needPutMap = true;
		BearsPark_PlayerBean pBean = players [seatNum].bean;
		BearsPark_MapBean bean = null;
		if (index == 1) {
			bean = maps1Beans [maps1Beans.Count - 1];
			maps1Beans.RemoveAt (maps1Beans.Count - 1);
		} else {
			bean = maps2Beans [maps2Beans.Count - 1];
			maps2Beans.RemoveAt (maps2Beans.Count - 1);
		}
		pBean.maps.Add (bean);
		BearsPark_PlayerControl player = players [seatNum];
		GameObject mapUI = CreateAUIMap (bean);
		mapUI.transform.SetParent (layer_activeShow, false);
		mapUI.transform.position = btn_map.transform.position;
		mapUI.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
		Sequence seq1 = DOTween.Sequence ();
		var v0 = seq1.Append (mapUI.transform.DOMove (player.headIconImage.transform.position, 1));
		v0.Join (mapUI.transform.DOScale (0.5f, 1));
		// After the flying preview ends, the callback runs first. The edge markers then appear
		// only for the local seat, and only if no placement has cleared needPutMap and the turn
		// has not timed out. In guide 1 this also moves the guide to step 9.
		v0.onComplete = delegate {
			Destroy(mapUI);
			if (callback != null) {
				callback();
			}
            if (seatNum == meSeat && needPutMap && !isTimeOut)
            {
				ShowMapsChooseSides (true);
                if (BearsPark_GameSettingControl.Instance().mode == GameMode.Guide)
                {
                    if (guideIndex == 1)
                    {
                        ShowGuideStep(9);
                    }
                }
			}
		};
	}

	/// <summary>
	/// Places a held map of the given type at placeXy. The first held map with that type moves from
	/// maps to finishedMaps, and its pieces join allMapPices. needPutMap is cleared so a pending
	/// edge display does not come back.
	/// </summary>
	private void PlayerPutAMap(int seatNum, int type, int[] placeXy, Action callback){
        needPutMap = false;
		BearsPark_PlayerControl player = players [seatNum];
		BearsPark_PlayerBean playerB = player.bean;
		BearsPark_MapBean map = null;
		for (int i = 0, count = playerB.maps.Count; i < count; i++) {
			BearsPark_MapBean temp = playerB.maps [i];
			if (temp.type == type) {
				map = temp;
				map.placeXy = placeXy;
				playerB.maps.RemoveAt (i);
				playerB.finishedMaps.Add (map);
				break;
			}
		}
		BearsPark_Tool.ChangeMapBeanForAddMap (map, placeXy);
		foreach(BearsPark_MapPiceBean pice in map.pices){
			playerB.allMapPices.Add (pice);
		}
		GameObject mapObj = CreateAMap (map);
		BearsPark_MapControl mapControl = mapObj.GetComponent<BearsPark_MapControl> ();
		mapControl.playerSeat = seatNum;
		mapControl.chooseCallback = ChooseMapSide;
		mapControl.dragCallBack = DragMap;
		List<BearsPark_MapPiceControl> piceControls = mapControl.piceControls;
		for (int i = 0; i < piceControls.Count; i++) {
			BearsPark_MapPiceControl piceControl = piceControls[i];
			piceControl.bean = map.pices [i];
			player.mapPiceControls.Add (piceControl);
		}
		EventTrigger et = mapControl.transform.GetChild(0).GetComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback = new EventTrigger.TriggerEvent ();
		entry.callback.AddListener (delegate(BaseEventData arg0) {
			mapControl.Touch_Down_Bind (arg0);
		});
		et.triggers.Add (entry);
		entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.Drag;
		entry.callback = new EventTrigger.TriggerEvent ();
		entry.callback.AddListener (delegate(BaseEventData arg0) {
			mapControl.Touch_Drag_Bind (arg0);
		});
		et.triggers.Add (entry);
		entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.PointerUp;
		entry.callback = new EventTrigger.TriggerEvent ();
		entry.callback.AddListener (delegate(BaseEventData arg0) {
			mapControl.Touch_Up_Bind (arg0);
		});
		et.triggers.Add (entry);
		player.maps.Add (mapObj.GetComponent<BearsPark_MapControl> ());
		mapObj.transform.SetParent (transform_playersMaps [seatNum].GetChild (0), false);
		// The seat's map scale is refreshed after the new map is added, before the map is
		// positioned.
		RefreshMapScale (seatNum);
		if (meSeat == seatNum) {
			Vector3 pos = mapObj.transform.position;
			// Each grid step is 2.48 local units. Example: placeXy 1,-1 gives local position 2.48,
			// -2.48, 0.
			pos.x = placeXy [0] * 2.48f;
			pos.y = placeXy [1] * 2.48f;
			pos.z = 0;
			mapObj.transform.localPosition = pos;
			// On the local seat the map grows from 0.2 to full size, and the callback runs when
			// that finishes.
			mapObj.transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
			soundPlayer.playSound (sound_putMap);
			Sequence seq = DOTween.Sequence ();
            var v = seq.Append (mapObj.transform.DOScale (1f, 1f));
            v.onComplete = delegate {
				if (callback != null) {
					callback();
                }
			};
		} else {
			Vector3 pos = mapObj.transform.position;
			pos.x = placeXy [0] * 2.48f;
			pos.y = placeXy [1] * 2.48f;
			pos.z = 0;
			mapObj.transform.localPosition = pos;
			// Other seats start the map at zero scale and run ScaleMap(seatNum) first. Only after
			// that tween do they play the sound, grow the map to full size and run the callback.
			mapObj.transform.localScale = Vector3.zero;
            Tweener t = ScaleMap(seatNum);
            t.onComplete = delegate {
                soundPlayer.playSound(sound_putMap);
                Sequence seq = DOTween.Sequence();
                var v = seq.Append(mapObj.transform.DOScale(1f, 1f));
                v.onComplete = delegate {
                    if (callback != null)
                    {
                        callback();
                    }
                };
            };
		}
	}
    #endregion
}
