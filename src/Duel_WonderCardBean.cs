/// <summary>
/// One wonder a player holds; foundation stays -1 until BuildWonderCardFinished stores a positive
/// number and sets isBuilt.
/// </summary>
public class Duel_WonderCardBean
{
	public int cardNo;

	public bool isBuilt;

	public int foundation;
}
