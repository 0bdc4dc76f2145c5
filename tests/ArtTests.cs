using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ArtTests
    {
        /// <summary>A room of three started by the server and the first season dealt: my hand is 1, 102, 203, 305, 415, my turn to auction.</summary>
        static int RoomAtMyFirstAuction(Game game)
        {
            InRoom.LogIn(game, GameType.Art);
            int room = InRoom.Create(game, 3), me = InRoom.UserId;
            game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":10}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Art"));
            game.Wait(0.5f);
            string hands = "[{\"playerId\":" + me + ",\"seatnum\":0,\"money\":100,\"handCard\":[1,102,203,305,415]}," +
                "{\"playerId\":-101,\"seatnum\":1,\"money\":100,\"handCard\":[2,3,5,6,7]},{\"playerId\":-102,\"seatnum\":2,\"money\":100,\"handCard\":[8,9,10,11,12]}]";
            game.Server.Push(room, InRoom.Env(201, "{\"nextPlayerId\":" + me + ",\"season\":1,\"initHand\":" + hands + "}"));
            Assert.True(InRoom.WaitFor(game, () => game.Find("/Game/btnHitCard")?.activeSelf == true, 15));
            return room;
        }

        [Fact]
        public void OnlineRoomAuctionsACardBuysItAndEndsOnTheGameOverDialog()
        {
            using (var game = new Game())
            {
                var sent = InRoom.Record(game);
                int room = RoomAtMyFirstAuction(game), me = InRoom.UserId;
                string hand = Player.Commands.Show("/Game/slideView");
                Assert.Contains("Image card_00", hand);
                Assert.Contains("Image card_414", hand);

                // nothing on the table yet: the hammer refuses
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(0.2f);
                Assert.Contains("请选择要拍卖的地产", InRoom.Message());
                Assert.Empty(InRoom.Codes(sent, 301));

                // card 1 (open auction) dragged up from the hand onto the table, then the hammer
                Assert.True(EngineHost.Drag(game.Find("/Game/slideView").transform.GetChild(1).gameObject, new Vector2(0, 600)));
                game.Wait(1);
                Assert.Contains("ImageCard [Image card_00]", Player.Commands.Show("/Game/panelTable"));
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(0.3f);
                Assert.Contains("{\\\"cardNo\\\":1,\\\"price\\\":0,\\\"unionCardNo\\\":-1", Assert.Single(InRoom.Codes(sent, 301)));

                // the open auction: everyone seated gets the bid dialog
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":-101,\"playerId\":" + me + ",\"auctionWay\":1,\"auctionPrice\":0,\"auctionCard\":[1]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Game/panelBidLandDialog").activeSelf));
                Assert.Contains("textTitle [Text \"公开拍卖\"]", Player.Commands.Show("/Game/panelBidLandDialog"));
                Player.Commands.Call("/Game/panelBidLandDialog", "Art_PanelBidLandDialog.OnClickBtnAdd20");
                Player.Commands.Call("/Game/panelBidLandDialog", "Art_PanelBidLandDialog.Confirm_BidPrice");
                game.Wait(0.3f);
                Assert.Contains("\\\"bidModel\\\":0", Assert.Single(InRoom.Codes(sent, 302)));

                // sold to me for 20: my money and the artist's track follow
                game.Server.Push(room, InRoom.Env(207, "{\"playerId\":" + me + ",\"auctionPlayerId\":" + me + ",\"unionPlayerId\":-1,\"price\":20,\"auctionCard\":[1]," +
                    "\"biddingMap\":{\"" + me + "\":20},\"nextPlayerId\":-101}"));
                Assert.True(InRoom.WaitFor(game, () => Player.Commands.Show("/Game/Players/PanelPlayer0").Contains("textMoney [Text \"80W\"]"), 15));

                game.Server.Push(room, InRoom.Env(208, "{\"playerlist\":[{\"playerId\":" + me + ",\"score\":180,\"addGold\":10,\"addStanding\":3,\"addExp\":20}," +
                    "{\"playerId\":-101,\"score\":100},{\"playerId\":-102,\"score\":90}]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver") != null, 8));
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
                game.Server.Push(room, InRoom.Env(203, "{\"nextPlayerId\":" + me + ",\"playerId\":-101,\"auctionWay\":4,\"auctionPrice\":150,\"auctionCard\":[4]}"));
                Assert.True(InRoom.WaitFor(game, () => game.Find("/Game/panelFixedBidDialog")?.activeSelf == true));
                Assert.Contains("150W", Player.Commands.Show("/Game/panelFixedBidDialog"));
                Player.Commands.Call("/Game/panelFixedBidDialog", "Art_PanelFixedBidDialog.Confirm_BidPrice");
                game.Wait(0.2f);
                Assert.Contains("出价不能超过您拥有的金钱总数", InRoom.Message());
                Assert.Empty(InRoom.Codes(sent, 302));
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
                InRoom.LogIn(game, GameType.Art, firstStart: true);
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Art"));
                game.Wait(0.5f);
                Assert.True(game.Find("/Canvas/GameGuide").activeSelf);
                string table = Player.Commands.Show("/Game");
                Assert.Contains("textNickName [Text \"甲\"]", table);
                Assert.Contains("textNickName [Text \"机器人4号\"]", table);
                Assert.Contains("textMoney [Text \"72W\"]", table);
                Assert.Contains("Image card_414", Player.Commands.Show("/Game/slideView"));
                // the tutorial plays without the server: the hammer sends nothing
                Player.Commands.Call("/Game", "Art_Game.Btn_HitCard");
                game.Wait(0.2f);
                Assert.Empty(InRoom.Codes(sent, 301));

                Player.Commands.Call("/Canvas/GameGuide", "Art_GameGuide.SkipPreview");
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Hall"));
                Assert.Equal(1, PlayerPrefs.GetInt("Art", 0));   // offered once only
            }
        }
    }
}
