/// <summary>
/// Integer message codes. Game over (125), data sync (100) and player data error (500) fall outside
/// the 301–399 range named for game messages, so a range test alone misses them. Data sync start
/// (320) lies inside that range but after the 301–311 block.
/// </summary>
public class Cita_MsgCode {

	//游戏消息码（301-399）
	public const int CODE_INIT_PLAYERS_DATA 		       	 = 301;
	public const int CODE_INIT_NEW_ROUND					 = 302;
	public const int CODE_SELECT_HERO_ROLE_START			 = 303;
	public const int CODE_SELECT_HERO_ROLE_COMPLETE			 = 304;
	public const int CODE_PLAYER_ACTION_START				 = 305;
	public const int CODE_PLAYER_ACTION_COMPLETE			 = 306;
	public const int CODE_PLAYER_ACTION_PICK_COIN            = 307;
	public const int CODE_PLAYER_ACTION_PICK_CARD_ASKFOR     = 308;
	public const int CODE_PLAYER_ACTION_PICK_CARD_COMPLETE   = 309;
	public const int CODE_PLAYER_ACTION_BUILD_CARD           = 310;
	public const int CODE_PLAYER_ACTION_USE_SKILL		     = 311;
	public const int CODE_GAME_OVER 			             = 125;

	public const int CODE_DATA_SYNC_START					 = 320;
	public const int CODE_DATA_SYNC                          = 100;

	public const int CODE_PLAYER_DATA_ERROR					 = 500;

}
