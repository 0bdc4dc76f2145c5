using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CatanIsland
{
    /// <summary>
    /// 卡坦岛游戏控制: takes the room's messages into the queue and keeps the seats' players. A
    /// message is acted on in ReceiveAMessage: 100 restores the table (RecoverBean), 201 names the
    /// seat and the action the server waits for (ServerPlayerActionBean), 202 is an action done
    /// (PlayerActionBean), 125 ends the game (GameOverBean); this player's actions are sent as 301.
    /// 200 starts the game on the server's map (MapBean); a surrender is asked as 215 and refused
    /// too early with 400 (SurrenderBean).
    /// </summary>
    public class GameControl : AlvaraGameControl
    {
        public GameObject Prefab_countNum;
        public Sprite[] countNums;//数字
        public List<CatanPlayerControl> playerControls;
        public GameObject watchPosition;//观战者送礼的起点
        public ViewBuyResourceControl view_buyResource;//银行交易
        public ViewChooseResourcesControl view_chooseResources;//选择资源

        //地图
        public Transform board;
        public GameObject Prefab_hexagon;//地块: 数字 Num, 强盗 Robber
        public GameObject Prefab_corner;//角点: 村庄, 城市
        public GameObject Prefab_side;//边: 道路
        public Sprite[] hexagonSprites;//0 沙漠, 1-5 木 砖 羊 麦 石
        public Sprite[] villageSprites;//每个座位的村庄
        public Sprite[] citySprites;//每个座位的城市
        public Sprite[] roadSprites;//每个座位的道路

        //自己的手牌
        public GameObject hand;
        public List<Text> text_resources;//木 砖 羊 麦 石
        public List<Text> text_cards;//骑士 垄断 丰收 道路建设 胜利点

        public Text text_dices;//骰子
        public GameObject btn_dice;
        public GameObject btn_endTurn;
        public GameObject btn_surrender;
        public GameObject btn_exit;
        public GameObject view_SureExit;
        public GameObject view_SureSurrender;

        //游戏结束
        public GameObject view_gameOver;
        public Text text_winner;
        public Text text_useTime;
        public Text text_useRound;
        public List<GameObject> playerInfos;//名字 (child 0), 得分 (child 1)

        [HideInInspector]
        public int meSeat = -1;

        //消息号 (100 恢复, 201 下个操作, 202 玩家操作, 125 游戏结束, 301 发送操作 之外)
        public const int Code_GameStart = 200;//开始游戏, MapBean
        public const int Code_Surrender = 215;//认输
        public const int Code_SurrenderTime = 400;//允许认输时间, SurrenderBean

        //建造花费 (资源类型, 一张一项)
        public static readonly List<int> RoadCost = new List<int> { 1, 2 };
        public static readonly List<int> VillageCost = new List<int> { 1, 2, 3, 4 };
        public static readonly List<int> CityCost = new List<int> { 4, 4, 5, 5, 5 };
        public static readonly List<int> CardCost = new List<int> { 3, 4, 5 };//买一张卡牌
        const int MaxRoads = 15, MaxVillages = 5, MaxCities = 4;

        //卡牌类型
        public const int Card_Knight = 1;//骑士: 移动强盗
        public const int Card_Monopoly = 2;//垄断: 拿走别人的一种资源
        public const int Card_Harvest = 3;//丰收: 从银行拿两张资源
        public const int Card_RoadBuilding = 4;//道路建设: 两条免费的路
        public const int Card_VictoryPoint = 5;//胜利点

        /// <summary>
        /// The map as the server dealt it (null before the start) and the hexagon the robber is on.
        /// </summary>
        List<PiceBean> hexagons;
        int robberStay = -1;
        /// <summary>
        /// Seats holding the longest road (5 or more) and the most knights used (3 or more), -1 none.
        /// </summary>
        int longestRoadSeat = -1;
        int mostRiderSeat = -1;
        /// <summary>
        /// A card is used at most once in a turn.
        /// </summary>
        bool cardUsed;
        List<GameObject> hexagonObjects = new List<GameObject>();
        List<GameObject> cornerObjects = new List<GameObject>();
        List<GameObject> sideObjects = new List<GameObject>();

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
            InitMapShape();
            foreach (CatanPlayerControl player in playerControls)
            {
                this.ClearPlayerBuilds(player.bean);
            }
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
            // Surrender is offered to a seated player of a game of two; the exit to a spectator and
            // out of the online game (a replay leaves through its own return).
            btn_surrender.SetActive(mode == GameMode.Online && GameSettingControl.Instance().playerNum == 2 && this.meSeat >= 0);
            btn_exit.SetActive(mode == GameMode.Single || (mode == GameMode.Online && this.meSeat < 0));
            this.RefreshView();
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
                case Code_GameStart://开始游戏
                    MapBean mapBean = JsonMapper.ToObject<MapBean>(theMessageBean.body);
                    this.StartGame(mapBean);
                    break;
                case (int)MessageCode.DataSync://恢复游戏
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
                case Code_SurrenderTime://允许认输时间
                    SurrenderBean surrenderBean = JsonMapper.ToObject<SurrenderBean>(theMessageBean.body);
                    if (surrenderBean.playerId == NetManager.Instance().userData.userid)
                    {
                        this.ShowToast(surrenderBean.leftTime + "秒后才允许认输");
                    }
                    break;
                case 125://游戏结束
                    GameOverBean gameOverBean = JsonMapper.ToObject<GameOverBean>(theMessageBean.body);
                    this.GameOver(gameOverBean);
                    break;
            }
            this.RefreshView();
            this.InvokeCompleteMessage(0f);
        }

        /// <summary>
        /// The server's map: every seat starts with nothing built, the robber on the desert.
        /// </summary>
        void StartGame(MapBean mapBean)
        {
            foreach (CatanPlayerControl player in playerControls)
            {
                player.wood = player.brick = player.sheep = player.rice = player.stone = 0;
                player.reachPorts = new List<int>();
                this.ClearPlayerBuilds(player.bean);
            }
            this.longestRoadSeat = -1;
            this.mostRiderSeat = -1;
            this.BuildBoard(mapBean.resourceAndIndex, -1);
            this.isReady = true;
            this.ShowToast("游戏开始");
        }

        void ClearPlayerBuilds(PlayerBean bean)
        {
            bean.road = new List<int>();
            bean.village = new List<int>();
            bean.cities = new List<int>();
            bean.cards = new List<CardBean>();
            bean.usedKnight = 0;
            bean.roadLength = 0;
            bean.score = 0;
        }

        /// <summary>
        /// The table as the server keeps it: the map and the robber, each seat's resources
        /// (resource[i] cards of type i + 1), buildings, cards and ports, and the seat whose action
        /// is awaited.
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
                player.bean.road = tableInfo.road ?? new List<int>();
                player.bean.village = tableInfo.village ?? new List<int>();
                player.bean.cities = tableInfo.cities ?? new List<int>();
                player.bean.cards = tableInfo.cards ?? new List<CardBean>();
                player.bean.usedKnight = tableInfo.usedKnight;
            }
            this.longestRoadSeat = recoverBean.longestRoadSeatNum;
            this.mostRiderSeat = recoverBean.mostRiderSeatNum;
            if (recoverBean.hexagonInfo != null)
            {
                this.BuildBoard(recoverBean.hexagonInfo, recoverBean.robberStay);
            }
            this.RefreshScores();
            this.isReady = true;
            ServerPlayerActionBean serverActionBean = new ServerPlayerActionBean();
            serverActionBean.nextSeatNum = recoverBean.currentSeatNum;
            serverActionBean.nextPlayerId = recoverBean.currentPlayerId;
            serverActionBean.actionType = recoverBean.actionType;
            serverActionBean.leftTime = recoverBean.leftTime;
            this.NextPlayerAction(serverActionBean);
        }

        /// <summary>
        /// The server waits for a seat; a discard (9) asked of this player opens the picker for half
        /// the hand. A roll (2) starts a turn, in which one card may be used.
        /// </summary>
        void NextPlayerAction(ServerPlayerActionBean serverActionBean)
        {
            // 13 掉线, 14 上线, 15 超时托管: a notice of that seat; the action awaited stays
            if (serverActionBean.actionType >= 13)
            {
                CatanPlayerControl player = playerControls[serverActionBean.nextSeatNum];
                player.bean.isonline = serverActionBean.actionType != 13;
                this.ShowToast((serverActionBean.nextSeatNum + 1) + "号玩家" + (serverActionBean.actionType == 13 ? "掉线了" : serverActionBean.actionType == 14 ? "上线了" : "超时，已托管"));
                return;
            }
            if (serverActionBean.actionType == 2)
            {
                this.cardUsed = false;
                // the cards bought in the turn before are usable now
                playerControls.ForEach(player => player.bean.cards.ForEach(card => card.canUse = true));
            }
            this.actionSeat = serverActionBean.nextSeatNum;
            this.actionType = serverActionBean.actionType;
            if (this.actionSeat != this.meSeat || this.mode == GameMode.History)
            {
                this.ShowToast("等待" + (this.actionSeat + 1) + "号玩家执行");
                return;
            }
            switch (this.actionType)
            {
                case 9:
                    CatanPlayerControl player = playerControls[this.meSeat];
                    view_chooseResources.chooseType = 1;
                    view_chooseResources.chooseMax = this.ResourceNum(player) / 2;
                    view_chooseResources.sureBtnClickCallback = this.ChooseResourcesSure;
                    view_chooseResources.gameObject.SetActive(true);
                    view_chooseResources.PrepareView();
                    return;
                case 2:
                    this.ShowToast("请掷骰子");
                    return;
                case 3:
                    this.ShowToast("请建造村庄");
                    return;
                case 5:
                    this.ShowToast("请建造道路");
                    return;
                case 11:
                    this.ShowToast("请移动强盗");
                    return;
                case 7:
                    this.ShowToast("请选择抢夺的玩家");
                    return;
            }
            this.ShowToast("该你执行了");
        }

        /// <summary>
        /// An action the server has done. The action awaited tells a free build (a village asked
        /// as 3, a road as 5: the opening and the road card) from a paid one (in the turn, 6).
        /// </summary>
        void PlayerAction(PlayerActionBean actionBean)
        {
            CatanPlayerControl player = playerControls[actionBean.seatNum];
            bool paid = this.actionType == 6;
            switch (actionBean.actionType)
            {
                case 2://扔骰子
                    int dice = 0;
                    foreach (int point in actionBean.dices ?? new List<int>())
                    {
                        dice += point;
                    }
                    text_dices.text = string.Join("+", (actionBean.dices ?? new List<int>()).ConvertAll(point => point.ToString()).ToArray()) + "=" + dice;
                    this.ProduceResources(dice);
                    break;
                case 3:
                    if (paid)
                    {
                        this.ChangeResources(player, VillageCost, -1);
                    }
                    player.bean.village.Add(actionBean.position);
                    // 第二个开局村庄: the hexagons around it give one card each
                    if (!paid && player.bean.village.Count == 2 && hexagons != null)
                    {
                        foreach (int hexagon in cornerHexagons[actionBean.position])
                        {
                            this.ChangeResources(player, new List<int> { hexagons[hexagon].hexagonResource }, 1);
                        }
                    }
                    int port;
                    if (portCorners.TryGetValue(actionBean.position, out port) && !player.reachPorts.Contains(port))
                    {
                        player.reachPorts.Add(port);
                    }
                    break;
                case 4:
                    this.ChangeResources(player, CityCost, -1);
                    player.bean.village.Remove(actionBean.position);
                    player.bean.cities.Add(actionBean.position);
                    break;
                case 5:
                    if (paid)
                    {
                        this.ChangeResources(player, RoadCost, -1);
                    }
                    player.bean.road.Add(actionBean.position);
                    break;
                case 6:
                    this.ChangeResources(player, actionBean.castoff, -1);
                    this.ChangeResources(player, actionBean.resource, 1);
                    break;
                case 7://抢夺: castoff 是抢来的资源
                    this.ChangeResources(playerControls[actionBean.robPlayerSeat], actionBean.castoff, -1);
                    this.ChangeResources(player, actionBean.castoff, 1);
                    break;
                case 9:
                    this.ChangeResources(player, actionBean.castoff, -1);
                    break;
                case 10:
                    this.UseCard(player, actionBean);
                    break;
                case 11:
                    this.robberStay = actionBean.position;
                    break;
            }
            this.RefreshScores();
        }

        /// <summary>
        /// 用卡牌: the card leaves the hand; a knight counts for the most knights, a monopoly takes
        /// every card of the named resource from the others, a harvest gives the two named ones. The
        /// robber's move and the free roads are asked by the server after.
        /// </summary>
        void UseCard(CatanPlayerControl player, PlayerActionBean actionBean)
        {
            // 买卡牌: castoff is the price paid, cardIndex the card drawn
            if (actionBean.castoff != null)
            {
                this.ChangeResources(player, actionBean.castoff, -1);
                player.bean.cards.Add(new CardBean { cardType = actionBean.cardIndex, canUse = false });
                return;
            }
            CardBean card = player.bean.cards.Find(c => c.cardType == actionBean.cardIndex);
            if (card != null)
            {
                player.bean.cards.Remove(card);
            }
            if (actionBean.seatNum == this.actionSeat)
            {
                this.cardUsed = true;
            }
            switch (actionBean.cardIndex)
            {
                case Card_Knight:
                    player.bean.usedKnight++;
                    break;
                case Card_Monopoly:
                    foreach (CatanPlayerControl other in playerControls)
                    {
                        if (other == player || actionBean.resource == null)
                        {
                            continue;
                        }
                        foreach (int resourceType in actionBean.resource)
                        {
                            int num = this.ResourceNum(other, resourceType);
                            for (int i = 0; i < num; i++)
                            {
                                this.ChangeResources(other, new List<int> { resourceType }, -1);
                                this.ChangeResources(player, new List<int> { resourceType }, 1);
                            }
                        }
                    }
                    break;
                case Card_Harvest:
                    this.ChangeResources(player, actionBean.resource, 1);
                    break;
            }
        }

        /// <summary>
        /// The dice's number: each hexagon of that number but the robber's gives a village one card
        /// of its resource and a city two; a 7 gives nothing.
        /// </summary>
        void ProduceResources(int dice)
        {
            if (dice == 7 || hexagons == null)
            {
                return;
            }
            for (int i = 0; i < hexagons.Count; i++)
            {
                if (hexagons[i].diceResourceNum != dice || i == this.robberStay)
                {
                    continue;
                }
                foreach (int corner in hexagonCorners[i])
                {
                    foreach (CatanPlayerControl player in playerControls)
                    {
                        if (player.bean.village.Contains(corner))
                        {
                            this.ChangeResources(player, new List<int> { hexagons[i].hexagonResource }, 1);
                        }
                        if (player.bean.cities.Contains(corner))
                        {
                            this.ChangeResources(player, new List<int> { hexagons[i].hexagonResource, hexagons[i].hexagonResource }, 1);
                        }
                    }
                }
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

        int ResourceNum(CatanPlayerControl player, int resourceType)
        {
            switch (resourceType)
            {
                case 1:
                    return player.wood;
                case 2:
                    return player.brick;
                case 3:
                    return player.sheep;
                case 4:
                    return player.rice;
                case 5:
                    return player.stone;
            }
            return 0;
        }

        int ResourceNum(CatanPlayerControl player)
        {
            return player.wood + player.brick + player.sheep + player.rice + player.stone;
        }

        /// <summary>
        /// The player has a card for each entry of the cost.
        /// </summary>
        bool CanPay(CatanPlayerControl player, List<int> cost)
        {
            for (int resourceType = 1; resourceType <= 5; resourceType++)
            {
                if (this.ResourceNum(player, resourceType) < cost.FindAll(r => r == resourceType).Count)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 得分: a village 1, a city 2, a victory point card 1, the longest road (5 or more, longer
        /// than the holder's) 2 and the most knights (3 or more, more than the holder's) 2.
        /// </summary>
        void RefreshScores()
        {
            for (int seat = 0; seat < playerControls.Count; seat++)
            {
                playerControls[seat].bean.roadLength = this.RoadLength(seat);
            }
            if (this.longestRoadSeat >= 0 && playerControls[this.longestRoadSeat].bean.roadLength < 5)
            {
                this.longestRoadSeat = -1;
            }
            if (this.mostRiderSeat >= 0 && playerControls[this.mostRiderSeat].bean.usedKnight < 3)
            {
                this.mostRiderSeat = -1;
            }
            for (int seat = 0; seat < playerControls.Count; seat++)
            {
                PlayerBean bean = playerControls[seat].bean;
                if (bean.roadLength >= 5 && (this.longestRoadSeat < 0 || bean.roadLength > playerControls[this.longestRoadSeat].bean.roadLength))
                {
                    this.longestRoadSeat = seat;
                }
                if (bean.usedKnight >= 3 && (this.mostRiderSeat < 0 || bean.usedKnight > playerControls[this.mostRiderSeat].bean.usedKnight))
                {
                    this.mostRiderSeat = seat;
                }
            }
            for (int seat = 0; seat < playerControls.Count; seat++)
            {
                PlayerBean bean = playerControls[seat].bean;
                bean.score = bean.village.Count + 2 * bean.cities.Count + bean.cards.FindAll(c => c.cardType == Card_VictoryPoint).Count
                    + (seat == this.longestRoadSeat ? 2 : 0) + (seat == this.mostRiderSeat ? 2 : 0);
            }
        }

        /// <summary>
        /// The longest line of the seat's roads, each road once; another's building breaks it.
        /// </summary>
        int RoadLength(int seat)
        {
            int longest = 0;
            foreach (int side in playerControls[seat].bean.road)
            {
                foreach (int corner in sideCorners[side])
                {
                    longest = Math.Max(longest, this.RoadLengthFrom(seat, corner, new List<int>()));
                }
            }
            return longest;
        }

        int RoadLengthFrom(int seat, int corner, List<int> passed)
        {
            int owner = this.CornerOwner(corner);
            if (passed.Count > 0 && owner >= 0 && owner != seat)
            {
                return 0;
            }
            int longest = 0;
            foreach (int side in cornerSides[corner])
            {
                if (passed.Contains(side) || !playerControls[seat].bean.road.Contains(side))
                {
                    continue;
                }
                passed.Add(side);
                int next = sideCorners[side][0] == corner ? sideCorners[side][1] : sideCorners[side][0];
                longest = Math.Max(longest, 1 + this.RoadLengthFrom(seat, next, passed));
                passed.Remove(side);
            }
            return longest;
        }

        /// <summary>
        /// The seat whose village or city is on the corner, -1 for none.
        /// </summary>
        int CornerOwner(int corner)
        {
            for (int seat = 0; seat < playerControls.Count; seat++)
            {
                if (playerControls[seat].bean.village.Contains(corner) || playerControls[seat].bean.cities.Contains(corner))
                {
                    return seat;
                }
            }
            return -1;
        }

        int SideOwner(int side)
        {
            for (int seat = 0; seat < playerControls.Count; seat++)
            {
                if (playerControls[seat].bean.road.Contains(side))
                {
                    return seat;
                }
            }
            return -1;
        }

        /// <summary>
        /// Why the seat may not build there now (null: it may): 3 a village, 4 a city, 5 a road. A
        /// village keeps a corner free on every side and joins the seat's road, but not in the
        /// opening (asked as 3); a city takes the seat's village; a road joins the seat's building
        /// or road through a corner no other player holds (in the opening, the village just built). In the turn (6) each is paid.
        /// </summary>
        public string JudgeBuild(int seat, int buildType, int position)
        {
            if (hexagons == null)
            {
                return "游戏还没开始";
            }
            CatanPlayerControl player = playerControls[seat];
            bool paid = this.actionType == 6;
            switch (buildType)
            {
                case 3:
                    if (this.actionType != 3 && !paid)
                    {
                        return "现在不能建造村庄";
                    }
                    if (this.CornerOwner(position) >= 0)
                    {
                        return "这里已有建筑";
                    }
                    foreach (int side in cornerSides[position])
                    {
                        int next = sideCorners[side][0] == position ? sideCorners[side][1] : sideCorners[side][0];
                        if (this.CornerOwner(next) >= 0)
                        {
                            return "村庄之间至少隔一条路";
                        }
                    }
                    if (paid && !cornerSides[position].Exists(side => player.bean.road.Contains(side)))
                    {
                        return "村庄要连着自己的道路";
                    }
                    if (player.bean.village.Count >= MaxVillages)
                    {
                        return "村庄已用完";
                    }
                    if (paid && !this.CanPay(player, VillageCost))
                    {
                        return "资源不足";
                    }
                    return null;
                case 4:
                    if (!paid)
                    {
                        return "现在不能建造城市";
                    }
                    if (!player.bean.village.Contains(position))
                    {
                        return "城市要建在自己的村庄上";
                    }
                    if (player.bean.cities.Count >= MaxCities)
                    {
                        return "城市已用完";
                    }
                    if (!this.CanPay(player, CityCost))
                    {
                        return "资源不足";
                    }
                    return null;
                case 5:
                    if (this.actionType != 5 && !paid)
                    {
                        return "现在不能建造道路";
                    }
                    if (this.SideOwner(position) >= 0)
                    {
                        return "这里已有道路";
                    }
                    bool joined = false;
                    foreach (int corner in sideCorners[position])
                    {
                        int owner = this.CornerOwner(corner);
                        if (owner == seat || (owner < 0 && cornerSides[corner].Exists(side => player.bean.road.Contains(side))))
                        {
                            joined = true;
                        }
                    }
                    if (!joined)
                    {
                        return "道路要连着自己的建筑或道路";
                    }
                    // 开局的两条路 (the seat's first two): each joins the village just built
                    if (!paid && player.bean.road.Count < 2 && !cornerSides[player.bean.village[player.bean.road.Count]].Contains(position))
                    {
                        return "道路要连着刚建的村庄";
                    }
                    if (player.bean.road.Count >= MaxRoads)
                    {
                        return "道路已用完";
                    }
                    if (paid && !this.CanPay(player, RoadCost))
                    {
                        return "资源不足";
                    }
                    return null;
            }
            return "不能建造";
        }

        void GameOver(GameOverBean gameOverBean)
        {
            this.actionSeat = -1;
            view_chooseResources.CloseView();
            view_buyResource.CloseView();
            string winner = null;
            foreach (CatanPlayerControl player in playerControls)
            {
                if (player.bean.playerId == gameOverBean.winnerId)
                {
                    winner = player.bean.nickname;
                    this.ShowToast(player.bean.nickname + " 获胜");
                }
                if (gameOverBean.surrenderPlayerId > 0 && player.bean.playerId == gameOverBean.surrenderPlayerId)
                {
                    this.ShowToast(player.bean.nickname + " 认输了");
                }
            }
            view_gameOver.SetActive(true);
            text_winner.text = winner + " 获胜";
            text_useRound.text = gameOverBean.gameround + "轮";
            text_useTime.text = gameOverBean.gamecosttime / 60 + "分" + gameOverBean.gamecosttime % 60 + "秒";
            List<GameOverPlayerBean> playerlist = gameOverBean.playerlist ?? new List<GameOverPlayerBean>();
            for (int i = 0; i < playerInfos.Count; i++)
            {
                playerInfos[i].SetActive(i < playerlist.Count);
                if (i < playerlist.Count)
                {
                    CatanPlayerControl player = playerControls.Find(p => p.bean.playerId == playerlist[i].playerId);
                    playerInfos[i].transform.GetChild(0).GetComponent<Text>().text = player != null ? player.bean.nickname : string.Empty;
                    playerInfos[i].transform.GetChild(1).GetComponent<Text>().text = "得分:" + playerlist[i].score;
                }
            }
            if (this.mode == GameMode.Guide)
            {
                Invoke("LeaveGuide", 3f);
            }
        }

        /// <summary>
        /// This player may act now: his seat is awaited and the game is not a replay.
        /// </summary>
        bool IsMyTurn()
        {
            if (this.meSeat < 0 || this.actionSeat != this.meSeat || this.mode == GameMode.History)
            {
                this.ShowToast("还没轮到你");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 掷骰子
        /// </summary>
        public void Btn_Dice_Click()
        {
            if (!this.IsMyTurn())
            {
                return;
            }
            if (this.actionType != 2)
            {
                this.ShowToast("现在不能掷骰子");
                return;
            }
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = 2;
            this.SendPlayerAction(actionBean);
        }

        /// <summary>
        /// 结束回合
        /// </summary>
        public void Btn_EndTurn_Click()
        {
            if (!this.IsMyTurn())
            {
                return;
            }
            if (this.actionType != 6)
            {
                this.ShowToast("现在不能结束回合");
                return;
            }
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = 12;
            this.SendPlayerAction(actionBean);
        }

        /// <summary>
        /// 点击角点: an own village is made a city, a free corner takes a village.
        /// </summary>
        public void Btn_Corner_Click(int corner)
        {
            if (!this.IsMyTurn())
            {
                return;
            }
            int buildType = playerControls[this.meSeat].bean.village.Contains(corner) ? 4 : 3;
            this.Build(buildType, corner);
        }

        /// <summary>
        /// 点击边: a road
        /// </summary>
        public void Btn_Side_Click(int side)
        {
            if (!this.IsMyTurn())
            {
                return;
            }
            this.Build(5, side);
        }

        void Build(int buildType, int position)
        {
            string refuse = this.JudgeBuild(this.meSeat, buildType, position);
            if (refuse != null)
            {
                this.ShowToast(refuse);
                return;
            }
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = buildType;
            actionBean.position = position;
            this.SendPlayerAction(actionBean);
        }

        /// <summary>
        /// 点击地块: the robber is moved there (not left where it is).
        /// </summary>
        public void Btn_Hexagon_Click(int hexagon)
        {
            if (!this.IsMyTurn())
            {
                return;
            }
            if (this.actionType != 11)
            {
                this.ShowToast("现在不能移动强盗");
                return;
            }
            if (hexagon == this.robberStay)
            {
                this.ShowToast("强盗要移到别的地块");
                return;
            }
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = 11;
            actionBean.position = hexagon;
            this.SendPlayerAction(actionBean);
        }

        /// <summary>
        /// 点击玩家: robs another player who has a building by the robber and a card in hand.
        /// </summary>
        public void Btn_Player_Click(int seat)
        {
            if (!this.IsMyTurn())
            {
                return;
            }
            if (this.actionType != 7)
            {
                this.ShowToast("现在不能抢夺");
                return;
            }
            CatanPlayerControl player = playerControls[seat];
            bool byRobber = seat != this.meSeat && this.robberStay >= 0
                && Array.Exists(hexagonCorners[this.robberStay], corner => this.CornerOwner(corner) == seat);
            if (!byRobber || this.ResourceNum(player) == 0)
            {
                this.ShowToast("不能抢夺这个玩家");
                return;
            }
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = 7;
            actionBean.robPlayerSeat = seat;
            actionBean.robPlayerId = player.bean.playerId;
            this.SendPlayerAction(actionBean);
        }

        /// <summary>
        /// 用卡牌: one a turn, before or after the dice; a victory point card is never played. A
        /// monopoly names one resource, a harvest two, in the picker.
        /// </summary>
        public void Btn_Card_Click(int cardType)
        {
            if (!this.IsMyTurn())
            {
                return;
            }
            CatanPlayerControl player = playerControls[this.meSeat];
            if ((this.actionType != 2 && this.actionType != 6) || this.cardUsed)
            {
                this.ShowToast("现在不能用卡牌");
                return;
            }
            if (cardType == Card_VictoryPoint || !player.bean.cards.Exists(c => c.cardType == cardType && c.canUse))
            {
                this.ShowToast("没有可用的这种卡牌");
                return;
            }
            if (cardType == Card_Monopoly || cardType == Card_Harvest)
            {
                view_chooseResources.chooseType = cardType;
                view_chooseResources.chooseMax = cardType == Card_Monopoly ? 1 : 2;
                view_chooseResources.sureBtnClickCallback = this.ChooseResourcesSure;
                view_chooseResources.gameObject.SetActive(true);
                view_chooseResources.PrepareView();
                return;
            }
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = 10;
            actionBean.cardIndex = cardType;
            this.SendPlayerAction(actionBean);
        }

        /// <summary>
        /// 买卡牌 after the dice (cardIndex 0): the server draws it.
        /// </summary>
        public void Btn_BuyCard_Click()
        {
            if (!this.IsMyTurn())
            {
                return;
            }
            if (this.actionType != 6 || !this.CanPay(playerControls[this.meSeat], CardCost))
            {
                this.ShowToast("现在不能买卡牌");
                return;
            }
            PlayerActionBean actionBean = new PlayerActionBean();
            actionBean.actionType = 10;
            actionBean.cardIndex = 0;
            this.SendPlayerAction(actionBean);
        }

        /// <summary>
        /// 交易: the bank trade is opened in this player's turn only (a spectator has no seat), after
        /// the dice.
        /// </summary>
        public void Btn_Trade_Click()
        {
            if (this.meSeat < 0 || this.actionSeat != this.meSeat || this.mode == GameMode.History)
            {
                this.ShowToast("还没轮到你");
                return;
            }
            if (this.actionType != 6)
            {
                this.ShowToast("现在不能交易");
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

        /// <summary>
        /// The picker's choice: a discard (1), or the resources a monopoly (2) or a harvest (3) card
        /// names.
        /// </summary>
        void ChooseResourcesSure(int chooseType, List<int> chooseResources)
        {
            PlayerActionBean actionBean = new PlayerActionBean();
            if (chooseType == 1)
            {
                actionBean.actionType = 9;
                actionBean.castoff = chooseResources;
            }
            else
            {
                actionBean.actionType = 10;
                actionBean.cardIndex = chooseType;
                actionBean.resource = chooseResources;
            }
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
        /// 认输
        /// </summary>
        public void Btn_SurrenderGame()
        {
            view_SureSurrender.SetActive(true);
        }

        public void Btn_CancelSurrender_Click()
        {
            view_SureSurrender.SetActive(false);
        }

        /// <summary>
        /// The surrender is asked with the user's id; the server ends the game (125) or tells how
        /// long is left before it may (400).
        /// </summary>
        public void Btn_SureSurrender_Click()
        {
            view_SureSurrender.SetActive(false);
            Dictionary<string, object> sendCustomMessageMap = new Dictionary<string, object>();
            sendCustomMessageMap.Add("code", Code_Surrender);
            Dictionary<string, object> sendCustomBodyMap = new Dictionary<string, object>();
            sendCustomBodyMap.Add("playerId", NetManager.Instance().userData.userid);
            sendCustomMessageMap.Add("body", JsonMapper.ToJson(sendCustomBodyMap));
            NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(sendCustomMessageMap));
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Btn_exit()
        {
            view_SureExit.SetActive(true);
        }

        public void Btn_CancelExit_Click()
        {
            view_SureExit.SetActive(false);
        }

        /// <summary>
        /// 退出游戏: a spectator leaves the room, a player finishes the game; a replay returns where
        /// it was started, the single game to the Hall.
        /// </summary>
        public void Btn_SureExit_Click()
        {
            view_SureExit.SetActive(false);
            DOTween.KillAll();
            if (this.mode == GameMode.Online)
            {
                if (this.meSeat < 0)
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
        /// The board from the map: a hexagon for each piece with its number and the robber (on the
        /// desert when robberStay is -1), the corners and the sides to build on.
        /// </summary>
        void BuildBoard(List<PiceBean> pices, int robberStay)
        {
            this.hexagons = new List<PiceBean>(pices);
            this.hexagons.Sort((a, b) => a.hexagonIndex.CompareTo(b.hexagonIndex));
            this.robberStay = robberStay >= 0 ? robberStay : this.hexagons.FindIndex(p => p.hexagonResource == 0);
            foreach (GameObject go in hexagonObjects.Concat(cornerObjects).Concat(sideObjects))
            {
                GameObject.Destroy(go);
            }
            hexagonObjects.Clear();
            cornerObjects.Clear();
            sideObjects.Clear();
            for (int i = 0; i < this.hexagons.Count; i++)
            {
                GameObject hexagon = this.MakeBoardPiece(Prefab_hexagon, "H" + i, hexagonCenters[i], this.Btn_Hexagon_Click, i);
                hexagon.GetComponent<Image>().sprite = hexagonSprites[this.hexagons[i].hexagonResource];
                hexagon.transform.Find("Num").GetComponent<Text>().text = this.hexagons[i].diceResourceNum > 0 ? this.hexagons[i].diceResourceNum.ToString() : string.Empty;
                hexagonObjects.Add(hexagon);
            }
            for (int i = 0; i < cornerPositions.Count; i++)
            {
                cornerObjects.Add(this.MakeBoardPiece(Prefab_corner, "C" + i, cornerPositions[i], this.Btn_Corner_Click, i));
            }
            for (int i = 0; i < sideCorners.Count; i++)
            {
                Vector2 middle = (cornerPositions[sideCorners[i][0]] + cornerPositions[sideCorners[i][1]]) / 2f;
                sideObjects.Add(this.MakeBoardPiece(Prefab_side, "S" + i, middle, this.Btn_Side_Click, i));
            }
        }

        GameObject MakeBoardPiece(GameObject prefab, string name, Vector2 position, Action<int> click, int index)
        {
            GameObject piece = GameObject.Instantiate(prefab);
            piece.name = name;
            piece.transform.SetParent(board);
            piece.transform.localPosition = new Vector3(position.x * 60f, position.y * 60f, 0f);
            piece.GetComponent<Button>().onClick.AddListener(() => click(index));
            return piece;
        }

        /// <summary>
        /// Shows the table: each seat's panel, the user's hand, the buildings and the robber, and
        /// the buttons of the action awaited.
        /// </summary>
        void RefreshView()
        {
            foreach (CatanPlayerControl player in playerControls)
            {
                player.RefreshView(this.ResourceNum(player), player.bean.seatNum == this.actionSeat && player.bean.playerId != 0);
            }
            hand.SetActive(this.meSeat >= 0);
            if (this.meSeat >= 0)
            {
                CatanPlayerControl me = playerControls[this.meSeat];
                for (int i = 0; i < text_resources.Count; i++)
                {
                    text_resources[i].text = this.ResourceNum(me, i + 1).ToString();
                }
                for (int i = 0; i < text_cards.Count; i++)
                {
                    text_cards[i].text = me.bean.cards.FindAll(c => c.cardType == i + 1).Count.ToString();
                }
            }
            bool myTurn = this.meSeat >= 0 && this.actionSeat == this.meSeat && this.mode != GameMode.History;
            btn_dice.SetActive(myTurn && this.actionType == 2);
            btn_endTurn.SetActive(myTurn && this.actionType == 6);
            for (int i = 0; i < hexagonObjects.Count; i++)
            {
                hexagonObjects[i].transform.Find("Robber").gameObject.SetActive(i == this.robberStay);
            }
            for (int i = 0; i < cornerObjects.Count; i++)
            {
                int owner = this.CornerOwner(i);
                Sprite sprite = null;
                if (owner >= 0)
                {
                    sprite = playerControls[owner].bean.cities.Contains(i) ? citySprites[owner] : villageSprites[owner];
                }
                cornerObjects[i].GetComponent<Image>().sprite = sprite;
            }
            for (int i = 0; i < sideObjects.Count; i++)
            {
                int owner = this.SideOwner(i);
                sideObjects[i].GetComponent<Image>().sprite = owner >= 0 ? roadSprites[owner] : null;
            }
        }

        /// <summary>
        /// 刷新玩家
        /// </summary>
        public void RefreshOnlineGamePlayers()
        {
            // only the seats that a member of the room holds are shown
            foreach (CatanPlayerControl player in playerControls)
            {
                player.gameObject.SetActive(false);
            }
            foreach (RoomMemberData roomMember in NetManager.Instance().userData.roomMemberDataList)
            {
                if (roomMember.seatNum < 0 || roomMember.seatNum >= playerControls.Count)
                {
                    continue;
                }
                playerControls[roomMember.seatNum].gameObject.SetActive(true);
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

        /// <summary>
        /// 地图形状: 19 hexagons in rows of 3, 4, 5, 4, 3 from the top, numbered row by row (the
        /// MapBean's hexagonIndex); each hexagon's corners clockwise from its top and its sides
        /// from its top-right. Corners (villages, cities) and sides (roads) are numbered as first
        /// met going through the hexagons in order: 54 corners, 72 sides.
        /// </summary>
        static List<Vector2> hexagonCenters;
        static List<Vector2> cornerPositions;
        public static List<int[]> hexagonCorners;
        public static List<int[]> sideCorners;
        public static List<List<int>> cornerHexagons;
        public static List<List<int>> cornerSides;
        /// <summary>
        /// The corners of the 9 ports (port types: 1-5 that resource 2:1, 6 any 3:1), each on a
        /// side of the coast, going round it clockwise from the top left.
        /// </summary>
        public static Dictionary<int, int> portCorners;
        static readonly int[] portSides = { 0, 3, 7, 10, 13, 17, 20, 23, 27 };
        static readonly int[] portTypes = { 6, 1, 6, 2, 3, 6, 4, 6, 5 };

        public static void InitMapShape()
        {
            if (hexagonCenters != null)
            {
                return;
            }
            hexagonCenters = new List<Vector2>();
            cornerPositions = new List<Vector2>();
            hexagonCorners = new List<int[]>();
            sideCorners = new List<int[]>();
            cornerHexagons = new List<List<int>>();
            cornerSides = new List<List<int>>();
            Dictionary<string, int> cornerKeys = new Dictionary<string, int>();
            Dictionary<string, int> sideKeys = new Dictionary<string, int>();
            List<int> sideHexagonNum = new List<int>();
            int[] rowLengths = { 3, 4, 5, 4, 3 };
            float width = (float)Math.Sqrt(3);
            for (int row = 0; row < rowLengths.Length; row++)
            {
                for (int col = 0; col < rowLengths[row]; col++)
                {
                    int hexagon = hexagonCenters.Count;
                    Vector2 center = new Vector2((col - (rowLengths[row] - 1) / 2f) * width, (2 - row) * 1.5f);
                    hexagonCenters.Add(center);
                    int[] corners = new int[6];
                    for (int k = 0; k < 6; k++)
                    {
                        double angle = (90 - 60 * k) * Math.PI / 180;
                        Vector2 position = new Vector2(center.x + (float)Math.Cos(angle), center.y + (float)Math.Sin(angle));
                        string key = Math.Round(position.x, 2) + "," + Math.Round(position.y, 2);
                        if (!cornerKeys.ContainsKey(key))
                        {
                            cornerKeys[key] = cornerPositions.Count;
                            cornerPositions.Add(position);
                            cornerHexagons.Add(new List<int>());
                            cornerSides.Add(new List<int>());
                        }
                        corners[k] = cornerKeys[key];
                        cornerHexagons[corners[k]].Add(hexagon);
                    }
                    hexagonCorners.Add(corners);
                    for (int k = 0; k < 6; k++)
                    {
                        int a = Math.Min(corners[k], corners[(k + 1) % 6]), b = Math.Max(corners[k], corners[(k + 1) % 6]);
                        string key = a + "-" + b;
                        if (!sideKeys.ContainsKey(key))
                        {
                            sideKeys[key] = sideCorners.Count;
                            sideCorners.Add(new[] { a, b });
                            sideHexagonNum.Add(0);
                            cornerSides[a].Add(sideKeys[key]);
                            cornerSides[b].Add(sideKeys[key]);
                        }
                        sideHexagonNum[sideKeys[key]]++;
                    }
                }
            }
            // the coast: the sides of one hexagon only, clockwise from the top left
            List<int> coast = new List<int>();
            for (int side = 0; side < sideCorners.Count; side++)
            {
                if (sideHexagonNum[side] == 1)
                {
                    coast.Add(side);
                }
            }
            Func<int, double> clockwise = side =>
            {
                Vector2 middle = (cornerPositions[sideCorners[side][0]] + cornerPositions[sideCorners[side][1]]) / 2f;
                double angle = Math.Atan2(middle.y, middle.x) * 180 / Math.PI;
                return (495 - angle) % 360;
            };
            coast.Sort((a, b) => clockwise(a).CompareTo(clockwise(b)));
            portCorners = new Dictionary<int, int>();
            for (int i = 0; i < portSides.Length; i++)
            {
                foreach (int corner in sideCorners[coast[portSides[i]]])
                {
                    portCorners[corner] = portTypes[i];
                }
            }
        }
    }
}
