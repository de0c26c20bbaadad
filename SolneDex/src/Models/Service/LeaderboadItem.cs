using Newtonsoft.Json;

namespace SolneDex.Models.Service
{
    /// <summary>
    /// One row of the leaderboard's JSON reply.
    /// </summary>
    public class LeaderboadItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("sex")]
        public string Sex { get; set; }
        [JsonProperty("score")]
        public int QuestScore { get; set; }
        [JsonProperty("diamond")]
        public int DiamondMedalCount { get; set; }
        [JsonProperty("gold")]
        public int GoldMedalCount { get; set; }
        [JsonProperty("silver")]
        public int SilverMedalCount { get; set; }
        [JsonProperty("bronze")]
        public int BronzeMedalCount { get; set; }
    }
}
