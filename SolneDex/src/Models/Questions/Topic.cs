using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.Models.Questions
{
    [Table("topics")]
    public class Topic
    {
        [Column("id")]
        public string Id { get; set; }
        [Column("program_id")]
        public string ProgramId { get; set; }
        [Column("number")]
        public int Number { get; set; }
        [Column("name")]
        public string Name { get; set; }
        [Column("from_event")]
        public string FromEvent { get; set; }
        [Column("to_event")]
        public string ToEvent { get; set; }
        [Column("status")]
        public string Status { get; set; }

        public bool GetIsActive() => Status == "active";

        public static List<Topic> GetAll(string programId)
            => Database.QuestionsConnection.Table<Topic>().Where(topic => topic.ProgramId == programId).OrderBy(topic => topic.Number).ToList();
    }
}
