/*
 * Drives the game client and an in-process game server through scripted UI commands to check each
 * way diamonds and gold change hands: charging, VIP plans, diamond-to-gold exchange, the skin
 * shop, room cards, game unlocks, the newbie gift, free gold, ads and sharing. Each test builds a
 * fresh Game, sets known balances straight on the server's user record, calls dialog handlers by
 * scene path, and waits for the round trip. It then checks the same balance three ways: on the
 * server record, in the client's cached user data and in the text on screen. Static test flags
 * make pay, ad and share calls succeed, and they are reset in finally blocks so they never carry
 * into later tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EconomyTests
    {
        /// <summary>
        /// The page an account reaches right after logging in on the Login scene; most tests open
        /// their dialogs from its buttons.
        /// </summary>
        const string PK = "/Canvas/UIRoot/MainPanel/UpPanel/PK";
        /// <summary>
        /// Parent under which the charge, exchange and unlock dialogs appear when opened.
        /// </summary>
        const string Pop = "/Canvas/UIRoot/PopWindow";

        /// <summary>
        /// Read again on every use from the client's network singleton, so each assert sees the
        /// client's latest cached values; comparing it with the server's User record shows whether
        /// a change reached both sides.
        /// </summary>
        static UserData Me => NetManager.Instance().userData;

        /// <summary>
        /// Text of the client's message box, where each action reports its result or refusal.
        /// </summary>
        static string Message(Game game) => game.Run("show /Canvas/messageBox");

        /// <summary>A new account with these balances logs in on the Login scene (its PK page shows).</summary>
        static GameServer.User LogIn(Game game, string account, int gold, int diamonds)
        {
            GameServer.User user = game.Server.AddUser(account, "pw", account);
            // Stone is the server's field for diamonds; both balances are written before login so
            // the client gets them in its login reply.
            user.Gold = gold;
            user.Stone = diamonds;
            game.Login(account, "pw");
            // Login completes asynchronously; once the client's user id matches the server's, the
            // reply has been applied and the UI can be driven.
            Assert.True(game.WaitFor(() => Me.userid == user.Id));
            return user;
        }

        static List<string> ServerLog(Game game)
        {
            var lines = new List<string>();
            // Only lines logged after this subscription are collected, so it must be called before
            // the action under test; tests lock the same list when they read it, so appending and
            // asserting never touch it at once.
            game.Server.Logged += line => { lock (lines) lines.Add(line); };
            return lines;
        }

        [Fact]
        public void ChargeCreatesTheOrderButTheUnpaidPaymentLeavesTheDiamonds()
        {
            using (var game = new Game())
            {
                List<string> log = ServerLog(game);
                LogIn(game, "payer", 1000, 7);
                // Opens the charge dialog from the add-diamond button; its package rows are then
                // checked by their texts.
                game.Run("call " + PK + " PKGameDlg.OnClick_AddDiamond");
                game.Wait(1);
                const string Charge = Pop + "/ImageCharge";
                string rows = game.Run("show " + Charge);
                Assert.Contains("300钻石", rows);
                Assert.Contains("¥648元", rows);

                // a row past the package list: no order is asked
                game.Run("call " + Charge + " ChargeInfoDlg.OnClick_LoginTip 7");
                // Row 7 lies past the package list, so paying with it ends in a message and no
                // billing line in the server log.
                game.Run("call " + Charge + " ChargeInfoDlg.OnClick_LoginZhifubao");
                game.Wait(0.5f);
                Assert.Contains("商品清单异常", Message(game));
                lock (log) Assert.DoesNotContain(log, l => l.StartsWith("billing"));

                // A valid row opens the tip holding the pay buttons; row 1 is the 300-diamond
                // package at ¥30.
                game.Run("call " + Charge + " ChargeInfoDlg.OnClick_LoginTip 1");
                Assert.NotNull(game.Find(Pop + "/ImageTip"));
                game.Run("call " + Charge + " ChargeInfoDlg.OnClick_LoginZhifubao");
                game.Wait(1);
                // With no pay flag set the order is logged as unpaid, the client reports failure,
                // server and client both keep 7 diamonds, and the charge dialog stays open for
                // another try.
                lock (log) Assert.Contains(log, l => l.StartsWith("billing: order") && l.Contains("300钻石 ¥30, unpaid"));
                Assert.Contains("支付失败，请重试", Message(game));
                Assert.Equal(7, game.Server.FindUser("payer").Stone);
                Assert.Equal(7, Me.diamond);
                Assert.True(game.Find(Charge).activeSelf);
            }
        }

        [Fact]
        public void APaidOrderClosesTheChargeAndTheCreditedDiamondsAreReadAgain()
        {
            using (var game = new Game())
            {
                // the pay channel (played here) tells the server of the payment as soon as the order is taken
                game.Server.Logged += line =>
                {
                    // Order lines read "billing: order <id> ...", so the third space-separated
                    // token is the order id; only lines ending in unpaid trigger this, so each
                    // order is reported paid once.
                    if (line.StartsWith("billing: order") && line.EndsWith("unpaid")) game.Server.OrderPaid(line.Split(' ')[2]);
                };
                LogIn(game, "richer", 1000, 7);
                game.Run("call " + PK + " PKGameDlg.OnClick_AddDiamond");
                game.Wait(1);
                try
                {
                    // Static flag that lets the client's pay call succeed; reset in finally so a
                    // failing assert cannot leave it set.
                    XLPay.Pay.PaidByTest = true;
                    game.Run("call " + Pop + "/ImageCharge ChargeInfoDlg.OnClick_LoginTip 0");
                    game.Run("call " + Pop + "/ImageCharge ChargeInfoDlg.OnClick_LoginWechat");
                    game.Wait(1);
                }
                finally
                {
                    XLPay.Pay.PaidByTest = false;
                }
                // Row 0 adds 60 diamonds: 7 + 60 = 67 on the server, in the client data and on the
                // PK page, and the paid order closes the charge dialog.
                Assert.Contains("支付成功", Message(game));
                Assert.False(game.Find(Pop + "/ImageCharge").activeSelf);
                Assert.Equal(67, game.Server.FindUser("richer").Stone);
                Assert.Equal(67, Me.diamond);
                Assert.Contains("67", game.Run("show " + PK + "/txtDiamond"));
            }
        }

        [Fact]
        public void VipAsksAGuestToLogInThenListsThePlansAndTheOrderStaysUnpaid()
        {
            const string Support = "/Canvas/UIRoot/ReUseUI/Support";
            using (var game = new Game())
            {
                List<string> log = ServerLog(game);
                game.Server.AddUser("fan", "pw", "fan");
                game.WaitForScene("Login");
                // Bottom button 1 shows the PK page before any login, so the support button is
                // pressed as a guest.
                game.Run("call /Canvas/UIRoot/MainPanel MainPanelDlg.OnClick_BottomBtn 1");
                game.Run("call " + PK + " PKGameDlg.OnClick_Support");
                // A guest gets the login panel and the plan list stays hidden.
                Assert.True(game.Find("/Canvas/UIRoot/ReUseUI/Login").activeSelf);
                Assert.False(game.Find(Support).activeSelf);

                game.Login("fan", "pw");
                game.Run("call " + PK + " PKGameDlg.OnClick_Support");
                game.Wait(1);
                string plans = game.Run("show " + Support);
                Assert.Contains("季卡：VIP90天", plans);
                Assert.Contains("¥298元", plans);
                // Item2 is the quarterly plan priced at ¥80 in its order; clicking its background
                // opens the pay tip, and the WeChat button asks for the order.
                game.Run("click " + Support + "/ScrollView/Viewport/Content/Item2/ImageBg");
                game.Run("click \"" + Support + "/ImageTipPrefab(Clone)/ImageTip/ButtonWechat\"");
                game.Wait(1);
                lock (log) Assert.Contains(log, l => l.StartsWith("billing: order") && l.Contains("季卡：VIP90天 ¥80, unpaid"));
                Assert.Contains("支付失败，请重试", Message(game));
                // After the failed payment the tip clone is destroyed and VIP status is not
                // granted.
                Assert.Null(game.Find(Support + "/ImageTipPrefab(Clone)"));
                Assert.False(Me.isvip);
            }
        }

        [Fact]
        public void ExchangeMovesDiamondsIntoGoldAtTheRateAndRefusesWhatTheUserLacks()
        {
            const string Dlg = Pop + "/StoneExchangeGoldDlg";
            using (var game = new Game())
            {
                GameServer.User user = LogIn(game, "trader", 1000, 30);
                game.Run("call " + PK + " PKGameDlg.OnClick_AddGold");
                game.Wait(0.5f);
                // With the field empty the exchange is refused at once with a prompt, before any
                // wait.
                game.Run("call " + Dlg + " StoneExchangeGoldDlg.Go_Onclick");
                Assert.Contains("请输入需要兑换的钻石数量", Message(game));
                // 31 is one more than the 30 held, so the server refuses and its record keeps 30.
                game.Run("type " + Dlg + "/ImageBG/InputField 31");
                game.Run("call " + Dlg + " StoneExchangeGoldDlg.Go_Onclick");
                game.Wait(1);
                Assert.Contains("钻石不足", Message(game));
                Assert.Equal(30, user.Stone);

                // 25 of 30 succeeds: 5 diamonds remain and gold rises by 25 times the rate; the
                // shown 1250 matches only while the rate is 10. The dialog is destroyed on
                // success.
                game.Run("type " + Dlg + "/ImageBG/InputField 25");
                game.Run("call " + Dlg + " StoneExchangeGoldDlg.Go_Onclick");
                game.Wait(1);
                Assert.Contains("金币兑换成功", Message(game));
                Assert.Equal(1000 + 25 * GameServer.Server.StoneExGoldRate, user.Gold);
                Assert.Contains("1250", game.Run("show " + PK + "/txtGold"));
                Assert.Contains("\"5\"", game.Run("show " + PK + "/txtDiamond"));
                Assert.Null(game.Find(Dlg));
            }
        }

        [Fact]
        public void OnTheHallsPersonalPageTheExchangeOpensAgainAfterAnExchange()
        {
            const string Dlg = "/Canvas/Personal/StoneExchangeGoldDlg";
            using (var game = new Game())
            {
                GameServer.User user = game.EnterHall((int)GameType.Dominion, "trader");
                user.Stone = 30;
                game.Run("call /Canvas/HallBottom HallBottomDlg.OnClick_Personal");
                // Two rounds of 10 diamonds leave 20, then 10; each round waits for that count on
                // the server and for the dialog to be gone, which shows that a destroyed dialog
                // opens again.
                foreach (int left in new[] { 20, 10 })
                {
                    game.Run("call /Canvas/Personal PersonalDlg.OnClick_AddGold");
                    game.Run("type " + Dlg + "/ImageBG/InputField 10");
                    game.Run("call " + Dlg + " StoneExchangeGoldDlg.Go_Onclick");
                    Assert.True(game.WaitFor(() => user.Stone == left && game.Find(Dlg) == null));
                }
                // The assert expects the hall account to start at 1000 gold; two exchanges add 20
                // times the rate.
                Assert.Equal(1000 + 20 * GameServer.Server.StoneExGoldRate, user.Gold);
            }
        }

        /// <summary>
        /// Format string for the n-th SkinInfoItem cell in the shop's scroll list; the whole path
        /// is quoted because it contains spaces.
        /// </summary>
        const string Cells = "\"/Canvas/Shop/Loop Vertical Scroll Rect/m_Content/SkinInfoItem[{0}]\"";

        [Fact]
        public void ShopSellsASkinForDiamondsOnlyWhenTheUserHasThemAndTheBagWearsIt()
        {
            using (var game = new Game())
            {
                GameServer.User user = LogIn(game, "shopper", 1000, 40);
                game.Run("call " + PK + " PKGameDlg.OnClick_Shop");
                game.WaitForScene("Shop");
                game.Wait(1);
                Assert.Contains("海盗", game.Run("show /Canvas/Shop"));

                // the pirate costs 50 diamonds: refused, and the question closes
                game.Run("call " + string.Format(Cells, 1) + " SkinInfoItem.OnClick_Buy");
                // The ask-buy dialog shows a price of 50 against a balance of 40.
                Assert.Contains("50", game.Run("show /Canvas/AskBuy/ImageBG/TextNum"));
                game.Run("call /Canvas/Shop ShopDlg.OnClick_ConfirmAskBuy");
                game.Wait(1);
                Assert.Contains("钻石不足", Message(game));
                Assert.False(game.Find("/Canvas/AskBuy").activeSelf);
                Assert.Equal(40, user.Stone);

                // Cell 0 costs 20: 40 - 20 leaves 20, on the server and in the shop's diamond
                // text.
                game.Run("call " + string.Format(Cells, 0) + " SkinInfoItem.OnClick_Buy");
                game.Run("call /Canvas/Shop ShopDlg.OnClick_ConfirmAskBuy");
                game.Wait(1);
                Assert.Contains("购买成功", Message(game));
                Assert.Equal(20, user.Stone);
                Assert.Contains("\"20\"", game.Run("show /Canvas/Shop/Top/Diamond/TextDiamond"));

                // The bag lists owned goods, so after the purchase its cell 0 is the knight skin.
                game.Run("call /Canvas/Shop ShopDlg.OnClick_Bag");
                game.Wait(1);
                Assert.Contains("骑士皮肤", game.Run("show " + string.Format(Cells, 0)));
                // Using it turns the cell's button into cancel, sets the server's skin url and
                // marks the only owned item as worn on the client.
                game.Run("call " + string.Format(Cells, 0) + " SkinInfoItem.OnClick_Use");
                game.Wait(1);
                Assert.Contains("btnCancel", game.Run("show " + string.Format(Cells, 0)));
                Assert.EndsWith("/knight.png", user.SkinUrl);
                Assert.True(Me.myGoodsDataList.Single().isweared);

                game.Run("call /Canvas/Shop ShopDlg.OnClick_Return");
                game.WaitForScene("Login");
                Assert.Equal("Login", game.Scene);
            }
        }

        [Fact]
        public void RoomCardsAreBoughtWithGoldInTheRoom()
        {
            const string Buy = "/Canvas/BuyRoomCard";
            using (var game = new Game())
            {
                GameServer.User user = game.EnterHall((int)GameType.Dominion, "cardbuyer");
                user.Gold = 150;
                InRoom.Create(game, 2);
                game.Run("call /Canvas/Room RoomDlg.OnClick_RoomCard");
                game.Wait(1);
                // The price is 40 gold per card against the 150 held.
                Assert.Contains("价格：40金币", game.Run("show " + Buy));

                // Zero is refused on the client at once, with no wait.
                game.Run("type " + Buy + "/InputField 0");
                game.Run("call " + Buy + " BuyRoomCardDlg.OnClick_Buy");
                Assert.Contains("输入的局卡数量需要大于0", Message(game));
                // 4 cards cost 160, more than 150, so the purchase is refused.
                game.Run("type " + Buy + "/InputField 4");
                game.Run("call " + Buy + " BuyRoomCardDlg.OnClick_Buy");
                game.Wait(1);
                Assert.Contains("金币不足", Message(game));

                // 3 cards cost 120: 150 - 120 leaves 30 gold, three cards cached and the room
                // showing x3.
                game.Run("type " + Buy + "/InputField 3");
                game.Run("call " + Buy + " BuyRoomCardDlg.OnClick_Buy");
                game.Wait(1);
                Assert.Contains("购买成功", Message(game));
                Assert.Equal(30, user.Gold);
                Assert.Equal(3, Me.roomCardNum);
                Assert.Contains("x3", game.Run("show /Canvas/Room/textRoomCardNum"));
            }
        }

        [Fact]
        public void ALockedGameIsUnlockedWithDiamondsWhenGoldIsShortThenItEnters()
        {
            const string Unlock = Pop + "/UnlockGameDlg";
            using (var game = new Game())
            {
                // Locks Dominion behind a 5000-gold or 60-diamond price before the account logs
                // in.
                game.Server.LockGame((int)GameType.Dominion, 5000, 60);
                GameServer.User user = LogIn(game, "unlocker", 1000, 70);
                // Games are listed only after the game list arrives, and Dominion's index in that
                // list is its cell index.
                Assert.True(game.WaitFor(() => Me.fightList.Count > 0));
                string cell = "\"" + PK + "/Loop Vertical Scroll Rect/m_Content/PKGameItem[" + Me.fightList.FindIndex(g => g.gameLaunchId == (int)GameType.Dominion) + "]\"";
                Assert.Contains("解锁", game.Run("show " + cell));

                // Starting a locked game opens the unlock dialog instead.
                game.Run("call " + cell + " PKGameItem.OnClick_Start");
                game.Wait(1);
                Assert.Contains("5000", game.Run("show " + Unlock + "/goldOriginPrice"));
                // 1000 gold is short of 5000, so the unlock is refused and the game stays locked.
                game.Run("call " + Unlock + " UnlockGameDlg.OnClick_Gold");
                game.Wait(1);
                Assert.Contains("金币不足", Message(game));
                Assert.False(game.Server.Unlocked(user.Id, (int)GameType.Dominion));

                game.Run("call " + cell + " PKGameItem.OnClick_Start");
                game.Wait(1);
                // Paying 60 of 70 diamonds leaves 10, gold stays at 1000, and the game is entered
                // at once in the Hall scene.
                game.Run("call " + Unlock + " UnlockGameDlg.OnClick_Stone");
                game.WaitForScene("Hall");
                Assert.Equal("Hall", game.Scene);
                Assert.Equal((int)GameType.Dominion, Me.gameid);
                Assert.True(game.Server.Unlocked(user.Id, (int)GameType.Dominion));
                Assert.Equal(10, user.Stone);
                Assert.Equal(1000, user.Gold);
                Assert.Equal(10, Me.diamond);
            }
        }

        [Fact]
        public void TheNewbieGiftIsOfferedOnTheFirstLoginOnly()
        {
            const string Gift = "/Canvas/UIRoot/ReUseUI/NewbieReward";
            using (var game = new Game())
            {
                GameServer.User user = LogIn(game, "newbie", 1000, 0);
                game.Wait(1);
                Assert.Contains("金币：+500", game.Run("show " + Gift));
                // Taking the gold reward adds 500: 1000 + 500 = 1500 on the server and the PK
                // page, and the offer is destroyed.
                game.Run("call " + Gift + " NewbieRewardDlg.OnClick_RewardGold");
                game.Wait(1);
                Assert.Contains("恭喜你获得了500金币，2张局卡", Message(game));
                Assert.Equal(1500, user.Gold);
                Assert.Contains("1500", game.Run("show " + PK + "/txtGold"));
                Assert.Null(game.Find(Gift));

                // the next start logs in again by itself: no gift is offered
                game.Restart();
                // The restart logs in again by itself, so the test waits for both the scene and
                // the user id before checking the gift.
                Assert.True(game.WaitFor(() => game.Scene == "Login" && Me.userid == user.Id));
                game.Wait(1);
                Assert.Null(game.Find(Gift));
                Assert.False(Me.bNewbieForGift);
            }
        }

        [Fact]
        public void HallAdsAreNotShownSoNoGoldIsGivenWhileTheDailyFreeGoldIs()
        {
            const string Short = "/Canvas/NotEnoughGold";
            using (var game = new Game())
            {
                GameServer.User user = game.EnterHall((int)GameType.Dominion, "adwatcher");
                // Refresh with 2000 shows the not-enough-gold dialog with one free claim left.
                game.Run("call " + Short + " NotEnoughGoldDlg.Refresh 2000");
                game.Wait(1);
                Assert.Contains("(1)免费领取", game.Run("show " + Short + "/textGetFree"));

                // Without the watched-ad flag the ad system reports it is not ready, no reward
                // panel shows and gold stays at 1000.
                game.Run("call " + Short + " NotEnoughGoldDlg.OnClick_PlayAd");
                game.Wait(1);
                Assert.Contains("广告系统尚未准备好", Message(game));
                Assert.False(game.Find("/Canvas/AdReward").activeSelf);
                Assert.Equal(1000, user.Gold);

                game.Run("call " + Short + " NotEnoughGoldDlg.Refresh 2000");
                // The free claim takes gold from 1000 to 1200 and shows the reward panel; the next
                // refresh leaves the free button disabled.
                game.Run("call " + Short + " NotEnoughGoldDlg.OnClick_GetFree");
                game.Wait(1);
                Assert.Contains("金币：+200", game.Run("show /Canvas/AdReward"));
                Assert.Equal(1200, user.Gold);
                game.Run("call " + Short + " NotEnoughGoldDlg.Refresh 2000");
                game.Wait(1);
                Assert.False(game.Find(Short + "/btnGetFree").GetComponent<Button>().interactable);
            }
        }

        /// <summary>An online Uno game of three is dealt and ends at once: its game-over panel is up.</summary>
        static void GameOver(Game game)
        {
            // Pushes scripted server messages to the room in order: the player list, the game
            // start, the dealt hands, then the final scores.
            InRoom.LogIn(game, GameType.Uno);
            int room = InRoom.Create(game, 3);
            int me = InRoom.UserId;
            // Seats the client user at seat 0 and two negative ids at seats 1 and 2, all ready and
            // online.
            game.Server.Push(room, InRoom.Env(120, "{\"playerlist\":[" + string.Join(",", new[] { me, -201, -202 }.Select((u, i) =>
                "{\"userid\":" + u + ",\"nickname\":\"" + (u == me ? "甲" : "乙" + i) + "\",\"iconurl\":\"\",\"seatnum\":" + i + ",\"isready\":true,\"isonline\":true,\"skinurl\":[\"\"]}")) + "]}"));
            game.Server.Push(room, InRoom.Env(101, "{\"roomid\":" + room + ",\"gameid\":16}"));
            Assert.True(InRoom.WaitFor(game, () => game.Scene == "Uno"));
            game.Wait(0.5f);
            // The waits before this push and the next keep each message after the scene and
            // players it refers to exist.
            game.Server.Push(room, InRoom.Env(301, "[{\"userid\":" + me + ",\"cardList\":[1,2,3,4,5,6,31]},{\"userid\":-201,\"cardList\":[13,14,15,16,17,18,19]},{\"userid\":-202,\"cardList\":[39,40,41,42,43,44,45]},{\"userid\":-1,\"cardList\":[9]}]"));
            Assert.True(game.WaitFor(() => Uno_GameController.Instance().GetPlayerList().Count == 3));
            // The client user ranks first with a score of 60; the others score 0.
            game.Server.Push(room, InRoom.Env(125, "[{\"userid\":" + me + ",\"nickname\":\"甲\",\"sortnum\":1,\"score\":60},{\"userid\":-201,\"nickname\":\"乙1\",\"sortnum\":2,\"score\":0},{\"userid\":-202,\"nickname\":\"乙2\",\"sortnum\":3,\"score\":0}]"));
            Assert.True(InRoom.WaitFor(game, () => game.Find("/Canvas/GameOver") != null));
        }

        [Fact]
        public void AtTheGameOverTheAdIsNotShownTheDailyLimitIsCheckedAndTheShareFails()
        {
            using (var game = new Game())
            {
                GameOver(game);
                // The account InRoom.LogIn created, looked up on the server by its account name.
                GameServer.User user = game.Server.FindUser("13800000001");
                // Without the watched flag the ad is not shown and no diamonds are added.
                game.Run("call /Canvas/GameOver GameOverDlg.OnClick_Diamond");
                game.Wait(1);
                Assert.Contains("广告系统尚未准备好", Message(game));
                Assert.Equal(0, user.Stone);

                // the day's ads are used up
                Me.adStonecount = 0;
                // With the client's remaining ad count at 0, the refusal comes from the client,
                // with no wait.
                game.Run("call /Canvas/GameOver GameOverDlg.OnClick_Diamond");
                Assert.Contains("今日观看广告奖励已达上限", Message(game));

                // Without the shared flag the share fails and gold stays at 1000.
                game.Run("call /Canvas/GameOver GameOverDlg.OnClick_GameShared");
                game.Wait(1);
                Assert.Contains("分享失败", Message(game));
                Assert.Equal(1000, user.Gold);
            }
        }

        [Fact]
        public void AWatchedAdAndASharedScoreAreRewardedOncePerLimit()
        {
            using (var game = new Game())
            {
                GameOver(game);
                GameServer.User user = game.Server.FindUser("13800000001");
                // One below the server's limit leaves exactly one rewarded ad for this account.
                game.Server.PurseOf(user.Id).AdStones = GameServer.Server.AdStoneLimit - 1;
                try
                {
                    UnityAdsHelper.WatchedByTest = true;
                    cn.sharesdk.unity3d.ShareSDK.SharedByTest = true;
                    game.Run("call /Canvas/GameOver GameOverDlg.OnClick_Diamond");
                    game.Wait(1);
                    Assert.Contains("钻石：+" + GameServer.Server.AdStones, game.Run("show /Canvas/AdReward"));
                    Assert.Equal(GameServer.Server.AdStones, user.Stone);
                    game.Run("call /Canvas/AdReward AdRewardDlg.OnClick_Close");
                    // The second ad reaches the server's limit, so the diamonds stay at one
                    // reward.
                    game.Run("call /Canvas/GameOver GameOverDlg.OnClick_Diamond");
                    game.Wait(1);
                    Assert.Contains("今日观看广告次数已用完", Message(game));
                    Assert.Equal(GameServer.Server.AdStones, user.Stone);

                    // Cleared so the count below covers only this test's posts.
                    cn.sharesdk.unity3d.ShareSDK.SharedContents.Clear();
                    game.Run("call /Canvas/GameOver GameOverDlg.OnClick_GameShared");
                    game.Wait(1);
                    Assert.Contains("获取奖励成功", Message(game));
                    Assert.Equal(1000 + GameServer.Server.ShareRewardGold, user.Gold);
                    // the second share is posted once
                    game.Run("call /Canvas/GameOver GameOverDlg.OnClick_GameShared");
                    game.Wait(1);
                    // Both shares are posted, but gold stays at 1000 plus one share reward.
                    Assert.Equal(2, cn.sharesdk.unity3d.ShareSDK.SharedContents.Count);
                    Assert.Equal(1000 + GameServer.Server.ShareRewardGold, user.Gold);
                }
                finally
                {
                    UnityAdsHelper.WatchedByTest = false;
                    cn.sharesdk.unity3d.ShareSDK.SharedByTest = false;
                }
            }
        }
    }
}
