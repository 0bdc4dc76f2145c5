/// <summary>
/// Index of the tip sprite shown over a player (Uno_GameController.sprTip).
/// </summary>
public enum Uno_TipType
{
    eCardChange = 0,
    eQuestion
}
