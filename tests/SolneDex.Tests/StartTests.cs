/*
 * Checks startup from both ends. A fresh Phone must land on the Log In page with Delete User
 * disabled and create user.db in its data folder. The questions database must be at the current
 * version with no tables named fiat_. A start whose content copy is blocked must instead render
 * the startup exception page.
 */
using System.IO;
using Xunit;

namespace SolneDex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartPreparesTheDatabasesAndOpensLogIn()
        {
            using (var phone = new Phone())
            {
                Assert.StartsWith("== Log In ==", phone.Text);
                Assert.Contains("[Delete User] (disabled)", phone.Text);
                Assert.True(File.Exists(Path.Combine(phone.Data, "user.db")));
                Assert.Equal(Database.CurrentDbVersion, Database.QuestionsConnection.Table<Models.Questions.Version>().First().Database);
                Assert.Equal(0, Database.QuestionsConnection.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE name LIKE 'fiat_%'"));
            }
        }

        [Fact]
        public void AFailedStartEndsOnTheErrorPage()
        {
            // A unique temporary folder for each run keeps this start from seeing files left by
            // other tests.
            var data = Path.Combine(Path.GetTempPath(), "solnedex-test-" + System.Guid.NewGuid().ToString("N"));
            // A folder where the content copy should go makes the copy fail.
            Directory.CreateDirectory(Path.Combine(data, "content.db"));
            using (var screen = Host.Screen.Start(data))
                Assert.StartsWith("== Exception during App.OnStart ==", screen.Render());
        }
    }
}
