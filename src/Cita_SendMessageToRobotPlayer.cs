/*
 * Lazily created singleton linking the local judge of a single game to the players. Init must hand
 * over the robot list first. Start messages and the card ask-for reach every robot before the
 * local game screen, while the other results go only to the game screen. Objects passed on are
 * deep-copied, and card lists are copied for each receiver, so no receiver can change the judge's
 * data or another receiver's list.
 */
using System.Collections.Generic;

/// <summary>
/// Single games: carries the local robot judge's messages to the robots and to the game screen
/// of the local player. The game screen gets copies of the data, as it would from the room, so
/// it keeps its own state apart from the judge's.
/// </summary>
public class Cita_SendMessageToRobotPlayer
{
    private static Cita_SendMessageToRobotPlayer instance = null;

    /// <summary>
    /// Starts empty, so sends before Init reach only the game screen; Init keeps the caller's list
    /// itself, not a copy of it.
    /// </summary>
    private List<Cita_Robot> robotList = new List<Cita_Robot>();

    public static Cita_SendMessageToRobotPlayer Instance()
    {
        if (instance == null)
        {
            instance = new Cita_SendMessageToRobotPlayer();
        }
        return instance;
    }

    public void Init(List<Cita_Robot> robotList)
    {
        this.robotList = robotList;
    }

    private INetRecvMsgCitadelsCallback GetGame()
    {
        return Cita_Game.Instance();
    }

    public void SendInitGameInfo(List<Cita_PlayerData> playerDataList, Cita_TableData tableData)
    {
        GetGame().OnRecvInitGameInfo(Copy<List<Cita_PlayerData>>(playerDataList), Copy<Cita_TableData>(tableData));
    }

    public void SendInitNewRound(Cita_TableData tableData)
    {
        GetGame().OnRecvInitNewRound(Copy<Cita_TableData>(tableData));
    }

    public void SendSelectHeroRoleStart(int userid, int timeout, bool isLast)
    {
        // Robots learn of the chooser before the screen does, in list order.
        foreach (Cita_Robot robot in robotList)
        {
            robot.OnRecvSelectHeroRoleStart(userid, timeout, isLast);
        }
        GetGame().OnRecvSelectHeroRoleStart(userid, timeout, isLast);
    }

    public void SendSelectHeroRoleComplete(int userid, int heroid, bool isLast)
    {
        GetGame().OnRecvSelectHeroRoleComplete(userid, heroid, isLast);
    }

    public void SendPlayerActionStart(int heroid, int timeout)
    {
        foreach (Cita_Robot robot in robotList)
        {
            robot.OnRecvPlayerActionStart(heroid, timeout);
        }
        GetGame().OnRecvPlayerActionStart(heroid, timeout);
    }

    public void SendPlayerActionComplete(int userid, int heroid)
    {
        GetGame().OnRecvPlayerActionComplete(userid, heroid);
    }

    public void SendPlayerActionPickCoin(int userid)
    {
        GetGame().OnRecvPlayerActionPickCoin(userid);
    }

    public void SendPlayerActionPickCardAskfor(int userid, List<int> cards)
    {
        foreach (Cita_Robot robot in robotList)
        {
            // Each robot gets its own list, so one robot changing it leaves the others and the
            // screen untouched.
            robot.OnRecvPlayerActionPickCardAskfor(userid, new List<int>(cards));
        }
        GetGame().OnRecvPlayerActionPickCardAskfor(userid, new List<int>(cards));
    }

    public void SendPlayerActionPickCardComplete(int userid, int cardid)
    {
        GetGame().OnRecvPlayerActionPickCardComplete(userid, cardid);
    }

    public void SendPlayerActionBuildCard(int userid, int cardid)
    {
        GetGame().OnRecvPlayerActionBuildCard(userid, cardid);
    }

    public void SendPlayerActionUseSkill(int userid, Cita_SkillData skillData, Cita_SkillResult skillResult)
    {
        GetGame().OnRecvPlayerActionUseSkill(userid, Copy<Cita_SkillData>(skillData), Copy<Cita_SkillResult>(skillResult));
    }

    public void SendGameOver(List<Cita_GameOverPlayerResult> playerResultList)
    {
        GetGame().OnRecvGameOver(Copy<List<Cita_GameOverPlayerResult>>(playerResultList));
    }

    /// <summary>
    /// Deep copy: serialises data to JSON text with LitJson and parses it back into a fresh T, so
    /// the result shares no objects with data.
    /// </summary>
    private T Copy<T>(T data)
    {
        return LitJson.JsonMapper.ToObject<T>(LitJson.JsonMapper.ToJson(data));
    }
}
