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
        // the line's object unless it starts with '/'; a list of objects gets the children of PATH)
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
                "/Main Camera: Camera MNL_GameCamera",
                "/Game: MNL_MainGame",
            },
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
                "/Main Camera: Camera",
                "/Game/SpriteManager: SpriteManager",
                "/Canvas/PanelPlayerOpponentInfo: Duel_PanelPlayerInfo AsyncImageDownload",
                "/Canvas/PanelPlayerSelfInfo: Duel_PanelPlayerInfo AsyncImageDownload",
                "!/Canvas/GameGuide: Duel_Guide",
                "!/Canvas/PanelGuideNotice: Duel_PanelGuideNotice",
                "!/Canvas/PanelBuildEraCard: Duel_PanelBuildEraCard",
                "!/Canvas/PanelConfirmWonderFoundation: Duel_PanelConfirmWonderFoundation",
                "!/Canvas/PanelSelectWonderCard: Duel_PanelSelectWonderCard",
                "!/Canvas/PanelSeeOrBuildWonderCard: Duel_PanelSeeOrBuildWonderCard",
                "!/Canvas/PanelBuildDevelopCard: Duel_PanelBuildDevelopCard",
                "!/Canvas/PanelSelectNewEraPlayerStart: Duel_PanelSelectNewEraPlayerStart",
                "!/Canvas/PanelSeeOrBuildEraCards: Duel_PanelSeeOrBuildEraCards",
                "!/Canvas/PanelGameOver: Duel_PanelGameOver",
                "!/Canvas/PanelAdmitGameDefeat: Duel_PanelAdmitGameDefeat",
                "!/Canvas/PanelGameActionHint: Duel_PanelGameActionHint",
                "/Game: Duel_Game panelPlayerOpponentInfo=/Canvas/PanelPlayerOpponentInfo panelPlayerSelfInfo=/Canvas/PanelPlayerSelfInfo " +
                    "panelSelectWonderCard=/Canvas/PanelSelectWonderCard panelBuildEraCard=/Canvas/PanelBuildEraCard " +
                    "panelSeeOrBuildWonderCard=/Canvas/PanelSeeOrBuildWonderCard panelBuildDevelopCard=/Canvas/PanelBuildDevelopCard " +
                    "panelSelectNewEraPlayerStart=/Canvas/PanelSelectNewEraPlayerStart panelSeeOrBuildEraCards=/Canvas/PanelSeeOrBuildEraCards " +
                    "panelGameOver=/Canvas/PanelGameOver panelAdmitGameDefeat=/Canvas/PanelAdmitGameDefeat panelGameActionHint=/Canvas/PanelGameActionHint",
            },
            ["Art"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/SpriteManager: Art_SpriteManager",
                "!/Game/panelBidLandDialog: Art_PanelBidLandDialog",
                "/Game/panelBidLandDialog/scrollPrice: InfinityGridLayoutGroup",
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
                "/Canvas/GameRoot: Avalon.Avalon_GameRootControl",
            },
            ["MillionsOfDollars"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/GameRoot: MillionsOfDollars.MillionsOfDollars_GameRootControl",
            },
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
                "!/Prefabs: ",
            }.Concat(Enumerable.Range(5, 27).Concat(Enumerable.Range(109, 26)).Select(id => "/Prefabs/card" + id + ": Saboteur.Saboteur_Card Button CanvasGroup"))
            .Concat(Enumerable.Range(0, 8).Select(i => "/Canvas/GameRoot/PlayerRoot/Player" + i + ": AsyncImageDownload Saboteur.Saboteur_PlayerItem"))
            .Concat(Enumerable.Range(0, 45).Select(i => "/Canvas/GameRoot/MazeRoot/Pos" + i + ": Saboteur.Saboteur_PosAchor"))
            .Concat(new[] {
                "!/Canvas/GameRoot/MazeConfirm: Saboteur.Saboteur_MazeConfirm",
                "!/Canvas/GameRoot/RepairConfirm: Saboteur.Saboteur_RepairConfirm",
                "!/Canvas/GameRoot/GameGuide: Saboteur.Saboteur_GameGuide",
                "/Canvas/GameRoot: Saboteur.Saboteur_GVoiceControl Saboteur.Saboteur_GameRootControl playerRoot=PlayerRoot mazeRoot=MazeRoot " +
                    "handCardRoot=HandCardRoot mazeConfirm=MazeConfirm repairConfirm=RepairConfirm gameGuide=GameGuide cardPrefabs=/Prefabs",
            }).ToArray(),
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

        // serialized arrays and lists the scenes hold with a set count ("Class.field" -> count)
        public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
        {
            ["Art_PanelTable.objectBidPos"] = 3,
            ["Art_Game.panelPlayers"] = 5,
        };

        public static void Register()
        {
            foreach (KeyValuePair<string, int> length in Lengths)
                EngineHost.SetPlaceholderLength(length.Key, length.Value);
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
                foreach (string name in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = name.IndexOf('=');
                    if (eq > 0) { Wire(last, name.Substring(0, eq), name.Substring(eq + 1), go); continue; }
                    Type type = FindType(name);
                    last = go.GetComponent(type) ?? go.AddComponent(type);
                }
                if (!active) inactive.Add(go);
            }
            foreach (GameObject go in inactive) go.SetActive(false);
        }

        static void Wire(Component component, string field, string path, GameObject from)
        {
            var info = component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (info == null) throw new ArgumentException(component.GetType().Name + " has no field " + field);
            GameObject target = path.StartsWith("/") ? Make(path) : Make(EngineHost.PathOf(from) + "/" + path);
            if (info.FieldType == typeof(List<GameObject>)) info.SetValue(component, target.transform.Cast<Transform>().Select(t => t.gameObject).ToList());
            else if (info.FieldType == typeof(GameObject)) info.SetValue(component, target);
            else if (info.FieldType == typeof(Transform)) info.SetValue(component, target.transform);
            else info.SetValue(component, target.GetComponent(info.FieldType) ?? target.AddComponent(info.FieldType));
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
