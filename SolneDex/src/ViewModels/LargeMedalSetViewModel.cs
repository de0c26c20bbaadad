/*
 * Holds four medal counts (diamond, gold, silver and bronze), each raising a change notice when
 * set, so a view updates as the counts are filled in or added to one by one.
 * QuestProgramViewModel.GetMedalSet builds one up with +=, and leaderboard rows set all four
 * counts at construction.
 */
namespace SolneDex.ViewModels
{
    public class LargeMedalSetViewModel : ViewModel
    {
        private int diamondMedalCount;
        private int goldMedalCount;
        private int silverMedalCount;
        private int bronzeMedalCount;

        #region Bound Properties

        public int DiamondMedalCount {
            get => diamondMedalCount;
            set {
                diamondMedalCount = value;
                NotifyPropertyChanged(nameof(DiamondMedalCount));
            }
        }
        public int GoldMedalCount {
            get => goldMedalCount;
            set {
                goldMedalCount = value;
                NotifyPropertyChanged(nameof(GoldMedalCount));
            }
        }
        public int SilverMedalCount {
            get => silverMedalCount;
            set {
                silverMedalCount = value;
                NotifyPropertyChanged(nameof(SilverMedalCount));
            }
        }
        public int BronzeMedalCount {
            get => bronzeMedalCount;
            set {
                bronzeMedalCount = value;
                NotifyPropertyChanged(nameof(BronzeMedalCount));
            }
        }

        #endregion

        /// <summary>
        /// Sets all four counts to zero, raising four change notices.
        /// </summary>
        public void Clear()
        {
            DiamondMedalCount = 0;
            GoldMedalCount = 0;
            SilverMedalCount = 0;
            BronzeMedalCount = 0;
        }
    }
}
