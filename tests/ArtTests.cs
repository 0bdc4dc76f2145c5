/*
 * Drives the Art auction game with scripted server messages, then checks the screen and the
 * messages the client sends back. Most facts start from RoomAtMyFirstAuction, which returns once
 * the local player may play a card; each test then pushes auction messages to the room and reads
 * panels by path through Player.Commands.Show. InRoom.Record captures sent messages before
 * anything happens, and InRoom.Codes filters them by code: 301 carries the played card and 302
 * carries a bid. The watching and replay tests build their room from Members and Hands instead,
 * and replay feeds the same kind of messages from a list with no server.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// In these assertions PanelPlayer0 is the local player, PanelPlayer2 holds 100101 and
    /// PanelPlayer3 holds 100102. Money shows with a trailing W, and hand card N shows as sprite
    /// card_ followed by N minus one, so 1 is card_00, 2 is card_01 and 415 is card_414.
    /// </summary>
    public class ArtTests
    {
        /// <summary>A room of three started by the server and the first season dealt: my hand is 1, 102, 203, 305, 415, my turn to auction.</summary>
        static int RoomAtMyFirstAuction(Game game, string myHand = "[1,102,203,305,415]")
        {
            // Login comes first, and Create then returns the room id that every later Push
            // targets.
            InRoom.LogIn(game, GameType.Art);
            // The dealt hands below put this id at seat 0, so its panel is PanelPlayer0.
            int room = InRoom.Create(game, 3), me = InRoom.UserId;
            // The 101 body carries gameid 10, which must bring up the Art scene; WaitFor polls
            // until it does.
            game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":10}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Art"));
            // The half-second pause lets the new scene settle before the deal is pushed.
            game.Wait(0.5f);
            // Every seat starts with 100 money; 100101 and 100102 sit at seats 1 and 2 with fixed
            // hands, and myHand lets a test choose the local hand.
            string hands = "[{\"playerId\":" + me + ",\"seatnum\":0,\"money\":100,\"handCard\":" + myHand + "}," +
                "{\"playerId\":100101,\"seatnum\":1,\"money\":100,\"handCard\":[2,3,5,6,7]},{\"playerId\":100102,\"seatnum\":2,\"money\":100,\"handCard\":[8,9,10,11,12]}]";
            // nextPlayerId is the local player, so the hammer button is what the helper waits for
            // before returning.
            game.Server.Push(room, InRoom.Env(201, "{\"nextPlayerId\":" + me + ",\"season\":1,\"initHand\":" + hands + "}"));
            // The null-conditional keeps the wait false while the button can't be found, for up to
            // 15 seconds.
            Assert.True(InRoom.WaitFor(game, () => game.Find("/Game/btnHitCard")?.activeSelf == true, 15));
            return room;
        }

        [Fact]
        public void OnlineRoomAuctionsACardBuysItAndEndsOnTheGameOverDialog()
        {
            using (var game = new Game())
            {
                // Recording starts before login, so Codes sees everything the client sends from
                // then on.
                var sent = InRoom.Record(game);
                int room = RoomAtMyFirstAuction(game), me = InRoom.UserId;
                string hand = Player.Commands.Show("/Game/slideView");
                // With the default hand, card 1 and card 415 are the ends of the hand strip.
                Assert.Contains("Image card_00", hand);
                Assert.Contains("Image card_414", hand);

                // nothing on the table yet: the hammer refuses
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(0.2f);
                Assert.Contains("请选择要拍卖的地产", InRoom.Message());
                Assert.Empty(InRoom.Codes(sent, 301));
                // a seated player can't leave the running game
                Player.Commands.Call("/Game", "Art_Game.Btn_BackRoom");
                Assert.Contains("您正在游戏中，不能提前退出", InRoom.Message());
                Assert.Equal("Art", game.Scene);

                // card 1 (open auction) dragged up from the hand onto the table, then the hammer
                Assert.True(EngineHost.Drag(game.Find("/Game/slideView").transform.GetChild(1).gameObject, new Vector2(0, 600)));
                game.Wait(1);
                Assert.Contains("ImageCard [Image card_00]", Player.Commands.Show("/Game/panelTable"));
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(0.3f);
                // The played card goes out at price 0 with unionCardNo -1 because no second card
                // joined it; in the pair test the same field is 5.
                Assert.Contains("{\\\"cardNo\\\":1,\\\"price\\\":0,\\\"unionCardNo\\\":-1", Assert.Single(InRoom.Codes(sent, 301)));

                // the open auction: everyone seated gets the bid dialog
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":100101,\"playerId\":" + me + ",\"auctionWay\":1,\"auctionPrice\":0,\"auctionCard\":[1]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Game/panelBidLandDialog").activeSelf));
                Assert.Contains("textTitle [Text \"公开拍卖\"]", Player.Commands.Show("/Game/panelBidLandDialog"));
                // Add20 raises the bid to 20, and Confirm sends one 302 with bidModel 0; a give-up
                // sends bidModel 1 instead.
                Player.Commands.Call("/Game/panelBidLandDialog", "Art_PanelBidLandDialog.OnClickBtnAdd20");
                Player.Commands.Call("/Game/panelBidLandDialog", "Art_PanelBidLandDialog.Confirm_BidPrice");
                game.Wait(0.3f);
                Assert.Contains("\\\"bidModel\\\":0", Assert.Single(InRoom.Codes(sent, 302)));

                // sold to me for 20: my money and the artist's track follow
                game.Server.Push(room, InRoom.Env(207, "{\"playerId\":" + me + ",\"auctionPlayerId\":" + me + ",\"unionPlayerId\":-1,\"price\":20,\"auctionCard\":[1]," +
                    "\"biddingMap\":{\"" + me + "\":20},\"nextPlayerId\":100101}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players/PanelPlayer0").Contains("textMoney [Text \"80W\"]"), 15));

                // The 208 playerlist with scores ends the game; Find returns null until the
                // GameOver object exists under Canvas, hence the null check.
                game.Server.Push(room, InRoom.Env(208, "{\"playerlist\":[{\"playerId\":" + me + ",\"score\":180,\"addGold\":10,\"addStanding\":3,\"addExp\":20}," +
                    "{\"playerId\":100101,\"score\":100},{\"playerId\":100102,\"score\":90}]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver") != null, 8));
            }
        }

        [Fact]
        public void SealedBidSendsThePriceSetOnTheWheel()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = RoomAtMyFirstAuction(game);
                // auctionWay 3 from 100102 with nextPlayerId -1 opens the bid dialog on this
                // client without naming it next.
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":-1,\"playerId\":100102,\"auctionWay\":3,\"auctionPrice\":0,\"auctionCard\":[8]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find(Bid).activeSelf));
                // the wheel opens at 1: dragged down near 19 rows it settles at 20, and 20 more make 40
                Assert.True(EngineHost.Drag(game.Find(Bid + "/scrollView"), new Vector2(0, -19 * 90 + 30)));
                game.Wait(1);
                // Add20 adds to the 20 on the wheel, so the single 302 carries price 40.
                Player.Commands.Call(Bid, "Art_PanelBidLandDialog.OnClickBtnAdd20");
                Player.Commands.Call(Bid, "Art_PanelBidLandDialog.Confirm_BidPrice");
                game.Wait(0.3f);
                Assert.Contains("{\\\"price\\\":40,\\\"bidModel\\\":0", Assert.Single(InRoom.Codes(sent, 302)));
            }
        }

        [Fact]
        public void FixedPriceOfferIsRefusedAboveMyMoneyAndGivingUpSendsNoPrice()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = RoomAtMyFirstAuction(game), me = InRoom.UserId;
                // 乙 offers card 4 (fixed price) at 150 and I am asked first
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":" + me + ",\"playerId\":100101,\"auctionWay\":4,\"auctionPrice\":150,\"auctionCard\":[4]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Game/panelFixedBidDialog")?.activeSelf == true));
                Assert.Contains("150W", Player.Commands.Show("/Game/panelFixedBidDialog"));
                // Worked: accepting 150 with only 100 in hand is refused with a message, and no
                // 302 leaves.
                Player.Commands.Call("/Game/panelFixedBidDialog", "Art_PanelFixedBidDialog.Confirm_BidPrice");
                game.Wait(0.2f);
                Assert.Contains("出价不能超过您拥有的金钱总数", InRoom.Message());
                Assert.Empty(InRoom.Codes(sent, 302));
                // Giving up then sends exactly one 302 with price 0 and bidModel 1 and closes the
                // dialog.
                Player.Commands.Call("/Game/panelFixedBidDialog", "Art_PanelFixedBidDialog.GiveUp_BidPrice");
                game.Wait(0.2f);
                Assert.Contains("{\\\"price\\\":0,\\\"bidModel\\\":1", Assert.Single(InRoom.Codes(sent, 302)));
                Assert.False(game.Find("/Game/panelFixedBidDialog").activeSelf);
            }
        }

        [Fact]
        public void TutorialOnTheFirstStartSeatsFiveAndLeavesForTheHall()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // With firstStart the client reaches the Art scene with GameGuide showing and no
                // room created by the test.
                InRoom.LogIn(game, GameType.Art, firstStart: true);
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Art"));
                game.Wait(0.5f);
                Assert.True(game.Find("/Canvas/GameGuide").activeSelf);
                // The tutorial table seats its own named players, and the local money starts at 72
                // instead of 100.
                string table = Player.Commands.Show("/Game");
                Assert.Contains("textNickName [Text \"甲\"]", table);
                Assert.Contains("textNickName [Text \"机器人4号\"]", table);
                Assert.Contains("textMoney [Text \"72W\"]", table);
                Assert.Contains("Image card_414", Player.Commands.Show("/Game/slideView"));
                // the tutorial plays without the server: the hammer sends nothing
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(0.2f);
                Assert.Empty(InRoom.Codes(sent, 301));

                // Skipping leads to Hall and stores 1 under the key Art, which the assert reads
                // with a default of 0.
                Player.Commands.Call("/Canvas/GameGuide", "Art_GameGuide.SkipPreview");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
                Assert.Equal(1, PlayerPrefs.GetInt("Art", 0));   // offered once only
            }
        }

        /// <summary>
        /// Builds one playerlist entry that is ready and online, with an empty icon and skin; the
        /// caller supplies the id, name and seat.
        /// </summary>
        static string Member(int id, string name, int seat) =>
            "{\"userid\":" + id + ",\"nickname\":\"" + name + "\",\"iconurl\":\"\",\"seatnum\":" + seat + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}";

        /// <summary>
        /// Path of the dialog shared by the open, one-round and sealed auctions in these tests.
        /// </summary>
        const string Bid = "/Game/panelBidLandDialog";

        /// <summary>The hand card showing that art (card_TI: artist T, I-th card from 0).</summary>
        static GameObject HandCard(Game game, string art)
        {
            // Only active children are searched, so a card hidden after leaving the hand no longer
            // matches, and a missing imageCard or sprite skips that child.
            foreach (Transform card in game.Find("/Game/slideView").transform)
                if (card.gameObject.activeSelf && card.Find("imageCard")?.GetComponent<UnityEngine.UI.Image>().sprite?.name == art) return card.gameObject;
            // Null means no visible card shows that art; the pair test relies on this to see both
            // cards leave the hand.
            return null;
        }

        [Fact]
        public void ADoubleCardGoesUpWithASecondOfItsArtistAndTheEmojisFollowTheSale()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                // The hand is reordered so that card 5, the double card, is present next to card
                // 1.
                int room = RoomAtMyFirstAuction(game, "[5,1,102,203,415]"), me = InRoom.UserId;
                // 5 (card_04) is a double card of artist 0: 1 (card_00), of the same artist, goes up with it
                Assert.True(EngineHost.Drag(HandCard(game, "card_04"), new Vector2(0, 600)));
                game.Wait(1);
                Assert.True(EngineHost.Drag(HandCard(game, "card_00"), new Vector2(0, 600)));
                game.Wait(1);
                string table = Player.Commands.Show("/Game/panelTable");
                Assert.Contains("objectBidPos0\n    ImageCard [Image card_04]", table);
                Assert.Contains("objectBidPos1\n    ImageCard [Image card_00]", table);
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(0.3f);
                // The pair goes out as cardNo 1 with unionCardNo 5.
                Assert.Contains("{\\\"cardNo\\\":1,\\\"price\\\":0,\\\"unionCardNo\\\":5", Assert.Single(InRoom.Codes(sent, 301)));
                // A 210 listing both cards must remove them from the hand, which HandCard
                // returning null confirms.
                game.Server.Push(room, InRoom.Env(210, "{\"playerId\":" + me + ",\"card\":[5,1]}"));
                Assert.True(InRoom.WaitFor(game, () => HandCard(game, "card_04") == null && HandCard(game, "card_00") == null));

                // the pair goes to an open auction under the union emoji; I give up on my own lot
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":-1,\"playerId\":" + me + ",\"auctionWay\":1,\"auctionPrice\":0,\"auctionCard\":[5,1]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find(Bid).activeSelf));
                // While the pair is under open auction, the emoji panel shows spriteEmoji2.
                Assert.Contains("imageEmoji [Image spriteEmoji2]", Player.Commands.Show("/Canvas/PanelEmoji"));
                // Giving up on one's own lot still sends a 302.
                Player.Commands.Call(Bid, "Art_PanelBidLandDialog.GiveUp_BidPrice");
                game.Wait(0.3f);
                Assert.Contains("{\\\"price\\\":0,\\\"bidModel\\\":1", Assert.Single(InRoom.Codes(sent, 302)));

                // 乙 buys both for 40: the seller's emoji, my money, his two cards of artist 0
                game.Server.Push(room, InRoom.Env(207, "{\"playerId\":100101,\"auctionPlayerId\":" + me + ",\"unionPlayerId\":-1,\"price\":40,\"auctionCard\":[5,1]," +
                    "\"biddingMap\":{\"100101\":40},\"nextPlayerId\":100101}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Canvas/PanelEmoji").Contains("spriteEmoji0"), 10));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players/PanelPlayer0").Contains("textMoney [Text \"140W\"]"), 15));
                string buyer = Player.Commands.Show("/Game/Players/PanelPlayer2");
                Assert.Contains("textMoney [Text \"60W\"]", buyer);
                Assert.Contains("imageCardNum0 [Image cardNumIcon2]", buyer);
            }
        }

        [Fact]
        public void AJointSaleSplitsThePriceAndAnArtistStopsAtFiveCardsOnTheTrack()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = RoomAtMyFirstAuction(game), me = InRoom.UserId;
                // my lot joined by 乙 goes to 丙 for 41: the odd coin to me, who started it
                game.Server.Push(room, InRoom.Env(207, "{\"playerId\":100102,\"auctionPlayerId\":" + me + ",\"unionPlayerId\":100101,\"price\":41,\"auctionCard\":[305,3]," +
                    "\"biddingMap\":{\"100102\":41},\"nextPlayerId\":100101}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players/PanelPlayer0").Contains("textMoney [Text \"121W\"]"), 15));
                Assert.Contains("textMoney [Text \"120W\"]", Player.Commands.Show("/Game/Players/PanelPlayer2"));
                Assert.Contains("textMoney [Text \"59W\"]", Player.Commands.Show("/Game/Players/PanelPlayer3"));

                // five cards of artist 0 are up this season: my card 1 would be the sixth
                foreach (string lot in new[] { "[2,3]", "[6,7]", "[8]" })
                {
                    // Each 210 puts a lot up for 100101, and the two-second wait lets one lot
                    // finish before the next; across the loop these are cards 2, 3, 6, 7 and 8.
                    game.Server.Push(room, InRoom.Env(210, "{\"playerId\":100101,\"card\":" + lot + "}"));
                    game.Wait(2);
                }
                // A sale naming the local player as nextPlayerId brings the hammer button back.
                game.Server.Push(room, InRoom.Env(207, "{\"playerId\":100102,\"auctionPlayerId\":100101,\"unionPlayerId\":-1,\"price\":1,\"auctionCard\":[8]," +
                    "\"biddingMap\":{\"100102\":1},\"nextPlayerId\":" + me + "}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Game/btnHitCard").activeSelf, 15));
                // Card 1 would be one card of artist 0 too many: the hammer shows the limit
                // message and sends no 301.
                Assert.True(EngineHost.Drag(HandCard(game, "card_00"), new Vector2(0, 600)));
                game.Wait(1);
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(0.3f);
                Assert.Contains("您最多打出一张这种类型卡牌", InRoom.Message());
                Assert.Empty(InRoom.Codes(sent, 301));
            }
        }

        [Fact]
        public void OneRoundAndSealedAuctionsOpenTheirBidDialogsAndTheSeasonEndPaysTheRanking()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = RoomAtMyFirstAuction(game), me = InRoom.UserId;
                // 乙's card 2 goes round once: my turn to bid
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":" + me + ",\"playerId\":100101,\"auctionWay\":2,\"auctionPrice\":0,\"auctionCard\":[2]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find(Bid).activeSelf));
                Assert.Contains("textTitle [Text \"一轮竞拍\"]", Player.Commands.Show(Bid));
                Player.Commands.Call(Bid, "Art_PanelBidLandDialog.OnClickBtnAdd20");
                Player.Commands.Call(Bid, "Art_PanelBidLandDialog.Confirm_BidPrice");
                game.Wait(0.3f);
                Assert.Contains("\\\"bidModel\\\":0", Assert.Single(InRoom.Codes(sent, 302)));
                // Confirming both sends the bid and closes the dialog.
                Assert.False(game.Find(Bid).activeSelf);
                // Worked: card 2 bought for 30 takes the local money from 100 to 70.
                game.Server.Push(room, InRoom.Env(207, "{\"playerId\":" + me + ",\"auctionPlayerId\":100101,\"unionPlayerId\":-1,\"price\":30,\"auctionCard\":[2]," +
                    "\"biddingMap\":{\"" + me + "\":30},\"nextPlayerId\":100102}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players/PanelPlayer0").Contains("textMoney [Text \"70W\"]"), 15));

                // 丙's card 8 under a sealed bid: everyone seated is asked at once
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":-1,\"playerId\":100102,\"auctionWay\":3,\"auctionPrice\":0,\"auctionCard\":[8]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find(Bid).activeSelf));
                Assert.Contains("textTitle [Text \"暗标拍卖\"]", Player.Commands.Show(Bid));
                Player.Commands.Call(Bid, "Art_PanelBidLandDialog.GiveUp_BidPrice");
                game.Wait(0.3f);
                // Index 1 is read because the one-round bid above is already the first recorded
                // 302.
                Assert.Contains("{\\\"price\\\":0,\\\"bidModel\\\":1", InRoom.Codes(sent, 302)[1]);
                game.Server.Push(room, InRoom.Env(207, "{\"playerId\":100101,\"auctionPlayerId\":100102,\"unionPlayerId\":-1,\"price\":10,\"auctionCard\":[8]," +
                    "\"biddingMap\":{\"100101\":10},\"nextPlayerId\":" + me + "}"));
                // The six-second wait lets the sale of card 8 finish before the season end is
                // pushed.
                game.Wait(6);

                // the season ends: artist 0 ranks first at 30 a card; my one card of it pays 30
                game.Server.Push(room, InRoom.Env(209, "{\"season\":1,\"currentArtRankingInfo\":[0,1,2],\"playerInfo\":{\"" + me + "\":100,\"100101\":110,\"100102\":110}," +
                    "\"artRankingInfo\":{\"0\":30,\"1\":20,\"2\":10,\"3\":0,\"4\":0}}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players/PanelPlayer0").Contains("textMoney [Text \"100W\"]"), 30));
            }
        }

        /// <summary>
        /// Three other users at seats 0 to 2 and none of them the local user, so the client has no
        /// seat.
        /// </summary>
        static string Members() => "{\"playerlist\":[" + Member(100101, "乙", 0) + "," + Member(100102, "丙", 1) + "," + Member(100103, "丁", 2) + "]}";

        /// <summary>
        /// Hands for the three users in Members, each with 100 money, shared by the watching and
        /// replay tests.
        /// </summary>
        const string Hands = "[{\"playerId\":100101,\"seatnum\":0,\"money\":100,\"handCard\":[2,3,5,6,7]},{\"playerId\":100102,\"seatnum\":1,\"money\":100,\"handCard\":[8,9,10,11,12]}," +
            "{\"playerId\":100103,\"seatnum\":2,\"money\":100,\"handCard\":[101,103,104,105,106]}]";

        [Fact]
        public void WatchingShowsTheSeatsThePlayedCardAndTheSaleWithoutADialog()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                InRoom.LogIn(game, GameType.Art);
                int room = InRoom.Create(game, 3);
                // the room's three players are others: I only watch
                game.Server.Push(room, InRoom.Env(120, Members()));
                game.Wait(0.5f);
                game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":10}"));
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Art"));
                game.Wait(0.5f);
                Assert.True(Art_Game.Instance().IsRunMode(RunMode.Watch));
                game.Server.Push(room, InRoom.Env(201, "{\"nextPlayerId\":100101,\"season\":1,\"initHand\":" + Hands + "}"));
                // The seat names appear once the deal arrives, but the hammer stays hidden.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players").Contains("textNickName [Text \"丁\"]"), 15));
                Assert.False(game.Find("/Game/btnHitCard").activeSelf);

                // Card 2 played by 100101 shows on the table as card_01.
                game.Server.Push(room, InRoom.Env(210, "{\"playerId\":100101,\"card\":[2]}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/panelTable").Contains("ImageCard [Image card_01]"), 8));
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":-1,\"playerId\":100101,\"auctionWay\":2,\"auctionPrice\":0,\"auctionCard\":[2]}"));
                game.Wait(1);
                // The wait gives a dialog time to appear, and it must not.
                Assert.False(game.Find(Bid).activeSelf);     // a watcher bids nothing
                // 100103 buys for 30 and his panel shows cardNumIcon1; the empty check confirms no
                // bid was sent throughout.
                game.Server.Push(room, InRoom.Env(207, "{\"playerId\":100103,\"auctionPlayerId\":100101,\"unionPlayerId\":-1,\"price\":30,\"auctionCard\":[2]," +
                    "\"biddingMap\":{\"100103\":30},\"nextPlayerId\":100102}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players/PanelPlayer3").Contains("imageCardNum0 [Image cardNumIcon1]"), 15));
                Assert.Empty(InRoom.Codes(sent, 302));
                // Unlike a seated player, a watcher may leave, and lands in Hall.
                Player.Commands.Call("/Game", "Art_Game.Btn_BackRoom");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
            }
        }

        [Fact]
        public void ReplayOfARecordPlaysTheSaleAndTheGameOver()
        {
            // Without a server, the game is fed only by the replay list below.
            using (var game = new Game(withServer: false))
            {
                // The gameid on the user data is what the replay uses to open the Art scene.
                NetManager.Instance().userData.gameid = (int)GameType.Art;
                var list = NetManager.Instance().userData.replayNetMsgList;
                // Clearing first keeps entries from any earlier run out of this replay.
                list.Clear();
                // The first entry is the bare room description with no envelope; the rest are
                // envelopes in the order a live game would push them.
                list.Add("{\"roomid\":5,\"nownum\":3,\"maxnum\":3,\"timeout\":45,\"status\":1,\"gameid\":10}");
                list.Add(InRoom.Env(120, Members()));
                list.Add(InRoom.Env(201, "{\"nextPlayerId\":100101,\"season\":1,\"initHand\":" + Hands + "}"));
                list.Add(InRoom.Env(210, "{\"playerId\":100101,\"card\":[2]}"));
                list.Add(InRoom.Env(203, "{\"nextPlayerId\":100102,\"playerId\":100101,\"auctionWay\":2,\"auctionPrice\":0,\"auctionCard\":[2]}"));
                list.Add(InRoom.Env(207, "{\"playerId\":100103,\"auctionPlayerId\":100101,\"unionPlayerId\":-1,\"price\":30,\"auctionCard\":[2]," +
                    "\"biddingMap\":{\"100103\":30},\"nextPlayerId\":100102}"));
                list.Add(InRoom.Env(208, "{\"playerlist\":[{\"playerId\":100101,\"score\":130},{\"playerId\":100102,\"score\":100},{\"playerId\":100103,\"score\":70}]}"));
                // ReplayStart runs through EngineHost.Build so it executes inside the host.
                EngineHost.Build(CommonFunc.ReplayStart);
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Art"));
                Assert.True(Art_Game.Instance().IsRunMode(RunMode.Replay));
                // Worked: 100103 buys card 2 from 100101 for 30, leaving them at 70 and 130; the
                // long timeouts leave room for replay pacing.
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players").Contains("textMoney [Text \"70W\"]"), 60));
                Assert.Contains("textMoney [Text \"130W\"]", Player.Commands.Show("/Game/Players"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver") != null, 40));
                // The replay must reach the end without any exception recorded by the host.
                Assert.Empty(EngineHost.Exceptions);
            }
        }
    }
}
