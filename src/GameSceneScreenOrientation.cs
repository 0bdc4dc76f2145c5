/// <summary>
/// Gives a compile-time boolean orientation flag per scene. It is true for the login screen, the
/// hall and four game scenes, and false for the others. Callers decide what true selects.
/// </summary>
public class GameSceneScreenOrientation {
    public const bool Login = true;
    public const bool Hall = true;
    public const bool Carcassonne = true;
    public const bool Manila = true;
    public const bool Stones = false;
    public const bool Bricks = true;
    public const bool CatanIsland = false;
    public const bool BearsPark = false;
    public const bool MrJack = false;
    public const bool Duel = true;
    public const bool Dominion = false;
    public const bool Art = false;
    public const bool Santorini = false;
    public const bool Gizmos = false;
}
