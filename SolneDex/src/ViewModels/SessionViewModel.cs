/*
 * Holds app-wide state through the single GlobalSession instance that other view models read: the
 * current user, the program choices and two feedback sounds. The sounds and program list are built
 * only on the initializing refresh, so SetVolume, PlaySuccess and PlayFailure need that refresh to
 * have run first. QuestName is built on first read and then cached.
 */
using System.Linq;
using Xamarin.Forms;

namespace SolneDex.ViewModels
{
	public sealed class SessionViewModel : ViewModel
	{
		public static SessionViewModel GlobalSession { get; } = new SessionViewModel();

		private ISoundPlayer successSound;
		private ISoundPlayer failureSound;

		private System.Collections.Generic.List<ProgramPreviewViewModel> programChoices;
		public System.Collections.Generic.List<ProgramPreviewViewModel> ProgramChoices
		{
			get { return programChoices; }
			set
			{
				programChoices = value;
				NotifyPropertyChanged(nameof(ProgramChoices));
			}
		}

		private UserViewModel user;
		public UserViewModel User
		{
			get { return user; }
			set
			{
				user = value;
				NotifyPropertyChanged(nameof(User));
			}
		}

		private string questName;

		public string QuestName
		{
			get
			{
				// A null from GetText still yields " Quest", because concatenating null with a
				// string gives the string.
				if (questName == null)
				{
					questName = TextDataViewModel.GetText("Appname") + " Quest";
				}
				return questName;
			}
		}

		public void SetVolume(double volume)
		{
			successSound.SetVolume(volume);
			failureSound.SetVolume(volume);
		}

		public void PlaySuccess()
		{
			successSound.Play();
		}

		public void PlayFailure()
		{
			failureSound.Play();
		}

		protected override void OnRefreshing(bool isInitializing)
		{
			base.OnRefreshing(isInitializing);

			if (isInitializing)
			{
				// The platform-specific sound player factory is resolved through Xamarin's
				// DependencyService.
				var soundPlayerFactory = DependencyService.Get<ISoundPlayerFactory>();

				successSound = soundPlayerFactory.Create("fs_sound_correct.mp3");
				failureSound = soundPlayerFactory.Create("fs_sound_incorrect.mp3");

				ProgramChoices =
					SolneDex.Models.Questions.Program.GetAll()
					.Select(program => new ProgramPreviewViewModel(program))
					.ToList();

				// Each preview is refreshed once, right after the whole list is assigned.
				foreach (var program in ProgramChoices)
				{
					program.Refresh();
				}
			}
		}
	}
}
