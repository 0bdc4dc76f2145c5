/*
 * Sends Citadels player actions. Each method puts its arguments in a JsonData body and calls
 * SendRoomMessage with its message code. SendRoomMessage adds the local userid and wraps the body
 * as a JSON string under code, body and fromserver.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class NetSendMsgCitadels
{
    public NetSendMsgCitadels()
    {
    }

    public void SendSelectHeroRoleComplete(int heroid)
    {
        JsonData sendbody = new JsonData();
        sendbody["heroid"] = heroid;
        int code = 304;
        SendRoomMessage(sendbody, code);
    }

    public void SendPlayerActionComplete(int heroid)
    {
        JsonData sendbody = new JsonData();
        sendbody["heroid"] = heroid;
        int code = 306;
        SendRoomMessage(sendbody, code);
    }

    public void SendPlayerActionPickCoin()
    {
        JsonData sendbody = new JsonData();
        int code = 307;
        SendRoomMessage(sendbody, code);
    }

    public void SendPlayerActionPickCardAskfor()
    {
        int code = 308;

        JsonData sendbody = new JsonData();
        SendRoomMessage(sendbody, code);
    }

    public void SendPlayerActionPickCardComplete(int cardid)
    {
        JsonData sendbody = new JsonData();
        sendbody["cardid"] = cardid;
        int code = 309;
        SendRoomMessage(sendbody, code);
    }

    public void SendPlayerActionBuildCard(int cardid)
    {
        JsonData sendbody = new JsonData();
        sendbody["cardid"] = cardid;
        int code = 310;
        SendRoomMessage(sendbody, code);
    }

    public void SendPlayerActionUseSkill(Cita_SkillData skillData)
    {
        JsonData sendbody = new JsonData();
        // Round-tripping skillData through JSON nests it as an object, so its public members
        // become the keys of skilldata.
        sendbody["skilldata"] = JsonMapper.ToObject(JsonMapper.ToJson(skillData));
        int code = 311;
        SendRoomMessage(sendbody, code);
    }

    public void Send_RequestRecover()
    {
        JsonData sendbody = new JsonData();
        int code = 320;
        this.SendRoomMessage(sendbody, code);
    }

    public void SendGameEnd(List<Cita_PlayerScores> playerScoresList)
    {
        // The score list is converted into a JsonData array; SendRoomMessage sends it without a
        // userid key.
        JsonData sendbody = JsonMapper.ToObject(JsonMapper.ToJson(playerScoresList));

        int code = 125;
        this.SendRoomMessage(sendbody, code);
    }

    private void SendRoomMessage(JsonData sendbody, int code)
    {
        // userid is added as an integer, and only when positive and the body is not an array.
        if (sendbody != null && !sendbody.IsArray && NetManager.Instance().userData.userid > 0)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid;
        }

        JsonData jsonData = new JsonData();
        jsonData["code"] = code;
        jsonData["body"] = JsonMapper.ToJson(sendbody);
        jsonData["fromserver"] = false;

        string send = JsonMapper.ToJson(jsonData);
        NetManager.Instance().SendMsgByRoom(send);
    }
}
