// Stand-in for the Unity engine: the object world and the player loop (life messages, coroutines, invokes, destroys, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Life
    {
        const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> s_DelayedDestroys = new List<KeyValuePair<double, Object>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static int AssetBuildDepth;
        internal static int LoadDepth;
        internal static int FillDepth;
        internal static bool s_MakePlaceholders = true;

        // Lookups by game code make placeholders; a scene builder (host code) sees only what exists.
        internal static bool PlaceholderChildren => s_MakePlaceholders && LoadDepth == 0;
        internal static readonly List<MonoBehaviour> s_BuiltDuringLoad = new List<MonoBehaviour>();

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double At;
            public float Repeat;
            public bool Cancelled;
        }

        internal static void ResetAll()
        {
            // what the old run made is gone (a singleton holding one sees it destroyed, as after a restart)
            foreach (GameObject root in s_Roots) MarkDestroyed(root.transform);
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_DelayedDestroys.Clear();
            s_BuiltDuringLoad.Clear();
            AssetBuildDepth = 0;
            LoadDepth = 0;
        }

        static void MarkDestroyed(Transform t)
        {
            if (t == null) return;
            foreach (Component c in t.gameObject.m_Components) if (!(c is null)) c.m_Destroyed = true;
            t.gameObject.m_Destroyed = true;
            foreach (Transform child in t.m_Children) MarkDestroyed(child);
        }

        // ---- reflection calls -------------------------------------------------------------------

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(InstanceAll | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    if (m.GetParameters().Length == argCount) { found = m; break; }
                }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        internal static void ReportException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            EngineHost.RecordException(e);
            if (Debug.unityLogger.logEnabled) Debug.LogException(e);
            else if (EngineHost.PrintExceptions) Console.Error.WriteLine("Exception: " + e);
        }

        static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (Exception e) { ReportException(e); return null; }
        }

        // Calls a life message (Awake, Start, Update ...) if the script declares it.
        internal static object Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Call(m, mb, null);
        }

        internal static bool HasMessage(MonoBehaviour mb, string name) => FindMethod(mb.GetType(), name, 0) != null;

        internal static object CallByName(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo m = hasArg ? FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0) : FindMethod(mb.GetType(), name, 0);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " but it does not exist.");
                return null;
            }
            return Call(m, mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 1);
                if (m != null) { received = true; Call(m, mb, new[] { value }); continue; }
                m = FindMethod(mb.GetType(), name, 0);
                if (m != null) { received = true; Call(m, mb, null); }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- hierarchy --------------------------------------------------------------------------

        internal static void AddRoot(GameObject go)
        {
            if (!s_Roots.Contains(go)) s_Roots.Add(go);
        }

        internal static int RootIndex(GameObject go) => Math.Max(0, s_Roots.IndexOf(go));

        internal static bool IsLive(GameObject go) => Object.IsAlive(go) && go.activeInHierarchy;

        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.m_ActiveSelf) yield break;
            yield return go;
            Transform t = go.transform;
            for (int i = 0; i < t.m_Children.Count; i++)
                foreach (GameObject g in Walk(t.m_Children[i].gameObject, includeInactive))
                    yield return g;
        }

        internal static IEnumerable<GameObject> AllLive()
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject g in Walk(root, false))
                    yield return g;
        }

        internal static List<Object> FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

        internal static List<Object> FindObjectsOfType(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in s_Roots.ToArray()) all.AddRange(Walk(root, includeInactive));
            foreach (GameObject go in all)
            {
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.m_Enabled)) list.Add(c);
            }
            return list;
        }

        internal static void Reparent(Transform t, Transform p, int index)
        {
            GameObject go = t.gameObject;
            bool was = IsLive(go);
            GameObject oldRoot = t.root.gameObject;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else s_Roots.Remove(go);
            t.m_Parent = null;
            if (p != null)
            {
                t.AttachTo(p, index);
                go.m_IsAsset = false;
                go.m_DontDestroy = false;
            }
            else
            {
                go.m_IsAsset = oldRoot.m_IsAsset;
                go.m_DontDestroy = oldRoot.m_DontDestroy;
                if (!go.m_IsAsset) AddRoot(go);
            }
            bool now = IsLive(go);
            if (!was && now) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        internal static void MoveSibling(Transform t, int index)
        {
            List<Transform> list = t.m_Parent?.m_Children;
            if (list != null)
            {
                list.Remove(t);
                list.Insert(Math.Max(0, Math.Min(index, list.Count)), t);
            }
            else if (s_Roots.Remove(t.gameObject))
            {
                s_Roots.Insert(Math.Max(0, Math.Min(index, s_Roots.Count)), t.gameObject);
            }
        }

        internal static Transform NewPlaceholder(Transform parent, string name)
        {
            GameObject go = new GameObject(name, false, parent) { m_Placeholder = true };
            if (IsLive(go)) ActivateTree(go);
            return go.transform;
        }

        internal static Transform ChildNamed(Transform t, string name, bool ignoreCase = false)
        {
            foreach (Transform c in t.m_Children)
                if (string.Equals(c.gameObject.name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return c;
            return null;
        }

        internal static Transform FindChild(Transform t, string path, bool create)
        {
            if (path == null) return null;
            Transform cur = t;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = part == ".." ? cur.m_Parent : ChildNamed(cur, part);
                if (next == null)
                {
                    // With create set, outside a scene build and with placeholders on, a missing
                    // path step becomes a new placeholder child instead of ending the lookup,
                    // unlike Unity's Transform.Find, which returns null; ".." steps, names listed
                    // in EngineHost.NotInScenes and Resources prefab names still give null.
                    if (!create || !PlaceholderChildren || part == ".." || EngineHost.NotInScenes.Contains(part)) return null;
                    // a child named like a Resources prefab is one the code instantiates itself (a dialog): the scene has none
                    if (Resources.IsPrefabName(part)) return null;
                    next = NewPlaceholder(cur, part);
                }
                cur = next;
            }
            return cur;
        }

        // Resolves a path like Unity's GameObject.Find (active objects only); null when nothing matches.
        internal static GameObject Resolve(string path, bool includeInactive)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (path.StartsWith("/"))
            {
                string[] parts = path.Substring(1).Split('/');
                // "Name[N]" (host paths only) is the Nth (from 0) of the roots or children of that name
                int rootSkip = Nth(ref parts[0]);
                foreach (GameObject root in s_Roots.ToArray())
                {
                    if (root.name != parts[0] || (!includeInactive && !root.m_ActiveSelf) || rootSkip-- > 0) continue;
                    Transform cur = root.transform;
                    for (int i = 1; i < parts.Length && cur != null; i++)
                    {
                        string name = parts[i];
                        int nth = Nth(ref name);
                        Transform next = null;
                        foreach (Transform c in cur.m_Children)
                            if (c.gameObject.name == name && (includeInactive || c.gameObject.m_ActiveSelf) && nth-- == 0) { next = c; break; }
                        cur = next;
                    }
                    if (cur != null) return cur.gameObject;
                }
                return null;
            }
            string suffix = "/" + path;
            foreach (GameObject root in s_Roots.ToArray())
                foreach (GameObject go in Walk(root, includeInactive))
                    if (go.name == path || (path.IndexOf('/') >= 0 && ("/" + go.transform.Path).EndsWith(suffix, StringComparison.Ordinal)))
                        return go;
            return null;
        }

        static int Nth(ref string name)
        {
            int open = name.LastIndexOf('[');
            if (open <= 0 || !name.EndsWith("]") || !int.TryParse(name.Substring(open + 1, name.Length - open - 2), out int n)) return 0;
            name = name.Substring(0, open);
            return n;
        }

        internal static GameObject FindGameObject(string path)
        {
            GameObject found = Resolve(path, false);
            if (found != null || string.IsNullOrEmpty(path)) return found;
            // Something that exists but is inactive is not found, as in Unity.
            if (Resolve(path, true) != null || !PlaceholderChildren) return null;
            // From here on, a path that matches nothing, active or not, is made up: an active root
            // with the first name is reused or a placeholder root is created, and FindChild builds
            // the rest. Unity's GameObject.Find would return null instead.
            string[] parts = path.TrimStart('/').Split('/');
            GameObject root = s_Roots.Find(r => r.name == parts[0] && r.m_ActiveSelf);
            if (root == null)
            {
                root = new GameObject(parts[0], false, null) { m_Placeholder = true };
            }
            Transform t = FindChild(root.transform, string.Join("/", parts, 1, parts.Length - 1), true);
            return t == null ? null : t.gameObject;
        }

        internal static GameObject FindWithTag(string tag)
        {
            // Tags are compared as plain strings, so a tag that is not defined gives null in this
            // stub, unlike Unity, which throws for an undefined tag.
            foreach (GameObject go in AllLive()) if (go.tag == tag) return go;
            return null;
        }

        // ---- components and activation ------------------------------------------------------------

        internal static Component AddComponent(GameObject go, Type type) => AddComponent(go, type, false);

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("AddComponent requires a Component type: " + type);
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("Cannot add component of abstract type " + type.Name);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !typeof(Transform).IsAssignableFrom(rc.m_Type0) && go.GetComponents(rc.m_Type0).Count == 0 && !rc.m_Type0.IsAbstract)
                    AddComponent(go, rc.m_Type0, fill);
            Component c = CreateRaw(go, type);
            // Unlike Unity's AddComponent, which leaves a new script's fields at their defaults,
            // here the component goes through Placeholders.Fill before its Awake. This happens
            // when fill is asked for, or when host code runs inside WithFill outside a scene
            // build.
            if (fill || (FillDepth > 0 && LoadDepth == 0)) Placeholders.Fill(c, 0);
            if (LoadDepth > 0 && c is MonoBehaviour built) s_BuiltDuringLoad.Add(built);
            else if (c is MonoBehaviour mb && IsLive(go)) Awaken(mb);
            return c;
        }

        internal static Component CreateRaw(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            return c;
        }

        internal static Component AddForPlaceholder(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return null;
            return AddComponent(go, type, true);
        }

        // Awake once, then OnEnable when enabled; the game object is active in the hierarchy.
        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Message(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Live && !mb.m_Destroyed && IsLive(mb.gameObject))
            {
                mb.m_Live = true;
                Message(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.m_Live)
            {
                mb.m_Live = false;
                Message(mb, "OnDisable");
            }
        }

        internal static void ActivateTree(GameObject go) => ActivateTree(go, false);

        internal static void ActivateTree(GameObject go, bool evenWhileLoading)
        {
            if (LoadDepth > 0 && !evenWhileLoading) return;
            List<GameObject> list = new List<GameObject>(Walk(go, false));
            foreach (GameObject g in list)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && IsLive(g)) Awaken(mb);
        }

        internal static void DeactivateTree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>(Walk(go, true));
            foreach (GameObject g in list)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && (mb.m_Live || mb.m_Coroutines.Count > 0) && !IsLive(g))
                    {
                        Sleep(mb);
                        foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
                    }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            bool was = IsLive(go);
            go.m_ActiveSelf = value;
            bool now = IsLive(go);
            if (!was && now) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value) return;
            b.m_Enabled = value;
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken || !IsLive(mb.gameObject)) return;
            if (value) Awaken(mb); else Sleep(mb);
        }

        // ---- destroy ----------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) s_DelayedDestroys.Add(new KeyValuePair<double, Object>(Time.s_Time + t, obj));
            else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go) { DestroyGameObject(go); return; }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
                return;
            }
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Retire(mb);
                c.m_GameObject?.m_Components.Remove(c);
            }
            obj.m_Destroyed = true;
        }

        static void Retire(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            Sleep(mb);
            foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
            foreach (InvokeEntry e in s_Invokes) if (e.Owner == mb) e.Cancelled = true;
            if (mb.m_Awoken) Message(mb, "OnDestroy");
            mb.m_Destroyed = true;
            s_Behaviours.Remove(mb);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (IsLive(go)) DeactivateTree(go);
            List<GameObject> list = new List<GameObject>(Walk(go, true));
            foreach (GameObject g in list)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Retire(mb);
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else s_Roots.Remove(go);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
        }

        internal static void ProcessDestroys()
        {
            for (int i = s_DelayedDestroys.Count - 1; i >= 0; i--)
            {
                if (s_DelayedDestroys[i].Key <= Time.s_Time)
                {
                    ScheduleDestroy(s_DelayedDestroys[i].Value, 0f);
                    s_DelayedDestroys.RemoveAt(i);
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DropScene()
        {
            foreach (GameObject root in s_Roots.ToArray())
                if (!root.m_DontDestroy) DestroyNow(root);
            s_DestroyQueue.RemoveAll(o => !Object.IsAlive(o));
        }

        // ---- instantiate ------------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return Copier.CloneAsset(original);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(src, null, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs) Copier.CopyFields(p.Key, p.Value, map);

            Transform st = src.transform, ct = copy.transform;
            Vector3 wp = st.position; Quaternion wr = st.rotation; Vector3 ws = st.lossyScale;
            copy.m_IsAsset = true;
            if (parent != null) { ct.AttachTo(parent, -1); copy.m_IsAsset = false; }
            else { copy.m_IsAsset = false; AddRoot(copy); }
            if (pos.HasValue) { ct.position = pos.Value; ct.rotation = rot ?? Quaternion.identity; }
            else if (parent == null || worldStays)
            {
                ct.position = wp; ct.rotation = wr;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                ct.m_LocalScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            // Instantiate runs Awake/OnEnable of the copy before it returns, even while a scene is being built.
            if (IsLive(copy)) ActivateTree(copy, true);
            if (original is GameObject) return copy;
            return map.TryGetValue(original, out object mapped) ? (Object)mapped : copy.GetComponent(original.GetType());
        }

        static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, true, parentCopy);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_Placeholder = src.m_Placeholder;
            map[src] = go;
            map[src.transform] = go.transform;
            Copier.CopyTransform(src.transform, go.transform);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                if (nc is MonoBehaviour mb) s_Behaviours.Add(mb);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.m_Children.ToArray())
                CopyTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        // ---- coroutines -------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.m_Destroyed || !IsLive(mb.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = mb, m_Root = routine };
            co.m_Stack.Push(routine);
            mb.m_Coroutines.Add(co);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { co.Stop(); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { ReportException(e); co.Stop(); return; }
                if (co.m_Done) return;
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_WaitFrame = Time.s_FrameCount;
                if (y is WaitForSeconds w) co.m_ResumeAt = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.s_Time >= co.m_ResumeAt - 1e-6;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return Time.s_FrameCount > co.m_WaitFrame;
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.Stop(); continue; }
                if (!Ready(co, endOfFrame)) continue;
                co.m_Wait = null;
                Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- invokes ----------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = mb, Method = name, At = Time.s_Time + Math.Max(0f, time), Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.Owner == mb && (name == null || e.Method == name)) e.Cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name) =>
            s_Invokes.Exists(e => !e.Cancelled && e.Owner == mb && (name == null || e.Method == name));

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Cancelled || e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
                if (Time.s_Time < e.At - 1e-6) continue;
                if (e.Repeat > 0f) e.At += e.Repeat; else if (e.Repeat == 0f) e.At = Time.s_Time + Time.deltaTime; else e.Cancelled = true;
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                else Call(m, e.Owner, null);
            }
            s_Invokes.RemoveAll(x => x.Cancelled);
        }

        // ---- player loop ------------------------------------------------------------------------

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.m_Enabled || !IsLive(mb.gameObject)) continue;
                mb.m_Started = true;
                object r = Message(mb, "Start");
                if (r is IEnumerator e && !mb.m_Destroyed && IsLive(mb.gameObject)) StartCoroutine(mb, e);
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.m_Live) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 0);
                if (m != null) Call(m, mb, null);
            }
        }

        internal static void Broadcast(string name, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Live) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, 1);
                if (m != null) Call(m, mb, new[] { arg });
            }
        }

        // Builds a scene with Awake/OnEnable held until every object exists, as a scene file is read whole before its Awake calls.
        internal static void Build(Action build, bool fill)
        {
            LoadDepth++;
            try { build(); }
            catch (Exception e) { ReportException(e); }
            finally { LoadDepth--; }
            if (LoadDepth > 0) return;
            List<MonoBehaviour> built = new List<MonoBehaviour>(s_BuiltDuringLoad);
            s_BuiltDuringLoad.Clear();
            if (fill) foreach (MonoBehaviour mb in built) if (!mb.m_Destroyed) Placeholders.Fill(mb, 0);
            foreach (GameObject root in s_Roots.ToArray()) if (IsLive(root)) ActivateTree(root);
        }

        // Runs host code that makes objects: scripts it adds get their null serialized fields filled before their Awake.
        internal static void WithFill(Action action)
        {
            FillDepth++;
            try { action(); }
            catch (Exception e) { ReportException(e); }
            finally { FillDepth--; }
        }
    }
}
