// Replaces the online leaderboard web service (leader2.php), in memory. Written from the calls
// LeaderboardService makes and the answers it parses: every call is a GET whose `param` is the
// URL-escaped JSON of the request. It listens on a loopback port as the proxy a client names in
// https_proxy: it takes the client's CONNECT tunnel and answers only inside it, over TLS, as
// leaderboard.example, with a self-signed certificate that it makes once and keeps in the user's
// .NET certificate store, trusted in the user's root store, so the app's https URL stays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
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

        static readonly X509Certificate2 certificate = LoadCertificate();

        static X509Certificate2 LoadCertificate()
        {
            const string subject = "CN=leaderboard.example";
            using (var my = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                my.Open(OpenFlags.ReadWrite);
                root.Open(OpenFlags.ReadWrite);
                var found = my.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, subject, false)
                    .FirstOrDefault(kept => kept.HasPrivateKey && kept.NotAfter > DateTime.Now.AddDays(1));
                if (found == null)
                {
                    using (var key = RSA.Create(2048))
                    {
                        var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                        var names = new SubjectAlternativeNameBuilder();
                        names.AddDnsName("leaderboard.example");
                        request.CertificateExtensions.Add(names.Build());
                        using (var made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(5)))
                            found = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pkcs12), null);
                    }
                    my.Add(found);
                }
                root.Add(X509CertificateLoader.LoadCertificate(found.RawData));
                return found;
            }
        }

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
            string ReadRequestLine(Stream from)
            {
                var reader = new StreamReader(from, Encoding.ASCII);
                var line = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                return line;
            }

            using (client)
            {
                Stream stream = client.GetStream();
                var requestLine = ReadRequestLine(stream);
                if (requestLine.StartsWith("CONNECT ", StringComparison.Ordinal))
                {
                    var established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                    stream.Write(established, 0, established.Length);
                    var tls = new SslStream(stream);
                    tls.AuthenticateAsServer(certificate);
                    stream = tls;
                    requestLine = ReadRequestLine(stream);
                }
                var parts = requestLine.Split(' ');
                string body;
                try
                {
                    body = parts.Length >= 2 && parts[0] == "GET" && stream is SslStream ? Answer(parts[1]) : "bad request";
                }
                catch (Exception e)
                {
                    body = "error: " + e.Message;
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                var head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
                stream.Dispose();
            }
        }

        /// <summary>The answer to one request target, such as http://host/leader2.php?param={...}.</summary>
        public string Answer(string target)
        {
            const string key = "param=";
            var start = target.IndexOf(key, StringComparison.Ordinal);
            if (start < 0)
                return "missing param";
            // Read as a web server reads a query: the value ends at '&', and '+' is a space.
            var end = target.IndexOf('&', start);
            var value = target.Substring(start + key.Length, (end < 0 ? target.Length : end) - start - key.Length);
            var request = JObject.Parse(Uri.UnescapeDataString(value.Replace('+', ' ')));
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
