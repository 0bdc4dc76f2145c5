/// <summary>
/// Sends the local player's actions: to the server in online games, to the local robot judge in
/// single games. Tutorial and watch games send nothing.
/// </summary>
public class Cita_Game_SendMessage
{
    /// <summary>
    /// Created by Instance on first use and then shared.
    /// </summary>
    private static Cita_Game_SendMessage instance = null;

    public static Cita_Game_SendMessage Instance()
    {
        if (instance == null)
        {
            instance = new Cita_Game_SendMessage();
        }
        return instance;
    }

    /// <summary>
    /// Only the robot judge calls take a user id; the local user's id is filled in here for them.
    /// </summary>
    private int GetMasterUserid()
    {
        return Cita_Game.Instance().GetMasterUserid();
    }

    //选择英雄完成
    public void SendSelectHeroRoleComplete(int heroid)
    {
        // Every send method follows this pattern. Online goes to NetManager's cita sender, Single
        // goes to Cita_SendMessageToRobotJudge, and any other run mode sends nothing and reports
        // no error.
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendSelectHeroRoleComplete(heroid);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendSelectHeroRoleComplete(GetMasterUserid(), heroid);
        }
    }

    //英雄执行动作完成
    public void SendPlayerActionComplete(int heroid)
    {
        // The robot judge counterpart is named SendHeroActionComplete; heroid is the hero whose
        // action is ending.
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionComplete(heroid);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendHeroActionComplete(GetMasterUserid(), heroid);
        }
    }

    //拿2枚金币
    public void SendPlayerActionPickCoin()
    {
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionPickCoin();
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCoin(GetMasterUserid());
        }
    }

    //请求拿牌
    public void SendPlayerActionPickCardAskfor()
    {
        // Asks only for the cards. The card kept from them goes out through
        // SendPlayerActionPickCardComplete.
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionPickCardAskfor();
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCardAskfor(GetMasterUserid());
        }
    }

    //选牌完成
    public void SendPlayerActionPickCardComplete(int cardid)
    {
        // cardid is the one card kept from those offered, as clicked in Cita_PanelSelectCard.
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionPickCardComplete(cardid);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCardComplete(GetMasterUserid(), cardid);
        }
    }

    //建造
    public void SendPlayerActionBuildCard(int cardid)
    {
        // No checks are made here; Cita_PanelPlayerAction checks coins and duplicates before
        // calling.
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionBuildCard(cardid);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionBuildCard(GetMasterUserid(), cardid);
        }
    }

    //使用技能
    public void SendPlayerActionUseSkill(Cita_SkillData skillData)
    {
        // skillData is passed on as it is. It carries whatever the skill needs: cards for
        // Hero_ResetCards, abandonCards for Card_ShiYanShi, or targetUserid and destroyCardid for
        // Hero_DestroyCard1.
        if (Cita_Game.Instance().IsRunMode(RunMode.Online))
        {
            NetManager.Instance().netSendMsg.cita.SendPlayerActionUseSkill(skillData);
        }
        else if (Cita_Game.Instance().IsRunMode(RunMode.Single))
        {
            Cita_SendMessageToRobotJudge.Instance().SendPlayerActionUseSkill(GetMasterUserid(), skillData);
        }
    }
}
