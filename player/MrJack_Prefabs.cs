// MrJack's Resources prefabs (MrJack/Prefabs/...) that its code instantiates: the game panel with the board (the tiles and
// pieces of src/MrJack/Board.txt), the two bars, the card lists and their cards, and the popups. What else the code loads
// from there (large cards, end panel pieces, highlights) stays a blank placeholder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Builds MrJack's UI prefabs in code. Register maps each Resources path under Root to a
    /// builder. Each builder makes a root with Panel and every named descendant with Child. It then
    /// points the game components' fields at the children it made, so those components start
    /// already linked to them.
    /// </summary>
    static class MrJack_Prefabs
    {
        /// <summary>
        /// Every registered path is Root plus a subpath: Root + "UI/MessageBox" gives
        /// "MrJack/Prefabs/UI/MessageBox". The prefix and the subpaths must match the paths the
        /// game loads exactly.
        /// </summary>
        const string Root = "MrJack/Prefabs/";
        /// <summary>
        /// Position scales board coordinates by this size. Pieces copy their tile's position, so
        /// changing it spreads or tightens tiles and pieces together.
        /// </summary>
        const float TileSize = 40f;

        /// <summary>
        /// Register and LeftBar turn these names into kinds with Enum.Parse, which throws on any
        /// name that is not a ChessUnitKind member, so each must match one exactly. They also
        /// become the card objects' names and the last segment of their resource paths.
        /// </summary>
        static readonly string[] Roles = { "Sherlock_Holmes", "John_H_Watson", "Sergeant_Goodley", "John_Smith",
            "Inspector_Lestrade", "Miss_Stealthy", "Sir_William_Gull", "Jeremy_Bert" };

        /// <summary>
        /// Hands over only paths, names and builders: no GameObject is made here, only when a
        /// registered builder runs.
        /// </summary>
        public static void Register()
        {
            // a tile's occupants and the move in progress are empty unless the board puts something there
            foreach (string field in new[] { "movedChess", "startTransform", "_standOnRole", "_putOnObject", "_parentStep", "defaultRole" })
                EngineHost.LeaveEmpty("MrJack_MapUnit." + field);
            // and what the map and the card list panel look up themselves when they start
            foreach (string field in new[] { "_endRoundBtn", "_cancelBtn", "_settingBtn", "_leftbarAvatarBtn", "_rightbarAvatarBtn", "_oddDayTitle", "_evenDayTitle",
                "_showRound", "_roundBg", "_roundCardRightBar", "_left_bar", "_right_bar", "_leftSpeak", "_rightSpeak", "_leftVip", "_rightVip" })
                EngineHost.LeaveEmpty("MrJack_Map." + field);
            // Two message box fields get the same treatment as the map unit fields above;
            // MessageBox below never sets them.
            EngineHost.LeaveEmpty("MrJack_MessageBox._sender");
            EngineHost.LeaveEmpty("MrJack_MessageBox._chessUnit");
            // GamePanel goes in as a method group. The bars need lambdas because their builders
            // take the root's name, so Left_bar and Left_bar_x get one layout under two names.
            EngineHost.RegisterResource(Root + "UI/UIGamePanel", GamePanel);
            EngineHost.RegisterResource(Root + "UI/Left_bar", () => LeftBar("Left_bar"));
            EngineHost.RegisterResource(Root + "UI/Left_bar_x", () => LeftBar("Left_bar_x"));
            EngineHost.RegisterResource(Root + "UI/Right_bar", () => RightBar("Right_bar"));
            EngineHost.RegisterResource(Root + "UI/Right_bar_x", () => RightBar("Right_bar_x"));
            EngineHost.RegisterResource(Root + "UI/UICardListPanel", CardListPanel);
            EngineHost.RegisterResource(Root + "UI/MessageBox", MessageBox);
            EngineHost.RegisterResource(Root + "UI/GameOptionsPanel", OptionsPanel);
            EngineHost.RegisterResource(Root + "UI/UIConfirmWindow", ConfirmWindow);
            EngineHost.RegisterResource(Root + "UI/UIEndGamePanel", EndGamePanel);
            // Panels without children to lay out are just a named root carrying a controller and
            // AsyncImageDownload.
            EngineHost.RegisterResource(Root + "UI/VSPanel", () => Panel("VSPanel", typeof(MrJack_VSPanelController), typeof(AsyncImageDownload)));
            EngineHost.RegisterResource(Root + "UI/UserInfoPanel", () => Panel("UserInfoPanel", typeof(MrJack_UserInfoPanelController), typeof(AsyncImageDownload)));
            EngineHost.RegisterResource(Root + "UI/ShowIdentityPanel", IdentityPanel);
            // Each role gets three resources: a large role card, an innocent card and a small
            // round card. The lambdas capture this pass's role and kind, because a foreach
            // variable is fresh on each pass in C#. So RoundCard/Miss_Stealthy builds a card of
            // kind Miss_Stealthy, not of the last role in the list.
            foreach (string role in Roles)
            {
                ChessUnitKind kind = (ChessUnitKind)Enum.Parse(typeof(ChessUnitKind), role);
                EngineHost.RegisterResource(Root + "RoleCardList/" + role, () => RoleCard(role, kind));
                EngineHost.RegisterResource(Root + "InnocentCard/" + role, () => InnocentCard(role, kind));
                EngineHost.RegisterResource(Root + "RoundCard/" + role, () => SmallCard(role, kind));
            }
        }

        /// <summary>
        /// Returns the descendant at a slash-separated path below parent and makes every missing
        /// link on the way. It then adds each listed component the end object lacks; the links in
        /// between get none. Existing children and components are reused, so a second call on the
        /// same path is only a lookup. CardListPanel relies on this to fetch RoleCardList after its
        /// loop made it, and RightBar to reach Timerbg/Timer after making its Text child.
        /// </summary>
        static GameObject Child(GameObject parent, string path, params Type[] components)
        {
            Transform t = parent.transform;
            foreach (string part in path.Split('/'))
            {
                // (Transform.Find would make a placeholder for a child not yet made)
                Transform found = t.Cast<Transform>().FirstOrDefault(c => c.name == part);
                if (found == null)
                {
                    found = new GameObject(part).transform;
                    // SetParent with false keeps the new object's zero local position, so a new
                    // link sits at its parent's origin until a caller moves it.
                    found.SetParent(t, false);
                }
                t = found;
            }
            // The check means repeating a call with the same types adds nothing twice.
            foreach (Type type in components)
                if (t.GetComponent(type) == null) t.gameObject.AddComponent(type);
            return t.gameObject;
        }

        /// <summary>
        /// Makes a parentless root and adds the given components in order, without checking for
        /// duplicates. Builders list RectTransform first, which Unity lets replace the plain
        /// Transform, so the root can be laid out as UI. Child then hangs everything else under
        /// this root.
        /// </summary>
        static GameObject Panel(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        // ---- the game panel: the map, its board, its pieces ----

        class Tile
        {
            /// <summary>
            /// This number is also the tile's index in the units list. The board file must
            /// therefore number its tiles 0, 1, 2 ... in the order it lists them.
            /// </summary>
            public int Number;
            public MapUnitKind Kind;
            public Vector3 XYZ;
            /// <summary>
            /// Neighbours may name tiles listed later, which is why GamePanel links them in a
            /// second pass.
            /// </summary>
            public int[] Neighbors;
        }

        /// <summary>
        /// Builds the map panel from the board text in four passes. It parses every line into tiles
        /// or pieces, makes one tile object per tile, links neighbours, then places each piece on
        /// its tile. The map component gets _mapRoot. Tiles go under map and pieces under chess,
        /// and route is made empty.
        /// </summary>
        static UnityEngine.Object GamePanel()
        {
            GameObject panel = Panel("UIGamePanel", typeof(RectTransform), typeof(MrJack_Map));
            GameObject mapRoot = Child(panel, "map_root_mask/map_root");
            panel.GetComponent<MrJack_Map>()._mapRoot = mapRoot.transform;
            GameObject map = Child(mapRoot, "map"), chess = Child(mapRoot, "chess");
            Child(mapRoot, "route");
            foreach (string line in new[] { "RoomDetail", "RoomId", "RoomTitle" }) Child(panel, "bg_border/RoomInfo/" + line, typeof(Text));

            var tiles = new List<Tile>();
            var pieces = new List<KeyValuePair<string, int>>();
            // Resources.Load returns null for a missing asset, so .text then throws and no panel
            // is built without MrJack/Board.
            string board = Resources.Load<TextAsset>("MrJack/Board").text;
            foreach (string raw in board.Split('\n'))
            {
                // Trim also drops the \r that CRLF line endings leave after splitting on \n.
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                // Fields are separated by single spaces; a doubled space would make an empty field
                // that breaks the parse.
                string[] f = line.Split(' ');
                // A two-field line is a piece: a ChessUnitKind name and the number of its starting
                // tile, so "Sherlock_Holmes 5" puts Holmes on tile 5. Pieces are only collected
                // here and placed once all tiles exist, so a piece line may come before the tile
                // it names.
                if (f.Length == 2) { pieces.Add(new KeyValuePair<string, int>(f[0], int.Parse(f[1]))); continue; }
                // Any other line is a tile with six fields: number, MapUnitKind name, three
                // coordinates and a comma list of neighbour numbers. Coordinates use the invariant
                // culture, so the dot is always the decimal point. Extra fields are ignored. An
                // empty neighbour list fails int.Parse, so every tile must list at least one
                // neighbour.
                tiles.Add(new Tile
                {
                    Number = int.Parse(f[0]),
                    Kind = (MapUnitKind)Enum.Parse(typeof(MapUnitKind), f[1]),
                    XYZ = new Vector3(float.Parse(f[2], CultureInfo.InvariantCulture), float.Parse(f[3], CultureInfo.InvariantCulture), float.Parse(f[4], CultureInfo.InvariantCulture)),
                    Neighbors = f[5].Split(',').Select(int.Parse).ToArray(),
                });
            }

            var units = new List<MrJack_MapUnit>();
            foreach (Tile tile in tiles)
            {
                GameObject go = Child(map, tile.Number.ToString(), typeof(Image), typeof(Button), typeof(MrJack_MapUnit));
                // Position reads only x and z. For x = 2, z = 1 it gives (1.5·40·2, −√3·40·(1 +
                // 1), 0) ≈ (120, −138.6, 0). Each step in x moves 60 right and about 34.6 down;
                // each step in z moves about 69.3 down.
                go.transform.localPosition = Position(tile.XYZ);
                // Tiles start unclickable and ignored by raycasts, and the highlight child is
                // fully transparent (alpha 0). A fresh board therefore shows no highlight and
                // takes no tile clicks.
                go.GetComponent<Button>().interactable = false;
                go.GetComponent<Image>().raycastTarget = false;
                Child(go, "highlight_img", typeof(Image)).GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                // The unit keeps its kind, board coordinates and number; only the object's
                // localPosition comes from Position.
                MrJack_MapUnit unit = go.GetComponent<MrJack_MapUnit>();
                unit.mapUnitKind = tile.Kind;
                unit.mapUnitXYZ = tile.XYZ;
                unit._mapNumber = tile.Number;
                units.Add(unit);
            }
            // units[tile.Number] is that tile's unit only while numbers equal list order. Under
            // that rule, tile 3 listing 2,4,9 gets the transforms of units 2, 4 and 9.
            foreach (Tile tile in tiles)
                units[tile.Number].neighborsList = tile.Neighbors.Select(n => units[n].transform).ToList();

            foreach (KeyValuePair<string, int> piece in pieces)
            {
                var kind = (ChessUnitKind)Enum.Parse(typeof(ChessUnitKind), piece.Key);
                // The piece takes its tile's coordinates and local position and keeps the tile's
                // transform as where it stands. Map and chess both sit at map_root's origin, so
                // equal local positions put the piece on the tile.
                MrJack_MapUnit at = units[piece.Value];
                GameObject go = new GameObject(piece.Key);
                go.transform.SetParent(chess.transform, false);
                go.AddComponent<Image>();
                go.AddComponent<MrJack_LongPressOrClickEventTrigger>();
                MrJack_ChessUnit unit = go.AddComponent<MrJack_ChessUnit>();
                unit.chessUnitKind = kind;
                unit.chessUnitXYZ = at.mapUnitXYZ;
                unit._standAtMapTransform = at.transform;
                go.transform.localPosition = at.transform.localPosition;
                Child(go, "select_effect", typeof(Image), typeof(MrJack_ChessSelectEffect)).SetActive(false);
                // Kinds from Sherlock_Holmes to Jeremy_Bert, by enum order, count as characters
                // and are stored as the tile's standing role; every other kind is stored as an
                // object put on it. A later piece of the same category on the same tile replaces
                // the earlier reference.
                if (kind >= ChessUnitKind.Sherlock_Holmes && kind <= ChessUnitKind.Jeremy_Bert) at._standOnRole = go;
                else at._putOnObject = go;
                // PoliceBoardEmpty pieces are built like the others but start hidden.
                if (kind == ChessUnitKind.PoliceBoardEmpty) go.SetActive(false);
                if (kind == ChessUnitKind.John_H_Watson)
                {
                    // Watson's lamp: the arrow, and the six direction buttons (30, 90 ... 330 degrees) shown when he turns it
                    GameObject arrow = Child(go, "John_H_WastonArrow", typeof(Image));
                    GameObject angles = Child(go, "RotateAngle");
                    // Each button is named by its angle, which keeps the six children distinct,
                    // and all six share the one arrow made above.
                    for (int i = 0; i < 6; i++)
                    {
                        MrJack_JohnRotateAngle button = Child(angles, (30 + 60 * i).ToString(), typeof(Image), typeof(Button), typeof(MrJack_JohnRotateAngle)).GetComponent<MrJack_JohnRotateAngle>();
                        button.angle = 30 + 60 * i;
                        button.John_H_WastonArrow = arrow;
                    }
                    // Only the angle buttons start hidden; the arrow stays visible.
                    angles.SetActive(false);
                }
            }
            return panel;
        }

        // flat-topped hexes: x to the right, y up and to the right of z
        static Vector3 Position(Vector3 xyz) => new Vector3(1.5f * TileSize * xyz.x, -(float)Math.Sqrt(3) * TileSize * (xyz.z + xyz.x / 2f), 0f);

        // ---- the bars beside the board ----

        static UnityEngine.Object LeftBar(string name)
        {
            // Left_bar and Left_bar_x share this layout; only the root's name differs.
            GameObject bar = Panel(name, typeof(RectTransform), typeof(AsyncImageDownload));
            Child(bar, "UserInfoLeft", typeof(Image), typeof(Button));
            // The first path makes JackCard and the next one reuses it, so JackCard ends up
            // holding ExposeStatus with an Image and a bare JackRole.
            Child(bar, "JackCard/ExposeStatus", typeof(Image));
            Child(bar, "JackCard/JackRole");
            // the suspects the detective has not cleared yet
            foreach (string role in Roles)
                SmallCardOn(Child(bar, "Suspect/SuspectList/" + role), (ChessUnitKind)Enum.Parse(typeof(ChessUnitKind), role));
            return bar;
        }

        static UnityEngine.Object RightBar(string name)
        {
            GameObject bar = Panel(name, typeof(RectTransform), typeof(AsyncImageDownload));
            Child(bar, "UserInfoRight", typeof(Image), typeof(Button));
            // EndRoundBtn and CancelBtn start not interactable, while SettingBtn below stays
            // usable.
            foreach (string button in new[] { "EndRoundBtn", "CancelBtn" }) Child(bar, button, typeof(Image), typeof(Button)).GetComponent<Button>().interactable = false;
            Child(bar, "SettingBtn", typeof(Image), typeof(Button));
            Child(bar, "Timerbg/Timer/Text", typeof(Text));
            // The Timer is built with its Text child first, then hidden; this Child call only
            // finds the existing Timer.
            Child(bar, "Timerbg/Timer").SetActive(false);
            Child(bar, "RoundDetail/OddRoundTitle/Text", typeof(Text)).GetComponent<Text>().text = "第一天";
            Child(bar, "RoundDetail/EvenRoundTitle/Text", typeof(Text)).GetComponent<Text>().text = "第二天";
            // the eight rounds of two days, and the slots of their cards
            for (int i = 0; i < 8; i++)
            {
                // Round/i and RoundCard_bg/i are made for i = 0 to 7. Each card slot sits 60 units
                // below the one before, so slot 0 is at y 0 and slot 7 at y −420. The Round
                // markers stay at their parent's origin.
                Child(bar, "RoundDetail/Round/" + i, typeof(Image));
                Child(bar, "RoundDetail/RoundCard_bg/" + i, typeof(Image)).transform.localPosition = new Vector3(0f, -60f * i, 0f);
            }
            // RoundCard is made as a bare object with no components.
            Child(bar, "RoundDetail/RoundCard");
            return bar;
        }

        // ---- the card lists and their cards ----

        static UnityEngine.Object CardListPanel()
        {
            GameObject panel = Panel("UICardListPanel", typeof(RectTransform), typeof(MrJack_UICardListController));
            var controller = panel.GetComponent<MrJack_UICardListController>();
            controller._hideRoleCardListBtn = Child(panel, "HideBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            controller._showRoleCardListBtn = Child(panel, "ShowBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            // Both toggle buttons start hidden.
            controller._hideRoleCardListBtn.gameObject.SetActive(false);
            controller._showRoleCardListBtn.gameObject.SetActive(false);
            // both lists wait below the screen until a pick slides them up
            foreach (var list in new[] { new KeyValuePair<string, Type>("RoleCardList", typeof(MrJack_RoleCardList)), new KeyValuePair<string, Type>("InnocentCardList", typeof(MrJack_InnocentCardList)) })
            {
                // Child puts each list's own script on the list root: MrJack_RoleCardList on one,
                // MrJack_InnocentCardList on the other. The title text and the card container go
                // beneath it.
                GameObject go = Child(panel, list.Key, list.Value);
                go.transform.localPosition = new Vector3(0f, -950f, 0f);
                Child(go, "Title/Text", typeof(Text));
                Child(go, "CardList", typeof(CanvasGroup));
            }
            // These calls only find the lists the loop made, so each field points at the same
            // object that carries its script.
            controller._roleCardList = Child(panel, "RoleCardList");
            controller._roleCardListScript = controller._roleCardList.GetComponent<MrJack_RoleCardList>();
            controller._innocentCardList = Child(panel, "InnocentCardList");
            controller._innocentCardListScript = controller._innocentCardList.GetComponent<MrJack_InnocentCardList>();
            return panel;
        }

        static UnityEngine.Object RoleCard(string role, ChessUnitKind kind)
        {
            // The root is named for the role and its kind comes from Enum.Parse of the same name
            // in Register, so the two always agree. The front and back are both clickable images.
            GameObject card = Panel(role, typeof(RectTransform), typeof(MrJack_RoleCard));
            card.GetComponent<MrJack_RoleCard>().chessUnitKind = kind;
            Child(card, "front", typeof(Image), typeof(Button));
            Child(card, "back", typeof(Image), typeof(Button));
            return card;
        }

        static UnityEngine.Object InnocentCard(string role, ChessUnitKind kind)
        {
            GameObject card = Panel(role, typeof(RectTransform), typeof(MrJack_InnocentRoleCard));
            card.GetComponent<MrJack_InnocentRoleCard>().chessUnitKind = kind;
            Child(card, "front", typeof(Image), typeof(Button));
            // Only the innocent card's back also carries MrJack_InnocentCardBack; the role card's
            // back has just an Image and a Button.
            Child(card, "back", typeof(Image), typeof(Button), typeof(MrJack_InnocentCardBack));
            return card;
        }

        static UnityEngine.Object SmallCard(string role, ChessUnitKind kind)
        {
            // A round card is a bare named root holding the small-card components. LeftBar's
            // suspect entries get the same components through SmallCardOn on children of the bar.
            GameObject card = new GameObject(role);
            SmallCardOn(card, kind);
            return card;
        }

        static void SmallCardOn(GameObject card, ChessUnitKind kind)
        {
            // Components are added without checking, so this must run once per object. It gives
            // one Image, the press trigger, and the scale tool that carries the kind.
            card.AddComponent<Image>();
            card.AddComponent<MrJack_LongPressOrClickEventTrigger>();
            card.AddComponent<MrJack_CardLongPressScaleTool>().chessUnitKind = kind;
        }

        // ---- popups ----

        static UnityEngine.Object MessageBox()
        {
            // MainBox holds the label and three buttons. ShowMainBoxBtn is a sibling of MainBox
            // and starts hidden while the main box shows.
            GameObject box = Panel("MessageBox", typeof(RectTransform), typeof(MrJack_MessageBox));
            var script = box.GetComponent<MrJack_MessageBox>();
            script._mainBox = Child(box, "MainBox", typeof(Image)).transform;
            script._labelText = Child(box, "MainBox/LabelText", typeof(Text)).GetComponent<Text>();
            script._confirmBtn = Child(box, "MainBox/ConfirmBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            script._cancelBtn = Child(box, "MainBox/CancelBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            script._hideBtn = Child(box, "MainBox/HideBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            script._showMainBoxBtn = Child(box, "ShowMainBoxBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            script._showMainBoxBtn.gameObject.SetActive(false);
            return box;
        }

        static UnityEngine.Object OptionsPanel()
        {
            GameObject panel = Panel("GameOptionsPanel", typeof(RectTransform), typeof(MrJack_GameOptionsPanelController));
            var script = panel.GetComponent<MrJack_GameOptionsPanelController>();
            script._closeBtn = Child(panel, "CloseBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            script._giveUpBtn = Child(panel, "GiveUpBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            script._optionsBtn = Child(panel, "OptionsBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            script._returnBtn = Child(panel, "ReturnBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            // give up waits for the first day's end: the button is off and a see-through cover over it tells why
            script._giveUpBtn.interactable = false;
            script._giveUpBtn.GetComponent<Image>().raycastTarget = false;
            // The cover is a child of GiveUpBtn, so it sits in the same place and draws over the
            // button.
            Child(panel, "GiveUpBtn/Button", typeof(Alpha0Image), typeof(Button));
            return panel;
        }

        static UnityEngine.Object ConfirmWindow()
        {
            // Same pattern as MessageBox but flat: the label and both buttons sit directly under
            // the root, and each field is set to the child made for it.
            GameObject window = Panel("UIConfirmWindow", typeof(RectTransform), typeof(UIConfirmWindowController));
            var script = window.GetComponent<UIConfirmWindowController>();
            script._labelText = Child(window, "LabelText", typeof(Text)).GetComponent<Text>();
            script._confirmBtn = Child(window, "ConfirmBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            script._cancelBtn = Child(window, "CancelBtn", typeof(Image), typeof(Button)).GetComponent<Button>();
            return window;
        }

        static UnityEngine.Object EndGamePanel()
        {
            GameObject panel = Panel("UIEndGamePanel", typeof(RectTransform), typeof(MrJack_UIEndGamePanel));
            // The four buttons go under BtnRoot. This builder sets none of MrJack_UIEndGamePanel's
            // fields.
            foreach (string button in new[] { "ConfirmButton", "ShareButton", "ZSJLBtn", "ZLBHBtn" }) Child(panel, "BtnRoot/" + button, typeof(Image), typeof(Button));
            return panel;
        }

        static UnityEngine.Object IdentityPanel()
        {
            // The root carries its own Image, and its only wired field is _identityTxt.
            GameObject panel = Panel("ShowIdentityPanel", typeof(RectTransform), typeof(Image), typeof(MrJack_ShowIdentityPanelController));
            panel.GetComponent<MrJack_ShowIdentityPanelController>()._identityTxt = Child(panel, "IdentityTxt", typeof(Text)).GetComponent<Text>();
            return panel;
        }
    }
}
