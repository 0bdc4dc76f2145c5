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
                "/Canvas/GameTop/ImageBg/Title: Text",
                "/Canvas/GameBottom: CCS_GameBottomDlg",
                "!/Canvas/TileLibrary: CCS_GameTileLibraryDlg",
                "!/Canvas/GameEnd: CCS_GameEndDlg playerScore0=Scores/playerScore0",
                "/Canvas/GameEnd/Scores: ContentSizeFitter",
                "!/Canvas/GameEnd/Scores/playerScore0: AsyncImageDownload",
                "!/Canvas/GainScore: CCS_GainScoreDlg",
                "!/Canvas/StartGameFailDlg: CCS_StartGameFailDlg",
                "!/Canvas/Replay: ",
                "!/Canvas/Tutorial: CCS_Tutorial goAsk=Ask stepProcess=StepProcess",
                "!/Canvas/Tutorial/StepProcess/0: ",
                "!/Canvas/Tutorial/StepProcess/1: ",
                "!/Canvas/Tutorial/StepProcess/2: ",
                "!/Canvas/Tutorial/StepProcess/3: ",
                "!/Canvas/Tutorial/StepProcess/4: ",
                "!/Canvas/Tutorial/StepProcess/5: ",
                "!/Canvas/Tutorial/StepProcess/6: ",
                "!/Canvas/Tutorial/StepProcess/7: ",
                "!/Canvas/Tutorial/StepProcess/8: ",
                "!/Canvas/Tutorial/StepProcess/9: ",
                "!/Canvas/Tutorial/StepProcess/10: ",
                "!/Canvas/Tutorial/StepProcess/11: ",
                "!/Canvas/Tutorial/StepProcess/12: ",
                "!/Canvas/Tutorial/StepProcess/13: ",
                "!/Canvas/Tutorial/StepProcess/14: ",
                "/Main Camera: Camera CCS_CameraController",
                "/AudioManager: CCS_AudioManager",
                "/TileRoot/Background: SpriteRenderer",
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
                "/Canvas/Players/0: Uno_Player",
                "/Canvas/Players/1: Uno_Player",
                "/Canvas/Players/2: Uno_Player",
                "/Canvas/Players/3: Uno_Player",
                "/Canvas/Players/4: Uno_Player",
                "/Canvas/Players/5: Uno_Player",
                "/Canvas/CardsBtm: Uno_CardsBtmController",
                "/Canvas/ChoosePlayerNum: Uno_ChoosePlayerNumDlg",
                "!/Canvas/ChooseColor: Uno_ChooseColorDlg",
                "!/Canvas/Doubt: Uno_DoubtDlg",
                "!/Canvas/GameEnd: Uno_GameEndDlg",
                "!/Canvas/Tutorial: Uno_Tutorial goAskSkip=ImageAskSkip goGuide=Guide",
                "/AudioManager: Uno_AudioManager",
                "/Canvas/GameController: Uno_GameController playerRoot=/Canvas/Players cardsBtmRoot=/Canvas/CardsBtm chooseColor=/Canvas/ChooseColor gameEnd=/Canvas/GameEnd choosePlayerNum=/Canvas/ChoosePlayerNum",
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

        public static void Register()
        {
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
