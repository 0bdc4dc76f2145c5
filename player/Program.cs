// The start: boots the game at its first scene and reads the player's commands on standard input.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Commands.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(new[] { ' ' }, 2);
                string rest = parts.Length > 1 ? parts[1].Trim() : "";
                try
                {
                    switch (parts[0])
                    {
                        case "call":
                            string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            object result = Commands.Call(words[0], words[1], words.Skip(2).ToArray());
                            if (result != null) Console.WriteLine(result);
                            break;
                        case "click": Commands.Click(rest); break;
                        case "type":
                            string[] pathText = rest.Split(new[] { ' ' }, 2);
                            Commands.Type(pathText[0], pathText.Length > 1 ? pathText[1] : "");
                            break;
                        case "drag":
                            string[] pathDelta = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            Commands.Drag(pathDelta[0], float.Parse(pathDelta[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(pathDelta[2], System.Globalization.CultureInfo.InvariantCulture));
                            break;
                        case "key": Commands.Key(rest); break;
                        case "wait": Commands.Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                        case "show": Console.WriteLine(Commands.Show(rest.Length > 0 ? rest : null)); break;
                        case "quit": return 0;
                        default: Console.WriteLine("unknown command: " + parts[0]); break;
                    }
                }
                catch (Exception e)
                {
                    Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    Console.WriteLine("error: " + inner.Message);
                }
            }
            return 0;
        }
    }
}
