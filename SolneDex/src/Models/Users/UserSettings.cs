using SQLite;

namespace SolneDex.Models.Users
{
    [Table("user_settings")]
    public class UserSettings
    {
        public UserSettings()
        {
        }

        public UserSettings(string userName)
        {
            UserName = userName;
        }

        [PrimaryKey, Column("username")]
        public string UserName { get; set; }
        public double Volume { get; set; } = 1;

        public void InsertOrUpdate() => Database.UsersConnection.InsertOrReplace(this);
    }
}
