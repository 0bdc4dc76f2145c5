/// <summary>
/// Sends the local player's actions to the room: online games and single games (a robot room on
/// the server) alike. The tutorial plays its own script and sends nothing; a surrender there ends
/// the tutorial game at once. Watch and replay send nothing.
/// </summary>
public class Spice_Game_SendMessage
{
    private static Spice_Game_SendMessage instance = null;

    public static Spice_Game_SendMessage Instance()
    {
        if (instance == null)
        {
            instance = new Spice_Game_SendMessage();
        }
        return instance;
    }

    private bool IsSendToServer()
    {
        return Spice_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single);
    }

    //作完一次行为
    public void SendPlayerActionComplete(Spice_ActionData actionData)
    {
        if (IsSendToServer())
        {
            NetManager.Instance().netSendMsg.spiceRoad.SendPlayerActionComplete(actionData);
        }
    }

    //归还香料完成
    public void SendPlayerSendbackSpiceComplete(Spice_SpiceGroup spiceGroup)
    {
        if (IsSendToServer())
        {
            NetManager.Instance().netSendMsg.spiceRoad.SendPlayerSendBackSpiceComplete(spiceGroup);
        }
    }

    //认输
    public void SendPlayerAdmitDefeat()
    {
        if (IsSendToServer())
        {
            NetManager.Instance().netSendMsg.spiceRoad.SendPlayerAdmitDefeat();
        }
        else if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {
            Spice_Game.Instance().OnRecvGameOver(Spice_GameGuide.Instance().GetGameOverData());
        }
    }
}
