// The start's scene table: which of the game's classes each scene and prefab holds (the engine scenes
// themselves are not written; whatever else the code looks up is a blank placeholder made at the lookup).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class SceneTable
    {
        // scene -> lines "PATH: Component field=PATH Component ..."; a path starting with '!' is built inactive;
        // field=PATH sets a serialized field of the component before it to the object at PATH (relative to
        // the line's object unless it starts with '/')
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            ["Splash"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/Image: SplashCtrl Image AsyncImageDownload",
                "!/Canvas/Image/ReloadButton: Image Button",
                "/WebSendMessage: WebSendMessage",
                "/GVoiceController: GVoiceController",
                "/GameIconsCache: GameIconsCache",
            },
            ["Login"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/UIRoot: UIRootManager transMainPanel=MainPanel transReUseUI=ReUseUI transPopWindow=PopWindow",
                "/Canvas/UIRoot/MainPanel: MainPanelDlg",
                "/Canvas/UIRoot/MainPanel/BottomPanel/0: Button",
                "/Canvas/UIRoot/MainPanel/BottomPanel/1: Button",
                "/Canvas/UIRoot/MainPanel/BottomPanel/2: Button",
                "/Canvas/UIRoot/MainPanel/BottomPanel/3: Button",
                "/Canvas/UIRoot/MainPanel/BottomPanel/4: Button",
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia: EncyclopediaDlg",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Info: InfoDlg",
                "!/Canvas/UIRoot/MainPanel/UpPanel/PK: PKGameDlg",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Gang: ",
                "/Canvas/UIRoot/MainPanel/UpPanel/Gang/Friend: FriendDlg",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Personal: MainUI_PersonalDlg",
                "!/Canvas/UIRoot/ReUseUI/Login: LoginDlg",
                "/Canvas/UIRoot/PopWindow: ",
            },
            ["Hall"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/Hall: HallDlg",
                "/Canvas/HallBottom: HallBottomDlg",
                "!/Canvas/Room: RoomDlg",
                "/Canvas/GameTitleCache: GameTitleCache",
            },
            ["Shop"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/Shop: ShopDlg",
            },
            ["Switch"] = new[] {
                "/Main Camera: Camera SwitchCanvasController SwitchScene",
            },
            ["Carcassonne"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/GameTop: CCS_GameTopDlg",
                "/Canvas/GameBottom: CCS_GameBottomDlg",
                "/Main Camera: Camera CCS_CameraController",
                "/AudioManager: CCS_AudioManager",
                "/TileRoot: CCS_TilesMgr",
            },
            ["Manila"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "!/Canvas/PanelGuideNotice: MNL_PanelGameGuideNotice",
                "/Main Camera: Camera MNL_GameCamera",
                "/GameGuide: MNL_GameGuide",
                // the four goods hold their ship seats (goods 0 jade, 1 nutmeg, 2 silk, 3 ginseng)
                "/Game/Goods/stock0: Goods id=0 coinnum=36",
                "/Game/Goods/stock1: Goods id=1 coinnum=24",
                "/Game/Goods/stock2: Goods id=2 coinnum=30",
                "/Game/Goods/stock3: Goods id=3 coinnum=18",
            }.Concat(Enumerable.Range(0, 24).Select(i => "/Game/" + (i < 11 ? "Board" : "Goods/stock" + (i >= 20 ? 0 : i >= 17 ? 3 : i >= 14 ? 2 : 1))
                + "/seat" + i + ": CircleCollider2D RedCostButton ID=" + i + " cost=" + new[] { 2, 5, 5, 5, 4, 3, 2, 2, 3, 4, 0, 2, 3, 4, 3, 4, 5, 1, 2, 3, 3, 4, 5, 5 }[i]))
            .Concat(Enumerable.Range(0, 3).Select(i => "/Game/Ships/ship" + i + ": SpriteRenderer BoxCollider2D AudioSource Ship id=" + i))
            .Concat(Enumerable.Range(0, 5).Select(i => "/Canvas/PlayerInfo/player" + i + ": PanelPlayer AsyncImageDownload"))
            .Concat(Enumerable.Range(0, 5).Select(i => "/Game/panelGameOver/playerRankInfo" + i + ": PanelPlayerRankInfo AsyncImageDownload"))
            .Concat(new[] {
                "/Game/Pirates: BoxCollider2D Pirates redCostButton_Pirate1=/Game/Board/seat2 redCostButton_Pirate2=/Game/Board/seat3",
                "/Game: MNL_MainGame pirates=Pirates ships=Ships/ship0,Ships/ship1,Ships/ship2 ports=SeaPort/portA,SeaPort/portB,SeaPort/portC,Wreck/wreckA,Wreck/wreckB,Wreck/wreckC"
                    + " goods=Goods/stock0,Goods/stock1,Goods/stock2,Goods/stock3 panelPlayers=" + string.Join(",", Enumerable.Range(0, 5).Select(i => "/Canvas/PlayerInfo/player" + i))
                    + " redCostButtons=" + string.Join(",", Enumerable.Range(0, 24).Select(i => (i < 11 ? "Board" : "Goods/stock" + (i >= 20 ? 0 : i >= 17 ? 3 : i >= 14 ? 2 : 1)) + "/seat" + i)),
                "/Game/dicesRock: DicesRock dices=dice0,dice1,dice2,dice3",
                "/Game/panelGameOver: PanelGameOver playerRankInfo=" + string.Join(",", Enumerable.Range(0, 5).Select(i => "playerRankInfo" + i)),
            }).ToArray(),
            ["Stones"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/Root: StonesGame",
            },
            ["Bricks"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Root: Bricks.GameControl",
            },
            ["CatanIsland"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Root: CatanIsland.GameControl",
            },
            ["BearsPark"] = new[] {
                "/Root: BearsPark_GameControl",
            },
            ["MrJack"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/UIMain: MrJack_PanelMainUIController",
                "/MrJack_Map: MrJack_Map",
            },
            ["Dominion"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController Dominion_GameProcedure Dominion_UIRootController",
            },
            ["Duel"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Game/SpriteManager: SpriteManager",
                "/Game: Duel_Game",
            },
            ["Art"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/SpriteManager: Art_SpriteManager",
                "/Game: Art_Game",
            },
            ["Santorini"] = new[] {
                "/Root: Santorini.GameControl",
            },
            ["LoveLetter"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/GameRoot: LLGame",
            },
            ["Avalon"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                // the panels' prefabs
                "/Prefabs/panelVote: Avalon.Avalon_PanelVote",
                "/Prefabs/panelVoteResult: Avalon.Avalon_PanelVoteResult",
                "/Prefabs/panelActionVote: Avalon.Avalon_PanelActionVote",
                "/Prefabs/panelActionVoteResult: Avalon.Avalon_PanelActionVoteResult",
                "/Prefabs/panelSpeakTurn: Avalon.Avalon_PanelSpeakTurn",
                "/Prefabs/panelAssassinResult: RectTransform",
                "/Canvas/GameRoot: CanvasGroup AudioSource AudioSource Avalon.Avalon_GVoiceControl Avalon.Avalon_GameRootControl playerRoot=playerRoot bottom=bottom"
                    + " panelVote=/Prefabs/panelVote panelVoteResult=/Prefabs/panelVoteResult panelActionVote=/Prefabs/panelActionVote"
                    + " panelActionVoteResult=/Prefabs/panelActionVoteResult panelSpeakTurn=/Prefabs/panelSpeakTurn panelAssassinResult=/Prefabs/panelAssassinResult",
                "/Canvas/GameRoot/playerRoot: Avalon.Avalon_PlayerRootControl",
                "!/Canvas/GameRoot/bottom/ButtonConfirm: Image Button",
            }.Concat(Enumerable.Range(0, 9).SelectMany(i => new[] {
                "!/Canvas/GameRoot/playerRoot/seat" + i + ": Avalon.Avalon_PlayerItemControl",
                "/Canvas/GameRoot/playerRoot/seat" + i + "/ButtonSkin: Image Button AsyncImageDownload",
                "!/Canvas/GameRoot/playerRoot/seat" + i + "/ImageChoose: Image",
            })).ToArray(),
            ["MillionsOfDollars"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/GameRoot: CanvasGroup AudioSource AudioSource AudioSource MillionsOfDollars.MillionsOfDollars_GVoiceControl"
                    + " MillionsOfDollars.MillionsOfDollars_GameRootControl playerRoot=playerRoot deal=deal chooseRole=ChooseRole",
                "/Canvas/GameRoot/playerRoot: MillionsOfDollars.MillionsOfDollars_PlayerRootControl",
                "!/Canvas/GameRoot/deal: MillionsOfDollars.MillionsOfDollars_DealPanelCtrl",
                "!/Canvas/GameRoot/ChooseRole: MillionsOfDollars.MillionsOfDollars_DealPanelCtrl",
            }.Concat(Enumerable.Range(0, 8).SelectMany(i => new[] {
                "!/Canvas/GameRoot/playerRoot/seat" + i + ": CanvasGroup MillionsOfDollars.MillionsOfDollars_PlayerItemControl",
                "/Canvas/GameRoot/playerRoot/seat" + i + "/ButtonSkin: Image Button AsyncImageDownload",
            })).ToArray(),
            ["Citadels"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/RobotGameJudge: Cita_RobotGameJudge",
                "/GameGuide: Cita_GameGuide",
                "/Game: Cita_Game",
            },
            ["Uno"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/GameController: Uno_GameController",
            },
            ["Saboteur"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/GameRoot: Saboteur.Saboteur_GameRootControl",
            },
            ["Gizmos"] = new[] {
                "/Root: Gizmos_GameControl",
            },
            ["SpiceRoad"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/SpriteManager: Spice_SpriteManager",
                "/PrefabsManager: Spice_PrefabsManager",
                "/GameGuide: Spice_GameGuide",
                "/Game: Spice_Game",
            },
        };

        // Resources prefabs whose components run without anybody asking for them
        public static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
        {
            ["Prefabs/UI/GlobalListener"] = "GlobalListener ShareSDK GameUISharePopUp",
            ["Prefabs/UI/AudioManager"] = "AudioManager AudioSource",
        };

        // "Class.field" -> how many elements a serialized array that no scene line fills holds
        public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
        {
            ["PanelBuyStock.stocks"] = 4, ["PanelBuyStock.nums"] = 4, ["PanelBuyStock.prices"] = 4,
            ["PanelSelectStock.stockStatus"] = 4, ["PanelSelectStock.stockSelected"] = 4, ["PanelShipSetPoint.textSteps"] = 3,
            ["PanelNavigatorMoveShip.textPoint"] = 3, ["PanelNavigatorMoveShip.textCurrentPoint"] = 3,
            ["PanelNavigatorMoveShip.objectTextArrivePort"] = 3, ["PanelNavigatorMoveShip.objectPoint"] = 3,
            ["PanelNavigatorMoveShip.shipIcon"] = 3, ["PanelPirateBoardAction.pirateBoardShip"] = 3,
            ["PanelPirateRobberyAction.imageSeaport"] = 3, ["PanelPirateRobberyAction.imageWreck"] = 3,
            ["PanelPirateRobberyAction.gameObjectShip"] = 3, ["PanelPirateRobberyAction.shipIcon"] = 3,
            ["PanelPutPartnerToShip.imagePosition"] = 4, ["PirateBoardShip.imagePosition"] = 4,
            ["PanelUserInfo.textStockNums"] = 4,
            ["PanelMortgageStock.textStockHoldNum"] = 4, ["PanelMortgageStock.textStockMortgageNum"] = 4,
            ["PanelMortgageStock.imagStatus"] = 4, ["PanelGoods.goodsObjects"] = 4,
        };

        public static void Register()
        {
            foreach (KeyValuePair<string, int> length in Lengths) EngineHost.SetPlaceholderLength(length.Key, length.Value);
            foreach (KeyValuePair<string, string[]> scene in Scenes)
            {
                string[] lines = scene.Value;
                EngineHost.RegisterScene(scene.Key, () => Build(lines));
            }
            foreach (KeyValuePair<string, string> prefab in Prefabs)
            {
                string name = prefab.Key.Substring(prefab.Key.LastIndexOf('/') + 1), components = prefab.Value;
                EngineHost.RegisterResource(prefab.Key, () => MakePrefab(name, components));
            }
        }

        static void Build(string[] lines)
        {
            var inactive = new List<GameObject>();
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                string path = line.Substring(0, colon).Trim();
                bool active = !path.StartsWith("!");
                GameObject go = Make(path.TrimStart('!'));
                Component last = null;
                var named = new List<Type>();
                foreach (string name in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = name.IndexOf('=');
                    if (eq > 0) { Wire(last, name.Substring(0, eq), name.Substring(eq + 1), go); continue; }
                    Type type = FindType(name);
                    // a class named twice on a line is on the object twice
                    last = (named.Contains(type) ? null : go.GetComponent(type)) ?? go.AddComponent(type);
                    named.Add(type);
                    // a sprite renderer of the scene shows its (blank) art
                    if (last is SpriteRenderer renderer && renderer.sprite == null)
                        renderer.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                }
                if (!active) inactive.Add(go);
            }
            foreach (GameObject go in inactive) go.SetActive(false);
        }

        static void Wire(Component component, string field, string path, GameObject from)
        {
            var info = component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (info == null) throw new ArgumentException(component.GetType().Name + " has no field " + field);
            if (info.FieldType.IsPrimitive) { info.SetValue(component, Convert.ChangeType(path, info.FieldType, System.Globalization.CultureInfo.InvariantCulture)); return; }
            if (info.FieldType.IsArray)
            {
                // field=PATH,PATH,... : one element a path
                string[] paths = path.Split(',');
                Array array = Array.CreateInstance(info.FieldType.GetElementType(), paths.Length);
                for (int i = 0; i < paths.Length; i++) array.SetValue(Target(info.FieldType.GetElementType(), paths[i], from), i);
                info.SetValue(component, array);
                return;
            }
            info.SetValue(component, Target(info.FieldType, path, from));
        }

        static object Target(Type type, string path, GameObject from)
        {
            GameObject target = path.StartsWith("/") ? Make(path) : Make(EngineHost.PathOf(from) + "/" + path);
            if (type == typeof(GameObject)) return target;
            if (type == typeof(Transform)) return target.transform;
            return target.GetComponent(type) ?? target.AddComponent(type);
        }

        static GameObject Make(string path)
        {
            Transform parent = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                Transform found = parent != null ? parent.Find(part)
                    : EngineHost.Roots.Select(r => r.transform).FirstOrDefault(r => r.name == part);
                if (found == null)
                {
                    found = new GameObject(part).transform;
                    if (parent != null) found.SetParent(parent, false);
                }
                parent = found;
            }
            return parent.gameObject;
        }

        static UnityEngine.Object MakePrefab(string name, string components)
        {
            GameObject prefab = new GameObject(name);
            foreach (string type in components.Split(' ')) prefab.AddComponent(FindType(type));
            return prefab;
        }

        public static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly assembly in new[] { typeof(SplashCtrl).Assembly, typeof(GameObject).Assembly, typeof(cn.sharesdk.unity3d.ShareSDK).Assembly })
            {
                Type type = assembly.GetType(name) ?? assembly.GetTypes().FirstOrDefault(t => t.FullName.EndsWith("." + name));
                if (type != null) return type;
            }
            throw new ArgumentException("no class " + name);
        }
    }
}
