/*
 * Handles one cell of the hex board: clicking it turns a pending piece move into a network
 * message, and applying a received message animates the piece and updates board and turn state. A
 * click goes through WhetherDetectiveCheckIdentity or MapUnitOnClick, which find the piece's
 * current cell and send a move_chess message tagged person or thing. SyncMove applies such a
 * message: it resolves the piece and its start cell, rebuilds the cell path from the piece's
 * _hexAStar step layers for persons, and starts a DOTween animation whose end calls
 * ChessEndChoose. ChessEndChoose moves the occupant references from the start cell to this one,
 * runs the moved piece's follow-up through flags on MrJack_GameDefaultManager.Instance, and hands
 * control back with EndMessageExcute. movedChess must be set before startTransform can be found,
 * and startTransform must be set before any path or animation work; it is cleared again when each
 * move completes.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attached to each board cell. All cells share one parent, which FindStartTransform and
/// MapNumberToTransform scan as the whole board, so every sibling must carry this component.
/// </summary>
public class MrJack_MapUnit : MonoBehaviour
{
    /// <summary>
    /// RoleMove gives Well cells special handling when two consecutive cells on the path are both
    /// Well.
    /// </summary>
    public MapUnitKind mapUnitKind;
    /// <summary>
    /// Board coordinate of the cell. It is matched against a piece's chessUnitXYZ to find where the
    /// piece stands, and ChessEndChoose copies it onto a piece that arrives here.
    /// </summary>
    public Vector3    mapUnitXYZ;
    /// <summary>
    /// Piece to be moved onto this cell. SyncMove overwrites it from the message, and every click
    /// and move path dereferences it.
    /// </summary>
    public GameObject movedChess;
    /// <summary>
    /// Cell the moving piece occupies before the move. FindStartTransform fills it lazily, and
    /// ChessEndChoose resets it to null, so each move looks it up afresh.
    /// </summary>
    public Transform  startTransform;
    public List<Transform> neighborsList;
    /// <summary>
    /// Role piece standing on this cell. It is set when a role finishes moving here and cleared on
    /// the cell the role left; the detective's identity check reads it.
    /// </summary>
    public GameObject _standOnRole;
    /// <summary>
    /// Non-role object on this cell. For police boards it is the board object already placed on
    /// this cell, which ObjectMove fades in and ChessEndChoose gives the moved board's kind.
    /// </summary>
    public GameObject _putOnObject;
    public bool       _isSeached;
    /// <summary>
    /// Copied from the moving piece each time a path or step count is needed, so it always reflects
    /// the piece currently being moved.
    /// </summary>
    public MrJack_HexAStar _hexAStar;
    public Transform    _parentStep;
    /// <summary>
    /// Initial _stepLevel, also reused as the sibling index Watson is moved to after his move.
    /// </summary>
    public const int    DEFAULT_STEP_LEVEL = 100;
    public int          _stepLevel;
    /// <summary>
    /// Cell id sent as target_position in network messages and used to map path numbers back to
    /// cells.
    /// </summary>
    public int          _mapNumber;
    /// <summary>
    /// Seconds per animation segment in RoleMove; sound cues and inserted tweens are timed as
    /// multiples of it.
    /// </summary>
    float  animationTime = 0.5f;
    /// <summary>
    /// Cells from FindMovingWay in travel order, without the start cell; RoleMove walks them.
    /// </summary>
    private List<Transform>  _movingWay;
    private MrJack_MoveChessCommand _moveChessCommand;
    /// <summary>
    /// Role the detective confirmed for an identity check. While it is non-null, a completed move
    /// sends catch_jack instead of running the normal follow-up.
    /// </summary>
    public GameObject defaultRole;



    void Awake()
    {
        // Every cell starts at DEFAULT_STEP_LEVEL; nothing else in this class changes it.
        _stepLevel = DEFAULT_STEP_LEVEL;
    }

	void Start()
	{
        Image img = GetComponent<Image>();
        if (img != null)
        {
            // Pixels of the cell image with alpha below 0.1 do not take clicks, so overlapping hex
            // sprites only respond inside their visible shape.
            img.alphaHitTestMinimumThreshold = 0.1f;
        }

        // Requires a Button on the same object.
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(delegate {
            // The start cell is filled in only when a piece is pending; with no movedChess both
            // values are passed on as they are.
            if (startTransform == null)
            {
                if(movedChess != null)
                {
                    FindStartTransform();
                }
            }

            MrJack_Map map = MrJack_GameDefaultManager.Instance._mapScript;
            
            // Execution goes to the map's command manager, with the piece, its current cell and
            // this cell as the destination.
            _moveChessCommand = new MrJack_MoveChessCommand(movedChess,startTransform,transform);
            map._commandManager.ExecuteCommand(_moveChessCommand);
        });
	}

    /// <summary>
    /// Sends this cell as the destination of movedChess to the room. The animation and board
    /// updates are done separately, by SyncMove when a move_chess message is applied.
    /// </summary>
    public void MapUnitOnClick()
    {

        // Nothing to move: no highlight is cleared and no message is sent.
        if (movedChess == null)
        {
            return;
        }

        // Route highlights from the previous selection are cleared before anything is sent.
        MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);

        ChessUnitKind movedChessKind = movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;

        // Cancel is disabled for the pieces that may move in the current mode: the seven
        // non-Goodley roles while Goodley's call is active, otherwise caps, lights and police
        // boards. A Goodley move never disables it here.
        if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            if(movedChessKind == ChessUnitKind.Inspector_Lestrade || movedChessKind == ChessUnitKind.Jeremy_Bert
                || movedChessKind == ChessUnitKind.John_H_Watson || movedChessKind == ChessUnitKind.John_Smith
                || movedChessKind == ChessUnitKind.Miss_Stealthy || movedChessKind == ChessUnitKind.Sherlock_Holmes
                || movedChessKind == ChessUnitKind.Sir_William_Gull)
            {
                MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
            }
        }
        else
        {
            if (movedChessKind == ChessUnitKind.cap0 || movedChessKind == ChessUnitKind.cap1
                || movedChessKind == ChessUnitKind.light1 || movedChessKind == ChessUnitKind.light2
                || movedChessKind == ChessUnitKind.light3 || movedChessKind == ChessUnitKind.light4
                || movedChessKind == ChessUnitKind.light5 || movedChessKind == ChessUnitKind.light6
                || movedChessKind == ChessUnitKind.PoliceBoardA || movedChessKind == ChessUnitKind.PoliceBoardB)
            {
                MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
            }
        }


        // movedChess is non-null past the early return, so this block runs on every call that
        // reaches it.
        if (movedChess || MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
        {
            if (startTransform == null)
            {
                FindStartTransform();
            }

            // All eight roles, Goodley included, send a person message only while PanelMask is
            // hidden; with the mask shown a role click sends nothing. Every other piece sends a
            // thing message whether or not the mask is shown.
            if(movedChessKind == ChessUnitKind.Inspector_Lestrade || movedChessKind == ChessUnitKind.Jeremy_Bert
                || movedChessKind == ChessUnitKind.John_H_Watson || movedChessKind == ChessUnitKind.John_Smith
                || movedChessKind == ChessUnitKind.Miss_Stealthy || movedChessKind == ChessUnitKind.Sergeant_Goodley
                || movedChessKind == ChessUnitKind.Sherlock_Holmes || movedChessKind == ChessUnitKind.Sir_William_Gull)
            {
                if (!MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
                {
                    // The flag tells receivers whether this move is charged against Goodley's
                    // shared step budget. The value 1 also adds the step count to the message.
                    if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
                    {
                        SendMovingStatusMessage(1);
                    }
                    else
                    {
                        SendMovingStatusMessage(0);
                    }
                }
            }
            else
            {
                SendMovingStatusMessage();
            }
        }
    }

    /// <summary>
    /// Runs right after the move animation starts, not after it ends. Outside Goodley's call, or
    /// once its step budget is used up, every piece stops blinking and loses interactability. While
    /// steps remain, the called roles stay selectable for more moves.
    /// </summary>
    void AfterMove()
    {
        if(MrJack_GameDefaultManager.Instance.GoodlayCallRole == false || MrJack_GameDefaultManager.Instance._totalSteps <= 0)
        {
            foreach (Transform trans in MrJack_GameDefaultManager._chessTrans)
            {
                trans.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
                trans.GetComponent<MrJack_ChessUnit>()._interactable = false;
            }
        }
       
        MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
    }

    /// <summary>
    /// Animates a non-role piece onto this cell and calls ChessEndChoose when the tween completes.
    /// </summary>
    void ObjectMove(ChessUnitKind movedChessKind)
    {        
        MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move);

        // Both caps are moved to sibling index 0, first among the pieces and so drawn beneath the
        // others; cap1 ends up first because it is moved last. Children named cap0 and cap1 must
        // exist.
        if (movedChessKind == ChessUnitKind.cap0 || movedChessKind == ChessUnitKind.cap1)
        {
            Transform capTran0 = MrJack_GameDefaultManager._chessTrans.Find("cap0");
            capTran0.SetSiblingIndex(0);
            Transform capTran1 = MrJack_GameDefaultManager._chessTrans.Find("cap1");
            capTran1.SetSiblingIndex(0);
        }

        // A police board does not travel. The moved board fades out over one second and is hidden,
        // then this cell's own _putOnObject is shown and faded in, so _putOnObject must be set on
        // the destination. ChessEndChoose runs only after both fades.
        if (movedChessKind == ChessUnitKind.PoliceBoardA || movedChessKind == ChessUnitKind.PoliceBoardB)
        {
            movedChess.GetComponent<Image>().DOFade(0, 1).SetEase(Ease.OutBack).OnComplete(delegate {

                movedChess.gameObject.SetActive(false);
                _putOnObject.SetActive(true);
                _putOnObject.GetComponent<Image>().DOFade(1, 1).SetEase(Ease.OutBack).OnComplete(delegate {
                    ChessEndChoose();
                });
            });

            // Highlights are cleared at once, while the fades are still running.
            MrJack_HexAStar.ClearHighlightImage(MrJack_GameDefaultManager._routeTrans);
        }
        else
        {
            // Other objects slide for one second to this cell's localPosition, taken as a position
            // in the piece's own parent space.
            var tweener = movedChess.transform.DOLocalMove(transform.localPosition, 1, false);
            tweener.OnComplete(ChessEndChoose);
        }
    }

    /// <summary>
    /// Builds one DOTween sequence along _movingWay, so SyncMove must have set startTransform and
    /// _movingWay first. Ordinary cells get one appended move of animationTime each. A pair of
    /// consecutive Well cells is shown as shrinking into the first and growing out of the second,
    /// through each well's point offset by 0.475 on x and y.
    /// </summary>
    void RoleMove()
    {
        // Moved to the last sibling so the piece is drawn above the others during the walk.
        movedChess.transform.SetAsLastSibling();

        Sequence mySequence = DOTween.Sequence();

        // When the piece starts on a Well and the first step is also a Well, it shrinks to scale 0
        // while sliding to the start well's offset point; both tweens start at time 0.
        if (startTransform.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well
            && _movingWay[0].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well)
        {
            mySequence.Append(movedChess.transform.DOScale(0,animationTime));
            mySequence.Insert(0,movedChess.transform.DOLocalMove(new Vector3(startTransform.localPosition.x + 0.475f, startTransform.localPosition.y + 0.475f, startTransform.localPosition.z), animationTime, false));
        }
        // Each step takes one of three cases. Example with animationTime 0.5, a start that is not
        // a Well, and a path of Well A then Well B: i = 0 takes the first case (move onto A 0–0.5
        // s, sound at 0.4 s, shrink while sliding to A's offset 0.5–1.0 s). i = 1 takes the second
        // (slide to B's offset 1.0–1.5 s, grow 1.5–2.0 s with the move onto B inserted at 1.5 s,
        // sound at 1.9 s).
        for (int i=0; i<_movingWay.Count;i++)
        {
            // Entering a Well whose next cell is also a Well. The i != Count-1 test keeps i+1 in
            // range before the next cell is read.
            if (_movingWay[i].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well 
                && i != _movingWay.Count-1 
                && _movingWay[i+1].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well)
            {
                mySequence.Append(movedChess.transform.DOLocalMove(_movingWay[i].localPosition, animationTime, false));
                // Sound cue 0.8 of the way into segment i, timed as if every earlier step took
                // exactly one animationTime.
                mySequence.InsertCallback((i + 0.8f) * animationTime, delegate { MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move); });
                mySequence.Append(movedChess.transform.DOScale(0, animationTime));
                mySequence.Insert((i + 1) * animationTime, movedChess.transform.DOLocalMove(new Vector3(_movingWay[i].localPosition.x + 0.475f, _movingWay[i].localPosition.y + 0.475f, _movingWay[i].position.z), animationTime, false));
            }
            else if((_movingWay[i].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well
                &&  i != 0
                &&  _movingWay[i-1].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well)
                || ((startTransform.GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well
                &&   _movingWay[0].GetComponent<MrJack_MapUnit>().mapUnitKind == MapUnitKind.Well
                &&   i <= 0)))
            {
                // Leaving a Well whose previous path cell was also a Well, or, when i is 0, whose
                // start cell was a Well. The piece appears at the offset point and grows back to
                // scale 1 while moving onto the cell.
                mySequence.Append(movedChess.transform.DOLocalMove(new Vector3(_movingWay[i].localPosition.x + 0.475f, _movingWay[i].localPosition.y + 0.475f, _movingWay[i].localPosition.z), animationTime, false));
                mySequence.Append(movedChess.transform.DOScale(1, animationTime));
                mySequence.Insert((i + 2) * animationTime, movedChess.transform.DOLocalMove(_movingWay[i].localPosition, animationTime, false));
                mySequence.InsertCallback((i + 2.8f) * animationTime, delegate { MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move); });
            }
            else
            {
                // Ordinary step: a single move onto the cell with its sound cue.
                mySequence.Append(movedChess.transform.DOLocalMove(_movingWay[i].localPosition, animationTime, false));
                mySequence.InsertCallback((i + 0.8f) * animationTime, delegate { MrJack_SoundManager.instance.PlayExfSound(MrJack_SoundType.chess_move); });
            }
        }

        // ChessEndChoose runs after the last tween, so occupancy and turn state change only once
        // the walk has been shown.
        mySequence.AppendCallback(ChessEndChoose);
    }

    /// <summary>
    /// Hides the child named highlight_img by setting its alpha to 0; a cell without that child is
    /// left alone.
    /// </summary>
    void ClearHighlightImage(Transform child)
    {
        Transform highlightTran = child.transform.Find("highlight_img");
        if (highlightTran != null)
        {
            Image highlight_img = highlightTran.GetComponent<Image>();
            highlight_img.color = new Color(255, 182, 182, 0);
        }
    }

    /// <summary>
    /// Completes a move onto this destination cell. It transfers occupancy, then either reports a
    /// detective catch or runs the moved piece's follow-up. Every path, including each early
    /// return, ends with exactly one EndMessageExcute call.
    /// </summary>
    void ChessEndChoose()
    {
        ChessUnitKind movedChessKind = movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;

        // Roles move their _standOnRole reference from the start cell to this one and record this
        // cell's coordinate and transform on the piece; startTransform must still be set here.
        if(movedChessKind == ChessUnitKind.Inspector_Lestrade || movedChessKind == ChessUnitKind.Jeremy_Bert
            || movedChessKind == ChessUnitKind.John_H_Watson || movedChessKind == ChessUnitKind.John_Smith
            || movedChessKind == ChessUnitKind.Miss_Stealthy || movedChessKind == ChessUnitKind.Sergeant_Goodley
            || movedChessKind == ChessUnitKind.Sherlock_Holmes || movedChessKind == ChessUnitKind.Sir_William_Gull)
        {
            _standOnRole = movedChess;
            startTransform.GetComponent<MrJack_MapUnit>()._standOnRole = null;

            movedChess.GetComponent<MrJack_ChessUnit>().chessUnitXYZ = GetComponent<MrJack_MapUnit>().mapUnitXYZ;
            movedChess.GetComponent<MrJack_ChessUnit>()._standAtMapTransform = transform;
        }
        else if(movedChessKind == ChessUnitKind.PoliceBoardA || movedChessKind == ChessUnitKind.PoliceBoardB)
        {
            // Police boards swap identity instead of position: the object shown on this cell takes
            // the moved board's kind, and the hidden board becomes PoliceBoardEmpty. Neither
            // piece's coordinate is changed.
            _putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind = movedChessKind;
            movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind = ChessUnitKind.PoliceBoardEmpty;

        }
        else
        {
            // Other objects make the same transfer through _putOnObject.
            _putOnObject = movedChess;
            startTransform.GetComponent<MrJack_MapUnit>()._putOnObject = null;

            movedChess.GetComponent<MrJack_ChessUnit>().chessUnitXYZ = GetComponent<MrJack_MapUnit>().mapUnitXYZ;
            movedChess.GetComponent<MrJack_ChessUnit>()._standAtMapTransform = transform;
        }

        // Cleared so the next click or message finds the piece's new cell through
        // FindStartTransform.
        startTransform = null;

        // A confirmed identity check takes over the end of the move. catch_jack is sent for the
        // chosen role, and nothing from the switch below runs. defaultRole is not reset here.
        if (defaultRole != null)
        {
            ChessUnitKind defaultRole_chessUnitKind = defaultRole.GetComponent<MrJack_ChessUnit>().chessUnitKind;

            SendCatchJackMessage(defaultRole_chessUnitKind);
            MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
            return;
        }
        else
        {
            // After a called Watson moves, the map redraws his view using the stored angle.
            if (MrJack_GameDefaultManager.Instance.GoodlayCallRole && movedChessKind == ChessUnitKind.John_H_Watson)
            {
                MrJack_GameDefaultManager.Instance._mapScript.RedrawWatsonAngle(MrJack_GameDefaultManager.Instance._John_H_WastonAngle);
            }

            // With PanelMask shown, a move inside Goodley's call ends the call at once. Otherwise
            // only Holmes and Watson go on to the follow-up below; every other piece ends here.
            if (MrJack_PanelMainUIController.Instance.PanelMask.activeSelf)
            {
                if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
                {
                    MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
                    MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
                    return;
                }
                else if(movedChessKind != ChessUnitKind.Sherlock_Holmes && movedChessKind != ChessUnitKind.John_H_Watson)
                {
                    MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
                    return;
                }
            }
        }

        // Follow-up chosen by the moved piece outside Goodley's call. When _usingSkillFirst is
        // false, a role's move enables and blinks the pieces it may act on next. Moving one of
        // those objects sets _usingSkillFirst to true.
        if (!MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            switch (movedChessKind)
            {
                // Holmes has no follow-up beyond the final EndMessageExcute.
                case ChessUnitKind.Sherlock_Holmes:
                  
                    break;

                case ChessUnitKind.John_H_Watson:
                  
                    // Watson shows his rotation control and is raised to sibling index
                    // DEFAULT_STEP_LEVEL.
                    movedChess.transform.Find("RotateAngle").gameObject.SetActive(true);
                    movedChess.transform.SetSiblingIndex(DEFAULT_STEP_LEVEL);
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();

                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;

                    // His skill counts as used only when JohnEndChangeAngle fires, which removes
                    // this subscription again.
                    MrJack_JohnRotateAngle._johnChangeAngle += JohnEndChangeAngle;
                    break;

                case ChessUnitKind.Sergeant_Goodley:

                    // Loop pattern shared by the role cases below. i-- makes the next pass look at
                    // slot i again, which matters when the matched child has been moved to the end
                    // of the list, as Jeremy_Bert's case does. The countdown from the starting
                    // child count ends the loop after that many passes, whatever happens to i.
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        var goodleyTranNums = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (goodleyTranNums == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit goodleyUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                            switch (goodleyUnit.chessUnitKind)
                            {
                                case ChessUnitKind.Sherlock_Holmes:
                                case ChessUnitKind.John_H_Watson:
                                case ChessUnitKind.John_Smith:
                                case ChessUnitKind.Inspector_Lestrade:
                                case ChessUnitKind.Miss_Stealthy:
                                case ChessUnitKind.Sir_William_Gull:
                                case ChessUnitKind.Jeremy_Bert:
                                    goodleyUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    goodleyUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                    // Enabling any role starts Goodley's call, so later moves of
                                    // those roles go through the step-budget branch.
                                    MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;
                                    i--;
                                    break;

                                default:
                                    break;
                            }
                            goodleyTranNums--;
                        }
                    }

                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    break;

                case ChessUnitKind.John_Smith:

                    // Enables and blinks the six lights as the next pieces to move.
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {

                        int johnTranNums = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (johnTranNums == 0)
                            {
                                break;
                            }
                            MrJack_ChessUnit johnUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                            switch (johnUnit.chessUnitKind)
                            {
                                case ChessUnitKind.light1:
                                case ChessUnitKind.light2:
                                case ChessUnitKind.light3:
                                case ChessUnitKind.light4:
                                case ChessUnitKind.light5:
                                case ChessUnitKind.light6:
                                    johnUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    johnUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                    i--;
                                    break;
                            }
                            johnTranNums--;
                        }
                    }

                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    break;

                case ChessUnitKind.Inspector_Lestrade:

                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        int lestradeTranNums = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (lestradeTranNums == 0)
                            {
                                break;
                            }

                            MrJack_ChessUnit lestradeUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                            switch (lestradeUnit.chessUnitKind)
                            {
                                case ChessUnitKind.PoliceBoardA:
                                case ChessUnitKind.PoliceBoardB:
                                    // Only police boards that are still active can be chosen; a
                                    // board hidden by an earlier swap is skipped.
                                    if (lestradeUnit.gameObject.activeSelf)
                                    {

                                        lestradeUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                        lestradeUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                        i--;
                                    }
                                    break;
                            }
                            lestradeTranNums--;
                        }
                    }

                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    break;

                // Miss Stealthy's move counts as both her move and her skill.
                case ChessUnitKind.Miss_Stealthy:
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;

                case ChessUnitKind.Sir_William_Gull:
                    // Gull's move also marks the move and the skill as done, and sets
                    // _usingSkillFirst.
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;

                case ChessUnitKind.Jeremy_Bert:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        // Example: children [A, cap0, B, cap1], count 4. Pass i = 1 finds cap0 and
                        // moves it last, giving [A, B, cap1, cap0]. i stays at 1 and finds B. Pass
                        // i = 2 finds cap1 and moves it last, and the count reaches 0, leaving
                        // both caps blinking.
                        int bertTranNums = MrJack_GameDefaultManager._chessTrans.childCount;
                        for (int i = 0; i < MrJack_GameDefaultManager._chessTrans.childCount; i++)
                        {
                            if (bertTranNums == 0)
                            {
                                break;
                            }
                            MrJack_ChessUnit bertUnit = MrJack_GameDefaultManager._chessTrans.GetChild(i).GetComponent<MrJack_ChessUnit>();
                            switch (bertUnit.chessUnitKind)
                            {
                                case ChessUnitKind.cap0:
                                case ChessUnitKind.cap1:
                                    bertUnit.GetComponent<MrJack_ChessUnit>()._interactable = true;
                                    bertUnit.GetComponent<MrJack_ChessUnit>().ChessIconStartBlink();
                                    // Moving the matched cap to the end shifts the next child into
                                    // slot i, which the i-- then re-examines.
                                    bertUnit.transform.SetAsLastSibling();
                                    i--;
                                    break;
                            }
                            bertTranNums--;
                        }
                    }

                    MrJack_GameDefaultManager.Instance.RoleChessAlreadyMoved = true;
                    MrJack_GameDefaultManager.Instance._mapScript.CancelBtnEnable();
                    break;

                // Moving a light, a cap or a police board completes the action, so
                // _usingSkillFirst and RoleSkillAlreadyUsed are set.
                case ChessUnitKind.light1:
                case ChessUnitKind.light2:
                case ChessUnitKind.light3:
                case ChessUnitKind.light4:
                case ChessUnitKind.light5:
                case ChessUnitKind.light6:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;

                case ChessUnitKind.cap0:
                case ChessUnitKind.cap1:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;

                case ChessUnitKind.PoliceBoardA:
                case ChessUnitKind.PoliceBoardB:
                case ChessUnitKind.PoliceBoardEmpty:
                    if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                    {
                        MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                    }
                    MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
                    break;
            }
        }
        else
        {
            // Inside Goodley's call, FindMovingWay has already charged this move to _totalSteps
            // before the animation. Example: from a budget of 3, a two-step move leaves 1 and
            // nothing happens here. A following one-step move reaches 0, so every enabled piece is
            // disabled, the call ends and the budget is reset to 3 for the next call.
            if(MrJack_GameDefaultManager.Instance._totalSteps == 0)
            {
                foreach (Transform trans in MrJack_GameDefaultManager._chessTrans)
                {
                    if (trans.GetComponent<MrJack_ChessUnit>()._interactable)
                    {
                        trans.GetComponent<MrJack_ChessUnit>()._interactable = false;
                        trans.GetComponent<MrJack_ChessUnit>().ChessIconStopBlink();
                    }
                }

                if (!MrJack_GameDefaultManager.Instance._usingSkillFirst)
                {
                    MrJack_GameDefaultManager.Instance._usingSkillFirst = true;
                }

                MrJack_GameDefaultManager.Instance.GoodlayCallRole = false;
                MrJack_GameDefaultManager.Instance._totalSteps = 3;
                MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
            }
        }
        // Reached by every path that did not return earlier.
        MrJack_GameDefaultManager.Instance._mapScript.EndMessageExcute();
    }

    /// <summary>
    /// Static handler for Watson's angle change. It marks the skill used and unsubscribes itself,
    /// so it runs once for each subscription made in ChessEndChoose.
    /// </summary>
    public static void JohnEndChangeAngle()
    {
        MrJack_GameDefaultManager.Instance.RoleSkillAlreadyUsed = true;
        MrJack_JohnRotateAngle._johnChangeAngle -= JohnEndChangeAngle;
    }

    /// <summary>
    /// Scans all sibling cells for the one whose mapUnitXYZ equals the piece's chessUnitXYZ. There
    /// is no break, so the last match wins; with no match, startTransform keeps its previous value.
    /// </summary>
    void FindStartTransform()
    {
        foreach (Transform trans in transform.parent)
        {
            if (trans.GetComponent<MrJack_MapUnit>().mapUnitXYZ == movedChess.GetComponent<MrJack_ChessUnit>().chessUnitXYZ)
            {
                startTransform = trans;
            }
        }
    }

    /// <summary>
    /// Rebuilds a path to this cell from the step layers of the piece's _hexAStar. If this cell is
    /// in layer n, it picks cells from layers 1 to n-1 so that each one is in the next one's
    /// neighbor list, taking the first such chain in list order. The fourth layer is searched only
    /// for Miss_Stealthy, and a cell found in no searched layer gives an empty list.
    /// </summary>
    List<Transform> FindMovingWay()
    {
        List<Transform> movingWay = new List<Transform>();
        _hexAStar = movedChess.GetComponent<MrJack_ChessUnit>()._hexAStar;

        bool mapUnitFound = false;

        // A cell in the first layer is a one-cell path.
        foreach (Transform firstStepTrans in _hexAStar._firstSteps)
        {
            if (firstStepTrans == transform)
            {
                movingWay.Add(firstStepTrans);
                mapUnitFound = true;
                break;
            }
        }

        if (mapUnitFound == false)
        {
            foreach (Transform secondStepTrans in _hexAStar._secondSteps)
            {
                if (secondStepTrans == transform)
                {
                    // Any first-layer cell in this cell's neighbor list completes a two-cell path.
                    // The outer break stops the scan once this cell is found, even if no neighbor
                    // matched.
                    foreach (Transform tmpTrans in _hexAStar._firstSteps)
                    {
                        if (_hexAStar.GetNeighborList(secondStepTrans.GetComponent<MrJack_MapUnit>()).Contains(tmpTrans))
                        {
                            movingWay.Add(tmpTrans);
                            movingWay.Add(secondStepTrans);
                            mapUnitFound = true;
                            break;
                        }
                    }
                    break;
                }
            }
        }

        if (mapUnitFound == false)
        {
            foreach (Transform thirdStepTrans in _hexAStar._thirdSteps)
            {
                if (thirdStepTrans == transform)
                {
                    // Tries every first and second layer pair: the second must list the first as a
                    // neighbor, and this cell must list the second.
                    foreach (Transform firstStepTrans in _hexAStar._firstSteps)
                    {
                        foreach (Transform secondStepTrans in _hexAStar._secondSteps)
                        {
                            if (_hexAStar.GetNeighborList(secondStepTrans.GetComponent<MrJack_MapUnit>()).Contains(firstStepTrans) &&
                                _hexAStar.GetNeighborList(thirdStepTrans.GetComponent<MrJack_MapUnit>()).Contains(secondStepTrans))
                            {
                                movingWay.Add(firstStepTrans);
                                movingWay.Add(secondStepTrans);
                                movingWay.Add(thirdStepTrans);
                                mapUnitFound = true;
                                break;
                            }
                        }
                        if (mapUnitFound)
                            break;
                    }
                    break;
                }
            }
        }

        if (mapUnitFound == false && movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind == ChessUnitKind.Miss_Stealthy)
        {
            foreach (Transform fourthStepTrans in _hexAStar._fourthSteps)
            {
                if (fourthStepTrans == transform)
                {
                    foreach (Transform firstStepTrans in _hexAStar._firstSteps)
                    {
                        foreach (Transform secondStepTrans in _hexAStar._secondSteps)
                        {
                            foreach (Transform thirdStepTrans in _hexAStar._thirdSteps)
                            {
                                if (_hexAStar.GetNeighborList(secondStepTrans.GetComponent<MrJack_MapUnit>()).Contains(firstStepTrans) &&
                                _hexAStar.GetNeighborList(thirdStepTrans.GetComponent<MrJack_MapUnit>()).Contains(secondStepTrans) &&
                                _hexAStar.GetNeighborList(fourthStepTrans.GetComponent<MrJack_MapUnit>()).Contains(thirdStepTrans))
                                {
                                    movingWay.Add(firstStepTrans);
                                    movingWay.Add(secondStepTrans);
                                    movingWay.Add(thirdStepTrans);
                                    movingWay.Add(fourthStepTrans);
                                    mapUnitFound = true;
                                    break;
                                }
                            }
                            if (mapUnitFound)
                            {
                                break;
                            }
                        }
                        if (mapUnitFound)
                        {
                            break;
                        }
                    }
                    break;
                }
            }
        }

        // During Goodley's call the path length is charged against the shared _totalSteps; lengths
        // 0 and 4 are not charged. Example: a cell found in _thirdSteps gives [first, second,
        // this] and takes 3 off the budget.
        if (MrJack_GameDefaultManager.Instance.GoodlayCallRole)
        {
            if (movingWay.Count == 1)
            {
                MrJack_GameDefaultManager.Instance._totalSteps -= 1;
            }

            if (movingWay.Count == 2)
            {
                MrJack_GameDefaultManager.Instance._totalSteps -= 2;
            }

            if(movingWay.Count == 3)
            {
                MrJack_GameDefaultManager.Instance._totalSteps -= 3;
            }
        }

        return movingWay;
    }

    /// <summary>
    /// Converts a path to the cells' _mapNumber values, keeping its order and length.
    /// </summary>
    int[] TransformToMapNumber(List<Transform> movingWay)
    {
        int[] numArr = new int[movingWay.Count];

        for(int i = 0; i < movingWay.Count; i ++)
        {
            numArr[i] = movingWay[i].GetComponent<MrJack_MapUnit>()._mapNumber;
        }

        return numArr;
    }

    /// <summary>
    /// Reverses TransformToMapNumber over this cell's siblings. For each number, the first cell
    /// with that _mapNumber is taken; numbers with no matching cell are dropped, so the result may
    /// be shorter than the input.
    /// </summary>
    List<Transform> MapNumberToTransform(int[] arrNum)
    {
        List<Transform> transMovingWay = new List<Transform>();

        foreach(int num in arrNum)
        {
            foreach (Transform trans in transform.parent)
            {
                if (trans.GetComponent<MrJack_MapUnit>()._mapNumber == num)
                {
                    transMovingWay.Add(trans);
                    break;
                }
            }
        }

        return transMovingWay;
    }


    #region About Message





    /// <summary>
    /// Applies a move_chess message: move_chess holds the piece kind as an int, chess_kind is
    /// person or thing, and IsGoodlayCall is 0 or 1. The piece is the first child of _chessTrans
    /// with that kind; if none matches, movedChess keeps its previous value.
    /// </summary>
    public void SyncMove(JsonData data)
    {
        foreach (Transform trans in MrJack_GameDefaultManager._chessTrans)
        {
            if ((int)trans.GetComponent<MrJack_ChessUnit>().chessUnitKind == (int)data["move_chess"])
            {
                movedChess = trans.gameObject;
                break;
            }
        }

        // Always re-run, so the start cell matches the piece's current coordinate rather than a
        // value left from an earlier click.
        FindStartTransform();

        if ((string)data["chess_kind"] == "person")
        {
            // Only persons need a path, which RoleMove reads from _movingWay.
            _movingWay = FindMovingWay();
        }

        MrJack_ChessUnit movedChessUnit = movedChess.GetComponent<MrJack_ChessUnit>();

        // The call flag is raised after FindMovingWay, so the step charge there follows the flag
        // as it stood before this message.
        if ((int)data["IsGoodlayCall"] == 1)
        {
            MrJack_GameDefaultManager.Instance.GoodlayCallRole = true;
            MrJack_GameDefaultManager.Instance._mapScript.CancelBtnUnable();
        }


        // This only starts the tween: AfterMove runs at once, and ChessEndChoose runs when the
        // animation ends.
        if ((string)data["chess_kind"] == "thing")
        {
            ObjectMove(movedChessUnit.chessUnitKind);
        }
        else
        {
            RoleMove();
        }
        AfterMove();
    }




    /// <summary>
    /// Builds the person form of move_chess. During Goodley's call it also sends movenum, the step
    /// layer of this cell for the moving piece.
    /// </summary>
    void SendMovingStatusMessage(int IsGoodlayCall)
    {
        JsonData data = new JsonData();

        data["action"] = "move_chess";
        data["target_position"] = transform.GetComponent<MrJack_MapUnit>()._mapNumber;
        data["move_chess"] = (int)movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        data["chess_kind"] = "person";

        if (IsGoodlayCall == 1)
        {
            data["IsGoodlayCall"] = 1;
            data["movenum"] = SendCurrentRoleMoveNum();
        }
        else
        {
            data["IsGoodlayCall"] = 0;
        }

        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
    }

    /// <summary>
    /// Thing form of move_chess: IsGoodlayCall is always 0, and after sending, the map's move_chess
    /// request is marked as pending.
    /// </summary>
    void SendMovingStatusMessage()
    {
        JsonData data = new JsonData();

        data["action"] = "move_chess";
        data["target_position"] = transform.GetComponent<MrJack_MapUnit>()._mapNumber;
        data["move_chess"] = (int)movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;

        data["chess_kind"] = "thing";
        data["IsGoodlayCall"] = 0;


        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);

        MrJack_GameDefaultManager.Instance._mapScript._moveChessMessageIsRequesting = true;
    }




    /// <summary>
    /// Click entry point when the detective may question a role. If a role is moved onto a cell
    /// that already holds a role and the local player is Detective, a confirmation naming that role
    /// is shown instead of moving. Otherwise the click goes straight to MapUnitOnClick.
    /// </summary>
    public void WhetherDetectiveCheckIdentity()
    {
        if (movedChess == null)
        {
            return;
        }

        ChessUnitKind movedChessKind = movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;

        if (movedChessKind == ChessUnitKind.Inspector_Lestrade || movedChessKind == ChessUnitKind.Jeremy_Bert
           || movedChessKind == ChessUnitKind.John_H_Watson || movedChessKind == ChessUnitKind.John_Smith
           || movedChessKind == ChessUnitKind.Miss_Stealthy || movedChessKind == ChessUnitKind.Sergeant_Goodley
           || movedChessKind == ChessUnitKind.Sherlock_Holmes || movedChessKind == ChessUnitKind.Sir_William_Gull)
        {
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective && _standOnRole != null)
            {
                string roleName = MrJack_GameMainLogic.ReturnChineseName(_standOnRole.GetComponent<MrJack_ChessUnit>().chessUnitKind);
                MrJack_PanelMainUIController.Instance.ShowUIConfirmWindow("你确定要检查" + roleName + "的身份吗？", null);
                // Both handlers sit on static events of UIConfirmWindowController, so they are
                // added per prompt and removed in the handlers.
                UIConfirmWindowController._confirmBtnOnClick += ConfirmBtnClick;
                UIConfirmWindowController._cancelBtnOnClick += CancelBtnClick;
            }
            else
            {
                MapUnitOnClick();
            }
        }
        else
        {
            MapUnitOnClick();
        }

    }

    /// <summary>
    /// Cancel only unsubscribes: no role is chosen and no move is sent.
    /// </summary>
    void CancelBtnClick()
    {
        UIConfirmWindowController._confirmBtnOnClick -= ConfirmBtnClick;
        UIConfirmWindowController._cancelBtnOnClick -= CancelBtnClick;
    }

    /// <summary>
    /// Confirm records the role to check, then runs the move half a second later through Invoke by
    /// method name, so MapUnitOnClick must keep that name. Only the confirm handler is removed
    /// here.
    /// </summary>
    void ConfirmBtnClick()
    {
        defaultRole = _standOnRole;
        Invoke("MapUnitOnClick", 0.5f);
        UIConfirmWindowController._confirmBtnOnClick -= ConfirmBtnClick;
    }
    /// <summary>
    /// Reports the checked role's kind to the room as catch_jack; ChessEndChoose calls it once the
    /// move onto the role's cell completes.
    /// </summary>
    void SendCatchJackMessage(ChessUnitKind defaultRole_chessUnitKind)
    {
        JsonData data = new JsonData();

        data["action"] = "catch_jack";
        data["target_chess"] = (int)defaultRole_chessUnitKind;

        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
    }
    /// <summary>
    /// Step count sent as movenum: 1 or 2 when this cell is in the first or second layer, and 3 for
    /// every other case, including cells in no layer.
    /// </summary>
    int SendCurrentRoleMoveNum()
    {
        _hexAStar = movedChess.GetComponent<MrJack_ChessUnit>()._hexAStar;
        if (_hexAStar._firstSteps.Contains(transform))
        {
            return 1;
        }
        else if (_hexAStar._secondSteps.Contains(transform))
        {
            return 2;
        }

        return 3;
    }
    #endregion
}
