using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Santorini
{
    /// <summary>
    /// 圣托里尼游戏控制: takes the room's messages into the queue and keeps the seats' players. A
    /// message is acted on in ReceiveAMessage: 100 restores the board (RecoverBean), 301 places a
    /// piece and 302 moves one and builds (ActionBean, the server relays what a seat sent), 125
    /// ends the game (AlvaraJavaGameOverBean). Each client keeps the board: seat 0 places its two
    /// pieces, then seat 1, then the seats take turns from seat 0.
    /// </summary>
    public class GameControl : AlvaraGameControl
    {
        //消息编号
        public const int MessageCode_Recover = 100;//恢复游戏
        public const int MessageCode_GameOver = 125;//游戏结束
        public const int MessageCode_Place = 301;//放置棋子
        public const int MessageCode_MoveAndBuild = 302;//移动并建造

        public const int BoardSize = 5;//棋盘 5x5
        public const int Level_Dome = 4;//圆顶
        public const float buildHeight = 0.5f;//每层的高度

        public List<PlayerControl> playerControls;//每个玩家的棋子
        public List<Transform> playerHeads;//座位头像
        public GameObject watchPosition;//观战者送礼的起点
        public List<Transform> spaces;//棋盘格子: 子节点 1、2、3 为各层，Dome 为圆顶
        public GameObject panel_gameOver;
        public Text text_winner;

        [HideInInspector]
        public int meSeat = -1;
        /// <summary>
        /// 每个格子的层数: 0-3, Level_Dome for a dome.
        /// </summary>
        [HideInInspector]
        public int[] levels = new int[BoardSize * BoardSize];
        /// <summary>
        /// The seat to place or to move, -1 once the game is over.
        /// </summary>
        [HideInInspector]
        public int turnSeat = 0;

        List<PlayerBean> players = new List<PlayerBean>();

        PlayerControl choosePiece;//选中的棋子
        int moveTo = -1;//选中棋子要去的格子
        /// <summary>
        /// True from a choice sent until the server's relay of it is played, so nothing is sent twice.
        /// </summary>
        bool waitServer;

        void Start()
        {
            mode = GameSettingControl.Instance().mode;
            if (mode == GameMode.Online || mode == GameMode.History)
            {
                RefreshOnlineGamePlayers();
            }
            for (int i = 0; i < spaces.Count; i++)
            {
                int index = i;
                spaces[i].GetComponent<Button>().onClick.AddListener(() => this.ClickSpace(index));
            }
            foreach (PlayerControl piece in playerControls)
            {
                piece.clickCallBack = this.ClickPiece;
            }
            this.NextTurn(0);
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
            AlvaraBaseMessageBean messageBean = JsonUtility.FromJson<AlvaraBaseMessageBean>(message);
            switch (messageBean.code)
            {
                case MessageCode_Recover://恢复游戏
                    RecoverBean recoverBean = JsonMapper.ToObject<RecoverBean>(messageBean.body);
                    this.RecoverGame(recoverBean);
                    break;
                case MessageCode_Place://放置棋子
                    ActionBean placeBean = JsonMapper.ToObject<ActionBean>(messageBean.body);
                    this.PlacePiece(placeBean);
                    break;
                case MessageCode_MoveAndBuild://移动并建造
                    ActionBean actionBean = JsonMapper.ToObject<ActionBean>(messageBean.body);
                    this.MoveAndBuild(actionBean);
                    break;
                case MessageCode_GameOver://游戏结束
                    AlvaraJavaGameOverBean gameOverBean = JsonMapper.ToObject<AlvaraJavaGameOverBean>(messageBean.body);
                    foreach (AlvaraJavaGameOverPlayerBean result in gameOverBean.gameresults)
                    {
                        PlayerBean winner = players.Find(p => p.playerId == result.userid);
                        // A game already ended on the board keeps its own words.
                        if (result.iswin == 1 && winner != null && this.turnSeat >= 0)
                        {
                            this.GameOver(winner.seatNum, "");
                        }
                    }
                    break;
            }
            this.InvokeCompleteMessage(0f);
        }

        /// <summary>
        /// The board as the server keeps it: each space's level, the space of each piece (-1 not
        /// placed yet) and the seat to act.
        /// </summary>
        void RecoverGame(RecoverBean recoverBean)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = recoverBean.levels[i];
                this.ShowSpace(i);
            }
            for (int i = 0; i < playerControls.Count; i++)
            {
                this.ShowPiece(playerControls[i], recoverBean.pieces[i]);
            }
            this.isReady = true;
            this.NextTurn(recoverBean.currentSeatNum);
        }

        void PlacePiece(ActionBean actionBean)
        {
            PlayerControl piece = playerControls[actionBean.piece];
            this.ShowPiece(piece, actionBean.space);
            // A seat with both pieces placed hands over: seat 1 places next, then seat 0 moves first.
            if (playerControls.Exists(p => p.playerIndex == actionBean.seatNum && p.playerChooseIndex < 0))
            {
                this.NextTurn(actionBean.seatNum);
            }
            else
            {
                this.NextTurn(1 - actionBean.seatNum);
            }
        }

        /// <summary>
        /// The piece moves; moving up onto level 3 wins, else it builds next to it (a dome on level 3).
        /// </summary>
        void MoveAndBuild(ActionBean actionBean)
        {
            PlayerControl piece = playerControls[actionBean.piece];
            int from = piece.playerChooseIndex;
            this.ShowPiece(piece, actionBean.space);
            if (levels[actionBean.space] == 3 && levels[from] < 3)
            {
                this.GameOver(actionBean.seatNum, "登上三层，");
                return;
            }
            levels[actionBean.buildAt]++;
            this.ShowSpace(actionBean.buildAt);
            this.NextTurn(1 - actionBean.seatNum);
        }

        /// <summary>
        /// 轮到某个座位: a seat that has placed both pieces and can move neither loses.
        /// </summary>
        void NextTurn(int seat)
        {
            this.turnSeat = seat;
            this.choosePiece = null;
            this.moveTo = -1;
            this.waitServer = false;
            bool placed = !playerControls.Exists(p => p.playerChooseIndex < 0);
            foreach (PlayerControl piece in playerControls)
            {
                piece.canMove = placed && piece.playerIndex == seat && this.HasMove(piece);
            }
            if (placed && !playerControls.Exists(p => p.canMove))
            {
                this.GameOver(1 - seat, this.SeatName(seat) + " 无路可走，");
                return;
            }
            if (seat != this.meSeat || this.mode == GameMode.History)
            {
                this.ShowToast("等待" + (seat + 1) + "号玩家执行");
                return;
            }
            this.ShowToast(placed ? "该你执行了" : "请放置棋子");
        }

        void GameOver(int winnerSeat, string reason)
        {
            this.turnSeat = -1;
            this.text_winner.text = reason + this.SeatName(winnerSeat) + " 获胜";
            this.panel_gameOver.SetActive(true);
        }

        string SeatName(int seat)
        {
            PlayerBean player = players.Find(p => p.seatNum == seat);
            return player != null ? player.nickname : (seat + 1) + "号玩家";
        }

        /// <summary>
        /// 格子显示层数
        /// </summary>
        void ShowSpace(int space)
        {
            for (int level = 1; level <= 3; level++)
            {
                spaces[space].Find(level.ToString()).gameObject.SetActive(levels[space] >= level);
            }
            spaces[space].Find("Dome").gameObject.SetActive(levels[space] == Level_Dome);
        }

        /// <summary>
        /// The piece stands on the space, on top of its building; -1 is not on the board yet.
        /// </summary>
        void ShowPiece(PlayerControl piece, int space)
        {
            piece.playerChooseIndex = space;
            if (space >= 0)
            {
                piece.transform.position = spaces[space].position + new Vector3(0f, buildHeight * levels[space], 0f);
            }
        }

        PlayerControl PieceOn(int space)
        {
            return playerControls.Find(p => p.playerChooseIndex == space);
        }

        static bool IsNeighbour(int a, int b)
        {
            int dx = Mathf.Abs(a % BoardSize - b % BoardSize);
            int dy = Mathf.Abs(a / BoardSize - b / BoardSize);
            return a != b && dx <= 1 && dy <= 1;
        }

        /// <summary>
        /// 能否移动: to a neighbouring space at most one level higher, with no piece and no dome.
        /// </summary>
        bool CanMoveTo(PlayerControl piece, int space)
        {
            return IsNeighbour(piece.playerChooseIndex, space) && PieceOn(space) == null
                && levels[space] != Level_Dome && levels[space] <= levels[piece.playerChooseIndex] + 1;
        }

        /// <summary>
        /// 能否建造: next to the moved piece, on a space with no other piece and no dome; the space it
        /// left is free.
        /// </summary>
        bool CanBuildAt(PlayerControl piece, int moved, int space)
        {
            PlayerControl other = PieceOn(space);
            return IsNeighbour(moved, space) && (other == null || other == piece) && levels[space] != Level_Dome;
        }

        bool HasMove(PlayerControl piece)
        {
            for (int space = 0; space < levels.Length; space++)
            {
                if (this.CanMoveTo(piece, space))
                {
                    return true;
                }
            }
            return false;
        }

        bool IsMyTurn()
        {
            return this.meSeat >= 0 && this.turnSeat == this.meSeat && this.mode != GameMode.History;
        }

        /// <summary>
        /// 选择棋子: one of this user's pieces that can move, before it has moved.
        /// </summary>
        void ClickPiece(PlayerControl piece)
        {
            if (!this.IsMyTurn() || this.waitServer || !piece.isMe || this.moveTo >= 0 || piece.playerChooseIndex < 0)
            {
                return;
            }
            if (!piece.canMove)
            {
                this.ShowToast("这个棋子无路可走");
                return;
            }
            this.choosePiece = piece;
            this.ShowToast("请选择移动位置");
        }

        /// <summary>
        /// 点击格子: places a piece, then in a turn moves the chosen piece and builds; a space the rules
        /// refuse sends nothing.
        /// </summary>
        void ClickSpace(int space)
        {
            if (this.meSeat < 0 || this.turnSeat < 0 || this.mode == GameMode.History || this.waitServer)
            {
                return;
            }
            if (!this.IsMyTurn())
            {
                this.ShowToast("还没轮到你");
                return;
            }
            PlayerControl unplaced = playerControls.Find(p => p.playerIndex == this.meSeat && p.playerChooseIndex < 0);
            if (unplaced != null)
            {
                if (this.PieceOn(space) != null)
                {
                    this.ShowToast("这里已有棋子");
                    return;
                }
                this.waitServer = true;
                NetManager.Instance().netSendMsg.santorini.Send_PlacePiece(this.meSeat, playerControls.IndexOf(unplaced), space);
                return;
            }
            if (this.choosePiece == null)
            {
                this.ShowToast("请先选择棋子");
                return;
            }
            if (this.moveTo < 0)
            {
                if (!this.CanMoveTo(this.choosePiece, space))
                {
                    this.ShowToast("不能移动到这里");
                    return;
                }
                this.moveTo = space;
                this.choosePiece.transform.position = spaces[space].position + new Vector3(0f, buildHeight * levels[space], 0f);
                if (levels[space] == 3)
                {
                    this.waitServer = true;
                    NetManager.Instance().netSendMsg.santorini.Send_MoveAndBuild(this.meSeat, playerControls.IndexOf(this.choosePiece), space, -1);
                    return;
                }
                this.ShowToast("请选择建造位置");
                return;
            }
            if (!this.CanBuildAt(this.choosePiece, this.moveTo, space))
            {
                this.ShowToast("不能在这里建造");
                return;
            }
            this.waitServer = true;
            NetManager.Instance().netSendMsg.santorini.Send_MoveAndBuild(this.meSeat, playerControls.IndexOf(this.choosePiece), this.moveTo, space);
        }

        /// <summary>
        /// 退出: back to the Hall as the other games leave (a spectator leaves the room, a replay goes
        /// back where it was started).
        /// </summary>
        public void Btn_Exit_Click()
        {
            if (this.mode == GameMode.Online)
            {
                if (this.meSeat == -1)
                {
                    NetManager.Instance().RequestLeaveRoom();
                }
                CommonFunc.FinishGame();
            }
            else if (this.mode == GameMode.History)
            {
                CommonFunc.ReturnSceneFromReplay();
            }
            else
            {
                SceneManager.LoadScene("Hall");
            }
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
