/*
 * Controls one player seat. A click on the skin button depends on the game state: in state 2 the
 * maker picks team members, in state 5 role 6 picks a single target, and otherwise it opens the
 * gift dialog for that seat's user. Selection goes through ChooseMemBerCallback, which receives
 * the seat's previous selected state. ClearChoose lets a caller collect and reset selections. A
 * click on the role image opens the radial role picker, which reports back through ChangeRole.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
	public class Avalon_PlayerItemControl : MonoBehaviour
	{

		public System.Func<bool, bool> ChooseMemBerCallback;
		public int playerId;

		void Start()
		{
			transform.Find("ImageRole").GetComponent<Button>().onClick.AddListener(OnClick_Role);
			transform.Find("ButtonSkin").GetComponent<Button>().onClick.AddListener(OnClick_Skin);
		}

		private void OnClick_Skin()
		{
			if (Avalon_Data.Instance().state == 2 &&
				NetManager.Instance().userData.userid == Avalon_Data.Instance().makerId)
			{
				if (ChooseMemBerCallback == null)
				{
					return;
				}

				Transform chooseIcon = transform.Find("ImageChoose");
				if (chooseIcon)
				{
					var result = chooseIcon.gameObject.activeSelf;

					// Deselecting always goes through: the callback is told true and the icon is
					// hidden whatever it returns. Selecting shows the icon only when the callback
					// returns true, so the callback can refuse a pick.
					if (result)
					{
						ChooseMemBerCallback(result);
						chooseIcon.gameObject.SetActive(!result);
					}
					else
					{
						if (ChooseMemBerCallback(result))
						{
							chooseIcon.gameObject.SetActive(!result);
						}
					}
				}
			}
			else if (Avalon_Data.Instance().state == 5 &&
				Avalon_Data.Instance().myRole == 6)
			{
				if (ChooseMemBerCallback == null)
				{
					return;
				}

				Transform chooseIcon = transform.Find("ImageChoose");
				if (chooseIcon)
				{
					var result = chooseIcon.gameObject.activeSelf;

					// The callback runs before the icon changes. When this seat becomes selected,
					// every sibling seat's ImageChoose is hidden so only one is marked, but the
					// callback is not called for those sibling deselections.
					ChooseMemBerCallback(result);
					chooseIcon.gameObject.SetActive(!result);

					if (!result)
					{
						foreach (Transform item in transform.parent)
						{
							Transform otherChoose = item.Find("ImageChoose");
							if (otherChoose != null && otherChoose != chooseIcon)
							{
								otherChoose.gameObject.SetActive(false);
							}
						}
					}
				}
			}
			else
			{
				// The sibling index is used as an index into roomMemberDataList, which relies on
				// the seat order set by Avalon_PlayerRootControl.Init.
				CommonFunc.ShowGiftDlg("/Canvas/GameRoot", NetManager.Instance().userData.roomMemberDataList[transform.GetSiblingIndex()].userid);
			}
		}

		/// <summary>
		/// Returns playerId and clears the mark when this seat was selected; returns -1 when it was
		/// not or when it has no ImageChoose child.
		/// </summary>
		public int ClearChoose()
		{
			Transform chooseIcon = transform.Find("ImageChoose");
			if (chooseIcon)
			{
				if (chooseIcon.gameObject.activeSelf)
				{
					chooseIcon.gameObject.SetActive(false);
					return playerId;
				}
				return -1;
			}
			return -1;
		}

		public void OnClick_Role()
		{
			Avalon_GameRootControl gcr = Avalon_GameRootControl.Instance();

			var rolePicker = gcr.playerRoot.GetComponent<Avalon_PlayerRootControl>().RolePickerPrefab;
			var targetTransform = transform.Find("ImageRole");
			// The picker is spawned under the game root at the pivot position of this seat's role
			// image, and its close callback does nothing.
			GameObject prefab = Instantiate(rolePicker, gcr.GetPovitPosition(targetTransform), Quaternion.identity, gcr.transform);

			Debug.Log("--------");
			Debug.Log("myRole : " + Avalon_Data.Instance().myRole);
			Debug.Log("playerCount : " + Avalon_Data.Instance().playerCount);

			for (int i = 0; i < Avalon_Data.Instance().playerroles.Count; i++)
			{
				Debug.Log(Avalon_Data.Instance().playerroles[i]);
			}

			Debug.Log("--------");

			prefab.GetComponent<Avalon_RolePicker>().ShowRolePicker(targetTransform.transform, () =>
			{

			});
		}

		public void ChangeRole(Sprite sprite)
		{
			transform.Find("ImageRole").GetComponent<Image>().sprite = sprite;

			// The index is used only for the warning: the sprite is applied even when RoleSprites
			// does not contain it.
			var index = transform.parent.GetComponent<Avalon_PlayerRootControl>().RoleSprites.FindIndex((Sprite p) =>
			{
				return p == sprite;
			});

			if (index < 0)
			{
				Debug.LogWarning("未找到对应图片");
			}
		}
	}
}
