/*
 * Enumerates leaderboard sort orders and filters, with each zero member as its default value.
 */
namespace SolneDex.Models.Users
{
    public enum LeaderboardSortOrder
    {
        QuestScore = 0,
        Medals = 1
    }

    public enum LeaderboardFilter
    {
        None = 0,
        Group1 = 1
    }

}
