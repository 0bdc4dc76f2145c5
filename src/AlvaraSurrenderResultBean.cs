/// <summary>
/// Surrender outcome: status code, surrendering player and remaining time.
/// </summary>
public class AlvaraSurrenderResultBean
{
    public int failedStatusCode;

    public int surrenderPlayerId;

    public int leftTime;
}
