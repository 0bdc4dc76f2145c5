// Stand-in for the Unity engine: the host side (scene table, frame stepping, input, inspection and clicks for the player and tests).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly List<Exception> s_Exceptions = new List<Exception>();

        /// <summary>True while a frame is being run (scene loads then wait for the end of the frame).</summary>
        public static bool InFrame { get; private set; }

        /// <summary>Fill null serialized fields of the scripts a scene builder adds, before their Awake.</summary>
        public static bool FillOnBuild { get; set; } = true;

        /// <summary>Length of the placeholder arrays and lists of objects (GameObject, components) made for null serialized fields.</summary>
        public static int PlaceholderArrayLength { get => Placeholders.ArrayLength; set => Placeholders.ArrayLength = value; }

        /// <summary>Length of the placeholder arrays and lists of assets (sprites, clips ...) made for null serialized fields.</summary>
        public static int PlaceholderAssetArrayLength { get => Placeholders.AssetArrayLength; set => Placeholders.AssetArrayLength = value; }

        /// <summary>Length of the placeholder array or list made for one field, named "Class.field" (e.g. "Art_PanelTable.objectBidPos").</summary>
        public static void SetPlaceholderLength(string classDotField, int length) => Placeholders.Lengths[classDotField] = length;

        /// <summary>A serialized object field, "Class.field", that the scenes leave empty: it stays null instead of getting a placeholder.</summary>
        public static void LeaveEmpty(string classDotField) => Placeholders.Empty.Add(classDotField);

        /// <summary>Transform.Find / GetChild / GameObject.Find make placeholders for what does not exist
        /// (never inside a scene builder, where they answer null as in Unity).</summary>
        public static bool MakePlaceholders { get => Life.s_MakePlaceholders; set => Life.s_MakePlaceholders = value; }

        /// <summary>Names of objects no scene holds (the code makes them itself, e.g. from a prefab): looking them up answers null.</summary>
        public static readonly HashSet<string> NotInScenes = new HashSet<string>();

        /// <summary>Print exceptions caught from game code to standard error even while the game has turned logging off.</summary>
        public static bool PrintExceptions { get; set; } = true;

        /// <summary>Exceptions thrown by game code during messages, coroutines, invokes and clicks.</summary>
        public static IReadOnlyList<Exception> Exceptions => s_Exceptions;

        /// <summary>Runs once per frame after the Update messages (for libraries that tick with the frame).</summary>
        public static event Action FrameUpdate;

        /// <summary>URLs given to Application.OpenURL.</summary>
        public static IReadOnlyList<string> OpenedUrls => Application.s_OpenedUrls;

        public static bool QuitRequested => Application.s_QuitRequested;

        /// <summary>Web requests (UnityWebRequest, WWW) still waiting for an answer; an answered one reaches the game at the next Step.</summary>
        public static int PendingWebRequests => Http.Running;

        internal static void RecordException(Exception e)
        {
            lock (s_Exceptions) { if (s_Exceptions.Count < 1000) s_Exceptions.Add(e); }
        }

        // ---- scenes and resources ----------------------------------------------------------------

        public static void RegisterScene(string name, Action build)
        {
            if (!SceneManager.s_Order.Contains(name)) SceneManager.s_Order.Add(name);
            SceneManager.s_Builders[name] = build;
        }

        /// <summary>Registers what Resources.Load(path) gives (a prefab built by the function, or any asset).</summary>
        public static void RegisterResource(string path, Func<Object> make) => Resources.s_Makers[path] = make;

        /// <summary>Folders searched for text assets: Resources.Load("a/b") reads ROOT/a/b(.txt|.json|.bytes|...).</summary>
        public static void AddResourceFolder(string folder) { if (!Resources.s_Roots.Contains(folder)) Resources.s_Roots.Add(folder); }

        public static void LoadFirstScene(string name)
        {
            SceneManager.s_Pending = name;
            LoadPendingScene();
        }

        internal static void LoadPendingScene()
        {
            if (SceneManager.s_Loading) return;
            SceneManager.s_Loading = true;
            try
            {
                LoadPending();
            }
            finally { SceneManager.s_Loading = false; }
        }

        static void LoadPending()
        {
            while (SceneManager.s_Pending != null)
            {
                string name = SceneManager.s_Pending;
                SceneManager.s_Pending = null;
                AsyncOperation op = SceneManager.s_PendingOp;
                SceneManager.s_PendingOp = null;
                Life.ProcessDestroys();
                SceneManager.Load(name);
                op?.Finish();
            }
        }

        /// <summary>Runs host code that makes or drives objects. Awake/OnEnable run at once as in Unity; scripts added
        /// meanwhile get their null serialized fields filled with placeholders first (when FillOnBuild is set).
        /// Exceptions are reported (Exceptions, standard error), not thrown.</summary>
        public static void Build(Action build)
        {
            if (FillOnBuild) Life.WithFill(build);
            else
            {
                try { build(); }
                catch (Exception e) { Life.ReportException(e); }
            }
        }

        public static void FillSerializedFields(Component component) => Placeholders.Fill(component, 0);

        public static void FillSerializedFields(GameObject gameObject)
        {
            foreach (Component c in gameObject.GetComponentsInChildren<Component>(true))
                if (c is MonoBehaviour) Placeholders.Fill(c, 0);
        }

        /// <summary>Marks an object so that GetComponent of anything it lacks adds it.</summary>
        public static void MarkPlaceholder(GameObject gameObject) => gameObject.m_Placeholder = true;

        // ---- frames --------------------------------------------------------------------------------

        public static void Step()
        {
            if (InFrame) throw new InvalidOperationException("Step called inside a frame");
            // a scene loaded between frames (by input the host gave) is there before the frame runs
            LoadPendingScene();
            InFrame = true;
            try
            {
                Time.s_FrameCount++;
                Input.BeginFrame();
                while (s_Posted.TryDequeue(out Action a))
                {
                    try { a(); }
                    catch (Exception e) { Life.ReportException(e); }
                }
                Http.Poll();
                Leave();
                Life.RunStarts();
                Life.RunMessage("Update");
                try { FrameUpdate?.Invoke(); }
                catch (Exception e) { Life.ReportException(e); }
                Life.RunCoroutines(false);
                Life.RunInvokes();
                Life.RunMessage("LateUpdate");
                Life.RunCoroutines(true);
                Life.ProcessDestroys();
            }
            finally { InFrame = false; }
            LoadPendingScene();
            Time.Advance();
        }

        public static void RunFor(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.FrameSeconds - 1e-6));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Queues an action to run on the main thread at the start of the next frame (thread-safe).</summary>
        public static void Post(Action action) => s_Posted.Enqueue(action);

        /// <summary>The key is down (and held) during the next frame and up the frame after.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        public static void SetScreenSize(int width, int height) => Screen.SetResolution(width, height, Screen.fullScreen);
        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;
        public static void SetAppVersion(string version) => Application.version = version;

        /// <summary>Sends OnApplicationPause / OnApplicationFocus / OnApplicationQuit to the live scripts.</summary>
        public static void SendApplicationPause(bool paused) => Life.Broadcast("OnApplicationPause", paused);
        public static void SendApplicationFocus(bool focused) => Life.Broadcast("OnApplicationFocus", focused);
        public static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in Life.s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Live) Life.Message(mb, "OnApplicationQuit");
        }

        /// <summary>Drops every object, coroutine, invoke, pending request and the clock; keeps the scene table and registered resources.</summary>
        public static void Reset()
        {
            Life.ResetAll();
            Http.Reset();
            while (s_Posted.TryDequeue(out _)) { }
            lock (s_Exceptions) s_Exceptions.Clear();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Application.s_PersistentDataPath = null;
            PlayerPrefs.Reload();
            Random.InitState(12345);
            Debug.unityLogger.logEnabled = true;
            FrameUpdate = null;
            EventSystem.current = null;
            s_Touching.Clear();
            InFrame = false;
        }

        // ---- inspection ----------------------------------------------------------------------------

        /// <summary>Finds an existing object by path ("/Root/Child" from a root, or "A/B" ending any path, or a bare name); makes no placeholder.</summary>
        public static GameObject Resolve(string path, bool includeInactive = false) => Life.Resolve(path, includeInactive);

        public static string PathOf(GameObject go) => go == null ? "" : "/" + go.transform.Path;

        public static IReadOnlyList<GameObject> Roots => Life.s_Roots.FindAll(r => Object.IsAlive(r));

        /// <summary>Text dump of the active objects under PATH (all roots when PATH is empty), one per line, indented by depth.</summary>
        public static string Describe(string path = null)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(path) || path == "/")
            {
                foreach (GameObject r in Life.s_Roots.ToArray()) Dump(sb, r, 0);
            }
            else
            {
                GameObject go = Resolve(path, true);
                if (go == null) return "(no object at " + path + ")\n";
                if (!go.activeInHierarchy) sb.Append("(inactive) ");
                Dump(sb, go, 0, true);
            }
            return sb.ToString();
        }

        static void Dump(StringBuilder sb, GameObject go, int depth, bool evenInactive = false)
        {
            if ((!go.m_ActiveSelf && !evenInactive) || go.m_Destroyed) return;
            sb.Append(' ', depth * 2).Append(go.name).Append(Summary(go)).Append('\n');
            foreach (Transform c in go.transform.m_Children.ToArray()) Dump(sb, c.gameObject, depth + 1);
        }

        /// <summary>What the player shows for one object: texts, sprites, toggles, input fields, buttons.</summary>
        public static string Summary(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Component c in go.m_Components)
            {
                if (c.m_Destroyed) continue;
                if (c is Behaviour b && !b.m_Enabled && !(c is Selectable)) continue;
                switch (c)
                {
                    case InputField f: sb.Append(" [Input \"").Append(f.text).Append("\"").Append(f.IsInteractable() ? "" : " disabled").Append(']'); break;
                    case Text t: sb.Append(" [Text \"").Append(t.text.Replace("\n", "\\n")).Append("\"]"); break;
                    case Image i: if (i.sprite != null) sb.Append(" [Image ").Append(i.sprite.name).Append(']'); break;
                    case RawImage ri: if (ri.texture != null) sb.Append(" [RawImage ").Append(ri.texture.name).Append(']'); break;
                    case Toggle tg: sb.Append(" [Toggle ").Append(tg.isOn ? "on" : "off").Append(tg.IsInteractable() ? "" : " disabled").Append(']'); break;
                    case Button bt: sb.Append(bt.IsInteractable() && bt.enabled ? " [Button]" : " [Button disabled]"); break;
                    case Slider sl: sb.Append(" [Slider ").Append(sl.value).Append(']'); break;
                    case Dropdown dd: sb.Append(" [Dropdown ").Append(dd.value).Append(']'); break;
                    case SpriteRenderer sr: if (sr.sprite != null) sb.Append(" [Sprite ").Append(sr.sprite.name).Append(']'); break;
                }
            }
            return sb.ToString();
        }

        // ---- input on objects ----------------------------------------------------------------------

        static PointerEventData Pointer(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new PointerEventData(EventSystem.current)
            {
                position = new Vector2(p.x, p.y),
                pressPosition = new Vector2(p.x, p.y),
                clickTime = Time.unscaledTime,
                button = PointerEventData.InputButton.Left,
            };
        }

        /// <summary>Does what a pointer click on the object does: down, up and click handlers (Button, Toggle, EventTrigger,
        /// scripts), or the OnMouse messages for objects without pointer handlers. False when nothing handled it.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            PointerEventData data = Pointer(go);
            bool handled = false;
            try
            {
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerEnterHandler);
                GameObject down = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
                GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                data.pointerPress = down ?? clickHandler;
                if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                if (clickHandler != null && (down == null || down == clickHandler || clickHandler.transform.IsChildOf(down.transform) || down.transform.IsChildOf(clickHandler.transform)))
                    ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
                handled = down != null || clickHandler != null;
                // mouse messages reach an object through its collider: none while its colliders are all off
                var colliders = go.m_Components.OfType<Collider2D>().ToArray();
                if (!handled && (colliders.Length == 0 || colliders.Any(c => c.enabled)))
                {
                    foreach (string m in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" })
                        foreach (Component c in go.m_Components.ToArray())
                            if (c is MonoBehaviour mb && mb.isActiveAndEnabled && Life.HasMessage(mb, m)) { Life.Message(mb, m); handled = true; }
                }
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerExitHandler);
            }
            catch (Exception e) { Life.ReportException(e); }
            return handled;
        }

        /// <summary>Drags the object by DELTA (screen units): begin-drag, drag, end-drag handlers. As for 2D triggers in Unity,
        /// where the dragged object's 2D collider comes to overlap another's both get OnTriggerEnter2D, and OnTriggerExit2D
        /// in the frame they part.</summary>
        public static bool Drag(GameObject go, Vector2 delta)
        {
            if (go == null || !go.activeInHierarchy) return false;
            PointerEventData data = Pointer(go);
            bool handled = false;
            try
            {
                GameObject down = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
                data.pointerPress = down;
                GameObject target = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                data.pointerDrag = target;
                data.dragging = true;
                data.delta = delta;
                data.position += delta;
                handled = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler) != null;
                if (target != null) { ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler); handled = true; }
                Leave();
                Enter(target);
                handled |= ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.endDragHandler) != null;
                data.dragging = false;
                if (down != null) ExecuteEvents.Execute(down, data, ExecuteEvents.pointerUpHandler);
            }
            catch (Exception e) { Life.ReportException(e); }
            return handled;
        }

        // pairs (a dragged collider, another's) in contact: each got OnTriggerEnter2D and gets OnTriggerExit2D when they part
        static readonly List<(Collider2D, Collider2D)> s_Touching = new List<(Collider2D, Collider2D)>();

        static bool Live(Collider2D c) => c != null && c.enabled && Life.IsLive(c.gameObject);

        static void Send(string message, (Collider2D, Collider2D) pair)
        {
            Life.SendMessage(pair.Item1.gameObject, message, pair.Item2, true, SendMessageOptions.DontRequireReceiver);
            Life.SendMessage(pair.Item2.gameObject, message, pair.Item1, true, SendMessageOptions.DontRequireReceiver);
        }

        // where the dragged object's enabled 2D colliders now overlap another live one, both sides get OnTriggerEnter2D
        static void Enter(GameObject go)
        {
            if (go == null || !Life.IsLive(go)) return;
            Collider2D[] mine = go.m_Components.OfType<Collider2D>().Where(Live).ToArray();
            if (mine.Length == 0) return;
            var others = Life.AllLive().Where(other => other != go).SelectMany(other => other.m_Components.OfType<Collider2D>().Where(Live)).ToArray();
            foreach (Collider2D c in others)
                foreach (Collider2D m in mine)
                    if (m.Overlaps(c) && !s_Touching.Contains((m, c)))
                    {
                        s_Touching.Add((m, c));
                        Send("OnTriggerEnter2D", (m, c));
                    }
        }

        // each frame, as the physics step does: pairs that moved apart, or whose collider went off, get OnTriggerExit2D
        static void Leave()
        {
            foreach (var pair in s_Touching.ToArray())
                if (!Live(pair.Item1) || !Live(pair.Item2) || !pair.Item1.Overlaps(pair.Item2))
                {
                    s_Touching.Remove(pair);
                    Send("OnTriggerExit2D", pair);
                }
        }

        /// <summary>Types TEXT into the InputField on the object (or below it): text, onValueChanged, then onEndEdit.</summary>
        public static bool Type(GameObject go, string text)
        {
            InputField f = go == null ? null : go.GetComponentInChildren<InputField>();
            if (f == null || !f.IsInteractable()) return false;
            try
            {
                f.ActivateInputField();
                f.text = text;
                f.DeactivateInputField();
            }
            catch (Exception e) { Life.ReportException(e); }
            return true;
        }
    }
}
