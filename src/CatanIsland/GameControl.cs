using System.Collections.Generic;
using UnityEngine;

namespace CatanIsland
{
    /// <summary>
    /// 卡坦岛游戏控制: takes the room's messages into the queue and keeps the seats' players. A
    /// message is acted on in ReceiveAMessage.
    /// </summary>
    public class GameControl : AlvaraGameControl
    {
        public GameObject Prefab_countNum;
        public Sprite[] countNums;//数字
        public List<CatanPlayerControl> playerControls;
        public GameObject watchPosition;//观战者送礼的起点

        [HideInInspector]
        public int meSeat = -1;

        void Start()
        {
            mode = GameSettingControl.Instance().mode;
            if (mode == GameMode.Online || mode == GameMode.History)
            {
                RefreshOnlineGamePlayers();
            }
        }

        /// <summary>
        /// 收到服务器消息: only JSON sent by the server is queued.
        /// </summary>
        public void ReceiveMessage(string message)
        {
            if (!message.StartsWith("{") || !message.EndsWith("}"))
            {
                return;
            }
            MessageBean theMessageBean = JsonUtility.FromJson<MessageBean>(message);
            if (theMessageBean == null || !theMessageBean.fromserver)
            {
                return;
            }
            this.HoldAMessage(message);
        }

        /// <summary>
        /// 开始处理一条消息
        /// </summary>
        public override void ReceiveAMessage(string message)
        {
            base.ReceiveAMessage(message);
            this.InvokeCompleteMessage(0f);
        }

        /// <summary>
        /// 刷新玩家
        /// </summary>
        public void RefreshOnlineGamePlayers()
        {
            foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
            {
                if (roomMember.seatNum < 0 || roomMember.seatNum >= playerControls.Count)
                {
                    continue;
                }
                PlayerBean playerBean = playerControls[roomMember.seatNum].bean;
                playerBean.playerId = roomMember.userid;
                playerBean.nickname = roomMember.nickName;
                playerBean.iconurl = roomMember.iconUrl;
                playerBean.seatNum = roomMember.seatNum;
                playerBean.isonline = !roomMember.offLine;
                playerBean.isvip = roomMember.isvip;
                playerBean.skinUrlList = roomMember.skinUrlList;
                if (roomMember.userid == NetManager.Instance().userData.userid)
                {
                    this.meSeat = roomMember.seatNum;
                }
            }
        }

        /// <summary>
        /// Cards of resourceType paid for one card from the bank: 2 at that resource's port, 3 at
        /// the common port, 4 otherwise; -1 when the player has fewer of it.
        /// </summary>
        public int JudgeBuyResourcePayNum(int seat, int resourceType)
        {
            CatanPlayerControl player = playerControls[seat];
            int payNum = 4;
            if (player.reachPorts.Contains(resourceType))
            {
                payNum = 2;
            }
            else if (player.reachPorts.Contains(6))
            {
                payNum = 3;
            }

            int haveNum = 0;
            switch (resourceType)
            {
                case 1:
                    haveNum = player.wood;
                    break;
                case 2:
                    haveNum = player.brick;
                    break;
                case 3:
                    haveNum = player.sheep;
                    break;
                case 4:
                    haveNum = player.rice;
                    break;
                case 5:
                    haveNum = player.stone;
                    break;
            }
            if (haveNum < payNum)
            {
                return -1;
            }
            return payNum;
        }

        /// <summary>
        /// Screen position of a seated player's panel, Vector3.zero for a user with no seat.
        /// </summary>
        Vector3 GetAimPisitionFromUserId(int userId)
        {
            foreach (CatanPlayerControl player in playerControls)
            {
                if (player.bean.playerId == userId)
                {
                    return player.transform.position;
                }
            }
            return Vector3.zero;
        }

        /// <summary>
        /// 播放送礼
        /// </summary>
        public void PlaySendGift(ReceiveGiftData receiveGiftData)
        {
            GameObject imageGift = GameObject.Find("Root/UILayer/Canvas/ImageGift");
            if (imageGift != null)
            {
                GiftDlg giftDlg = imageGift.GetComponent<GiftDlg>();
                Vector3 targetPisition = this.GetAimPisitionFromUserId(receiveGiftData.targetuserid);
                if (targetPisition != Vector3.zero)
                {
                    giftDlg.StartCatanSendGiftAnim(targetPisition, receiveGiftData.giftid);
                }
            }
        }

        /// <summary>
        /// 送礼
        /// </summary>
        public void PlayCatanGiftAnim(ReceiveGiftData receiveGiftData)
        {
            Vector3 formPosition = this.GetAimPisitionFromUserId(receiveGiftData.userid);
            Vector3 toPosition = this.GetAimPisitionFromUserId(receiveGiftData.targetuserid);
            if (formPosition != Vector3.zero && toPosition != Vector3.zero)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(formPosition, toPosition, receiveGiftData.giftid);
            }
            // A sender who is not seated (a spectator) is animated from watchPosition instead.
            if (formPosition == Vector3.zero && toPosition != Vector3.zero)
            {
                GiftAnimUtil.Instance().PlayReceiveGiftAnim(watchPosition.transform.position, toPosition, receiveGiftData.giftid);
            }
        }
    }
}
