using SQLite;

namespace SolneDex.Models.Questions
{
    [Table("version")]
    public class Version
    {
        [Column("database")]
        public int Database { get; set; }
    }
}
