using SQLite;

namespace SolneDex.Models.Questions
{
    [Table("textdata")]
    public class TextData
    {
        [Column("tag")]
        public string Tag { get; set; }
        [Column("text")]
        public string Text { get; set; }

        public static TextData GetFirstOrDefault(string tag)
            => Database.QuestionsConnection.Table<TextData>().Where(textData => textData.Tag == tag).FirstOrDefault();
    }
}
