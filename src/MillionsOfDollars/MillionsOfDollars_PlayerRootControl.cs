/*
 * Fills the player seats from the room member list, child i from member i: id, nickname, the first
 * skin image loaded asynchronously, and VIP and offline markers. The local user's seat swaps its
 * number background for the self background. Needs at least as many child seats as members, and at
 * least one skin URL for each member.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//玩家账号信息根节点控制器
namespace MillionsOfDollars
{
	public class MillionsOfDollars_PlayerRootControl : MonoBehaviour
	{
        internal void Init()
        {
            List<RoomMemberData> roommemberlist = NetManager.Instance().userData.roomMemberDataList;
            for (int i = 0; i < roommemberlist.Count; i++)
            {
                Transform pa = transform.GetChild(i);
                pa.gameObject.SetActive(true);
                pa.GetComponent<MillionsOfDollars_PlayerItemControl>().playerId = roommemberlist[i].userid;
                Text textname = pa.Find("TextName").GetComponent<Text>();
                textname.text = roommemberlist[i].nickName;

                Transform headbutton = pa.Find("ButtonSkin");
                headbutton.GetComponent<AsyncImageDownload>().SetAsyncImage(roommemberlist[i].skinUrlList[0], headbutton.GetComponent<Image>());

                pa.Find("ImageVIP").gameObject.SetActive(roommemberlist[i].isvip);
                pa.Find("OfflineImage").gameObject.SetActive(roommemberlist[i].offLine);
                // Only the local user's seat is switched here; other seats keep whatever
                // backgrounds they already had.
                if (roommemberlist[i].userid == NetManager.Instance().userData.userid)
                {
                    pa.Find("ImageNumBg").gameObject.SetActive(false);
                    pa.Find("ImageSelfBg").gameObject.SetActive(true);
                }
            }
        }
    }
}
