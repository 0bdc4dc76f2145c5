//某块地块上的一个旗子位置
public class CCS_TileFlagData
{
    /// <summary>
    /// The tile that owns the position; flagPosInfo describes the spot.
    /// </summary>
    public CCS_TileController tc;
    public FlagPosInfo flagPosInfo;
}
