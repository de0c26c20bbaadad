/*
 * Shows the user's current program as a background image and a list of topic view models. Each
 * refresh rebuilds the background and the topics only when the current program's model differs
 * from the one used last time, then refreshes every topic.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace SolneDex.ViewModels
{
	public class ProgramViewModel : SelectableProgramViewModel
	{
		private ProgramPreviewViewModel lastProgram;
		private ImageSource backgroundImageSource;
		private List<TopicViewModel> topics;

		protected override void OnRefreshing(bool isInitializing)
		{
			base.OnRefreshing(isInitializing);

			var currentProgram = SessionViewModel.GlobalSession.User.CurrentProgram;
			// Models are compared rather than view models, so a new preview object for the same
			// program keeps the existing topics. On the first refresh lastProgram is null, so the
			// lists are always built.
			if (!Equals(lastProgram?.Model, currentProgram.Model))
			{
				BackgroundImageSource = currentProgram.LargeImageSource;
				Topics = currentProgram.Model.GetTopics().Select(topic => new TopicViewModel(topic)).ToList();
				lastProgram = currentProgram;
			}

			// Topics are refreshed on every pass, including when they were not rebuilt.
			foreach (TopicViewModel topic in Topics)
			{
				topic.Refresh();
			}
		}

		public ImageSource BackgroundImageSource
		{
			get => backgroundImageSource;
			set
			{
				backgroundImageSource = value;
				NotifyPropertyChanged();
			}
		}

		public List<TopicViewModel> Topics
		{
			get => topics;
			private set
			{
				topics = value;
				NotifyPropertyChanged();
			}
		}
	}
}
