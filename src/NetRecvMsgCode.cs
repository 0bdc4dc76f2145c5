/// <summary>
/// Duel room message codes sent by the server. The data sync is the lobby's DataSync message.
/// </summary>
public enum NetRecvMsgCode
{
    CODE_SYN_GAME_DATA = (int)MessageCode.DataSync,   //数据同步
    CODE_INIT_GAME_DATA = 350,                        //初始化：奇迹卡与发展标记
    CODE_SELECT_WONDER_CARD_COMPLETE = 351,           //选择奇迹卡完成
    CODE_GAME_START = 352,                            //游戏开始
    CODE_NEW_ERA_GAME_START = 353,                    //新时代开始
    CODE_SELECT_DEVELOP_CARD_COMPLETE = 354,          //选择发展标记完成
    CODE_NEW_ERA_PLAYER_START_ACTION = 355,           //新时代先手玩家
    CODE_BUILD_ABANDON_CARD_COMPLETE = 356,           //建造弃牌完成
    CODE_ABANDON_HAND_CARD_COMPLETE = 357,            //摧毁对手卡牌完成
    CODE_GAME_TURN_SELECTED_CARD_COMPLETE = 358,      //回合选牌完成
    CODE_SELECT_GAME_TURN_PLAYER = 359,               //轮到玩家
    CODE_GAME_OVER = 360                              //游戏结束
}
