/// <summary>
/// Single games: carries the players' actions (the local player's and the robots') to the local
/// robot judge, as the room would carry them to the server.
/// </summary>
public class Cita_SendMessageToRobotJudge
{
    private static Cita_SendMessageToRobotJudge instance = null;

    private Cita_RobotGameJudge robotGameJudge = null;

    public static Cita_SendMessageToRobotJudge Instance()
    {
        if (instance == null)
        {
            instance = new Cita_SendMessageToRobotJudge();
        }
        return instance;
    }

    public void Init(Cita_RobotGameJudge robotGameJudge)
    {
        this.robotGameJudge = robotGameJudge;
    }

    public void SendSelectHeroRoleComplete(int userid, int heroid)
    {
        robotGameJudge.OnRecvSelectHeroRoleComplete(userid, heroid);
    }

    public void SendPlayerActionPickCoin(int userid)
    {
        robotGameJudge.OnRecvPlayerActionPickCoin(userid);
    }

    public void SendPlayerActionPickCardAskfor(int userid)
    {
        robotGameJudge.OnRecvPlayerActionPickCardAskfor(userid);
    }

    public void SendPlayerActionPickCardComplete(int userid, int cardid)
    {
        robotGameJudge.OnRecvPlayerActionPickCardComplete(userid, cardid);
    }

    public void SendPlayerActionBuildCard(int userid, int cardid)
    {
        robotGameJudge.OnRecvPlayerActionBuildCard(userid, cardid);
    }

    public void SendPlayerActionUseSkill(int userid, Cita_SkillData skillData)
    {
        // The judge gets its own copy, as it would from the room.
        robotGameJudge.OnRecvPlayerActionUseSkill(userid, Copy<Cita_SkillData>(skillData));
    }

    public void SendHeroActionComplete(int userid, int heroid)
    {
        robotGameJudge.OnRecvHeroActionComplete(userid, heroid);
    }

    private T Copy<T>(T data)
    {
        return LitJson.JsonMapper.ToObject<T>(LitJson.JsonMapper.ToJson(data));
    }
}
