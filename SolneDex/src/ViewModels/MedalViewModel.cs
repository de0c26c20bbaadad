/*
 * Holds one medal's type for binding and raises a change notification only when the assigned type
 * differs from the current one.
 */
namespace SolneDex.ViewModels
{
    public class MedalViewModel : ViewModel
    {
        private MedalType medalType;

        public MedalType MedalType
        {
            get
            {
                return this.medalType;
            }
            set
            {
                if (this.medalType != value)
                {
                    this.medalType = value;
                    this.NotifyPropertyChanged("MedalType");
                }
            }
        }
    }
}
