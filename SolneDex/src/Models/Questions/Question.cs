using SQLite;

namespace SolneDex.Models.Questions
{
    /// <summary>
    /// Columns are declared in the order of the INSERT ... SELECT in Database.PrepareQuestionsDatabase.
    /// </summary>
    [Table("questions")]
    public class Question
    {
        [PrimaryKey, AutoIncrement, Column("id")]
        public int Id { get; set; }
        [Column("program_id")]
        public string ProgramId { get; set; }
        [Column("topic_id")]
        public string TopicId { get; set; }
        [Column("level")]
        public int Level { get; set; }
        [Column("gcode")]
        public string GCode { get; set; }
        [Column("question")]
        public string QuestionText { get; set; }
        [Column("answer")]
        public string Answer { get; set; }
        [Column("acat")]
        public string AnswerCategory { get; set; }
        [Column("acatsub")]
        public string AnswerSubCategory { get; set; }
        [Column("ansmode")]
        public string AnswerMode { get; set; }
        [Column("a1")]
        public string FalseAnswer1 { get; set; }
        [Column("a2")]
        public string FalseAnswer2 { get; set; }
        [Column("a3")]
        public string FalseAnswer3 { get; set; }
        [Column("a4")]
        public string FalseAnswer4 { get; set; }
        [Column("a5")]
        public string FalseAnswer5 { get; set; }
        [Column("a6")]
        public string FalseAnswer6 { get; set; }
    }
}
