/*
 * Sends Dominion actions through one SendRoomMessage, which adds the local userid as a string
 * along with the iswangzuo and isjiachenplay flags from Dominion_Data. Both Send_ZHIXING overloads
 * send only in Play or AI run mode. isjiachenplay is consumed: it is cleared once it is written
 * into a body, so it goes out with one message only.
 */
using LitJson;
using UnityEngine;

public class NetSendMsgDominion
{
    public NetSendMsgDominion()
    {
    }

    public void Send_RequestRecover()
    {
        JsonData sendbody = new JsonData();
        SendRoomMessage(sendbody, 710);
    }

    public void Send_Giveup()
    {
        JsonData sendbody = new JsonData();
        SendRoomMessage(sendbody, 709);
    }

    public void Send_ZiDongDaChuQianBi()
    {
        JsonData sendbody = new JsonData();
        SendRoomMessage(sendbody, 706);
    }

    public void Send_MAIPAI(int cardcode, int cardtype)
    {
        JsonData sendbody = new JsonData();
        sendbody["cardcode"] = cardcode;
        sendbody["cardtype"] = cardtype;
        SendRoomMessage(sendbody, 703);
    }

    public void Send_DAPAI(int cardcode)
    {
        JsonData sendbody = new JsonData();
        sendbody["cardcode"] = cardcode;
        SendRoomMessage(sendbody, 702);
    }

    public void Send_ZHIXING(int cardcode, string zhixingvalue, string zhixing_action, string action = null, int cardindex = -1)
    {
		// 执行操作的必须是AI或Play，否则不发送消息
		if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI)
		{
			return;
		}
		
        JsonData sendbody = new JsonData();

        if (!string.IsNullOrEmpty(zhixingvalue) && !string.IsNullOrEmpty(zhixing_action))
        {
            // The key name comes from the caller, so the value lands under whatever zhixing_action
            // holds.
            sendbody[zhixing_action] = zhixingvalue;
        }

        if (!string.IsNullOrEmpty(action))
        {
            sendbody["action"] = action;
        }

        // -1 is the default and means no card index, so the key is left out.
        if (cardindex != -1)
        {
            sendbody["cardindex"] = cardindex;
        }

        if (Dominion_Data.Instance().iswangzuo == true)
        {
            sendbody["iswangzuo"] = true;
        }

        // Cleared here, so the same check in SendRoomMessage finds it false and does not add it
        // again.
        if (Dominion_Data.Instance().isjiachenplay == true)
        {
            sendbody["isjiachenplay"] = true;
            Dominion_Data.Instance().isjiachenplay = false;
        }

        sendbody["cardcode"] = cardcode;
        SendRoomMessage(sendbody, 708);
    }

	public void Send_ZHIXING(JsonData body)
    {
        // 执行操作的必须是AI或Play，否则不发送消息
        if (Dominion_Data.runMode != Dominion_RunMode.Play && Dominion_Data.runMode != Dominion_RunMode.AI)
        {
            return;
        }
        // The caller's body is sent as given, apart from the userid and flags SendRoomMessage
        // adds.
        SendRoomMessage(body, 708);
    }

    public void Send_OVERTURN()
    {
        JsonData sendbody = new JsonData();
        SendRoomMessage(sendbody, 712);
    }

    private void SendRoomMessage(JsonData sendbody, int code)
    {
        if (sendbody != null)
        {
            sendbody["userid"] = NetManager.Instance().userData.userid.ToString();

            // iswangzuo is only read here and never cleared, so it goes out with every message
            // while it stays true.
            if (Dominion_Data.Instance().iswangzuo == true)
            {
                sendbody["iswangzuo"] = true;
            }

            if (Dominion_Data.Instance().isjiachenplay == true)
            {
                sendbody["isjiachenplay"] = true;
                Dominion_Data.Instance().isjiachenplay = false;
            }
        }
        JsonData jsonData = new JsonData();
        jsonData["code"] = code;
        jsonData["fromserver"] = false;
        jsonData["body"] = JsonMapper.ToJson(sendbody);

        string send = JsonMapper.ToJson(jsonData);
        NetManager.Instance().SendMsgByRoom(send);
    }
}
