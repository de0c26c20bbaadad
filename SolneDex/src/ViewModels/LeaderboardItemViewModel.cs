/*
 * Wraps one leaderboard entry from the service for display, building its medal set and its
 * religious level once, at construction, from the entry's counts, sex abbreviation and quest
 * score.
 */
using SolneDex.Models.Service;

namespace SolneDex.ViewModels
{
    public class LeaderboardItemViewModel : ViewModel
    {
        public LeaderboardItemViewModel(LeaderboadItem model)
        {
            Model = model;
            MedalSet = new LargeMedalSetViewModel() { DiamondMedalCount = model.DiamondMedalCount, GoldMedalCount = model.GoldMedalCount, SilverMedalCount = model.SilverMedalCount, BronzeMedalCount = model.BronzeMedalCount };
            // Needs Model to be assigned above, since QuestScore reads it.
            Religious = new ReligiousViewModel(Sex.FromAbbreviation(Model.Sex), QuestScore);
        }

        #region Bound Properties (all read-only)

        public LeaderboadItem Model { get; }

        public string Name => Model.Name;

        public LargeMedalSetViewModel MedalSet { get; }

        public int QuestScore => Model.QuestScore;
        
        public ReligiousViewModel Religious { get; }

        #endregion
    }
}
