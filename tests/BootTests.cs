/*
 * Starts the client with no server and checks that the splash shows its reload button. It then
 * starts the server and clicks reload, after which the Login scene must follow.
 */
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void SplashOffersReloadUntilTheServerAnswersThenGoesOnToLogin()
        {
            using (var game = new Game(withServer: false))
            {
                game.Wait(1);
                Assert.Equal("Splash", game.Scene);
                Assert.True(game.Find("/Canvas/Image/ReloadButton").activeSelf);

                game.StartServer();
                Player.Commands.Call("/Canvas/Image", "SplashCtrl.OnClick_ReloadGetSystemConfig");
                game.Wait(2);
                Assert.Equal("Login", game.Scene);
            }
        }
    }
}
