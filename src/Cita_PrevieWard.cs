/// <summary>
/// Direction an enlarged hero card moves while it is previewed.
/// </summary>
public enum Cita_PrevieWard
{
    UP,
    DOWN,
    LEFT,
    RIGHT,
    CENTER
}
