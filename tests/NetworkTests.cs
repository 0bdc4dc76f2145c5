using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NetworkTests
    {
        [Fact]
        public void LoginRefusesAWrongPasswordThenLogsInAndOpensTheLoudspeakerChannel()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("alice", "pw1", "Alice");
                game.Login("alice", "bad");
                Assert.Equal(-1, NetManager.Instance().userData.userid);
                Assert.Contains("密码错误", game.Run("show /Canvas/messageBox"));

                game.Login("alice", "pw1");
                Assert.Equal("Alice", NetManager.Instance().userData.nickname);
                Assert.True(game.WaitFor(() => NetManager.Instance().IsLoudspeakerClientConnected()));
                Assert.Contains("Alice", game.Run("show /Canvas/UIRoot/MainPanel/UpPanel/PK/txtName"));
            }
        }

        [Fact]
        public void ASecondPlayerProcessLogsInOnTheSameServer()
        {
            using (var game = new Game())
            {
                game.Server.AddUser("bob", "pw2", "Bob");
                using (PlayerProcess bob = game.StartPlayer())
                {
                    bob.Login("bob", "pw2");
                    Assert.True(bob.WaitFor("/Canvas/UIRoot/MainPanel/UpPanel/PK/txtName", "Bob"));
                }
            }
        }
    }
}
