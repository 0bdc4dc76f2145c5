/*
 * Runs one board piece, a person or a thing such as a police board, cap or light, by turning
 * clicks and long presses into game actions and room messages. A click, when allowed, stores the
 * piece in the static _selectedChess and runs ChessClick, which picks one mode from global flags:
 * Gull exchange, Goodley call, a skill-first popup, or a route search request. The Goodley call
 * spreads a breadth-first _stepLevel over the map tiles, from this piece's tile out to
 * Sergeant_Goodley's tile. It then walks back down the levels to collect the tiles one, two and
 * three steps from the piece, and sends them to the room. The tiles' _stepLevel values are shared
 * state that is reset to 100 before each spread. The collected steps are kept in _hexAStar, which
 * SyncRoute, SyncLight and the message box also set or read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using LitJson;

/// <summary>
/// 当前3维坐标的地图和角色
/// </summary>
public class MrJack_ChessUnit : MonoBehaviour
{
    /// <summary>
    /// The kind decides behaviour: only the eight person kinds get the large card, the scale pulse
    /// and person route forms, and the skill-first flag is read from it.
    /// </summary>
    public ChessUnitKind chessUnitKind;

    public Sprite _grayIcon;

    /// <summary>
    /// Route and step data for this piece; it is replaced by ChessClick, the Goodley spread,
    /// SyncRoute and SyncLight, so it holds whatever the latest of those built.
    /// </summary>
    public MrJack_HexAStar _hexAStar;

    /// <summary>
    /// 角色棋子所处坐标
    /// </summary>
    public Vector3 chessUnitXYZ;

    /// <summary>
    /// 角色棋子当前站立在地图上的地图unit[与chessUnitXYZ绑定]
    /// </summary>
    public Transform _standAtMapTransform;

    /// <summary>
    /// 鼓励兵召集，本角色需要亮灯的地图位置
    /// </summary>
    private List<int> highLightsForGoodlayCallRole;

    public bool _isExclude;

    /// <summary>
    /// Gates selection in the click handler; it is cleared when a skill-first popup opens or a
    /// person's route is synced, so later clicks only reach the _canMoveOn check.
    /// </summary>
    public bool _interactable;
    /// <summary>
    /// 角色点击时自动弹出的大图
    /// </summary>
    private GameObject _largeCard;
    /// <summary>
    /// 角色
    /// </summary>
    public bool _canMoveOn;

    /// <summary>
    /// True for Goodley, Smith, Lestrade, Gull and Bert; ChessClick uses it to open the skill-first
    /// popup instead of asking for a route.
    /// </summary>
    public bool _isSkillCanFirst
    {
        get
        {
            switch (chessUnitKind)
            {
                case ChessUnitKind.Sherlock_Holmes:
                    return false;

                case ChessUnitKind.John_H_Watson:
                    return false;

                case ChessUnitKind.Sergeant_Goodley:
                    return true;

                case ChessUnitKind.John_Smith:
                    return true;

                case ChessUnitKind.Inspector_Lestrade:
                    return true;

                case ChessUnitKind.Miss_Stealthy:
                    return false;

                case ChessUnitKind.Sir_William_Gull:
                    return true;

                case ChessUnitKind.Jeremy_Bert:
                    return true;
                // Every other kind, including boards, caps and lights, is false.
                default:
                    return false;
            }
        }
    }
    private void Start()
    {
        // The click trigger must sit on the same GameObject, or the listeners below throw.
        MrJack_LongPressOrClickEventTrigger eventTrigger = this.gameObject.GetComponent<MrJack_LongPressOrClickEventTrigger>();

        eventTrigger.onClick.AddListener(delegate
          {
              if (_interactable)
              {
                  MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.btn_click);
                  // Clicking the piece that is already selected does not rerun ChessClick.
                  if (_selectedChess == null || _selectedChess != this)
                  {
                      _selectedChess = this;
                      ChessClick();
                  }
                  else
                  {
                      // Returning here also skips the _canMoveOn check, so a repeat click on the
                      // selected interactable piece does nothing at all.
                      return;
                  }
              }
              // Asks the tile under the piece whether a detective identity check applies; this
              // runs whether or not the piece was selectable.
              if (_canMoveOn)
              {
                  _standAtMapTransform.GetComponent<MrJack_MapUnit>().WhetherDetectiveCheckIdentity();
              }

          });

        // 长按棋子显示大图
        eventTrigger.onLongPress.AddListener(delegate
         {
             // Only persons have a large card prefab, looked up by the enum name.
             if (chessUnitKind == ChessUnitKind.Inspector_Lestrade || chessUnitKind == ChessUnitKind.Jeremy_Bert ||
             chessUnitKind == ChessUnitKind.John_H_Watson || chessUnitKind == ChessUnitKind.John_Smith ||
             chessUnitKind == ChessUnitKind.Miss_Stealthy || chessUnitKind == ChessUnitKind.Sergeant_Goodley ||
             chessUnitKind == ChessUnitKind.Sherlock_Holmes || chessUnitKind == ChessUnitKind.Sir_William_Gull)
             {
                 GameObject card = GameObject.Instantiate(MrJack_GameResourcesManager.Instance().GetLargeCardPrefab(chessUnitKind.ToString()));
                 card.transform.SetParent(MrJack_PanelMainUIController.Instance.PanelPopupTip.transform, false);
                 _largeCard = card;
                 // The card first takes the icon's world position so that its local x inside the
                 // popup panel tells which side of the panel centre the icon is on.
                 _largeCard.transform.position = this.transform.position;

                 Vector2 card_size = _largeCard.GetComponent<RectTransform>().rect.size;

                 Vector2 icon_size = this.transform.GetComponent<RectTransform>().rect.size;

                 // The card is moved toward the centre by half its width plus half the icon width,
                 // so they touch without overlap; e.g. card width 300 and icon 100 give a shift of
                 // 200.
                 if (_largeCard.transform.localPosition.x < Mathf.Epsilon)
                 {
                     _largeCard.transform.localPosition = new Vector3(
                         _largeCard.transform.localPosition.x + Mathf.Abs(card_size.x / 2) + Mathf.Abs(icon_size.x / 2),
                         _largeCard.transform.localPosition.y, 0);
                 }
                 else
                 {
                     _largeCard.transform.localPosition = new Vector3(
                          _largeCard.transform.localPosition.x - Mathf.Abs(card_size.x / 2) - Mathf.Abs(icon_size.x / 2),
                         _largeCard.transform.localPosition.y, 0);

                 }

                 // Vertical position is clamped to plus or minus 165 so the card stays on the
                 // panel; e.g. y = -240 becomes -165.
                 float threshold = 165;
                 if (Mathf.Abs(_largeCard.transform.localPosition.y) > threshold)
                 {
                     if (_largeCard.transform.localPosition.y > Mathf.Epsilon)
                     {
                         _largeCard.transform.localPosition = new Vector3(_largeCard.transform.localPosition.x, threshold, 0);
                     }
                     else
                     {
                         _largeCard.transform.localPosition = new Vector3(_largeCard.transform.localPosition.x, -threshold, 0);
                     }
                 }
             }
         });

        eventTrigger.onLongPressEnd.AddListener(delegate
        {
            // Releasing the long press removes the card made when the press began.
            if (_largeCard != null)
            {
                GameObject.Destroy(_largeCard);
            }
        });
    }

    /// <summary>
    /// When the app is paused, a press-end event may never come, so the card is removed here too.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (_largeCard != null)
            {
                GameObject.Destroy(_largeCard);
            }
        }
    }

    #region 插入协程
    public void ChessClickWithData(JsonData data)
    {
        // Every tile is set back to 100, the unvisited mark the spread tests for.
        ResetAllStepLevel();

        highLightsForGoodlayCallRole = new List<int> { };
        Queue<Transform> mapPositionQueue = new Queue<Transform>();

        Transform goodlayPosition = null;
        // The scan stops once both this piece's tile and Goodley's tile are found; this piece's
        // tile starts the spread at level 0.
        foreach (Transform t in MrJack_GameDefaultManager._mapTrans)
        {
            if (t.GetComponent<MrJack_MapUnit>().mapUnitXYZ == chessUnitXYZ)
            {
                mapPositionQueue.Enqueue(t);
                _standAtMapTransform = t;
                _standAtMapTransform.GetComponent<MrJack_MapUnit>()._stepLevel = 0;
            }

            // Goodley is found by name among this piece's siblings, so that object's name must
            // equal the enum name.
            if (t.GetComponent<MrJack_MapUnit>().mapUnitXYZ == this.transform.parent.Find(ChessUnitKind.Sergeant_Goodley.ToString()).GetComponent<MrJack_ChessUnit>().chessUnitXYZ)
            {
                goodlayPosition = t;
            }

            if (mapPositionQueue.Count != 0 && goodlayPosition != null)
            {
                break;
            }
        }
        int executeTimes = 0;
        // The spread keeps going until it dequeues Goodley's tile.
        SprayStepLevelForMapUnit(mapPositionQueue, goodlayPosition, executeTimes);
    }
    #endregion

    /// <summary>
    /// 点击棋子
    /// </summary>
    public void ChessClick()
    {

        // While the mask panel is shown, clicks are ignored.
        if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            return;
        }

        #region 交换棋子（先暂缓）s
        // In exchange mode a click on any piece but Gull asks the room for the swap; clicking Gull
        // falls through every branch and does nothing.
        if (MrJack_GameDefaultManager.Instance._gullExchangeRole)
        {

            if (chessUnitKind != ChessUnitKind.Sir_William_Gull)
            {
                SendGullexchangeMessage();
            }
        }
        #endregion

        #region 鼓励兵召集角色
        else if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            // Same setup as ChessClickWithData: reset levels, find both tiles, then spread.
            ResetAllStepLevel();

            highLightsForGoodlayCallRole = new List<int> { };
            Queue<Transform> mapPositionQueue = new Queue<Transform>();

            Transform goodlayPosition = null;
            foreach (Transform t in MrJack_GameDefaultManager._mapTrans)
            {
                if (t.GetComponent<MrJack_MapUnit>().mapUnitXYZ == chessUnitXYZ)
                {
                    mapPositionQueue.Enqueue(t);
                    _standAtMapTransform = t;
                    _standAtMapTransform.GetComponent<MrJack_MapUnit>()._stepLevel = 0;
                }

                if (t.GetComponent<MrJack_MapUnit>().mapUnitXYZ == this.transform.parent.Find(ChessUnitKind.Sergeant_Goodley.ToString()).GetComponent<MrJack_ChessUnit>().chessUnitXYZ)
                {
                    goodlayPosition = t;
                }

                if (mapPositionQueue.Count != 0 && goodlayPosition != null)
                {
                    break;
                }
            }
            int executeTimes = 0;
            SprayStepLevelForMapUnit(mapPositionQueue, goodlayPosition, executeTimes);
        }
        #endregion
        #region 可以先行动
        else if (_isSkillCanFirst == true)
        {
            MrJack_ChessUnit chessUnit = this.gameObject.GetComponent<MrJack_ChessUnit>();

            // The popup is handed this piece and a new HexAStar built from it; the piece keeps the
            // same instance in _hexAStar so both share the result.
            MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_PopupWindow);
            //显示弹出对话框
            MrJack_MessageBox.Instance._chessUnit = chessUnit;
            MrJack_MessageBox.Instance._sender = this.gameObject;
            MrJack_MessageBox.Instance._hexAStar = new MrJack_HexAStar(this.gameObject);
            _hexAStar = MrJack_MessageBox.Instance._hexAStar;
            // Disabling clicks stops the piece from being reselected while the popup is open.
            _interactable = false;
        }
        #endregion
        #region 点击面具或者警棍等东东
        else
        {
            foreach (Transform t in MrJack_GameDefaultManager._chessTrans)
            {
                // This local hides the field, so the test below reads this.chessUnitKind for the
                // clicked piece and the local for the looped piece.
                ChessUnitKind chessUnitKind = t.GetComponent<MrJack_ChessUnit>().chessUnitKind;
                // Only boards, caps and lights toggle selection marks; clicking a person here
                // changes no marks.
                if (this.chessUnitKind == ChessUnitKind.PoliceBoardA || this.chessUnitKind == ChessUnitKind.PoliceBoardB || this.chessUnitKind == ChessUnitKind.cap0 || this.chessUnitKind == ChessUnitKind.cap1 || this.chessUnitKind == ChessUnitKind.light1 || this.chessUnitKind == ChessUnitKind.light2 || this.chessUnitKind == ChessUnitKind.light3 || this.chessUnitKind == ChessUnitKind.light4 || this.chessUnitKind == ChessUnitKind.light5 || this.chessUnitKind == ChessUnitKind.light6)
                {
                    if (chessUnitKind == this.chessUnitKind)
                    {
                        t.Find("select_effect").gameObject.SetActive(true);
                    }
                    else
                    {
                        t.Find("select_effect").gameObject.SetActive(false);
                    }
                }
            }

            // Every piece that reaches this branch asks the room for a route; things send the
            // normal form.
            SendSearchRouteMessage();
        }
        #endregion
    }

    public void GullExchangeRole()
    {
        // All pieces are locked and stop blinking before the swap animates.
        foreach (Transform t in MrJack_GameDefaultManager._chessTrans)
        {
            if (t.GetComponent<MrJack_ChessUnit>()._interactable)
            {
                t.GetComponent<MrJack_ChessUnit>()._interactable = false;
            }
            t.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
        }

        // Gull is found by name among the siblings; the tile loop gives each piece the other's
        // tile.
        Transform _c1 = this.transform.parent.Find("Sir_William_Gull");
        Transform _c2 = this.transform;
        // The loop matches tiles with the coordinates from before the swap, so it must run before
        // chessUnitXYZ is exchanged below.
        foreach (Transform t in MrJack_GameDefaultManager._mapTrans)
        {
            MrJack_MapUnit scripts = t.GetComponent<MrJack_MapUnit>();
            if (scripts.mapUnitXYZ == this.chessUnitXYZ)
            {
                scripts._standOnRole = _c1.gameObject;
                _c1.GetComponent<MrJack_ChessUnit>()._standAtMapTransform = t;
            }
            else if (scripts.mapUnitXYZ == _c1.GetComponent<MrJack_ChessUnit>().chessUnitXYZ)
            {
                scripts._standOnRole = this.gameObject;
                _standAtMapTransform = t;
            }
        }

        Vector3 _Variable = new Vector3(chessUnitXYZ.x, chessUnitXYZ.y, chessUnitXYZ.z);
        chessUnitXYZ = _c1.GetComponent<MrJack_ChessUnit>().chessUnitXYZ;
        _c1.GetComponent<MrJack_ChessUnit>().chessUnitXYZ = _Variable;

        Sequence s = DOTween.Sequence();
        s.Append(this.transform.DOLocalMove(_c1.localPosition, 1f));
        // Inserted at time 0, Gull's move runs at the same time as this piece's; both take one
        // second and the callback follows.
        s.Insert(0, _c1.transform.DOLocalMove(_c2.localPosition, 1f));
        s.AppendCallback(SequenceCallBack);
    }

    private void SequenceCallBack()
    {
        // Watson's lamp angle is drawn from his position, so it is redrawn after he moves.
        if (chessUnitKind == ChessUnitKind.John_H_Watson)
        {
            MrJack_GameDefaultManager.Instance._mapScript.RedrawWatsonAngle(MrJack_GameDefaultManager.Instance._John_H_WastonAngle);
        }
        // The swap counts as the move and the skill, and the exchange mode ends before the turn's
        // end message runs.
        MrJack_GameDefaultManager.Instance._gullExchangeRole = false;
        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
        MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
        MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
        MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
    }

    private void Update()
    {
    }

    #region 鼓励兵召集角色
    /// <summary>
    /// 鼓励兵召集（棋子亮灯）
    /// </summary>
    public void ChessIconStartBlink()
    {
        // Moving to last sibling draws the piece above the other pieces in the same UI parent.
        this.transform.SetAsLastSibling();
        this.transform.Find("select_effect").gameObject.SetActive(true);
    }
    public void ChessIconStopBlink()
    {
        this.transform.Find("select_effect").gameObject.SetActive(false);
    }

    /// <summary>
    /// 给当前地图unit喷涂stepLevel数值
    /// </summary>
    /// <param name="mapPositionQueue"></param>
    private void SprayStepLevelForMapUnit(Queue<Transform> mapPositionQueue, Transform goodlayPositon, int executeTimes)
    {
        // The head is read but only removed after its neighbours are queued, so levels grow in
        // breadth-first order.
        Transform mapPosition = mapPositionQueue.Peek();

        if (mapPosition == goodlayPositon)
        {
            Queue<Transform> recallStepQueue = new Queue<Transform>();
            recallStepQueue.Enqueue(mapPosition);
            // Level 0 means this piece is Goodley or on his tile, and level 1 means adjacent; in
            // both cases there is nothing to call, so a close message is sent.
            if (mapPosition.GetComponent<MrJack_MapUnit>()._stepLevel <= 1)
            {
                ResetAllStepLevel();
                SendGoodlayCallMessage(true);
            }
            else
            {
                // A fresh HexAStar with empty step lists receives the tiles RecallSteps finds.
                _hexAStar = new MrJack_HexAStar();

                _hexAStar._firstSteps = new List<Transform> { };
                _hexAStar._secondSteps = new List<Transform> { };
                _hexAStar._thirdSteps = new List<Transform> { };
                RecallSteps(recallStepQueue);
            }
            return;
        }
        else
        {
            // A step is allowed between two Shadow tiles or between a Shadow and a Well, never
            // Well to Well.
            foreach (Transform t in mapPosition.GetComponent<MrJack_MapUnit>().neighborsList)
            {
                //如果t是shadow，且当前是shadow
                //如果t是well，且当前是shadow
                //如果t是shadow，且当前是well
                if ((t.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Shadow && mapPosition.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Shadow)
                    || (t.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well && mapPosition.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Shadow)
                    || (t.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Shadow && mapPosition.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well))
                {
                    // A tile is queued when unvisited (100) or when its level is more than one
                    // above the current tile, and then gets current level plus one.
                    if ((t.GetComponent<MrJack_MapUnit>()._stepLevel == 100) || (t.GetComponent<MrJack_MapUnit>()._stepLevel - mapPosition.GetComponent<MrJack_MapUnit>()._stepLevel > 1))
                    {
                        mapPositionQueue.Enqueue(t);
                        t.GetComponent<MrJack_MapUnit>()._stepLevel = mapPosition.GetComponent<MrJack_MapUnit>()._stepLevel + 1;
                    }
                }
            }
            // Dequeue after expansion and recurse, so each call handles one tile.
            mapPositionQueue.Dequeue();
            executeTimes++;
            SprayStepLevelForMapUnit(mapPositionQueue, goodlayPositon, executeTimes);
        }
    }

    private void ResetAllStepLevel()
    {
        foreach (Transform t in MrJack_GameDefaultManager._mapTrans)
        {
            // 100 marks a tile as not yet reached.
            t.GetComponent<MrJack_MapUnit>()._stepLevel = 100;
        }
    }

    private void RecallSteps(Queue<Transform> recallStepsQueue)
    {
        // Backward walk from Goodley's tile along tiles one level lower; it ends when the level-0
        // tile of this piece reaches the head of the queue.
        MrJack_MapUnit mapPosition = recallStepsQueue.Peek().GetComponent<MrJack_MapUnit>();

        // Lower levels are always queued behind higher ones, so every tile at levels 1 to 3 has
        // been handled before the level-0 tile comes up.
        if (mapPosition._stepLevel == 0)
        {
            SendGoodlayCallMessage(false);
            return;
        }

        foreach (Transform t in mapPosition.neighborsList)
        {
            MrJack_MapUnit singleMapUnitPosition = t.GetComponent<MrJack_MapUnit>();
            // In cube coordinates, neighbouring hexes differ by 2 in summed absolute difference;
            // e.g. (1,-1,0) and (0,0,0) give 1+1+0 = 2.
            if (singleMapUnitPosition._stepLevel + 1 == mapPosition._stepLevel && (Mathf.Abs(singleMapUnitPosition.mapUnitXYZ.x - mapPosition.mapUnitXYZ.x) + Mathf.Abs(singleMapUnitPosition.mapUnitXYZ.y - mapPosition.mapUnitXYZ.y) + Mathf.Abs(singleMapUnitPosition.mapUnitXYZ.z - mapPosition.mapUnitXYZ.z) == 2))
            {
                recallStepsQueue.Enqueue(t);
            }
        }

        // The queue head is still the current tile, since it is removed below, so this tests
        // whether a role stands on the current tile.
        MrJack_MapUnit peekMapUnit = recallStepsQueue.Peek().GetComponent<MrJack_MapUnit>();
        // Tiles are recorded only within the allowed move count; e.g. Goodley at level 5 with
        // _totalSteps 2 records levels 2 and 1 only, and an occupied tile is recorded but not lit.
        if (mapPosition._stepLevel == 3 && MrJack_GameDefaultManager.Instance._totalSteps >= 3)
        {
            _hexAStar._thirdSteps.Add(mapPosition.transform);
            _hexAStar.chess = this.gameObject;
            if (!highLightsForGoodlayCallRole.Contains(mapPosition._mapNumber) && peekMapUnit._standOnRole == null)
            {

                highLightsForGoodlayCallRole.Add(mapPosition._mapNumber);
            }
        }
        else if (mapPosition._stepLevel == 2 && MrJack_GameDefaultManager.Instance._totalSteps >= 2)
        {
            _hexAStar._secondSteps.Add(mapPosition.transform);
            _hexAStar.chess = this.gameObject;
            if (!highLightsForGoodlayCallRole.Contains(mapPosition._mapNumber) && peekMapUnit._standOnRole == null)
            {
                highLightsForGoodlayCallRole.Add(mapPosition._mapNumber);
            }
        }
        else if (mapPosition._stepLevel == 1 && MrJack_GameDefaultManager.Instance._totalSteps >= 1)
        {
            _hexAStar._firstSteps.Add(mapPosition.transform);
            _hexAStar.chess = this.gameObject;
            if (!highLightsForGoodlayCallRole.Contains(mapPosition._mapNumber) && peekMapUnit._standOnRole == null)
            {
                highLightsForGoodlayCallRole.Add(mapPosition._mapNumber);
            }
        }
        recallStepsQueue.Dequeue();
        RecallSteps(recallStepsQueue);
    }
    #endregion

    #region 搜寻路线的cs文件
    public void SendSearchRouteMessage()
    {
        JsonData jsonData = new JsonData();
        // The room message names the action and the moving piece by its enum value.
        jsonData["action"] = "search_route";
        jsonData["move_chess"] = (int)chessUnitKind;
        if (chessUnitKind == ChessUnitKind.Inspector_Lestrade || chessUnitKind == ChessUnitKind.Jeremy_Bert ||
                chessUnitKind == ChessUnitKind.John_H_Watson || chessUnitKind == ChessUnitKind.John_Smith ||
                chessUnitKind == ChessUnitKind.Miss_Stealthy || chessUnitKind == ChessUnitKind.Sergeant_Goodley ||
                chessUnitKind == ChessUnitKind.Sherlock_Holmes || chessUnitKind == ChessUnitKind.Sir_William_Gull)
        {
            // A detective player always gets the detective form; the Jack player moving Jack's own
            // piece after day 1 gets the cockroach form; other cases are normal.
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
            {
                jsonData["route_form"] = (int)RouteForm.detective;
            }
            else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack && chessUnitKind == MrJack_GameDefaultManager.Instance._jackChessUnitKind
                && MrJack_GameDefaultManager.Instance.CurrentDay > 1)
            {
                jsonData["route_form"] = (int)RouteForm.cockroach;
            }
            else
            {
                jsonData["route_form"] = (int)RouteForm.normal;
            }
            jsonData["chess_kind"] = "person";
        }
        else
        {
            jsonData["chess_kind"] = "thing";
            jsonData["route_form"] = (int)RouteForm.normal;
        }
        jsonData["from_type"] = "app";
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }

    public void SyncRoute(RouteForm routeForm, string chessKind)
    {
        // Once a person's route arrives, the piece is locked so it cannot be reselected.
        if (_interactable && chessKind == "person")
        {
            _interactable = false;
        }

        Transform _mapTrans = MrJack_GameDefaultManager._mapTrans;
        _hexAStar = new MrJack_HexAStar(routeForm)
        {
            chess = this.gameObject,
            map_trans = _mapTrans
        };

        // Watson's exposed tiles lose their highlight before his new route is searched.
        if (chessUnitKind == ChessUnitKind.John_H_Watson)
        {
            foreach (Transform hexItem in MrJack_GameDefaultManager.Instance._John_H_WastonExposeList)
            {
                _hexAStar.ClearHighlightImage(hexItem, hexItem.GetComponent<MrJack_MapUnit>());
            }
        }

        _hexAStar.SearchRoute();

    }
    #endregion

    private void SendGullexchangeMessage()
    {
        JsonData jsonData = new JsonData();
        jsonData["action"] = "gull_exchange";
        jsonData["move_chess"] = (int)chessUnitKind;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }

    private void SendGoodlayCallMessage(bool toClose)
    {
        JsonData jsonData = new JsonData();
        jsonData["action"] = "light_goodlay_call";
        jsonData["move_chess"] = (int)chessUnitKind;
        // Steps is an object keyed "0", "1" and so on; e.g. highlights [12, 7] become
        // {"0":12,"1":7}, and it is set to null when closing or empty.
        jsonData["steps"] = new JsonData();
        if (toClose)
        {
            jsonData["steps"] = null;
        }
        else
        {
            for (int i = 0; i < highLightsForGoodlayCallRole.Count; i++)
            {
                jsonData["steps"][i.ToString()] = highLightsForGoodlayCallRole[i];
            }
            if (highLightsForGoodlayCallRole.Count == 0)
            {
                jsonData["steps"] = null;
            }
        }

        // The three step lists are null unless filled; the close path never reads _hexAStar, which
        // may hold older data there.
        jsonData["first_steps"] = null;
        jsonData["second_steps"] = null;
        jsonData["third_steps"] = null;
        if (!toClose)
        {
            if (_hexAStar._firstSteps.Count != 0)
            {
                jsonData["first_steps"] = new JsonData();
                for (int i = 0; i < _hexAStar._firstSteps.Count; i++)
                {
                    jsonData["first_steps"][i.ToString()] = _hexAStar._firstSteps[i].GetComponent<MrJack_MapUnit>()._mapNumber;
                }
            }
            if (_hexAStar._secondSteps.Count != 0)
            {
                jsonData["second_steps"] = new JsonData();
                for (int i = 0; i < _hexAStar._secondSteps.Count; i++)
                {
                    jsonData["second_steps"][i.ToString()] = _hexAStar._secondSteps[i].GetComponent<MrJack_MapUnit>()._mapNumber;
                }
            }
            if (_hexAStar._thirdSteps.Count != 0)
            {
                jsonData["third_steps"] = new JsonData();
                for (int i = 0; i < _hexAStar._thirdSteps.Count; i++)
                {
                    jsonData["third_steps"][i.ToString()] = _hexAStar._thirdSteps[i].GetComponent<MrJack_MapUnit>()._mapNumber;
                }
            }
        }

        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }

    public void SyncLight(List<int> highLights, Transform movechess)
    {
        // The moved piece's HexAStar is borrowed so the highlights draw for that piece.
        _hexAStar = movechess.GetComponent<MrJack_ChessUnit>()._hexAStar;
        _hexAStar.chess = movechess.gameObject;
        foreach (int index in highLights)
        {
            // Each number is used as a child index of the map root, so map numbers must match
            // child order.
            _hexAStar.HighlightImage(MrJack_GameDefaultManager._mapTrans.GetChild(index), MrJack_GameDefaultManager._mapTrans.GetChild(index).GetComponent<MrJack_MapUnit>());
        }
    }

    /// <summary>
    /// 棋子动画序列
    /// </summary>
    public void PlayChessScaleAnimation(bool interactable)
    {
        if (interactable)
        {
            if (chessUnitKind == ChessUnitKind.Inspector_Lestrade || chessUnitKind == ChessUnitKind.Jeremy_Bert ||
                chessUnitKind == ChessUnitKind.John_H_Watson || chessUnitKind == ChessUnitKind.John_Smith ||
                chessUnitKind == ChessUnitKind.Miss_Stealthy || chessUnitKind == ChessUnitKind.Sergeant_Goodley ||
                    chessUnitKind == ChessUnitKind.Sherlock_Holmes || chessUnitKind == ChessUnitKind.Sir_William_Gull)
            {
                // Persons pulse to 1.3 times scale over 0.7 seconds, looping until paused.
                _scaleTweener = transform.DOScale(new Vector3(1, 1, 0) * 1.3f, 0.7f);
                _scaleTweener.SetLoops(-1);
            }
        }
        else
        {
            // Turning off always eases back to normal scale, and pauses the loop only if one was
            // started.
            transform.DOScale(Vector3.one, 0.7f);
            if (_scaleTweener != null)
            {
                _scaleTweener.Pause();
            }

        }
    }

    /// <summary>
    /// Set only by the person branch above, so it can be null.
    /// </summary>
    private Tweener _scaleTweener;

    /// <summary>
    /// Shared by every piece: the last piece whose click was accepted.
    /// </summary>
    public static MrJack_ChessUnit _selectedChess;
}
