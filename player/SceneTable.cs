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
        // the line's object unless it starts with '/'); a field holding no object (field.member=VALUE too) gets VALUE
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
                "/Canvas/UIRoot/MainPanel/UpPanel/Encyclopedia/MaskEn: NotificationAnimation",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Info: InfoDlg",
                "!/Canvas/UIRoot/MainPanel/UpPanel/PK: PKGameDlg",
                "/Canvas/UIRoot/MainPanel/UpPanel/PK/MaskFi: NotificationAnimation",
                "/Canvas/UIRoot/MainPanel/UpPanel/PK/Loop Vertical Scroll Rect: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/PKGameItem SG.InitOnStart",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Gang: ",
                "/Canvas/UIRoot/MainPanel/UpPanel/Gang/Friend: FriendDlg",
                "!/Canvas/UIRoot/MainPanel/UpPanel/Personal: MainUI_PersonalDlg",
                "!/Canvas/UIRoot/ReUseUI/Login: LoginDlg",
                "/Canvas/UIRoot/ReUseUI/Login/LoginPanel/AccountLine/Account: InputField",
                "/Canvas/UIRoot/ReUseUI/Login/LoginPanel/PasswordLine/Password: InputField",
                "!/Canvas/UIRoot/ReUseUI/OtherPlayer: ",
                "/Canvas/UIRoot/PopWindow: ",
                "!/Canvas/Personal: ",
            },
            ["Hall"] = new[] {
                "/Canvas: Canvas CanvasScaler CanvasController",
                "/Canvas/Hall: HallDlg scrollView=ScrollView",
                "/Canvas/Hall/ScrollView: LoopVerticalScrollRect prefabSource.prefabName=Prefabs/RoomItem SG.InitOnStart DragScrollView",
                "/Canvas/Hall/Top/ImageBG/ImageTrump/NotificationHall: NotificationAnimation",
                "!/Canvas/Hall/AskInputPwd: ",
                "/Canvas/Hall/AskInputPwd/ImageBG/InputField: InputField m_TextComponent=Text",
                "!/Canvas/Hall/AskReturnGame: ",
                "/Canvas/HallBottom: HallBottomDlg",
                "!/Canvas/Room: RoomDlg",
                "/Canvas/Room/ImageTop/ImageTrump/NotificationRoom: NotificationAnimation",
                "!/Canvas/CreateRoom: CreateRoomDlg",
                "/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomName: InputField",
                "/Canvas/CreateRoom/ImageBG/subRoot/InputFieldRoomPwd: InputField",
                "!/Canvas/Personal: PersonalDlg",
                "!/Canvas/OtherPlayer: ",
                "!/Canvas/NotEnoughGold: NotEnoughGoldDlg",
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
                // four seats and their parks; a park holds its maps (child 0) and its cards (child 1)
                "/Root/Maps/M0/0: ", "/Root/Maps/M0/1: ", "/Root/Maps/M1/0: ", "/Root/Maps/M1/1: ",
                "/Root/Maps/M2/0: ", "/Root/Maps/M2/1: ", "/Root/Maps/M3/0: ", "/Root/Maps/M3/1: ",
                "/Root/UI/Canvas/UI/Players/P0: BearsPark_PlayerControl", "/Root/UI/Canvas/UI/Players/P1: BearsPark_PlayerControl",
                "/Root/UI/Canvas/UI/Players/P2: BearsPark_PlayerControl", "/Root/UI/Canvas/UI/Players/P3: BearsPark_PlayerControl",
                "/Root: BearsPark_GameControl players=UI/Canvas/UI/Players/P0,UI/Canvas/UI/Players/P1,UI/Canvas/UI/Players/P2,UI/Canvas/UI/Players/P3"
                    + " transform_playersMaps=Maps/M0,Maps/M1,Maps/M2,Maps/M3",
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
                "/GameController: Uno_GameController",
            },
            ["Saboteur"] = new[] {
                "/Canvas: Canvas CanvasScaler",
                "/Canvas/GameRoot: Saboteur.Saboteur_GameRootControl",
            },
            ["Gizmos"] = new[] {
                "/Root: Gizmos_GameControl",
                // a counter digit sits in a box inside its flag, behind the flag's highlight (child 0)
                "!/Root/buff_buildCard2Minus1Ball/Light: Image",
                "/Root/buff_buildCard2Minus1Ball/Count/Num: Image",
                "!/Root/buff_buildOrderCardMinus1Ball/Light: Image",
                "/Root/buff_buildOrderCardMinus1Ball/Count/Num: Image",
                "!/Root/buff_buildSearchCardMinus1Ball/Light: Image",
                "/Root/buff_buildSearchCardMinus1Ball/Count/Num: Image",
                "!/Root/buff_freeBuildCard1Num/Light: Image",
                "/Root/buff_freeBuildCard1Num/Count/Num: Image",
                "!/Root/flag_chooseNum/Light: Image",
                "/Root/flag_chooseNum/Count/Num: Image",
                "!/Root/flag_orderNum/Light: Image",
                "/Root/flag_orderNum/Count/Num: Image",
                "!/Root/flag_searchNum/Light: Image",
                "/Root/flag_searchNum/Count/Num: Image",
                "/Root: Gizmos_GameControl image_buildCard2Minus1Ball=buff_buildCard2Minus1Ball/Count/Num image_buildOrderCardMinus1Ball=buff_buildOrderCardMinus1Ball/Count/Num"
                    + " image_buildSearchCardMinus1Ball=buff_buildSearchCardMinus1Ball/Count/Num image_freeBuildCard1Num=buff_freeBuildCard1Num/Count/Num"
                    + " image_canChooseNum=flag_chooseNum/Count/Num image_canOrderNum=flag_orderNum/Count/Num image_canSearchNum=flag_searchNum/Count/Num"
                    + " buff_buildCard2Minus1Ball=buff_buildCard2Minus1Ball buff_buildOrderCardMinus1Ball=buff_buildOrderCardMinus1Ball buff_buildSearchCardMinus1Ball=buff_buildSearchCardMinus1Ball"
                    + " buff_freeBuildCard1Num=buff_freeBuildCard1Num flag_chooseNum=flag_chooseNum flag_orderNum=flag_orderNum flag_searchNum=flag_searchNum"
                    + " playerControls=Canvas/RootScale/Player0,Canvas/RootScale/Player1,Canvas/RootScale/Player2,Canvas/RootScale/Player3",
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
            ["Prefabs/PKGameItem"] = "PKGameItem",
            ["Prefabs/RoomItem"] = "RoomItem",
        };

        // serialized lists and arrays whose length the scene sets ("Class.field" -> length)
        public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
        {
            ["BearsPark_MapControl.theResoucesSpriteRender"] = 16,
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
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            object owner = component;
            // field.member=VALUE sets a plain value inside a serialized field (e.g. a list's prefabSource.prefabName)
            string[] names = field.Split('.');
            for (int i = 0; i < names.Length - 1; i++)
            {
                var outer = owner.GetType().GetField(names[i], flags);
                if (outer == null) throw new ArgumentException(owner.GetType().Name + " has no field " + names[i]);
                owner = outer.GetValue(owner);
            }
            var info = owner.GetType().GetField(names[names.Length - 1], flags);
            if (info == null) throw new ArgumentException(owner.GetType().Name + " has no field " + field);
            if (info.FieldType.IsGenericType && info.FieldType.GetGenericTypeDefinition() == typeof(List<>))
            {
                // field=PATH,PATH... fills a list, one object a path
                Type element = info.FieldType.GetGenericArguments()[0];
                var list = (System.Collections.IList)Activator.CreateInstance(info.FieldType);
                foreach (string one in path.Split(','))
                {
                    GameObject item = one.StartsWith("/") ? Make(one) : Make(EngineHost.PathOf(from) + "/" + one);
                    list.Add(element == typeof(GameObject) ? (object)item : element == typeof(Transform) ? item.transform : item.GetComponent(element) ?? item.AddComponent(element));
                }
                info.SetValue(owner, list);
                return;
            }
            if (!typeof(UnityEngine.Object).IsAssignableFrom(info.FieldType))
            {
                info.SetValue(owner, Convert.ChangeType(path, info.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                return;
            }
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
