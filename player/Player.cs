// The start: runs the game's scenes on the engine stand-in and plays the engine's input and screen.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Player
{
    /// <summary>The player's commands; the console and the tests drive the game through them.</summary>
    public static class Commands
    {
        /// <summary>Real time a wait gives pending web requests and socket messages, in milliseconds.</summary>
        public static int NetworkTimeout = 10000;

        public static void Boot()
        {
            EngineHost.Reset();
            SceneTable.Register();
            EngineHost.LoadFirstScene("Splash");
        }

        public static GameObject Find(string path)
        {
            // an active object first: a list's pooled copies of an item share its name
            GameObject go = path.IndexOf('[') < 0 ? EngineHost.Resolve(path) ?? EngineHost.Resolve(path, true) : FindNth(path);
            if (go == null) throw new ArgumentException("no object at " + path);
            return go;
        }

        // "/ROOT/NAME[N]/...": the Nth (from 0) of the children named NAME, for clones that share one name
        static GameObject FindNth(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject go = EngineHost.Resolve("/" + parts[0], true);
            for (int i = 1; i < parts.Length && go != null; i++)
            {
                string name = parts[i];
                int n = 0, open = name.IndexOf('[');
                if (open >= 0)
                {
                    n = int.Parse(name.Substring(open + 1, name.IndexOf(']') - open - 1));
                    name = name.Substring(0, open);
                }
                Transform found = go.transform.Cast<Transform>().Where(t => t.name == name).Skip(n).FirstOrDefault();
                go = found != null ? found.gameObject : null;
            }
            return go;
        }

        /// <summary>What a button wired in the scene does: calls Method on the component of the object at PATH.</summary>
        public static object Call(string path, string componentAndMethod, params string[] args)
        {
            int dot = componentAndMethod.LastIndexOf('.');
            string typeName = componentAndMethod.Substring(0, dot), methodName = componentAndMethod.Substring(dot + 1);
            GameObject go = Find(path);
            Component component = go.GetComponents<Component>().FirstOrDefault(c => c != null && (c.GetType().Name == typeName || c.GetType().FullName == typeName));
            if (component == null) throw new ArgumentException(path + " has no " + typeName);
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) throw new ArgumentException(typeName + " has no " + methodName + " taking " + args.Length + " arguments");
            object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            object result = null;
            EngineHost.Build(() => result = method.Invoke(method.IsStatic ? null : component, values));
            return result;
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(GameObject)) return Find(text);
            if (typeof(Component).IsAssignableFrom(type)) return Find(text).GetComponent(type);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public static void Click(string path)
        {
            GameObject go = Find(path);
            EngineHost.Build(() => EngineHost.Click(go));
        }

        /// <summary>A pointer drag of the object by (dx, dy) screen units: begin-drag, drag, end-drag.</summary>
        public static void Drag(string path, float dx, float dy)
        {
            GameObject go = Find(path);
            EngineHost.Build(() => EngineHost.Drag(go, new Vector2(dx, dy)));
        }

        public static void Type(string path, string text)
        {
            GameObject go = Find(path);
            EngineHost.Build(() => EngineHost.Type(go, text));
        }

        public static void Key(string name)
        {
            EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
            // down in one frame, up in the next
            EngineHost.Step();
            EngineHost.Step();
        }

        /// <summary>Runs frames for that much game time; a pending web request holds the clock until it is answered.</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds * 30 - 1e-6));
            // socket messages sent just before the wait are in by its first frame
            Thread.Sleep(30);
            for (int i = 0; i < frames; i++)
            {
                HoldForNetwork();
                EngineHost.Step();
            }
            // socket messages already on their way reach the game too
            Stopwatch settle = Stopwatch.StartNew();
            while (settle.ElapsedMilliseconds < 150 || EngineHost.PendingWebRequests > 0)
            {
                if (!HoldForNetwork()) break;
                Thread.Sleep(10);
                EngineHost.Step();
            }
        }

        static bool HoldForNetwork()
        {
            Stopwatch held = Stopwatch.StartNew();
            while (EngineHost.PendingWebRequests > 0)
            {
                if (held.ElapsedMilliseconds > NetworkTimeout) return false;
                Thread.Sleep(2);
            }
            return true;
        }

        public static string Show(string path = null)
        {
            return EngineHost.Describe(path);
        }
    }
}
