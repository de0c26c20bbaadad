/*
 * Turns one topic's score set into display strings: a "number - name" title, the medal count for
 * each type, medals out of attempts, and the time of the last attempt. All three progress strings
 * show "~" when there are no attempts yet.
 */
using SolneDex.Models.Questions;

namespace SolneDex.ViewModels
{
    public class HumanReadableProgressTopicViewModel : BasicTopicViewModel
    {
        private string medalCounts;
        private string attempts;
        private string lastAttempt;

        public HumanReadableProgressTopicViewModel(Topic model) : base(model)
        {
            // Set here as well as on refresh, so the title exists before the first refresh.
            Name = string.Format("{0} - {1}", Model.Number, Model.Name);
        }

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);
            
            Name = string.Format("{0} - {1}", Model.Number, Model.Name);

            var diamondMedalCount = ScoreSet.CountMedals(MedalType.Diamond);
            var goldMedalCount = ScoreSet.CountMedals(MedalType.Gold);
            var silverMedalCount = ScoreSet.CountMedals(MedalType.Silver);
            var bronzeMedalCount = ScoreSet.CountMedals(MedalType.Bronze);
            var medalCount = diamondMedalCount + goldMedalCount + silverMedalCount + bronzeMedalCount;

            // With zero attempts, "~" replaces the counts, so a topic that has never been tried
            // does not read as a row of zeros.
            if (ScoreSet.Model.Attempts == 0) {
                MedalCounts = "~";
                Attempts = "~";
                LastAttempt = "~";
            }
            else {
                MedalCounts = $"D-{diamondMedalCount} G-{goldMedalCount} S-{silverMedalCount} B-{bronzeMedalCount}";
                // With D-1 G-2 S-0 B-3 and 10 attempts, this gives "6 of 10 ", ending in a space.
                Attempts = $"{medalCount} of {ScoreSet.Model.Attempts} ";
                LastAttempt = ScoreSet.Model.LastAttempt.ToString();
            }
        }

        #endregion

        #region Bound Properties

        public string Name { get; private set; }

        public string MedalCounts {
            get => medalCounts;
            set {
                medalCounts = value;
                NotifyPropertyChanged(nameof(MedalCounts));
            }
        }

        public string Attempts {
            get => attempts;
            set {
                attempts = value;
                NotifyPropertyChanged(nameof(Attempts));
            }
        }
        public string LastAttempt {
            get => lastAttempt;
            set {
                lastAttempt = value;
                NotifyPropertyChanged(nameof(LastAttempt));
            }
        }
        
        #endregion
    }
}
