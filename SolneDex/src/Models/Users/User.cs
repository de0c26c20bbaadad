using SolneDex.Models.Questions;
using SQLite;
using System.Linq;

namespace SolneDex.Models.Users
{
    /// <summary>
    /// The user name is the key that links users, user_settings, score_sets and quest_scores.
    /// </summary>
    [Table("users")]
    public class User
    {
        [PrimaryKey, Column("username")]
        public string UserName { get; set; }
        public string QuestGuid { get; set; }
        public string Sex { get; set; }
        public int Zip { get; set; }
        public int BirthYear { get; set; }
        public string Group1 { get; set; }
        public string ActiveProgram { get; set; }
        public LeaderboardSortOrder LeaderboardSortOrder { get; set; }
        public LeaderboardFilter LeaderboardFilter { get; set; }

        public void InsertOrUpdate() => Database.UsersConnection.InsertOrReplace(this);

        public Program GetActiveProgram() => ActiveProgram == null ? null : Program.FindById(ActiveProgram);

        public UserSettings GetSettings() => Database.UsersConnection.Find<UserSettings>(UserName) ?? new UserSettings(UserName);

        public static User FindByQuestGuid(string guid)
            => Database.UsersConnection.Table<User>().Where(user => user.QuestGuid == guid).FirstOrDefault();
    }
}
