using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class CarcassonneTests
    {
        // the player's path of an object, NAME[N] where clones share a name
        static string Path(Transform t)
        {
            string path = "";
            for (; t != null; t = t.parent)
            {
                int n = t.parent == null ? 0 : t.parent.Cast<Transform>().TakeWhile(c => c != t).Count(c => c.name == t.name);
                bool shared = t.parent != null && t.parent.Cast<Transform>().Count(c => c.name == t.name) > 1;
                path = "/" + t.name + (shared ? "[" + n + "]" : "") + path;
            }
            return path;
        }

        [Fact]
        public void Explore()
        {
            using (var game = new Game(withServer: false))
            {
                var log = new System.Text.StringBuilder();
                // HallDlg.OnClick_AIGame for Carcassonne
                NetManager.Instance().userData.gameid = (int)GameType.Carcassonne;
                SwitchScene.nextSceneName = "Carcassonne";
                SwitchScene.beforeLoadAction = () => { CCS_Data.runMode = RunMode.Single; CCS_Data.Instance().netControllClickable = true; };
                SwitchScene.completeAction = () => ((NetRecvMsgCarcassonne)NetManager.Instance().netRecvMsg.gameRecvMsg).RootGameStart();
                EngineHost.Build(() => SceneManager.LoadScene("Switch"));
                game.Wait(1);
                log.AppendLine(game.Scene);
                var mgr = game.Find("/TileRoot").GetComponent<CCS_TilesMgr>();
                var sw = System.Diagnostics.Stopwatch.StartNew();
                for (int turn = 0; turn < 80 && !game.Find("/Canvas/GameEnd").activeSelf; turn++)
                {
                    for (int i = 0; i < 40 && !CCS_Data.Instance().netControllClickable; i++) game.Wait(0.25f);
                    log.AppendLine("turn " + turn + " tile=" + mgr.GetCurTileID() + " index=" + mgr.GetCurTileIndex() + " backs=" + mgr.GetBackTileList().Count + " scores=" + string.Join(",", CCS_Data.Instance().playerList.Select(p => p.score)) + " over=" + CCS_Data.Instance().bGameOver);
                    if (CCS_Data.Instance().bGameOver) { for (int i = 0; i < 60 && !game.Find("/Canvas/GameEnd").activeSelf; i++) game.Wait(0.5f); log.AppendLine("waited"); break; }
                    Player.Commands.Click("/TileRoot/backTileModel(Clone)[0]");
                    game.Wait(0.1f);
                    Player.Commands.Call("/Canvas/GameBottom", "CCS_GameBottomDlg.OnClick_OK");
                    game.Wait(0.5f);
                    var border = mgr.NewTile == null ? null : mgr.NewTile.transform.Cast<Transform>().FirstOrDefault(t => t.name == "flagBorder_Prefab(Clone)");
                    if (border != null)
                    {
                        Player.Commands.Click(Path(border));
                        log.AppendLine("  flag " + border.GetComponent<CCS_FlagBorderController>().flagData.tileFlagData.flagPosInfo.type);
                        Player.Commands.Call("/Canvas/GameBottom", "CCS_GameBottomDlg.OnClick_OK");
                    }
                    game.Wait(1);
                }
                log.AppendLine("secs " + sw.Elapsed.TotalSeconds);
                log.AppendLine(Player.Commands.Show("/Canvas"));
                log.AppendLine(string.Join("\n", EngineHost.Exceptions.Select(e => e.ToString())));
                System.IO.File.WriteAllText("/tmp/w2/ccs0.txt", log.ToString());
            }
        }
    }
}
