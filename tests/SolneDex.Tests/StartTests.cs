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
    }
}
