using UnityEngine;

/// <summary>
/// The card being dragged, shared by the cards and the animations: a draw or a relayout cancels
/// a drag in progress through these.
/// </summary>
public static class Dominion_FingerController
{
    /// <summary>
    /// 正在拖动的卡牌
    /// </summary>
    public static GameObject DragCard;
    /// <summary>
    /// 从一叠卡牌拖出时留下的复制
    /// </summary>
    public static GameObject CopyCard;
    /// <summary>
    /// 开始拖动时的位置
    /// </summary>
    public static Vector3 DragStartPosition;
    /// <summary>
    /// 是否已拖出手牌区
    /// </summary>
    public static bool bDragOut;

    public static void ResetDrag()
    {
        DragCard = null;
        CopyCard = null;
        DragStartPosition = Vector3.zero;
        bDragOut = false;
    }
}
