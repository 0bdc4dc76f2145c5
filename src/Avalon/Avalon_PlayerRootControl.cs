/*
 * Fills the seat children from the room member list, with child i showing member i: user id,
 * nickname, first skin image (loaded asynchronously) and VIP badge. The local user's seat gets its
 * own badge and background and a cyan name. InitRoles then puts a role sprite on each seat from a
 * list of role numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
	public class Avalon_PlayerRootControl : MonoBehaviour
	{
		public GameObject RolePickerPrefab;

		public List<Sprite> RoleSprites;

		void Start()
		{

		}

		public void Init()
		{
			List<RoomMemberData> playerList = NetManager.Instance().userData.roomMemberDataList;
			// There must be at least as many seat children as members. Seats past the list end are
			// not activated or changed here, and each member needs at least one skin URL.
			for (int i = 0; i < playerList.Count; i++)
			{
				Transform player = transform.GetChild(i);
				player.gameObject.SetActive(true);
				player.GetComponent<Avalon_PlayerItemControl>().playerId = playerList[i].userid;
				Text name = player.Find("TextName").GetComponent<Text>();
				name.text = playerList[i].nickName;
				Transform skin = player.Find("ButtonSkin");
				skin.GetComponent<AsyncImageDownload>().SetAsyncImage(playerList[i].skinUrlList[0], skin.GetComponent<Image>());
				player.Find("ImageVIP").gameObject.SetActive(playerList[i].isvip);
				if (playerList[i].userid == NetManager.Instance().userData.userid)
				{
					player.Find("ImageSelf").gameObject.SetActive(true);
					player.Find("ImageNumBg").gameObject.SetActive(false);
					player.Find("ImageSelfBg").gameObject.SetActive(true);
					name.color = new Color(0f, 1f, 0.82f, 1f);
				}
			}
		}

		public void InitRoles(List<int> roles)
		{
			for (int i = 0; i < roles.Count; i++)
			{
				// Role numbers start at 1: role 1 uses RoleSprites[0], and seat i takes roles[i].
				int roleIndex = roles[i] - 1;
				transform.GetChild(i).GetComponent<Avalon_PlayerItemControl>().ChangeRole(RoleSprites[roleIndex]);
			}
		}
	}
}
