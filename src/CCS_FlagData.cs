using System.Collections.Generic;

/// <summary>
/// A placed flag: where it stands, whose it is, the tiles of the area it claims and its score.
/// scoreStatus is 0 none, 1 uncompleted, 2 complete.
/// </summary>
public class CCS_FlagData
{
    public CCS_TileFlagData tileFlagData;
    public CCS_FlagColor flagColor = CCS_FlagColor.None;
    public List<CCS_TileController> tileList = new List<CCS_TileController>();
    public int score;
    public int scoreStatus;
}
