using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game flow rules shared by the map and the card lists: whose turn a round is, which card the
/// player picks, the mask over the waiting player, and who is seen at the end of a day.
/// </summary>
public static class MrJack_GameMainLogic
{
    //八个角色
    static readonly ChessUnitKind[] ROLE_CHESS =
    {
        ChessUnitKind.Sherlock_Holmes, ChessUnitKind.John_H_Watson, ChessUnitKind.Sergeant_Goodley,
        ChessUnitKind.John_Smith, ChessUnitKind.Inspector_Lestrade, ChessUnitKind.Miss_Stealthy,
        ChessUnitKind.Sir_William_Gull, ChessUnitKind.Jeremy_Bert
    };

    /// <summary>
    /// Odd days go detective, Jack, Jack, detective; even days go Jack, detective, detective,
    /// Jack. The map paints the round icons with the same test.
    /// </summary>
    static bool IsJackRound(int day, int round)
    {
        return round % 3 == 1 ^ day % 2 == 1;
    }

    //当前轮次是否由自己操作
    static bool IsMyRound(int day, int round)
    {
        RoleKind roundRole = IsJackRound(day, round) ? RoleKind.Jack : RoleKind.Detective;
        return MrJack_GameDefaultManager.Instance._roleKind == roundRole;
    }

    /// <summary>
    /// Sets the pick of the new round. The first round of a day gets its cards dealt (odd days)
    /// or turned up (even days), which shows the list; later rounds show the list here.
    /// </summary>
    public static void RoundEndGameFlowLogicControl()
    {
        int day = MrJack_GameDefaultManager.Instance.CurrentDay;
        int round = MrJack_GameDefaultManager.Instance.CurrentRound;
        ResetGameFlowLogicControl(day, round);

        if (day <= 8 && round > 1)
        {
            MrJack_UICardListController.Instance.ShowRoleCardList();
        }
    }

    /// <summary>
    /// Sets the pick command of the given round: the first of the two cards a side plays in a day
    /// is its first card, the other its second. Days past 8 have no picks.
    /// </summary>
    public static void ResetGameFlowLogicControl(int day, int round)
    {
        if (day < 1 || day > 8 || round < 1 || round > 4)
        {
            return;
        }

        bool secondCard = round >= 3;
        if (IsJackRound(day, round))
        {
            MrJack_GameDefaultManager.Instance.Player_CMD = secondCard ? CMD.jack_choose_secondcard : CMD.jack_choose_firstcard;
        }
        else
        {
            MrJack_GameDefaultManager.Instance.Player_CMD = secondCard ? CMD.detective_choose_secondcard : CMD.detective_choose_firstcard;
        }
    }

    //遮罩控制：对手的轮次显示遮罩
    public static void RoundEndMaskControl()
    {
        if (IsMyRound(MrJack_GameDefaultManager.Instance.CurrentDay, MrJack_GameDefaultManager.Instance.CurrentRound))
        {
            MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        }
        else
        {
            MrJack_PanelMainUIController.Instance.ShowLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        }
    }

    //杰克当前是否处于暴露状态
    public static bool JackExposeFlag()
    {
        Transform jack = MrJack_GameDefaultManager._chessTrans.Find(MrJack_GameDefaultManager.Instance._jackChessUnitKind.ToString());
        if (jack == null)
        {
            return false;
        }
        return ChessIsExposed(jack.GetComponent<MrJack_ChessUnit>());
    }

    /// <summary>
    /// The roles that are cleared this day: while Jack is seen every unseen role is innocent, and
    /// while he is hidden every seen role is.
    /// </summary>
    public static List<ChessUnitKind> ChessExposeStateList(bool jackExposeFlag)
    {
        List<ChessUnitKind> list = new List<ChessUnitKind>();
        foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit chessUnit = chess.GetComponent<MrJack_ChessUnit>();
            if (System.Array.IndexOf(ROLE_CHESS, chessUnit.chessUnitKind) == -1)
            {
                continue;
            }
            if (ChessIsExposed(chessUnit) != jackExposeFlag)
            {
                list.Add(chessUnit.chessUnitKind);
            }
        }
        return list;
    }

    /// <summary>
    /// A role is seen when it stands next to another role or a lit lamp, or in Watson's beam.
    /// Wells joined by the sewer are neighbours for moving only, so only tiles one step away
    /// count.
    /// </summary>
    static bool ChessIsExposed(MrJack_ChessUnit chessUnit)
    {
        Transform standAt = chessUnit._standAtMapTransform;
        if (standAt == null)
        {
            return false;
        }
        if (MrJack_GameDefaultManager.Instance._John_H_WastonExposeList.Contains(standAt))
        {
            return true;
        }

        MrJack_MapUnit mapUnit = standAt.GetComponent<MrJack_MapUnit>();
        foreach (Transform neighbor in mapUnit.neighborsList)
        {
            MrJack_MapUnit neighborUnit = neighbor.GetComponent<MrJack_MapUnit>();
            Vector3 d = neighborUnit.mapUnitXYZ - mapUnit.mapUnitXYZ;
            if (Mathf.Abs(d.x) + Mathf.Abs(d.y) + Mathf.Abs(d.z) > 2)
            {
                continue;
            }
            if (neighborUnit._standOnRole != null && neighborUnit._standOnRole != chessUnit.gameObject)
            {
                return true;
            }
            if (neighborUnit._putOnObject != null)
            {
                switch (neighborUnit._putOnObject.GetComponent<MrJack_ChessUnit>().chessUnitKind)
                {
                    case ChessUnitKind.light1:
                    case ChessUnitKind.light2:
                    case ChessUnitKind.light3:
                    case ChessUnitKind.light4:
                    case ChessUnitKind.light5:
                    case ChessUnitKind.light6:
                        return true;
                }
            }
        }
        return false;
    }

    //修改对方暴露状态图片
    public static void ChangeExposeFlag(bool exposeFlag)
    {
        MrJack_Map map = MrJack_GameDefaultManager.Instance._mapScript;
        Image exposeImage = map._left_bar.Find("JackCard/ExposeStatus").GetComponent<Image>();
        exposeImage.sprite = exposeFlag ? map._img_exposeStatus1 : map._img_exposeStatus0;
    }

    //显示结算界面
    public static void ShowGameEndWindow(bool isWin, string[] awards, EndMode endMode)
    {
        MrJack_PanelMainUIController.Instance.HideLayer(MrJack_PanelMainUIController.UILayer.L_Mask);
        MrJack_UIEndGamePanel.Instance.ShowEndGamePanel(isWin, awards, endMode);
    }

    public static string ReturnChineseName(ChessUnitKind chessUnitKind)
    {
        switch (chessUnitKind)
        {
            case ChessUnitKind.Sherlock_Holmes:
                return "福尔摩斯";
            case ChessUnitKind.John_H_Watson:
                return "华生";
            case ChessUnitKind.Sergeant_Goodley:
                return "咕洛警长";
            case ChessUnitKind.John_Smith:
                return "约翰·史密斯";
            case ChessUnitKind.Inspector_Lestrade:
                return "雷斯垂德探长";
            case ChessUnitKind.Miss_Stealthy:
                return "斯黛西小姐";
            case ChessUnitKind.Sir_William_Gull:
                return "威廉·古尔爵士";
            case ChessUnitKind.Jeremy_Bert:
                return "杰瑞米·伯特";
            default:
                return string.Empty;
        }
    }
}
