/// <summary>
/// Message codes received in a Citadels room; the values are those of Cita_MsgCode.
/// </summary>
public class Citadels_NetMsgDefine
{
    /// <summary>
    /// Each member takes its value from a Cita_MsgCode constant, so a received integer code can be
    /// cast to this enum and switched on. If two constants shared a value, the two names would mean
    /// one code.
    /// </summary>
    public enum recvMsgCode
    {
        UpdateScene = Cita_MsgCode.CODE_DATA_SYNC,                                      //数据同步
        GameReady = Cita_MsgCode.CODE_INIT_PLAYERS_DATA,                                //初始化玩家数据
        GameInitNewRound = Cita_MsgCode.CODE_INIT_NEW_ROUND,                            //新一轮
        SelectRoleStart = Cita_MsgCode.CODE_SELECT_HERO_ROLE_START,                     //选择英雄开始
        SelectRoleComplete = Cita_MsgCode.CODE_SELECT_HERO_ROLE_COMPLETE,               //选择英雄完成
        PlayerActionStart = Cita_MsgCode.CODE_PLAYER_ACTION_START,                      //英雄执行动作开始
        PlayerActionComplete = Cita_MsgCode.CODE_PLAYER_ACTION_COMPLETE,                //英雄执行动作完成
        PlayerActionPickCoin = Cita_MsgCode.CODE_PLAYER_ACTION_PICK_COIN,               //拿金币
        PlayerActionPickCardAskfor = Cita_MsgCode.CODE_PLAYER_ACTION_PICK_CARD_ASKFOR,  //请求拿牌
        PlayerActionPickCardComplete = Cita_MsgCode.CODE_PLAYER_ACTION_PICK_CARD_COMPLETE, //拿牌完成
        PlayerActionBuildCard = Cita_MsgCode.CODE_PLAYER_ACTION_BUILD_CARD,             //建造
        PlayerActionUseSkill = Cita_MsgCode.CODE_PLAYER_ACTION_USE_SKILL,               //使用技能
        /// <summary>
        /// scoreData carries the game-over code under this name as it stands.
        /// </summary>
        scoreData = Cita_MsgCode.CODE_GAME_OVER,                                        //游戏结束结算
        /// <summary>
        /// Reported when a player's data is out of line.
        /// </summary>
        DataErrorMessage = Cita_MsgCode.CODE_PLAYER_DATA_ERROR                          //玩家数据异常
    }
}
