/*
 * Binds a program picker to the global session. Both the choices and the current selection come
 * from the session and its user. Picking a different program stores it on the user, saves the user
 * and refreshes this view model.
 */
namespace SolneDex.ViewModels
{
    using System.Collections.Generic;

    public class SelectableProgramViewModel : ViewModel
    {
        public List<ProgramPreviewViewModel> BasicPrograms
        {
            get
            {
                return SessionViewModel.GlobalSession.ProgramChoices;
            }
        }

        public ProgramPreviewViewModel SelectedBasicProgram
        {
            get
            {
                return SessionViewModel.GlobalSession.User.CurrentProgram;
            }
            set
            {
                if (this.SelectedBasicProgram != value)
                {
                    this.OnSelectedBasicProgramChanged(value);
                }
            }
        }

        protected void OnSelectedBasicProgramChanged(ProgramPreviewViewModel value)
        {
            SessionViewModel.GlobalSession.User.SetCurrentProgram(value);
            SessionViewModel.GlobalSession.User.Save();
            this.Refresh();
        }

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            // The selection has no backing field and reads straight from the session user, so this
            // notification is what tells the view that it changed.
            this.NotifyPropertyChanged("SelectedBasicProgram");
        }
    }
}
