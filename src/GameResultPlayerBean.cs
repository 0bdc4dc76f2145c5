using System;

/// <summary>
/// A player's settlement at the end of a Dominion game: the result fields shared with the other
/// games, plus who the player is.
/// </summary>
[Serializable]
public class GameResultPlayerBean : Bricks.GameResultPlayerBean
{
    public int userid;
    public string nickname;
    public string iconurl;
}
