/*
 * Backs a program-picker screen: Programs exposes the shared session's program list, and each
 * refresh preselects the session user's current program. Setting SelectedProgram also swaps the
 * background to that program's large image. Only SelectProgram records the choice on the session
 * user and saves it.
 */
using SolneDex.Models.Questions;
using Xamarin.Forms;

namespace SolneDex.ViewModels
{
	public class SelectProgramViewModel : ViewModel
	{
		private ImageSource backgroundImageSource;

		public ImageSource BackgroundImageSource
		{
			get { return backgroundImageSource; }
			set
			{
				backgroundImageSource = value;
				NotifyPropertyChanged(nameof(BackgroundImageSource));
			}
		}
		
		public System.Collections.Generic.List<ProgramPreviewViewModel> Programs { get { return SessionViewModel.GlobalSession.ProgramChoices; } }
		
		private ProgramPreviewViewModel selectedProgram;

		public ProgramPreviewViewModel SelectedProgram
		{
			get { return selectedProgram; }
			set
			{
				selectedProgram = value;
				NotifyPropertyChanged(nameof(SelectedProgram));
                // This runs after the SelectedProgram notification, so bindings see the new
                // selection before the background changes.
                BackgroundImageSource = SelectedProgram.LargeImageSource;
            }
		}

		protected override void OnRefreshing(bool isInitializing)
		{
			base.OnRefreshing(isInitializing);
			SelectedProgram = SessionViewModel.GlobalSession.User.CurrentProgram;
		}

		public void SelectProgram(ProgramPreviewViewModel selectedProgram)
		{
			SessionViewModel.GlobalSession.User.SetCurrentProgram(selectedProgram);
			SessionViewModel.GlobalSession.User.Save();
		}
	}
}
