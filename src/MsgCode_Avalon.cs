/*
 * Defines the integer message codes for the Avalon game. Almost all of them fall in the 1300–1399
 * block and name each step: start, speaking, team forming, team and mission votes, the KILLMEILIN
 * steps and game over. These are const fields, so their values are copied into calling code, and
 * any changed number means that code must be rebuilt.
 */
using UnityEngine;

public class MsgCode_Avalon
{
	/// <summary>
	/// Sits outside the 1300–1399 block, so it cannot clash with any game-step code in this class.
	/// </summary>
	public const int FLUSH_PLAYER = 1;

    public const int START = 1300;                  //游戏开始 发送角色卡牌
    public const int STARTSPEAK = 1301;             //开始发言
    public const int OVERSPEAK = 1302;              //结束发言
    public const int STARTTEAMMAKE = 1303;          //开始组队
    public const int TEAMMAKE = 1304;               //组队
	public const int STARTTEAMVOTE = 1305;          //开始投票
    public const int TEAMVOTE = 1306;               //投票	
    public const int TEAMVOTERESULT = 1307;         //投票结果
	public const int STARTACTIONVOTE = 1308;        //开始任务
    public const int ACTIONVOTE = 1309;             //任务
    public const int ACTIONVOTERESULT = 1310;       //任务投票结果
    public const int ACTIONRESULT = 1311;           //任务结果
    public const int STARTNEXTACTION = 1312;        //开始下一轮
    public const int KILLMEILIN = 1315;             //梅林击杀
    public const int KILLMEILINRESULT = 1316;       //梅林击杀结果

    public const int GAMEINFO = 1320;               //游戏信息
    public const int GETGAMEINFO = 1321;            //获取游戏信息

    public const int GAME_OVER = 1399;              //游戏结束 返回结果

    /// <summary>
    /// These two fill the unused 1313 and 1314 slots between 1312 and 1315, so every code in this
    /// class stays distinct.
    /// </summary>
    public const int GAMEMSG = 1313;
	public const int TIMENUM = 1314;
}
