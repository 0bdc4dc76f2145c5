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
        // the line's object unless it starts with '/'); a GameObject[] field takes PATH,PATH...; an int field a number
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
                "/SoundManager: MrJack_SoundManager AudioSource",
            },
            ["Dominion"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController Dominion_GameProcedure cardPrefabs=" + string.Join(",", Enum.GetNames(typeof(CardKind)).Select(c => "/DominionCards/" + c)),
                "/Canvas: Dominion_Animation transCashRoot=CashCardRoot transScoreRoot=ScoreCardRoot transPurchaseRoot=PurchaseCardRoot transUIRoot=UIRoot" +
                    " transHandRoot=HandCardRoot transShownRoot=ShownCardRoot transTempRoot=UIRoot/TempRoot transHarbingerRoot=UIRoot/HarbingerRoot pro=/Canvas handCtrl=HandCardRoot",
                "/Canvas/HandCardRoot: Dominion_HandCardController",
                // of the UI root's child list only the third, the action buttons, is read
                "/Canvas/UIRoot: Dominion_UIRootController childTransforms=Players,Infos,Actions",
            }.Concat(Enum.GetNames(typeof(Buttons)).Select(b => "!/Canvas/UIRoot/Actions/" + b + ": Image Button")).Concat(new[] {
                "/Canvas/UIRoot/Players: AsyncImageDownload",
                "/Canvas/UIRoot/TempRoot: Dominion_TempController",
                "/Canvas/UIRoot/HarbingerRoot: Dominion_HarbingerController",
            }.Concat(Enum.GetNames(typeof(CardKind)).SelectMany(c => new[] {
                // a card prefab: the card (face, then back) under a root named for it; the face's art, and its count badge last
                "/DominionCards/" + c + ": RectTransform CanvasGroup",
                "/DominionCards/" + c + "/front: Image Dominion_Card",
                "/DominionCards/" + c + "/back: Image",
                "/DominionCards/" + c + "/front/CardImage: Image",
                "/DominionCards/" + c + "/front/lightImage: Image",
                "/DominionCards/" + c + "/front/NumBg: Image",
                "/DominionCards/" + c + "/front/Num: Text",
            }))).ToArray(),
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
                "/Canvas/GameRoot: AsyncImageDownload LLGame playerRoot=PlayerRoot removeCardRoot=RemoveCardRoot cardsList=/LLCards/Guard,/LLCards/Priest,/LLCards/Baron,/LLCards/Handmaid,/LLCards/Prince,/LLCards/King,/LLCards/Countess,/LLCards/Princess",
                "/Canvas/GameRoot/PlayerRoot: LLPlayerRoot lightfire=/LLPrefabs/lightfire",
                "/Canvas/GameRoot/PlayerRoot/0: LLPlayer",
                "/Canvas/GameRoot/PlayerRoot/1: LLPlayer",
                "/Canvas/GameRoot/PlayerRoot/2: LLPlayer",
                "/Canvas/GameRoot/PlayerRoot/3: LLPlayer",
                "/LLAudioManager: LLAudioManager AudioSource",
                "/LLCards/Guard: Image CanvasGroup BoxCollider2D LLCard cardCode=1",
                "/LLCards/Priest: Image CanvasGroup BoxCollider2D LLCard cardCode=2",
                "/LLCards/Baron: Image CanvasGroup BoxCollider2D LLCard cardCode=3",
                "/LLCards/Handmaid: Image CanvasGroup BoxCollider2D LLCard cardCode=4",
                "/LLCards/Prince: Image CanvasGroup BoxCollider2D LLCard cardCode=5",
                "/LLCards/King: Image CanvasGroup BoxCollider2D LLCard cardCode=6",
                "/LLCards/Countess: Image CanvasGroup BoxCollider2D LLCard cardCode=7",
                "/LLCards/Princess: Image CanvasGroup BoxCollider2D LLCard cardCode=8",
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
            ["Prefabs/UI/GameOver"] = "GameOverDlg",
        };

        public static void Register()
        {
            foreach (KeyValuePair<string, string[]> scene in Scenes)
            {
                string[] lines = scene.Value;
                EngineHost.RegisterScene(scene.Key, () => Build(lines));
            }
            // the game-over panel is made from its prefab when the game ends; scenes don't hold one
            EngineHost.NotInScenes.Add("GameOver");
            // a Dominion card's face ("front") is only ever the card prefab's own child, or one lifted out while dragged
            EngineHost.NotInScenes.Add("front");
            // Dominion's end panel: a row for each of at most 4 players, and the 3 awards (exp, gold, standing)
            EngineHost.SetPlaceholderLength("Dominion_GameEndController.players", 4);
            EngineHost.SetPlaceholderLength("Dominion_GameEndController.textAwards", 3);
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
            if (info.FieldType == typeof(int)) { info.SetValue(component, int.Parse(path)); return; }
            if (info.FieldType == typeof(GameObject[])) { info.SetValue(component, path.Split(',').Select(p => p.StartsWith("/") ? Make(p) : Make(EngineHost.PathOf(from) + "/" + p)).ToArray()); return; }
            if (info.FieldType == typeof(Transform[])) { info.SetValue(component, path.Split(',').Select(p => (p.StartsWith("/") ? Make(p) : Make(EngineHost.PathOf(from) + "/" + p)).transform).ToArray()); return; }
            GameObject target = path.StartsWith("/") ? Make(path) : Make(EngineHost.PathOf(from) + "/" + path);
            if (info.FieldType == typeof(GameObject)) info.SetValue(component, target);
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
