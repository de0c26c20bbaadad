using SQLite;

namespace SolneDex.Models.Users
{
    [Table("quest_scores")]
    public class QuestScore
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Column("username")]
        public string UserName { get; set; }
        public string ProgramId { get; set; }
        public int HighScore { get; set; }
        public int LastScore { get; set; }

        public void InsertOrUpdate()
        {
            if (Id == 0)
                Database.UsersConnection.Insert(this);
            else
                Database.UsersConnection.Update(this);
        }

        public static QuestScore GetFirstOrNew(string userName, string programId)
            => Database.UsersConnection.Table<QuestScore>().Where(score => score.UserName == userName && score.ProgramId == programId).FirstOrDefault()
            ?? new QuestScore { UserName = userName, ProgramId = programId };
    }
}
