/*
 * Drives a Phone through user jobs with scripted commands such as "tap", "type", "pick", "slide"
 * and "menu", then checks both the rendered page text and the rows in Database.UsersConnection.
 * Each test opens its own Phone in a using block. Cases the UI would take many steps to reach,
 * such as a second user or an enrolled user with a QuestGuid, are seeded by inserting rows
 * directly.
 */
using System.Linq;
using SolneDex.Models.Users;
using SolneDex.ViewModels;
using Xunit;

namespace SolneDex.Tests
{
    /// <summary>Log in, add, edit and delete users, the menu and the programs.</summary>
    public class UserJobTests
    {
        [Fact]
        public void LogInSignsInTheTappedUserWithTheFirstProgramAndOpensTheQuestPage()
        {
            using (var phone = new Phone())
            {
                phone.AddUser("Ann");
                // Bob is inserted with no ActiveProgram and with a settings row at volume 0.3, so
                // the later checks can show that a program was assigned and his own settings were
                // loaded.
                Database.UsersConnection.Insert(new User { UserName = "Bob", Sex = "M" });
                Database.UsersConnection.Insert(new UserSettings("Bob") { Volume = 0.3 });
                phone.Do("menu", "tap Log Out");
                // The Log In list shows one name per line, Ann before Bob.
                Assert.Contains("Ann\nBob", phone.Text);
                phone.Do("tap Bob");
                Assert.StartsWith("== SolneDex Quest ==", phone.Text);
                Assert.Contains("picker 1: World Geography", phone.Text);
                // Bob had no ActiveProgram, so signing in stores the first program, which here is
                // geography.
                Assert.Equal("geography", Database.UsersConnection.Find<User>("Bob").ActiveProgram);
                Assert.Equal("Bob", SessionViewModel.GlobalSession.User.Name);
                SessionViewModel.GlobalSession.PlaySuccess();
                // The success sound plays at the signed-in user's volume, so 0.3 proves that Bob's
                // settings row was read.
                Assert.EndsWith("[sound] fs_sound_correct.mp3 volume 0.3\n", phone.Output.ToString());
            }
        }

        [Fact]
        public void AddUserCreatesTheUserWithItsSettingsAndSignsIn()
        {
            using (var phone = new Phone())
            {
                // The name is given with surrounding spaces but looked up as "Ann", so it must be
                // trimmed before saving.
                phone.AddUser("  Ann ", group: "Blue");
                Assert.StartsWith("== SolneDex Quest ==", phone.Text);
                var user = Database.UsersConnection.Find<User>("Ann");
                // Only name and group are passed, so the sex, program, zip and birth year are the
                // values AddUser fills in itself.
                Assert.Equal(("F", "arithmetic", 12345, 2001, "Blue"), (user.Sex, user.ActiveProgram, user.Zip, user.BirthYear, user.Group1));
                Assert.NotNull(Database.UsersConnection.Find<UserSettings>("Ann"));
            }
        }

        /// <summary>
        /// Each row leaves exactly one field invalid. An empty sex or program means that tap is
        /// skipped, and the "ann" row collides with the seeded "Ann" despite the different case.
        /// </summary>
        [Theory]
        [InlineData("", "Female", "Arithmetic", "12345", "2001", "User Name cannot be empty.")]
        [InlineData("Abcdefghijklmnopqrstu", "Female", "Arithmetic", "12345", "2001", "User Name must not be longer than 20 characters.")]
        [InlineData("ann", "Female", "Arithmetic", "12345", "2001", "User Name \"ann\" is already taken on this device. Please choose a different name.")]
        [InlineData("Cy", "", "Arithmetic", "12345", "2001", "Please choose to be a male or a female.")]
        [InlineData("Cy", "Female", "", "12345", "2001", "Please choose a program.")]
        [InlineData("Cy", "Female", "Arithmetic", "1a", "2001", "Zip must be a valid integer.")]
        [InlineData("Cy", "Female", "Arithmetic", "12345", "", "Birth Year must be a valid integer.")]
        public void CreateRefusesEachInvalidFieldWithItsMessageAndCanBeTriedAgain(string name, string sex, string program, string zip, string year, string message)
        {
            using (var phone = new Phone())
            {
                Database.UsersConnection.Insert(new User { UserName = "Ann" });
                // The text fields are addressed by index: 1 is the user name, 3 the zip and 4 the
                // birth year.
                phone.Do("tap Add User", "type 1 " + name, "type 3 " + zip, "type 4 " + year);
                if (sex != "")
                    phone.Do("tap " + sex);
                if (program != "")
                    phone.Do("tap " + program);
                phone.Do("tap Create");
                Assert.Contains("!! Unable to Save User: " + message, phone.Text);
                // After OK the same form must accept corrected values and create the user, so a
                // refused create does not strand the page.
                phone.Do("tap OK", "type 1 Dee", "tap Male", "tap Arithmetic", "type 3 1", "type 4 2", "tap Create");
                Assert.StartsWith("== SolneDex Quest ==", phone.Text);
            }
        }

