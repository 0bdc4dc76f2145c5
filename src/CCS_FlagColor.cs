/// <summary>
/// Flag (meeple) colour of a player; the value is the player's index in the room member list,
/// and the flag prefabs and score sprites follow the same order.
/// </summary>
public enum CCS_FlagColor
{
    None = -1,
    Blue = 0,
    Purple = 1,
    Red = 2,
    Yellow = 3,
    Green = 4
}
