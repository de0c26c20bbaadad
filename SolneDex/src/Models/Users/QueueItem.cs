using SQLite;

namespace SolneDex.Models.Users
{
    /// <summary>
    /// One pending upload; QueueProcessor sends them in the order they were added.
    /// </summary>
    [Table("queue_items")]
    public class QueueItem
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string QuestGuid { get; set; }
        public string Data { get; set; }
    }
}
