/// <summary>
/// Every piece on the board. The numbers are the ones the room messages carry (move_chess,
/// jack_choose_card, game_cards...); 0 means no piece chosen yet.
/// </summary>
public enum ChessUnitKind
{
    Default = 0,

    //八个角色
    Sherlock_Holmes = 1,
    John_H_Watson = 2,
    Sergeant_Goodley = 3,
    John_Smith = 4,
    Inspector_Lestrade = 5,
    Miss_Stealthy = 6,
    Sir_William_Gull = 7,
    Jeremy_Bert = 8,

    //煤气灯
    light1 = 9,
    light2 = 10,
    light3 = 11,
    light4 = 12,
    light5 = 13,
    light6 = 14,

    //井盖
    cap0 = 15,
    cap1 = 16,

    //警戒线（重连数据中 19、20 是放好的警戒线，21 是空的警戒线位置）
    PoliceBoardA = 19,
    PoliceBoardB = 20,
    PoliceBoardEmpty = 21
}
