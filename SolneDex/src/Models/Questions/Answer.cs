using SQLite;

namespace SolneDex.Models.Questions
{
    [Table("answers")]
    public class Answer
    {
        [PrimaryKey, AutoIncrement, Column("id")]
        public int Id { get; set; }
        [Column("acat")]
        public string AnswerCategory { get; set; }
        [Column("acatsub")]
        public string AnswerSubCategory { get; set; }
        [Column("answer")]
        public string AnswerText { get; set; }
    }
}
