/// <summary>
/// Holds nineteen compile-time string constants, one per game key, each giving that game's Chinese
/// display title. Because they are const, every caller gets the value copied in at build time, so
/// editing one means rebuilding each assembly that reads it.
/// </summary>
public class GameChineseName {
    public const string Carcassonne = "卡卡城";
    public const string Manila = "马尼拉";
    public const string Stones = "宝石商人";
    public const string Bricks = "花砖新语";
    public const string CatanIsland = "坎探岛";
    public const string BearsPark = "熊熊家园";
    public const string MrJack = "杰克先生";
    public const string Duel = "长安对决";
    public const string Dominion = "领地";
    public const string Art = "拍卖艺术";
    public const string Avalon = "阿瓦隆";
    public const string Santorini = "圣坛封神传";
    public const string LoveLetter = "情书";
    public const string MillionsOfDollars = "百万生辰纲";
    public const string Citadels = "富饶之地";
    public const string Uno = "游诺牌";
    public const string Saboteur = "矮人矿工";
    public const string Gizmos = "武学发明";
    public const string SpiceRoad = "香料物语";
}
