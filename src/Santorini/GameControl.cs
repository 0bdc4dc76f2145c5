using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Santorini
{
    /// <summary>
    /// 圣托里尼游戏控制: takes the room's messages into the queue and keeps the seats' players. A
    /// message is acted on in ReceiveAMessage.
    /// </summary>
    public class GameControl : AlvaraGameControl
    {
        public List<PlayerControl> playerControls;//每个玩家的棋子
        public List<Transform> playerHeads;//座位头像
        public GameObject watchPosition;//观战者送礼的起点

        [HideInInspector]
        public int meSeat = -1;

        List<PlayerBean> players = new List<PlayerBean>();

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
            AlvaraBaseMessageBean messageBean = JsonUtility.FromJson<AlvaraBaseMessageBean>(message);
            if (messageBean == null || !messageBean.fromserver)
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
        /// 刷新玩家: each seat's player, and the pieces of this user's seat are marked as own.
        /// </summary>
        public void RefreshOnlineGamePlayers()
        {
            players = new List<PlayerBean>();
            foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
            {
                PlayerBean playerBean = new PlayerBean();
                playerBean.playerId = roomMember.userid;
                playerBean.nickname = roomMember.nickName;
                playerBean.iconurl = roomMember.iconUrl;
                playerBean.seatNum = roomMember.seatNum;
                playerBean.isonline = !roomMember.offLine;
                playerBean.isvip = roomMember.isvip;
                players.Add(playerBean);
                if (roomMember.userid == NetManager.Instance().userData.userid)
                {
                    this.meSeat = roomMember.seatNum;
                }
            }
            foreach (PlayerControl piece in playerControls)
            {
                piece.bean = players.Find(p => p.seatNum == piece.playerIndex);
                piece.isMe = piece.playerIndex == meSeat;
                piece.InCallBack = this.ShowPieceNickName;
                piece.OutCallBack = this.HidePieceNickName;
            }
        }

        /// <summary>
        /// A piece pressed or pointed at shows its player's nickname until it is let go.
        /// </summary>
        void ShowPieceNickName(PlayerControl piece)
        {
            if (piece.bean == null)
            {
                return;
            }
            piece.nickName.GetComponent<Text>().text = piece.bean.nickname;
            piece.nickName.SetActive(true);
        }

        void HidePieceNickName(PlayerControl piece)
        {
            piece.nickName.SetActive(false);
        }

        /// <summary>
        /// Screen position of a seated player's head, Vector3.zero for a user with no seat.
        /// </summary>
        Vector3 GetAimPisitionFromUserId(int userId)
        {
            foreach (PlayerBean player in players)
            {
                if (player.playerId == userId && player.seatNum >= 0 && player.seatNum < playerHeads.Count)
                {
                    return playerHeads[player.seatNum].position;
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
                    giftDlg.StartSantoriniSendGiftAnim(targetPisition, receiveGiftData.giftid);
                }
            }
        }

        /// <summary>
        /// 送礼
        /// </summary>
        public void PlaySantoriniGiftAnim(ReceiveGiftData receiveGiftData)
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
