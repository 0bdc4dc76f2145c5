/// <summary>
/// Holds a finished game's elapsed time and step count.
/// </summary>
public class AlvaraBaseGameOverBean
{
    public int useTime;

    public int useStep;
}
