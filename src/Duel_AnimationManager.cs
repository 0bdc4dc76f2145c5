using LitJson;

/// <summary>
/// Holds back a Duel room message while an animation plays. NetRecvMsgDuel stores the message
/// with the step it stopped at (SetNetStep); when the game reports the animation finished
/// (FinishToContinueMessage) that step runs.
/// </summary>
public class Duel_AnimationManager
{
    /// <summary>
    /// The step of a held-back message
    /// </summary>
    public enum NetStep
    {
        None = 0,
        NewEra,
        SelectedDevelopCardStart,
        AbandonOppoHandCardStart,
        BuildAbandonCardStart,
        GameTurnPlayer,
        GameOver
    }

    private static Duel_AnimationManager instance;

    private bool isPlaying;
    private int netStep = (int)NetStep.None;

    public static Duel_AnimationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Duel_AnimationManager();
            }
            return instance;
        }
    }

    public bool IsPlaying()
    {
        return isPlaying;
    }

    /// <summary>
    /// An animation starts: messages arriving now wait for it.
    /// </summary>
    public void StartToDelayMessage()
    {
        isPlaying = true;
    }

    /// <summary>
    /// Keeps one message and its step; a later one replaces it.
    /// </summary>
    public void SetNetStep(int step, MessageBaseBean msg)
    {
        NetRecvMsgDuel recvMsg = GetNetRecvMsgDuel();
        if (recvMsg == null)
        {
            return;
        }
        netStep = step;
        recvMsg.SetDelayRecvMessage(msg);
    }

    /// <summary>
    /// The animation ended: the held-back message goes on from its step.
    /// </summary>
    public void FinishToContinueMessage()
    {
        isPlaying = false;
        NetRecvMsgDuel recvMsg = GetNetRecvMsgDuel();
        if (recvMsg == null || netStep == (int)NetStep.None || recvMsg.GetLatestMessage() == null)
        {
            return;
        }
        MessageBaseBean msg = recvMsg.GetLatestMessage();
        int step = netStep;
        netStep = (int)NetStep.None;
        recvMsg.SetDelayRecvMessage(null);
        INetRecvMsgDuelCallback callback = recvMsg.recvMessageCallback;
        JsonData jsonData = JsonMapper.ToObject(msg.body);
        switch ((NetStep)step)
        {
            case NetStep.SelectedDevelopCardStart:
                callback.OnRecvSelectedDevelopCardStart((int)jsonData["playerId"], JsonMapper.ToObject<int[]>(jsonData["action"]["develop"].ToJson()), (int)jsonData["action"]["from"]);
                break;
            case NetStep.AbandonOppoHandCardStart:
                callback.OnRecvAbandonOppoHandCardStart((int)jsonData["playerId"], (int)jsonData["action"]["rivalId"],
                                                        JsonMapper.ToObject<int[]>(jsonData["action"]["rivalCards"].ToJson()),
                                                        (int)jsonData["action"]["abandonType"]);
                break;
            case NetStep.BuildAbandonCardStart:
                callback.OnRecvBuildAbandonCardStart((int)jsonData["playerId"], JsonMapper.ToObject<int[]>(jsonData["action"]["abandonEra"].ToJson()));
                break;
            default:
                // The other steps held the whole message: it is received again.
                recvMsg.RecvMessageInGame(string.Empty, msg);
                break;
        }
    }

    private NetRecvMsgDuel GetNetRecvMsgDuel()
    {
        return NetManager.Instance().netRecvMsg.gameRecvMsg as NetRecvMsgDuel;
    }
}
