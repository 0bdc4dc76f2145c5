/*
 * Handles clicks on one player's seat in the room. In the Act state, when the local user is a room
 * member, tapping another player's head opens the deal panel at this seat with the seat's sibling
 * index, while tapping one's own head does nothing. In any other case it opens a gift dialog for
 * the member at this seat's sibling index. ClearChoose hides the seat's choose marker and reports
 * whose it was.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using System;
using UnityEngine;
using UnityEngine.UI;
//玩家账号信息根节点控制器
namespace MillionsOfDollars
{
    public class MillionsOfDollars_PlayerItemControl : MonoBehaviour
    {
        public int playerId;

        public Func<bool, bool> ChooseMemBerCallback;

        void Start()
        {
            transform.Find("ImageRoleTagBg").GetComponent<Button>().onClick.AddListener(() => OnClick_RoleTag());
            transform.Find("ButtonSkin").GetComponent<Button>().onClick.AddListener(() => OnClick_Skin());
        }

        void OnClick_Skin()
        {
            if (MillionsOfDollars_Data.Instance().gameState == MillionsOfDollars_Data.GameState.Act
                && NetManager.Instance().userData.GetIndexOfRoomMemberDataByUserID(NetManager.Instance().userData.userid) != -1)
            {
                if (playerId == NetManager.Instance().userData.userid)
                {
                    return;
                }
                else
                {
                    Transform deal = MillionsOfDollars_GameRootControl.Instance().deal;
                    deal.GetComponent<MillionsOfDollars_DealPanelCtrl>().clickIndex = transform.GetSiblingIndex();
                    // The panel's Image is moved to this seat's world position before the panel is
                    // shown.
                    deal.Find("Image").position = transform.position;
                    deal.gameObject.SetActive(true);
                }

            }
            else
            {
                // Relies on seat order matching roomMemberDataList order, which
                // PlayerRootControl.Init sets up by filling child i from member i.
                CommonFunc.ShowGiftDlg("/Canvas/GameRoot", NetManager.Instance().userData.roomMemberDataList[transform.GetSiblingIndex()].userid);
            }
        }

        /// <summary>
        /// Returns playerId only when an ImageChoose child exists and was shown, hiding it;
        /// otherwise -1.
        /// </summary>
        public int ClearChoose()
        {
            Transform ts = transform.Find("ImageChoose");
            if (ts)
            {
                if (ts.gameObject.activeSelf)
                {
                    ts.gameObject.SetActive(false);
                    return playerId;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }

        public void OnClick_RoleTag()
        {

        }

        public void ChangeRole(Sprite sprite)
        {
        }
    }
}
