//喇叭类型
public enum LouderType
{
    /// <summary>
    /// normalPlayer is the zero member, so a default LouderType means a player loudspeaker.
    /// </summary>
    normalPlayer,   //玩家喇叭
    system,         //系统喇叭
}
