/*
 * Shows every program's progress in readable form. The list is built only on an initializing
 * refresh, and later refreshes just refresh the existing entries, so Programs must already be set
 * before a non-initializing refresh.
 */
namespace SolneDex.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    public class ShareProgressViewModel : ViewModel
    {
        private List<HumanReadableProgressProgramViewModel> programs;

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);
            if (isInitializing)
            {
                // Setting Programs notifies the view that the whole list was replaced.
                this.Programs = SolneDex.Models.Questions.Program.GetAll().Select(program => new HumanReadableProgressProgramViewModel(program)).ToList();
            }
            foreach (var program in this.Programs)
            {
                program.Refresh();
            }
        }

        public List<HumanReadableProgressProgramViewModel> Programs
        {
            get
            {
                return this.programs;
            }
            set
            {
                this.programs = value;
                this.NotifyPropertyChanged("Programs");
            }
        }
    }
}
