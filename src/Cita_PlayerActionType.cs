/// <summary>
/// Player action codes 0, 1 and 3; no constant holds 2.
/// </summary>
public class Cita_PlayerActionType  {

	public const int ActionMain   	  = 0;//行动
	public const int ActionReset	  = 1;//刷牌
 

	public const int ActionAbandonCard		  = 3;//弃牌
}
