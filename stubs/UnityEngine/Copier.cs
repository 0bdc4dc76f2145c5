// Stand-in for the Unity engine: copying of serialized state for Instantiate, and placeholders for what no code created.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Copier
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();

        internal static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsLiteral) return false;
            if (IsEngine(f.DeclaringType)) return true;
            if (f.IsInitOnly) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (IsSerialized(f)) yield return f;
        }

        internal static void CopyTransform(Transform s, Transform d)
        {
            d.m_LocalPosition = s.m_LocalPosition;
            d.m_LocalRotation = s.m_LocalRotation;
            d.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform rs && d is RectTransform rd)
            {
                rd.m_AnchorMin = rs.m_AnchorMin;
                rd.m_AnchorMax = rs.m_AnchorMax;
                rd.m_SizeDelta = rs.m_SizeDelta;
                rd.m_Pivot = rs.m_Pivot;
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour bs && dst is Behaviour bd) bd.m_Enabled = bs.m_Enabled;
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CloneValue(f.GetValue(src), f.FieldType, map, 0);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CloneValue(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            // Listeners added at run time are not serialized: a copy gets an empty event.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (v is Delegate || depth > 7) return Skip;
            if (map.TryGetValue(v, out object seen)) return seen;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), t.GetElementType(), map, depth + 1);
                    if (e != Skip) na.SetValue(e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                Type et = t.GetGenericArguments()[0];
                foreach (object e in (IList)v)
                {
                    object ce = CloneValue(e, et, map, depth + 1);
                    nl.Add(ce == Skip ? null : ce);
                }
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType)
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Fields))
                    {
                        if (f.IsStatic || f.IsNotSerialized || f.IsLiteral) continue;
                        object fv = CloneValue(f.GetValue(v), f.FieldType, map, depth + 1);
                        if (fv != Skip) f.SetValue(n, fv);
                    }
                return n;
            }
            return Skip;
        }

        // Assets (sprites, materials ...) are copied field by field.
        internal static Object CloneAsset(Object original)
        {
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            Type type = original.GetType();
            Object copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
            for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsStatic && !f.IsLiteral && !f.IsNotSerialized)
                        f.SetValue(copy, f.GetValue(original) is Array a ? a.Clone() : f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    internal static class Placeholders
    {
        internal static int ArrayLength = 8;
        internal static int AssetArrayLength = 64;

        internal static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>();
        internal static readonly HashSet<string> Empty = new HashSet<string>();

        static int LengthFor(FieldInfo f, Type element)
        {
            if (Lengths.TryGetValue(f.DeclaringType.FullName + "." + f.Name, out int n) || Lengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out n)) return n;
            return element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element) ? ArrayLength : AssetArrayLength;
        }
        const int MaxDepth = 2;

        // Fills the serialized fields that are still null, as a scene or prefab would have set them.
        internal static void Fill(Component c, int depth)
        {
            if (c == null) return;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = Copier.IsEngine(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Copier.IsSerialized(f)) continue;
                    // Engine widgets get only their child texts, images and rects (a caption, a content), never a group or art.
                    if (engine && !(f.FieldType == typeof(UI.Text) || f.FieldType == typeof(UI.Image) || f.FieldType == typeof(RectTransform))) continue;
                    try { FillField(c, f, depth); }
                    catch (Exception e) { Debug.LogWarning("Could not fill " + t.Name + "." + f.Name + ": " + e.Message); }
                }
            }
        }

        static void FillField(Component owner, FieldInfo f, int depth)
        {
            Type ft = f.FieldType;
            object v = f.GetValue(owner);
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (Empty.Contains(f.DeclaringType.Name + "." + f.Name)) return;
                // Unity leaves an unassigned reference null, but here a null or destroyed
                // reference gets a made object: a child, a prefab-like object, a found script or a
                // blank asset. A field listed in Empty by its type and name is left as it is.
                if (v == null || !Object.IsAlive((Object)v)) f.SetValue(owner, Make(ft, owner, f.Name, depth));
                return;
            }
            if (ft == typeof(string)) { if (v == null) f.SetValue(owner, ""); return; }
            if (ft.IsArray)
            {
                Type et = ft.GetElementType();
                Array a = (Array)v;
                if (a == null)
                {
                    // Unity gives an unassigned serialized array zero elements. Here an array of
                    // Objects gets LengthFor entries instead: 8 for GameObject or Component
                    // elements and 64 for assets, unless Lengths names the field. Each null slot
                    // is then filled.
                    a = Array.CreateInstance(et, typeof(Object).IsAssignableFrom(et) ? LengthFor(f, et) : 0);
                    f.SetValue(owner, a);
                }
                if (typeof(Object).IsAssignableFrom(et))
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) == null) a.SetValue(Make(et, owner, f.Name + i, depth), i);
                return;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = ft.GetGenericArguments()[0];
                IList l = (IList)v;
                if (l == null)
                {
                    l = (IList)Activator.CreateInstance(ft);
                    // A missing list of Objects is built with placeholder entries in the same way,
                    // unlike Unity, where it would come back empty.
                    if (typeof(Object).IsAssignableFrom(et)) for (int i = 0; i < LengthFor(f, et); i++) l.Add(null);
                    f.SetValue(owner, l);
                }
                if (typeof(Object).IsAssignableFrom(et))
                    for (int i = 0; i < l.Count; i++)
                        if (l[i] == null) l[i] = Make(et, owner, f.Name + i, depth);
                return;
            }
            if (v == null && typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)
                f.SetValue(owner, Activator.CreateInstance(ft, true));
            // a serialized curve is never null in a loaded scene
            if (v == null && ft == typeof(AnimationCurve)) f.SetValue(owner, new AnimationCurve());
        }

        internal static Object Make(Type type, Component owner, string name, int depth)
        {
            if (type == typeof(GameObject)) return (IsPrefabName(name) ? PrefabAsset(name) : Child(owner, name)).gameObject;
            if (typeof(Transform).IsAssignableFrom(type)) return IsPrefabName(name) ? PrefabAsset(name) : Child(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface) return null;
                bool prefab = IsPrefabName(name);
                if (!Copier.IsEngine(type) && !prefab)
                {
                    // A script reference in a scene points at the one object of that script, when there is one.
                    foreach (Object o in Life.FindObjectsOfType(type, true)) if (o.GetType() == type) return o;
                }
                if (!Copier.IsEngine(type) && depth >= MaxDepth) return null;
                Transform t = prefab ? PrefabAsset(name) : Child(owner, name);
                Component existing = t.gameObject.GetComponents(type).Count > 0 ? t.gameObject.GetComponents(type)[0] : null;
                if (existing != null) return existing;
                Component c = Life.CreateRaw(t.gameObject, type);
                Fill(c, depth + 1);
                if (Life.LoadDepth > 0 && c is MonoBehaviour built) Life.s_BuiltDuringLoad.Add(built);
                else if (c is MonoBehaviour mb && Life.IsLive(t.gameObject)) Life.Awaken(mb);
                return c;
            }
            return Blank(type, name);
        }

        // A field named for a prefab or template holds an asset, not an object of the scene.
        static bool IsPrefabName(string name) =>
            name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("template", StringComparison.OrdinalIgnoreCase) >= 0;

        static Transform PrefabAsset(string name) => new GameObject(name, true, null) { m_Placeholder = true }.transform;

        static Transform Child(Component owner, string name)
        {
            Transform t = Life.ChildNamed(owner.transform, name, true);
            return t ?? Life.NewPlaceholder(owner.transform, name);
        }

        // Blank art and data for asset types.
        internal static Object Blank(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Blank(name);
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(4, 4);
            else if (type == typeof(TextAsset)) o = new TextAsset("");
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type.IsAbstract || type.IsInterface) return null;
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
