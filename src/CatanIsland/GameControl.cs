using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CatanIsland
{
    /// <summary>
    /// 卡坦岛游戏控制: takes the room's messages into the queue and keeps the seats' players. A
    /// message is acted on in ReceiveAMessage: 100 restores the table (RecoverBean), 201 names the
    /// seat and the action the server waits for (ServerPlayerActionBean), 202 is an action done
    /// (PlayerActionBean), 125 ends the game (GameOverBean); this player's actions are sent as 301.
    /// </summary>
    public class GameControl : AlvaraGameControl
    {
        public GameObject Prefab_countNum;
        public Sprite[] countNums;//数字
        public List<CatanPlayerControl> playerControls;
        public GameObject watchPosition;//观战者送礼的起点
        public ViewBuyResourceControl view_buyResource;//银行交易
        public ViewChooseResourcesControl view_chooseResources;//选择资源

        [HideInInspector]
        public int meSeat = -1;

        /// <summary>
        /// 当前操作的座位号 and the action the server waits for there (ServerPlayerActionBean).
        /// </summary>
        int actionSeat = -1;
        int actionType;

        /// <summary>
        /// 单机与引导的模拟服务端
        /// </summary>
        GameMaster singleMaster;

        void Start()
        {
            mode = GameSettingControl.Instance().mode;
            if (mode == GameMode.Online || mode == GameMode.History)
            {
                RefreshOnlineGamePlayers();
            }
            else
            {
                // 单机与引导: the user takes the first seat
                this.meSeat = 0;
                PlayerBean playerBean = playerControls[0].bean;
                playerBean.playerId = NetManager.Instance().userData.userid;
                playerBean.nickname = NetManager.Instance().userData.nickname;
                playerBean.iconurl = NetManager.Instance().userData.iconurl;
                playerBean.seatNum = 0;
                this.StartSingleGame();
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
            MessageBean theMessageBean = JsonUtility.FromJson<MessageBean>(message);
            switch (theMessageBean.code)
            {
                case 100://恢复游戏
                    RecoverBean recoverBean = JsonMapper.ToObject<RecoverBean>(theMessageBean.body);
                    this.RecoverDatas(recoverBean);
                    break;
                case 201://下个操作
                    ServerPlayerActionBean serverActionBean = JsonMapper.ToObject<ServerPlayerActionBean>(theMessageBean.body);
                    this.NextPlayerAction(serverActionBean);
                    break;
                case 202://玩家操作
                    PlayerActionBean actionBean = JsonMapper.ToObject<PlayerActionBean>(theMessageBean.body);
                    this.PlayerAction(actionBean);
                    break;
                case 125://游戏结束
                    GameOverBean gameOverBean = JsonMapper.ToObject<GameOverBean>(theMessageBean.body);
                    this.GameOver(gameOverBean);
                    break;
            }
            this.InvokeCompleteMessage(0f);
        }

        /// <summary>
        /// The table as the server keeps it: each seat's resources (resource[i] cards of type i + 1),
        /// its ports and score, and the seat whose action is awaited.
        /// </summary>
        void RecoverDatas(RecoverBean recoverBean)
        {
            foreach (PlayerBean tableInfo in recoverBean.playerTableInfos)
            {
                CatanPlayerControl player = playerControls[tableInfo.seatNum];
                List<int> resource = tableInfo.resource ?? new List<int>();
                player.wood = resource.Count > 0 ? resource[0] : 0;
                player.brick = resource.Count > 1 ? resource[1] : 0;
                player.sheep = resource.Count > 2 ? resource[2] : 0;
                player.rice = resource.Count > 3 ? resource[3] : 0;
                player.stone = resource.Count > 4 ? resource[4] : 0;
                player.reachPorts = tableInfo.reachPorts ?? new List<int>();
                player.bean.score = tableInfo.score;
            }
            this.isReady = true;
            this.actionSeat = recoverBean.currentSeatNum;
            this.actionType = recoverBean.actionType;
        }

        /// <summary>
        /// The server waits for a seat; a discard (9) asked of this player opens the picker for half
        /// the hand.
        /// </summary>
        void NextPlayerAction(ServerPlayerActionBean serverActionBean)
        {
            this.actionSeat = serverActionBean.nextSeatNum;
            this.actionType = serverActionBean.actionType;
            if (this.actionSeat != this.meSeat || this.mode == GameMode.History)
            {
                this.ShowToast("等待" + (this.actionSeat + 1) + "号玩家执行");
                return;
            }
            if (this.actionType == 9)
            {
                CatanPlayerControl player = playerControls[this.meSeat];
                view_chooseResources.chooseType = 1;
                view_chooseResources.chooseMax = (player.wood + player.brick + player.sheep + player.rice + player.stone) / 2;
                view_chooseResources.sureBtnClickCallback = this.ChooseResourcesSure;
                view_chooseResources.gameObject.SetActive(true);
                view_chooseResources.PrepareView();
                return;
            }
            this.ShowToast("该你执行了");
        }

        /// <summary>
        /// An action the server has done: a trade (6) takes the paid cards (castoff) and gives the
        /// bought ones (resource), a discard (9) takes the cards given up.
        /// </summary>
        void PlayerAction(PlayerActionBean actionBean)
        {
            CatanPlayerControl player = playerControls[actionBean.seatNum];
            switch (actionBean.actionType)
            {
                case 6:
                    this.ChangeResources(player, actionBean.castoff, -1);
                    this.ChangeResources(player, actionBean.resource, 1);
                    break;
                case 9:
                    this.ChangeResources(player, actionBean.castoff, -1);
                    break;
            }
        }

        void ChangeResources(CatanPlayerControl player, List<int> resources, int change)
        {
            if (resources == null)
            {
                return;
            }
            foreach (int resourceType in resources)
            {
                switch (resourceType)
                {
                    case 1:
                        player.wood += change;
                        break;
                    case 2:
                        player.brick += change;
                        break;
                    case 3:
                        player.sheep += change;
                        break;
                    case 4:
                        player.rice += change;
                        break;
                    case 5:
                        player.stone += change;
                        break;
                }
            }
        }

        void GameOver(GameOverBean gameOverBean)
        {
            this.actionSeat = -1;
            foreach (CatanPlayerControl player in playerControls)
            {
                if (player.bean.playerId == gameOverBean.winnerId)
                {
                    this.ShowToast(player.bean.nickname + " 获胜");
                }
            }
            if (this.mode == GameMode.Guide)
            {
                Invoke("LeaveGuide", 3f);
            }
        }

        /// <summary>
        /// 交易: the bank trade is opened in this player's turn only (a spectator has no seat).
        /// </summary>
        public void Btn_Trade_Click()
        {
            if (this.meSeat < 0 || this.actionSeat != this.meSeat || this.mode == GameMode.History)
            {
                this.ShowToast("还没轮到你");
                return;
            }
            view_buyResource.sureBtnClickCallback = this.BuyResourceSure;
            view_buyResource.gameObject.SetActive(true);
            view_buyResource.PrepareView();
        }

        void BuyResourceSure(int buyResourceType, List<int> payResources)
        {
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = 6;
            actionBean.castoff = payResources;
            actionBean.resource = new List<int> { buyResourceType };
            this.SendPlayerAction(actionBean);
        }

        void ChooseResourcesSure(int chooseType, List<int> chooseResources)
        {
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = 9;
            actionBean.castoff = chooseResources;
            this.SendPlayerAction(actionBean);
        }

        void SendPlayerAction(PlayerActionBean actionBean)
        {
            actionBean.hasPost = true;
            actionBean.playerId = NetManager.Instance().userData.userid;
            actionBean.seatNum = this.meSeat;
            MessageBean messageBean = new MessageBean();
            messageBean.code = 301;
            messageBean.body = JsonMapper.ToJson(actionBean);
            if (this.mode == GameMode.Single || this.mode == GameMode.Guide)
            {
                singleMaster.ReceiveMessage(JsonMapper.ToJson(messageBean));
                return;
            }
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(messageBean));
        }

        /// <summary>
        /// 单机与引导: the other seats are robots, the seats past playerNum are hidden, and the
        /// game is played by the local referee, whose messages come in as the server's.
        /// </summary>
        void StartSingleGame()
        {
            List<AlvaraBasePlayerBean> playerBeans = new List<AlvaraBasePlayerBean>();
            for (int i = 0; i < playerControls.Count; i++)
            {
                PlayerBean playerBean = playerControls[i].bean;
                playerControls[i].gameObject.SetActive(i < GameSettingControl.Instance().playerNum);
                if (i >= GameSettingControl.Instance().playerNum)
                {
                    continue;
                }
                if (i != this.meSeat)
                {
                    playerBean.playerId = i;
                    playerBean.nickname = "机器人" + (i + 1) + "号";
                    playerBean.seatNum = i;
                }
                playerBeans.Add(new AlvaraBasePlayerBean { playerId = playerBean.playerId, nickname = playerBean.nickname, iconUrl = playerBean.iconurl, seatNum = i, isrobot = i != this.meSeat });
            }
            singleMaster = new GameMaster
            {
                callback_SendMsg = this.ReceiveMessage,
                mode = 1
            };
            singleMaster.StartMaster(playerBeans);
        }

        /// <summary>
        /// 引导结束 back to the Hall.
        /// </summary>
        void LeaveGuide()
        {
            SceneManager.LoadScene("Hall");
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
            GameObject imageGift = GameObject.Find("Root/Canvas/ImageGift");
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
