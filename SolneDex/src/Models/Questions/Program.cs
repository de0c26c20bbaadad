using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.Models.Questions
{
    [Table("programs")]
    public class Program
    {
        [PrimaryKey, Column("id")]
        public string Id { get; set; }
        [Column("short_id")]
        public string ShortId { get; set; }
        [Column("name")]
        public string Name { get; set; }
        [Column("description")]
        public string Description { get; set; }

        public static List<Program> GetAll() => Database.QuestionsConnection.Table<Program>().ToList();

        public static Program FindById(string id) => Database.QuestionsConnection.Find<Program>(id);

        public List<Topic> GetTopics() => Topic.GetAll(Id);
    }
}
