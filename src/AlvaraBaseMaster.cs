using System;
using System.Collections.Generic;

/// <summary>
/// 单机模式的模拟服务端: takes the players' messages in ReceiveMessage and answers through
/// callback_SendMsg, the same way the room server answers an online game.
/// </summary>
public class AlvaraBaseMaster
{
    /// <summary>
    /// 1 = 单机
    /// </summary>
    public int mode;

    public Action<string> callback_SendMsg;

    protected List<AlvaraBasePlayerBean> players = new List<AlvaraBasePlayerBean>();

    public virtual void StartMaster(List<AlvaraBasePlayerBean> playerBeans)
    {
        players = playerBeans;
    }

    public virtual void ReceiveMessage(string message)
    {
    }

    /// <summary>
    /// After this no message is sent back any more.
    /// </summary>
    public virtual void DestroyMater()
    {
        callback_SendMsg = null;
        players = new List<AlvaraBasePlayerBean>();
    }

    /// <summary>
    /// Wraps a body as a server message (fromserver) and hands it to the game.
    /// </summary>
    protected void SendMsg(int code, string body)
    {
        if (callback_SendMsg != null)
        {
            callback_SendMsg(LitJson.JsonMapper.ToJson(new AlvaraBaseMessageBean() { code = code, body = body, fromserver = true }));
        }
    }

    /// <summary>
    /// A shuffled copy; the source list is left as it is.
    /// </summary>
    protected List<T> RandomList<T>(List<T> datas)
    {
        List<T> list = new List<T>(datas);
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
        return list;
    }
}