        [Fact]
        public void EditIdentityRenamesAcrossTheTablesSavesTheVolumeAndQueuesInfoWhenEnrolled()
        {
            using (var phone = new Phone())
            {
                phone.AddUser("Ann");
                // The score rows and the QuestGuid set on the signed-in user make Ann an enrolled
                // user with data in every table the rename must reach.
                Database.UsersConnection.Insert(new ScoreSet { UserName = "Ann", ProgramId = "arithmetic", TopicId = "addition" });
                Database.UsersConnection.Insert(new QuestScore { UserName = "Ann", ProgramId = "arithmetic", HighScore = 1500 });
                SessionViewModel.GlobalSession.User.Model.QuestGuid = "guid-1";
                phone.Do("menu", "tap Identity");
                Assert.StartsWith("== Edit Identity ==", phone.Text);
                // Slider 1 is the volume, and moving it plays a sample sound at the new level.
                phone.Do("slide 1 0.5");
                Assert.Contains("[sound] fs_sound_correct.mp3 volume 0.5", phone.Output.ToString());
                phone.Do("type 1 Anna", "type 3 1a", "tap Save");
                Assert.Contains("!! Unable to Save User: Zip must be a valid integer.", phone.Text);
                phone.Do("tap OK", "type 3 12345", "tap Save");
                Assert.StartsWith("== SolneDex Quest ==", phone.Text);
                Assert.Contains("Anna", phone.Text);
                Assert.Contains("1500", phone.Text);
                // Each of these tables must hold exactly one row, now named Anna, with no row left
                // under Ann.
                foreach (var table in new[] { "users", "user_settings", "score_sets", "quest_scores" })
                    Assert.Equal(new[] { "Anna" }, Database.UsersConnection.QueryScalars<string>($"SELECT username FROM {table}"));
                Assert.Equal(0.5, Database.UsersConnection.Find<UserSettings>("Anna").Volume);
                // Because Ann had a QuestGuid, saving queues exactly one item carrying the
                // personal-info value.
                Assert.Equal(QueueProcessor.PersonalInfoDataValue, Database.UsersConnection.Table<QueueItem>().Single().Data);
            }
        }

        [Fact]
        public void DeleteUserConfirmsRefusesEnrolledUsersAndClosesWhenNoneIsLeft()
        {
            using (var phone = new Phone())
            {
                Database.UsersConnection.Insert(new User { UserName = "Ann" });
                Database.UsersConnection.Insert(new User { UserName = "Bob", QuestGuid = "guid-2" });
                Database.UsersConnection.Insert(new ScoreSet { UserName = "Ann", ProgramId = "arithmetic", TopicId = "addition" });
                // The round trip through Add User re-renders Log In after the direct inserts, so
                // Delete User can be tapped. Bob is picked first, and his QuestGuid marks him
                // enrolled.
                phone.Do("tap Add User", "back", "tap Delete User", "pick 1 Bob", "tap Delete User");
                Assert.Contains("!! Unable to Delete User", phone.Text);
                phone.Do("tap OK", "pick 1 Ann", "tap Delete User");
                // Ann has no QuestGuid, so deleting her asks for confirmation instead of refusing.
                Assert.Contains("!! Confirm Delete: Are you sure you want to permanently delete user Ann?", phone.Text);
                phone.Do("tap Cancel");
                Assert.NotNull(Database.UsersConnection.Find<User>("Ann"));
                phone.Do("tap Delete User", "tap Delete", "tap OK");
                Assert.Null(Database.UsersConnection.Find<User>("Ann"));
                // The confirmed delete also removes Ann's score_sets row, not only her users row.
                Assert.Empty(Database.UsersConnection.Table<ScoreSet>().ToList());
                // While other users remain, the Delete User page stays open.
                Assert.StartsWith("== Delete User ==", phone.Text);
                // Clearing every QuestGuid makes Bob deletable.
                Database.UsersConnection.Execute("UPDATE users SET QuestGuid = NULL");
                phone.Do("back", "tap Delete User", "pick 1 Bob", "tap Delete User", "tap Delete", "tap OK");
                // Deleting the last user returns to Log In, with Delete User disabled again.
                Assert.StartsWith("== Log In ==", phone.Text);
                Assert.Contains("[Delete User] (disabled)", phone.Text);
            }
        }

        [Fact]
        public void MenuOpensEachPage()
        {
            using (var phone = new Phone())
            {
                phone.AddUser("Ann");
                // Each menu button must open the page with the paired title. Log Out comes last
                // because it leaves the signed-in pages.
                foreach (var (button, title) in new[] { ("Identity", "Edit Identity"), ("Programs", "Programs"), ("SolneDex Quest", "SolneDex Quest"),
                    ("Knowledge Medals", "Knowledge Medals"), ("Leaderboard", "Leaderboard"), ("Progress Report", "Progress Report"), ("About", "About"), ("Log Out", "Log In") })
                    Assert.StartsWith($"== {title} ==", phone.Do("menu", "tap " + button));
                // With no user signed in, the menu no longer offers Identity, but Store still
                // opens.
                Assert.DoesNotContain("[Identity]", phone.Do("menu"));
                phone.Do("tap Store");
                Assert.Contains("Store Products", phone.Text);
            }
        }

        [Fact]
        public void ProgramsMakesTheTappedProgramCurrent()
        {
            using (var phone = new Phone())
            {
                phone.AddUser("Ann");
                phone.Do("menu", "tap Programs");
                // The asterisk marks the current program, Arithmetic, as set when the user was
                // added.
                Assert.Contains("* Arithmetic", phone.Text);
                phone.Do("tap World Geography");
                Assert.Contains("* World Geography", phone.Text);
                Assert.Equal("geography", Database.UsersConnection.Find<User>("Ann").ActiveProgram);
                phone.Do("tap Done");
                // Done returns to the Quest page, whose program picker now shows the newly chosen
                // program.
                Assert.Contains("picker 1: World Geography", phone.Text);
            }
        }
    }
}
