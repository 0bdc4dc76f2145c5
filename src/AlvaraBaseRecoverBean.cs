/// <summary>
/// Snapshot of a turn to restore: player, seat, action state and time left.
/// </summary>
public class AlvaraBaseRecoverBean
{
    public int playerId;

    public int leftTime;

    public int currentSeatNum;

    public int currentActionState;
}
