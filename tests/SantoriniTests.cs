using System.Linq;
using Santorini;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SantoriniTests
    {
        static PlayerControl[] Pieces(Game game) => game.Find("/Root").GetComponent<GameControl>().playerControls.ToArray();

        static string NickName(Game game, int piece) => Player.Commands.Show("/Root/Pieces/" + piece + "/NickName");

        [Fact]
        public void RobotRoomFromTheHallSeatsThePlayerAndTheRobotOnTheirPieces()
        {
            using (var game = new Game())
            {
                game.EnterHall((int)GameType.Santorini);
                Player.Commands.Call("/Canvas/Hall", "HallDlg.OnClick_AIGame");
                game.WaitForScene("Santorini");
                Assert.Equal("Santorini", game.Scene);
                game.Wait(1);
                var control = game.Find("/Root").GetComponent<GameControl>();
                int me = control.meSeat, robot = 1 - me;
                Assert.True(me == 0 || me == 1);
                Assert.Equal(new[] { true, true }, Pieces(game).Where(p => p.playerIndex == me).Select(p => p.isMe).ToArray());
                Assert.Equal(new[] { false, false }, Pieces(game).Where(p => p.playerIndex == robot).Select(p => p.isMe).ToArray());

                // a robot's piece pointed at shows whose it is, and hides the name when left
                int robotPiece = robot * 2;
                Player.Commands.Call("/Root/Pieces/" + robotPiece, "Santorini.PlayerControl.Enter");
                Assert.Contains("机器人", NickName(game, robotPiece));
                Player.Commands.Call("/Root/Pieces/" + robotPiece, "Santorini.PlayerControl.Exit");
                Assert.StartsWith("(inactive)", NickName(game, robotPiece));
                // pressed, the own piece names the player
                Player.Commands.Call("/Root/Pieces/" + me * 2, "Santorini.PlayerControl.Down");
                Assert.Contains("tester", NickName(game, me * 2));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Santorini")));
            }
        }

        [Fact]
        public void OnlineAndHistoryPutEachSeatOnItsPiecesAndAViewerOnNone()
        {
            using (var game = new Game())
            {
                game.Wait(0.5f);
                // a record of two players' game, watched by a third
                EngineHost.Build(() =>
                {
                    NetManager.Instance().userData.gameid = (int)GameType.Santorini;
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 501, nickName = "甲", seatNum = 0 });
                    NetManager.Instance().userData.roomMemberDataList.Add(new RoomMemberData { userid = 502, nickName = "乙", seatNum = 1 });
                    NetRecvMsgSantorini.ResetBeforeLoadSantorini(GameMode.History);
                    SwitchScene.nextSceneName = GameType.Santorini.ToString();
                    SceneManager.LoadScene("Switch");
                });
                Assert.True(InRoom.WaitFor(game, () => game.Scene == "Santorini"));
                game.Wait(0.5f);
                var control = game.Find("/Root").GetComponent<GameControl>();
                Assert.Equal(GameMode.History, control.mode);
                Assert.Equal(-1, control.meSeat);
                Assert.DoesNotContain(Pieces(game), p => p.isMe);
                Assert.Equal(new[] { "甲", "甲", "乙", "乙" }, Pieces(game).Select(p => p.bean.nickname).ToArray());

                // the room's players change (the second leaves): its pieces have no player, pointing at them shows nothing
                EngineHost.Build(() =>
                {
                    NetManager.Instance().userData.roomMemberDataList.RemoveAt(1);
                    new NetRecvMsgSantorini().RefreshMembersInRoom();
                });
                Assert.Null(Pieces(game)[3].bean);
                Player.Commands.Call("/Root/Pieces/3", "Santorini.PlayerControl.Enter");
                Assert.StartsWith("(inactive)", NickName(game, 3));
                Assert.Empty(EngineHost.Exceptions.Where(e => e.StackTrace.Contains("Santorini")));
            }
        }
    }
}
