/// <summary>
/// 游戏类型，值即gameid（1~20）。名字与游戏场景名一致，进入游戏时按名字加载场景。
/// </summary>
public enum GameType
{
    /// <summary>
    /// The values are set explicitly, so reordering members keeps each gameid; casting an id
    /// outside 1 to 20 still yields a GameType, but one that names no member.
    /// </summary>
    Carcassonne = 1,
    Manila = 2,
    Stones = 3,
    Bricks = 4,
    CatanIsland = 5,
    BearsPark = 6,
    MrJack = 7,
    Duel = 8,
    Dominion = 9,
    Art = 10,
    Avalon = 11,
    Santorini = 12,
    LoveLetter = 13,
    MillionsOfDollars = 14,
    Citadels = 15,
    Uno = 16,
    Saboteur = 17,
    Gizmos = 18,
    SpiceRoad = 19,
    ToyBlast = 20,
}
