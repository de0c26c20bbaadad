// Replaces the online leaderboard web service (leader2.php), in memory. Written from the calls
// LeaderboardService makes and the answers it parses: every call is a GET whose `param` is the
// URL-escaped JSON of the request. It listens on a loopback port and takes the absolute-form
// request line a client sends through a proxy, so the app reaches it by http_proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LeaderboardServer
{
    public sealed class Server : IDisposable
    {
        class Player
        {
            public string Name, Sex, Zip, Yob, Group1;
        }

        class Entry
        {
            public int Score, Diamond, Gold, Silver, Bronze;
        }

        readonly object gate = new object();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<(string Guid, string Program), Entry> entries = new Dictionary<(string, string), Entry>();
        readonly TcpListener listener;

        public Server(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptAsync);
        }

        public int Port { get; }

        public void Dispose() => listener.Stop();

        async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var requestLine = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                var parts = requestLine.Split(' ');
                string body;
                try
                {
                    body = parts.Length >= 2 && parts[0] == "GET" ? Answer(parts[1]) : "bad request";
                }
                catch (Exception e)
                {
                    body = "error: " + e.Message;
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                var head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>The answer to one request target, such as http://host/leader2.php?param={...}.</summary>
        public string Answer(string target)
        {
            const string key = "param=";
            var start = target.IndexOf(key, StringComparison.Ordinal);
            if (start < 0)
                return "missing param";
            // The client escapes only what a URI cannot hold, so '&' may stand inside the JSON:
            // everything after param= is the parameter.
            var request = JObject.Parse(Uri.UnescapeDataString(target.Substring(start + key.Length)));
            var guid = (string)request["guid"];
            lock (gate)
            {
                switch ((string)request["action"])
                {
                    case "request_name":
                        var name = (string)request["name"];
                        if (players.Any(player => player.Key != guid && string.Equals(player.Value.Name, name, StringComparison.OrdinalIgnoreCase)))
                            return "unavailable";
                        if (!players.ContainsKey(guid))
                            players[guid] = new Player();
                        players[guid].Name = name;
                        return "ok";
                    case "post_info":
                        if (!players.TryGetValue(guid, out var player))
                            return "no such user";
                        player.Sex = (string)request["sex"];
                        player.Zip = (string)request["zip"];
                        player.Yob = (string)request["yob"];
                        player.Group1 = (string)request["group1"];
                        return "ok";
                    case "post_medals":
                        if (!players.ContainsKey(guid))
                            return "no such user";
                        entries[(guid, (string)request["program"])] = new Entry
                        {
                            Score = (int)request["score"],
                            Diamond = (int)request["diamond"],
                            Gold = (int)request["gold"],
                            Silver = (int)request["silver"],
                            Bronze = (int)request["bronze"]
                        };
                        return "ok";
                    case "withdraw":
                        if (!players.Remove(guid))
                            return "no such user";
                        foreach (var entryKey in entries.Keys.Where(entryKey => entryKey.Guid == guid).ToList())
                            entries.Remove(entryKey);
                        return "ok";
                    case "get_leaderboard":
                        return Leaderboard((string)request["program"], (string)request["rank_scheme"] == "medals", (string)request["filter"]);
                    default:
                        return "unknown action";
                }
            }
        }

        string Leaderboard(string program, bool byMedals, string group)
        {
            var rows = entries.Where(entry => entry.Key.Program == program)
                .Select(entry => (Player: players[entry.Key.Guid], Entry: entry.Value))
                .Where(row => group == null || row.Player.Group1 == group);
            var ranked = byMedals
                ? rows.OrderByDescending(row => row.Entry.Diamond).ThenByDescending(row => row.Entry.Gold).ThenByDescending(row => row.Entry.Silver).ThenByDescending(row => row.Entry.Bronze)
                : rows.OrderByDescending(row => row.Entry.Score);
            return JsonConvert.SerializeObject(ranked.ThenBy(row => row.Player.Name).Select(row => new
            {
                name = row.Player.Name,
                sex = row.Player.Sex,
                score = row.Entry.Score,
                diamond = row.Entry.Diamond,
                gold = row.Entry.Gold,
                silver = row.Entry.Silver,
                bronze = row.Entry.Bronze
            }));
        }
    }
}
