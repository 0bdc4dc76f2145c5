/*
 * Undoable record of which piece moved between two map cells. Execute asks the destination cell to
 * run its detective identity check. Undo moves nothing locally: it sends a "cancel_move" room
 * message with the piece kind and both cell numbers.
 */
using LitJson;
using UnityEngine;

//仅侦探移动障碍物时，用于撤销的命令 定义
public class MrJack_MoveChessCommand : ICommand
{
    private GameObject _movedChess;
    private Transform _startMapTransform;
    private Transform _endMapTransform;
    //侦探移动的障碍物
    public MrJack_MoveChessCommand(GameObject movedChess, Transform startMapTransform, Transform endMapTransform)
    {
        this._movedChess = movedChess;
        _startMapTransform = startMapTransform;
        _endMapTransform = endMapTransform;
    }

    public void Execute()
    {
        _endMapTransform.GetComponent<MrJack_MapUnit>().WhetherDetectiveCheckIdentity();
    }

    public void Undo()
    {
        SendCancelMessage();
    }

    private void SendCancelMessage()
    {
        JsonData gameMsg = new JsonData();
        gameMsg["action"] = "cancel_move";
        // The kind is sent as its enum integer, so both ends must number ChessUnitKind the same
        // way.
        gameMsg["move_chess"] = (int)_movedChess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        gameMsg["start_num"] = _startMapTransform.GetComponent<MrJack_MapUnit>()._mapNumber;
        gameMsg["end_num"] = _endMapTransform.GetComponent<MrJack_MapUnit>()._mapNumber;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(gameMsg);
    }
}
