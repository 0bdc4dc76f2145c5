/*
 * Sends Avalon player actions to the room. Each phase method builds a small JsonData body and
 * passes it, with its message code, to the private SendRoomMessage. SendRoomMessage stamps the
 * local userid as a string, nests the body as a JSON string and sends the result through
 * NetManager.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class NetSendMsgAvalon : NetSendMessage
{
    public NetSendMsgAvalon()
    {
    }
    
    // Use this for initialization
    void Start()
    {
    }

    public void Send_RequestRecover()
    {
        JsonData send_content = new JsonData();

        SendRoomMessage(send_content, 1321);
    }

    // --------private--------
    #region private
    private void SendRoomMessage(JsonData sendbody, int code)
    {
        if (sendbody != null)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid.ToString();
        }

        JsonData jsonData = new JsonData();
        jsonData["code"] = code;
        jsonData["fromserver"] = false;
        jsonData["body"] = JsonMapper.ToJson(sendbody);

        string send = JsonMapper.ToJson(jsonData);
        NetManager.Instance().SendMsgByRoom(send);
    }
    #endregion

    // --------Phase One--------
    #region Phase One
    public void SendOVERSPEAK()
    {
        JsonData jd = new JsonData();
        SendRoomMessage(jd, 1302);
    }
    #endregion

    #region Phase Two
    public void SendTEAMMAKE(List<int> chooseList)
    {
        JsonData jd = new JsonData();
        // Round-tripping the list through JSON turns it into a JsonData array, so teammembers goes
        // out as a nested array, not a string.
        string strTeammembers = JsonMapper.ToJson(chooseList);
        jd["teammembers"] = JsonMapper.ToObject(strTeammembers);
        SendRoomMessage(jd, 1304);
    }
    #endregion

    // --------Phase Three--------
    #region Vote For Team
    public void SendTEAMVOTE(int v)
    {
        JsonData jd = new JsonData();
        jd["votetype"] = v;
        SendRoomMessage(jd, 1306);
    }
    #endregion

    // --------Phase Four--------
    #region Vote For Action
    public void SendACTIONVOTE(int v)
    {
        JsonData jd = new JsonData();
        jd["votetype"] = v;
        SendRoomMessage(jd, 1309);
    }
    #endregion

    #region Speak Turn
    public void SendSPEAKTURN(int v)
    {
        JsonData jd = new JsonData();
        jd["votetype"] = v;
        SendRoomMessage(jd, 1309);
    }
    #endregion

    #region Assassination Attempt
    /// <summary>
    /// Only the first chosen index is sent; an empty list throws ArgumentOutOfRangeException.
    /// </summary>
    public void SendKILLMEILINRESULT(List<int> chooseList)
    {
        JsonData jd = new JsonData();
        jd["toindex"] = chooseList[0];
        SendRoomMessage(jd, 1316);
    }
    #endregion
}
