using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Host;
using Xunit;

// The app's state is static (session, databases, Forms), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolneDex.Tests
{
    /// <summary>
    /// The app started from scratch in a new data folder, driven through the host's screen as a user
    /// types, with what it prints collected in Output.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        /// <summary>Where the leaderboard's requests go; the app's own URL stays as written.</summary>
        sealed class Proxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) => new Uri($"http://127.0.0.1:{LeaderboardPort}");
            public bool IsBypassed(Uri host) => false;
        }

        /// <summary>A new leaderboard for each phone.</summary>
        public static LeaderboardServer.Server Leaderboard { get; private set; }

        public static int LeaderboardPort { get; set; }

        static Phone()
        {
            HttpClient.DefaultProxy = new Proxy();
        }

        readonly TextWriter console = Console.Out;

        public Phone()
        {
            Data = Path.Combine(Path.GetTempPath(), "solnedex-test-" + Guid.NewGuid().ToString("N"));
            Leaderboard = new LeaderboardServer.Server();
            LeaderboardPort = Leaderboard.Port;
            Console.SetOut(Output);
            Screen = Screen.Start(Data);
            Text = Screen.Render();
        }

        public Screen Screen { get; }
        public string Data { get; }
        public StringWriter Output { get; } = new StringWriter();
        public string Text { get; private set; }

        /// <summary>Runs the commands in order and returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
                Text = Screen.Run(command);
            return Text;
        }

        /// <summary>Waits up to 15 s for the screen to show text.</summary>
        public string WaitFor(string text)
        {
            for (var i = 0; i < 75 && !Text.Contains(text); i++)
                Do("wait 200");
            Assert.Contains(text, Text);
            return Text;
        }

        /// <summary>Adds a user through the Add User page, which signs the user in.</summary>
        public string AddUser(string name, string sex = "Female", string program = "Arithmetic", string group = "")
            => Do("tap Add User", "type 1 " + name, "tap " + sex, "tap " + program, "type 2 " + group, "type 3 12345", "type 4 2001", "tap Create");

        ViewModels.QuizViewModel Quiz => (ViewModels.QuizViewModel)Screen.PageOnScreen.BindingContext;

        /// <summary>Answers every question of the quiz on screen, the first `right` of them rightly.</summary>
        public string AnswerAll(int right)
        {
            for (var i = 0; i < 12; i++)
                Do("tap " + Quiz.CurrentQuestion.Answers.First(answer => answer.IsCorrect == i < right).Text, "tap Next");
            return Text;
        }

        /// <summary>Sends a request to the leaderboard as the app would, for players of other phones.</summary>
        public static string Post(string json) => Leaderboard.Answer("/leader2.php?param=" + Uri.EscapeDataString(json));

        public void Dispose()
        {
            Screen.Dispose();
            Leaderboard.Dispose();
            Console.SetOut(console);
            Assert.Empty(Screen.Loop.Errors);
        }
    }
}
