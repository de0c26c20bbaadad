/*
 * Lists a program's topics with their progress for display. The topic view models are built once,
 * from Topic.GetAll for this program, when the view model first initializes, and every refresh
 * after that refreshes each of them in place.
 */
using SolneDex.Models.Questions;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.ViewModels
{
    public class HumanReadableProgressProgramViewModel : BasicProgramViewModel
    {
        private List<HumanReadableProgressTopicViewModel> topics;

        public HumanReadableProgressProgramViewModel(Program model) : base(model)
        {
        }

        #region Bound Properties

        public List<HumanReadableProgressTopicViewModel> Topics {
            get => topics;
            set {
                topics = value;
                NotifyPropertyChanged(nameof(Topics));
            }
        }

        #endregion

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            if (isInitializing)
                Topics = Topic.GetAll(Model.Id).Select(topic => new HumanReadableProgressTopicViewModel(topic)).ToList();

            // Runs on every refresh, so later refreshes reuse the same topic objects.
            foreach (var topic in Topics)
                topic.Refresh();
        }

        #endregion
    }
}
