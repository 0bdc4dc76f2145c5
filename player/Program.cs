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
            // Boot runs before the first line is read, so every command acts on a started game.
            Commands.Boot();
            string line;
            // ReadLine returns null when standard input ends, which ends the loop and exits with 0
            // like quit.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // quit is tested before Run, so it never goes through the command switch.
                if (line == "quit") return 0;
                string output = Run(line);
                // Commands that print nothing return null, and no blank line is written for them.
                if (output != null) Console.WriteLine(output);
                // Application.Quit ends the app (its scripts have had OnApplicationQuit)
                if (EngineHost.QuitRequested) return 0;
            }
            return 0;
        }

        /// <summary>Runs one command line; returns what it prints (null for nothing).</summary>
        public static string Run(string line)
        {
            // Run trims again because it can be called directly, not only from Main.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return null;
            // Only the first space splits the line: the command word, then the rest kept whole. So
            // 'click "/A/B C"' gives click and "/A/B C".
            string[] parts = line.Split(new[] { ' ' }, 2);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "call":
                        string[] words = Words(rest);
                        // call takes two leading words and passes the rest as string arguments.
                        // With fewer than two words, words[1] throws and the catch turns that into
                        // an error line.
                        object result = Commands.Call(words[0], words[1], words.Skip(2).ToArray());
                        return result?.ToString();
                    case "click": Commands.Click(Unquote(rest)); return null;
                    case "type":
                        // The text begins after the path. A quoted path skips its length plus 3
                        // for two quotes and a space, so '"A B" hi' gives path A B and text hi. An
                        // unquoted 'Name hi' skips 4 and trims to hi. Math.Min keeps Substring in
                        // range when only a path is given.
                        string path = rest.StartsWith("\"") ? Words(rest)[0] : rest.Split(' ')[0];
                        string text = rest.Substring(Math.Min(rest.Length, rest.StartsWith("\"") ? path.Length + 3 : path.Length)).TrimStart();
                        Commands.Type(path, text);
                        return null;
                    case "drag":
                        string[] pathDelta = Words(rest);
                        Commands.Drag(pathDelta[0], float.Parse(pathDelta[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(pathDelta[2], System.Globalization.CultureInfo.InvariantCulture));
                        return null;
                    case "key": Commands.Key(rest); return null;
                    case "wait": Commands.Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return null;
                    case "show": return Commands.Show(rest.Length > 0 ? Unquote(rest) : null);
                    case "echo": return rest;
                    default: return "unknown command: " + parts[0];
                }
            }
            catch (Exception e)
            {
                // Calls made through reflection wrap the thrown exception in
                // TargetInvocationException; unwrapping it prints the game's own message.
                Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                return "error: " + inner.Message;
            }
        }

        // words separated by spaces; a word in double quotes may hold spaces (a path like "/A/Loop Scroll Rect/Cell[2]")
        static string[] Words(string text)
        {
            var words = new System.Collections.Generic.List<string>();
            for (int i = 0; i < text.Length;)
            {
                if (text[i] == ' ') { i++; continue; }
                // A quote runs to the next quote and any other word to the next space; an unclosed
                // quote takes the rest. Setting i to end + 1 steps past the closing quote or
                // space, so 'a "b c" d' gives a, b c and d.
                int end = text[i] == '"' ? text.IndexOf('"', i + 1) : text.IndexOf(' ', i);
                if (end < 0) end = text.Length;
                words.Add(text[i] == '"' ? text.Substring(i + 1, end - i - 1) : text.Substring(i, end - i));
                i = end + 1;
            }
            return words.ToArray();
        }

        /// <summary>
        /// Quotes are stripped only when both ends have one and the text is longer than one
        /// character, so a lone quote stays as it is.
        /// </summary>
        static string Unquote(string text) => text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
    }
}
