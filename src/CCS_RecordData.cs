//一回合的放置记录：userid,tileid,boardx,boardy,direct,flg
public class CCS_RecordData
{
    public int userid;
    public int tileID;
    public int indexX;
    public int indexY;
    public int direct;
    /// <summary>
    /// The flag position passed to Net_PlaceFlag during replay.
    /// </summary>
    public int seq;
}
