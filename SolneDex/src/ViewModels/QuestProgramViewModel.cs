/*
 * Shows the session user's quest standing on their current program: name, religious level, last
 * score, and medals summed over all of the user's score sets for that program. The static helpers
 * read a user's high score and total medals for any user and program id. QuestDescription loads
 * its text once and keeps it.
 */
using SolneDex.Models.Users;

namespace SolneDex.ViewModels
{
    public class QuestProgramViewModel : SelectableProgramViewModel
    {
        private string name;
        private ReligiousViewModel religious;
        private string questDescription;
        private int lastScore;
        private LargeMedalSetViewModel medalSet;

        #region Bound Properties

        public string Name {
            get => name;
            set {
                name = value;
                NotifyPropertyChanged(nameof(Name));
            }
        }

        public ReligiousViewModel Religious {
            get => religious;
            set {
                religious = value;
                NotifyPropertyChanged(nameof(Religious));
            }
        }

        /// <summary>
        /// Loaded on first read and cached; if GetText returns null, it is called again on the next
        /// read.
        /// </summary>
        public string QuestDescription => questDescription ?? (questDescription = TextDataViewModel.GetText("Questdescription"));

        public int LastScore {
            get => lastScore;
            set {
                lastScore = value;
                NotifyPropertyChanged(nameof(LastScore));
            }
        }

        public LargeMedalSetViewModel MedalSet {
            get => medalSet;
            set {
                medalSet = value;
                NotifyPropertyChanged(nameof(MedalSet));
            }
        }
        #endregion

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            Name = SessionViewModel.GlobalSession.User.Name;
            Religious = SessionViewModel.GlobalSession.User.Religious;
            var quest = QuestScore.GetFirstOrNew(SessionViewModel.GlobalSession.User.Name, SessionViewModel.GlobalSession.User.CurrentProgram.Model.Id);
            LastScore = quest.LastScore;
            // A new medal set object is made on each refresh, so the MedalSet notice rebinds the
            // view to fresh totals.
            MedalSet = GetMedalSet(SessionViewModel.GlobalSession.User.Name, SessionViewModel.GlobalSession.User.CurrentProgram.Model.Id);
        }

        public static int GetHighScore(string userName, string programId) => SolneDex.Models.Users.QuestScore.GetFirstOrNew(userName, programId).HighScore;


        /// <summary>
        /// Sums each medal type over every score set; two sets with 1 and 2 gold give a
        /// GoldMedalCount of 3. With no score sets, all four counts stay zero.
        /// </summary>
        public static LargeMedalSetViewModel GetMedalSet(string userName, string programId)
        {
            var result = new LargeMedalSetViewModel();
            var scoreSets = Models.Users.ScoreSet.GetAll(userName, programId);

            foreach (var scoreSet in scoreSets)
            {
                // Each score set is wrapped so that the view model's CountMedals can be used.
                var scoreSetViewModel = new ScoreSetViewModel(scoreSet);
                result.DiamondMedalCount += scoreSetViewModel.CountMedals(MedalType.Diamond);
                result.GoldMedalCount += scoreSetViewModel.CountMedals(MedalType.Gold);
                result.SilverMedalCount += scoreSetViewModel.CountMedals(MedalType.Silver);
                result.BronzeMedalCount += scoreSetViewModel.CountMedals(MedalType.Bronze);
            }

            return result;
        }
                
        #endregion
    }
}
