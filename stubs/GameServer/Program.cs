// Stand-in for the game server: the console program (--http PORT --xmpp PORT) and its commands.
using System;
using System.Linq;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        const string Help =
            "commands:\n" +
            "  push ROOMID JSON    send JSON as a room message body to everyone in the room\n" +
            "  louder USERID JSON  send JSON on that user's loudspeaker channel\n" +
            "  mipush USERID JSON  push {\"description\":..,\"extra\":{..}} to that user's device (MiPush)\n" +
            "  end ROOMID [USERID:SCORE ...]  the game in that room is over (its record kept with those scores): the room waits again\n" +
            "  release VERSION [URL] [ISMUST]  tell clients older than VERSION of that release (ISMUST 1: they must take it)\n" +
            "  adduser ACCOUNT PASSWORD [NICKNAME]\n" +
            "  race GAMEID TITLE [GOLD]  open a race of that game for sign-up (GOLD to sign up)\n" +
            "  racestate RACEID STATE [USERID...]  1 starts the race, 2 ends it with those users ranked first, second...\n" +
            "  give ACCOUNT GOLD DIAMONDS  add to that user's balances\n" +
            "  lock GAMEID GOLD DIAMONDS   that game must be unlocked for that price\n" +
            "  news TITLE URL [GAMEID] a news item: a web page, or with GAMEID the battle report whose record is at URL\n" +
            "  rooms | users | help | quit";

        public static int Main(string[] args)
        {
            int httpPort = 8080, xmppPort = 5222;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--http")
                    httpPort = int.Parse(args[i + 1]);
                else if (args[i] == "--xmpp")
                    xmppPort = int.Parse(args[i + 1]);
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--http PORT] [--xmpp PORT]");
                    return 2;
                }
            }

            Server server = new Server();
            server.Start(httpPort, xmppPort);
            Console.WriteLine($"point the client's http_proxy at http://127.0.0.1:{server.HttpPort}");
            Console.WriteLine(Help);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                if (line == "quit" || line == "exit")
                {
                    server.Stop();
                    return 0;
                }
                try
                {
                    Console.WriteLine(Run(server, line));
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                    Console.WriteLine("bad number: " + line);
                }
            }
            // standard input closed (run in the background): keep serving
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static string Run(Server server, string line)
        {
            string[] p = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (p[0])
            {
                case "push":
                    if (p.Length < 3)
                        return "push ROOMID JSON";
                    return server.Push(int.Parse(p[1]), p[2]) ? "pushed" : "no room " + p[1];
                case "louder":
                    if (p.Length < 3)
                        return "louder USERID JSON";
                    return server.Louder(int.Parse(p[1]), p[2]) ? "sent" : "user " + p[1] + " has no loudspeaker channel";
                case "mipush":
                {
                    if (p.Length < 3)
                        return "mipush USERID JSON";
                    var push = System.Text.Json.Nodes.JsonNode.Parse(p[2]) as System.Text.Json.Nodes.JsonObject;
                    server.PushTo(p[1], (string)push?["description"] ?? "", push?["extra"]?.DeepClone() as System.Text.Json.Nodes.JsonObject ?? new System.Text.Json.Nodes.JsonObject());
                    return "pushed";
                }
                case "end":
                    if (p.Length < 2)
                        return "end ROOMID [USERID:SCORE ...]";
                    return server.EndGame(int.Parse(p[1]), line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(2).Select(x => x.Split(':')).Where(x => x.Length == 2)
                        .ToDictionary(x => int.Parse(x[0]), x => int.Parse(x[1])))
                        ? "ended" : "no room " + p[1];
                case "release":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (a.Length < 2)
                        return "release VERSION [DOWNLOADURL] [ISMUST]";
                    server.Release = new System.Text.Json.Nodes.JsonObject { ["version"] = a[1], ["updateinfo"] = "版本 " + a[1], ["downloadurl"] = a.Length > 2 ? a[2] : "", ["ismust"] = a.Length > 3 ? int.Parse(a[3]) : 0, ["size"] = 0 };
                    return "clients older than " + a[1] + " are told of it";
                }
                case "adduser":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (a.Length < 3)
                        return "adduser ACCOUNT PASSWORD [NICKNAME]";
                    if (server.FindUser(a[1]) != null)
                        return "account " + a[1] + " exists";
                    User u = server.AddUser(a[1], a[2], a.Length > 3 ? a[3] : a[1]);
                    return $"user {u.Id} {u.Account} {u.Nickname}";
                }
                case "race":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (a.Length < 3)
                        return "race GAMEID TITLE [GOLD]";
                    Race race = server.AddRace(int.Parse(a[1]), a[2], a.Length > 3 ? int.Parse(a[3]) : 0);
                    return $"race {race.Id} {race.Title}";
                }
                case "racestate":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Race race = a.Length < 3 ? null : server.Races.FirstOrDefault(r => r.Id == int.Parse(a[1]));
                    if (race == null)
                        return "racestate RACEID STATE [USERID...]";
                    server.SetRaceState(race, int.Parse(a[2]), a.Skip(3).Select(int.Parse).ToArray());
                    return $"race {race.Id} state {race.State}";
                }
                case "give":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (a.Length < 4)
                        return "give ACCOUNT GOLD DIAMONDS";
                    User u = server.FindUser(a[1]);
                    if (u == null)
                        return "no account " + a[1];
                    lock (server.Sync)
                    {
                        u.Gold += int.Parse(a[2]);
                        u.Stone += int.Parse(a[3]);
                        return $"user {u.Id} {u.Account} gold {u.Gold} diamonds {u.Stone}";
                    }
                }
                case "lock":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (a.Length < 4 || GameInfo.Get(int.Parse(a[1])) == null)
                        return "lock GAMEID GOLD DIAMONDS";
                    server.LockGame(int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3]));
                    return GameInfo.NameOf(int.Parse(a[1])) + " is locked until bought";
                }
                case "news":
                {
                    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (a.Length < 3)
                        return "news TITLE URL [GAMEID]";
                    NewsItem n = server.AddNews(a[1], a[2], a.Length > 3 ? int.Parse(a[3]) : 0);
                    return $"news {n.Id} {(n.Type == 1 ? "page" : "battle report of " + GameInfo.NameOf(n.GameId))}: {n.Title}";
                }
                case "rooms":
                    lock (server.Sync)
                    {
                        return server.Rooms.Count == 0 ? "no rooms" : string.Join("\n", server.Rooms.Select(r =>
                            $"room {r.Id} {GameInfo.NameOf(r.GameId)} \"{r.Title}\" {(r.Status == 1 ? "playing" : "waiting")} {r.NowNum}/{r.MaxNum}" +
                            $"{(r.Ai ? " AI" : "")}{(r.Matched ? " matched" : "")} owner {r.OwnerId}: " +
                            string.Join(", ", r.Members.Select(m => $"{m.Nickname}({m.UserId}){(m.Seat >= 0 ? "@" + m.Seat : " watching")}" +
                                $"{(m.Ready ? " ready" : "")}{(m.Online ? "" : " offline")}"))));
                    }
                case "users":
                    return string.Join("\n", server.Users.Select(u => $"user {u.Id} {u.Account} {u.Nickname} gold {u.Gold} diamonds {u.Stone}"));
                default:
                    return Help;
            }
        }
    }
}
