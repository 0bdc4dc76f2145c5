using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class ArtTests
    {
        readonly ITestOutputHelper output;
        public ArtTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Scratch()
        {
            using (var game = new Game())
            {
                game.Wait(2);
                output.WriteLine(game.Scene);
                NetManager.Instance().userData.DescribeData.gameLaunchId = (int)GameType.Art;
                Player.Commands.Call("/Canvas/UIRoot", "UIRootManager.NormalStart");
                game.Wait(3);
                output.WriteLine(game.Scene);
                output.WriteLine(Player.Commands.Show());
                foreach (var e in EngineHost.Exceptions) output.WriteLine(e.ToString());
            }
        }
    }
}
