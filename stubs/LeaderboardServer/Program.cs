// Runs the leaderboard replacement: LeaderboardServer [PORT]; port 0 or none takes a free one. The
// first line printed is the port; the server runs until it is stopped.
using System;

namespace LeaderboardServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine(server.Port);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
