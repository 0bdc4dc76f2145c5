/*
 * Gathers the fixed strings the client relies on: command names, phone-number patterns, keys for
 * login and version entries, and colored rich-text labels. Apart from the two debug switches, all
 * of them are compile-time constants.
 */
using UnityEngine;

public class MrJack_UIControllerConst{

	/// <summary>
	/// These two switches are static readonly rather than const, and both are off.
	/// </summary>
	public static readonly bool DEBUG_PING=false;
	public static readonly bool DEBUG_FPS=false;

	/*============================= Const Variables =============================*/
	public const string Join_room="join_room";//加入房间

	public const string Leave_room="leave_room";//离开房间

	public const string Player_ready="player_ready";//玩家准备好了

	public const string Ready_status="readystatus";//玩家准备的状态

	public const string Start_game="startgame";//游戏开始

	public const string Allocation_role="allocation_role";//分配角色

	public const string Role_kind="role_kind";//接收分配的角色.

	public const string Jack_cards="jack_cards";//给 杰克 发送指令关于牌的问题.

	public const string System_allocation_card="system_allocation_card";//系统给侦探分配牌.

	public const string Jack_choose_card="jack_choose_card";//选牌指令.

	public const string Player_choosed_card="player_choosed_card";//警探/杰克 已经做出了选牌的动作 . 

	public const string EndRound="end_round";//天结束指令 

	public const string Move_chess="move_chess";//发送移动棋子的指令 . 

	public const string Search_route="search_route";//搜查路线指令 . 

	public const string Holmes_show_innocent_list="holmes_show_innocent_list";//福尔摩斯 展示出来的清白的人.

	public const string Holmes_choose_innocent="holmes_choose_innocent";//福尔摩斯 选择清白的人 .   

	public const string Gull_exchange="gull_exchange";//海鸥技能的反馈 .

	public const string Cancel_move="cancel_move";//撤销的反馈

	public const string Goodlay_call_chess="goodlay_call_chess";//咕洛调用之前目标人物的棋子 .

	public const string Light_goodlay_call="light_goodlay_call";//告诉客户端 光亮了 咕洛的可以调用的棋子 .

	public const string John_H_Waston_rotate="john_H_Waston_rotate";//sever 响应约翰转动几十度的反馈 .

	public const string John_H_Waston_angle_index="john_H_Waston_angle_index";//sever 响应约翰转动几十度的反馈 .

	public const string Game_end="game_end";//游戏结束指令.

	public const string Search_route_result="search_route_result";//搜查路线指令

	public const string Change_password="change_password";//更改用户密码指令

	public const string Is_skill_first="is_skill_first";// 此轮技能是否先行使用

	public const string roomtimer="roomtimer";//房间倒计时

	public const string Catch_jack="catch_jack";//确认是否抓到杰克

	public const string Player_give_up="player_give_up";//玩家点击放弃出牌

	public const string Suspect_list="suspect_list";//可能杰克列表

	public const string Jack_expose="jack_expose";//杰克现身，世界被剧透

	public const string Gameinfo="gameinfo";//游戏初始信息

	public const string Request_userinfo="request_userinfo";//请求用户信息

	public const string Request_gameinfo="request_gameinfo";//请求游戏信息

	public const string Canoperate="canoperate";//可操作

	/*============================= 正则验证号码 =============================*/
	public const string Yidong_phone_num="^[1]{1}(([3]{1}[4-9]{1})|([4]{1}[7]{1})|([5]{1}[012789]{1})|([8]{1}[23478]{1})|([9]{1}[89]{1}))[0-9]{8}$";//移动

	/// <summary>
	/// Each carrier pattern needs a leading 1, a second and third digit from the listed pairs, then
	/// exactly eight digits. It is anchored at both ends, so only 11-digit strings match.
	/// </summary>
	public const string Liantong_phone_num="^[1]{1}(([3]{1}[0-2]{1})|([4]{1}[5]{1})|([5]{1}[56]{1})|([6]{1}[6]{1})|([7]{1}[6]{1})|([8]{1}[56]{1}))[0-9]{8}$";//联通

	public const string Dianxin_phone_num="^[1]{1}(([3]{1}[3]{1})|([5]{1}[3]{1})|([7]{1}[7]{1})|([8]{1}[019]{1}))[0-9]{8}$";//电信

	/// <summary>
	/// Anchored only at the start, this pattern checks that the text begins with 1 followed by ten
	/// more digits.
	/// </summary>
	public const string Phone_num="^[1]{1}[0-9]{10}";//通用

	/*=============================== 玩家信息 ===============================*/
	public const string defaultValue="defaultValue";
	/// <summary>
	/// These hold key names, not the login details themselves.
	/// </summary>
	public const string Login_user_name = "login_user_name";//登录的用户名

	public const string Login_password = "login_password";//登录的用户密码

	public const string Logintype = "logintype";//是否需要自动登录 0正常进入登录 1自动登录 2重新登录
	public const string versionCode = "versionCode";//备份的版本号

	/// <summary>
	/// The labels use #RRGGBBAA color tags, which show in color only in text components with rich
	/// text enabled.
	/// </summary>
	public const string Jack_richtxt="<color=#3fe2b8ff>杰克</color>";
	public const string Police_richtxt="<color=#3096f5ff>警探</color>";
	public const string StartText="<color=#2edb4fff>游戏中</color>";
	public const string No_StartText="<color=#ff0000ff>未开始</color>";

	public const string DefaultPassword="123456";//默认密码

	public const string RowCellReuseIdentifier = "RowCellReuseIdentifier";//row cell 复用标识
}
