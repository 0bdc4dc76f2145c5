/// <summary>
/// Named string keys for duel data fields such as the code, body, player ids, turn, era and wonder
/// entries, actions and error codes. Each constant's value is the same as its name. Because they
/// are const, the strings are inlined wherever they are used, so changing a value means rebuilding
/// every caller that uses it.
/// </summary>
public class Duel_BodyData
{
	public const string code = "code";

	public const string body = "body";

	public const string playerId = "playerId";

	public const string fromserver = "fromserver";

	public const string wonders = "wonders";

	public const string develops = "develops";

	public const string turn = "turn";

	public const string confirmId = "confirmId";

	public const string eraAge = "eraAge";

	public const string conflictIndicator = "conflictIndicator";

	public const string eraData = "eraData";

	public const string from = "from";

	public const string develop = "develop";

	public const string wanted = "wanted";

	public const string costGold = "costGold";

	public const string abandonEra = "abandonEra";

	public const string cardNo = "cardNo";

	public const string eraCard = "eraCard";

	public const string wonderCard = "wonderCard";

	public const string actionType = "actionType";

	public const string rivalId = "rivalId";

	public const string abandonType = "abandonType";

	public const string choiceOne = "choiceOne";

	public const string cards = "cards";

	public const string startType = "startType";

	public const string action = "action";

	public const string playerlist = "playerlist";

	public const string rivalCards = "rivalCards";

	public const string errorCode = "errorCode";
}
