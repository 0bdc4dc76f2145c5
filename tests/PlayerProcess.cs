/*
 * Runs the built player as a child dotnet process and drives it through its console. Each Send
 * writes a command and then an echo of a unique marker, and returns the lines printed before that
 * marker. Those lines are gathered on a reader thread into a blocking queue. The constructor finds
 * the repository root and build configuration from the test's own output folder, sets the child's
 * proxy, data folder and device id through environment variables, and starts asynchronous reads of
 * both output streams. The command helpers and WaitFor are thin wrappers over Send. Dispose asks
 * the process to quit, kills it if it lingers, and deletes the data folder only when the
 * constructor made it.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Tests
{
    /// <summary>
    /// A second player: the built player run as a child process of its own (own engine, own phone: persistent-data
    /// folder and device id), its http_proxy pointing at a server of the test. Commands are the player's console lines.
    /// </summary>
    public sealed class PlayerProcess : IDisposable
    {
        /// <summary>
        /// The longest one Send waits for its marker; past it the command is reported as
        /// unanswered, with what was printed so far and the error output.
        /// </summary>
        public static readonly TimeSpan CommandTimeout = TimeSpan.FromSeconds(30);

        readonly Process process;
        /// <summary>
        /// Standard output lines in arrival order, filled by the output event and drained only by
        /// Send; it is completed when the stream ends, so a take on an empty queue then fails at
        /// once instead of waiting out the timeout.
        /// </summary>
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        /// <summary>
        /// Standard error text, appended by the error event and read through Errors; every access
        /// locks it because the event runs apart from the test's own calls.
        /// </summary>
        readonly StringBuilder errors = new StringBuilder();
        readonly string dataPath;
        /// <summary>
        /// True only when the constructor chose a fresh temporary folder; Dispose deletes just that
        /// one, so a folder passed in by the caller is left in place.
        /// </summary>
        readonly bool ownData;
        /// <summary>
        /// Counts commands sent, so every marker is unique and a late marker of an earlier,
        /// timed-out command is taken as plain output rather than ending the current one.
        /// </summary>
        int marks;

        public PlayerProcess(int proxyPort, string dataPath = null, string deviceId = null)
        {
            string root = RepoRoot();
            // The test's output folder ends in the configuration and framework folders, e.g.
            // tests/bin/Debug/net10.0/: trimming the trailing separator makes the framework folder
            // the last segment, so its parent's name (Debug) picks the matching player build.
            string configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            string dll = Path.Combine(root, "player", "bin", configuration, "net10.0", "player.dll");
            // Fails early with the expected path instead of starting a process that cannot load.
            if (!File.Exists(dll)) throw new FileNotFoundException("build the player first", dll);

            ownData = dataPath == null;
            this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "games-player-" + Guid.NewGuid().ToString("N"));
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + dll + "\"")
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
            };
            start.Environment["http_proxy"] = "http://127.0.0.1:" + proxyPort;
            // Set empty so an exclusion list inherited from the test's environment does not carry
            // into the child.
            start.Environment["no_proxy"] = "";
            start.Environment["UNITY_PERSISTENT_DATA_PATH"] = this.dataPath;
            // Without a given id every process gets a fresh one, so two players are separate
            // devices; passing the same id and data path lets a later process reuse them.
            start.Environment["UNITY_DEVICE_ID"] = deviceId ?? Guid.NewGuid().ToString("N");

            process = Process.Start(start);
            // Each command line must reach the player at once, or Send would wait for an answer to
            // input still sitting in a buffer.
            process.StandardInput.AutoFlush = true;
            // A null line means standard output has closed; completing the queue makes a pending
            // TryTake in Send return false once the queue is empty.
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); else lines.CompleteAdding(); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (errors) errors.AppendLine(e.Data); };
            // The reads start only after both handlers are attached, so no early line is missed.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>What the player wrote on standard error (the game's exceptions and logs).</summary>
        public string Errors { get { lock (errors) return errors.ToString(); } }

        public string DataPath => dataPath;

        /// <summary>Sends one command line and returns what the player printed for it.</summary>
        public string Send(string line)
        {
            // The player echoes the marker after handling the command, so everything printed in
            // between belongs to this command, as long as the player handles its input lines in
            // order.
            string mark = "--- done " + (++marks) + " ---";
            process.StandardInput.WriteLine(line);
            process.StandardInput.WriteLine("echo " + mark);
            StringBuilder output = new StringBuilder();
            Stopwatch waited = Stopwatch.StartNew();
            while (true)
            {
                TimeSpan left = CommandTimeout - waited.Elapsed;
                // The remaining time is checked first because TryTake rejects a negative timeout;
                // a false from TryTake means either the timeout or a closed, empty queue.
                if (left <= TimeSpan.Zero || !lines.TryTake(out string got, left))
                    throw new TimeoutException("player gave no answer to: " + line + "\n" + output + Errors);
                if (got == mark) return output.ToString();
                output.AppendLine(got);
            }
        }

        public string Show(string path = null) => Send(path == null ? "show" : "show " + path);

        /// <summary>
        /// Formatted with the invariant culture so 0.5 is never written as 0,5 under a local
        /// culture.
        /// </summary>
        public string Wait(float seconds) => Send("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public string Call(string path, string componentAndMethod, params string[] args) =>
            Send("call " + path + " " + componentAndMethod + (args.Length > 0 ? " " + string.Join(" ", args) : ""));

        public string Click(string path) => Send("click " + path);

        public string Type(string path, string text) => Send("type " + path + " " + text);

        /// <summary>Waits for the Login scene and logs the user in there, as Game.Login does.</summary>
        public void Login(string account, string password)
        {
            // A null path shows the whole screen; the step ends once UIRoot appears in it or its
            // time is up.
            WaitFor(null, "UIRoot");
            foreach (string line in Game.LoginCommands(account, password)) Send(line);
        }

        /// <summary>Waits (in steps of game time) until the screen under path holds text; false when it never does.</summary>
        public bool WaitFor(string path, string text, float seconds = 5, float step = 0.5f)
        {
            var real = Stopwatch.StartNew();     // messages on their way get a moment, however fast the frames run
            // The loop runs while either budget remains, so it ends only after both the game
            // seconds and three real seconds have passed; with the defaults that is at least ten
            // checks, more when frames run fast.
            for (float waited = 0; waited < seconds || real.ElapsedMilliseconds < 3000; waited += step)
            {
                if (Show(path).Contains(text)) return true;
                Wait(step);
            }
            // One last look after the final wait, so text that arrives during it still counts.
            return Show(path).Contains(text);
        }

        public void Dispose()
        {
            try
            {
                // A player that has already exited needs no quit; one that does not exit within
                // five seconds of quit is killed together with its child processes.
                if (!process.HasExited)
                {
                    process.StandardInput.WriteLine("quit");
                    if (!process.WaitForExit(5000)) process.Kill(true);
                }
            }
            catch (InvalidOperationException) { }
            process.Dispose();
            // A failed deletion leaves the temporary folder behind without failing the test.
            if (ownData) try { Directory.Delete(dataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        static string RepoRoot()
        {
            // Walks up from the test's output folder to the first folder holding Games.sln; that
            // folder is the player's working directory and the base of its build path.
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "Games.sln"))) return dir.FullName;
            throw new DirectoryNotFoundException("Games.sln not found above " + AppContext.BaseDirectory);
        }
    }
}
