/*
 * Wraps a Topic model for display, adding images, a study-page path and a level derived from the
 * topic's medals. Images load on demand from deployment files under hclass/<program>/img, as .png
 * for the small image and .jpg for the large one. A failed load gives a null stream. Every refresh
 * recomputes Level, but the study-page path and whether it exists are set only on the initializing
 * refresh.
 */
using static System.IO.Path;
using System.Linq;
using SolneDex.Models.Questions;
using Xamarin.Forms;
using System.IO;
using System;

namespace SolneDex.ViewModels
{
	public class TopicViewModel : BasicTopicViewModel
	{
		public TopicViewModel(Topic model)
			: base(model)
		{
		}
		
		public string Name { get { return Model.Name; } }

		public bool IsActive { get { return Model.GetIsActive(); } }

		public string Description { get { return Model.FromEvent + ", " + Model.ToEvent; } }

		/// <summary>
		/// Each read creates a new ImageSource, and the stream delegate runs only when the image is
		/// actually loaded.
		/// </summary>
		public ImageSource ImageSource => ImageSource.FromStream(() => GetImageStream(".png"));

		public ImageSource LargeImageSource => ImageSource.FromStream(() => GetImageStream(".jpg"));

		private int level;

		public int Level
		{
			get { return level; }
			private set
			{
				level = value;
				NotifyPropertyChanged(nameof(Level));
			}
		}

		private string studyPageSubPath;
		private bool hasStudyPage;

		public string StudyPageSubPath
		{
			get { return studyPageSubPath; }
			private set
			{
				studyPageSubPath = value;
				NotifyPropertyChanged(nameof(StudyPageSubPath));
			}
		}
		public bool HasStudyPage
		{
			get { return hasStudyPage; }
			private set
			{
				hasStudyPage = value;
				NotifyPropertyChanged(nameof(HasStudyPage));
			}
		}

		protected override async void OnRefreshing(bool isInitializing)
		{
			base.OnRefreshing(isInitializing);
			// This counts medals whose type is not None. For example, 5 earned medals give 1 and 6
			// or more give 3.
			Level = ScoreSet.Medals.Count(medal => medal.MedalType != MedalType.None) < 6 ? 1 : 3;

			if (isInitializing)
			{
				// For program P and topic T, this is hclass/P/T/T_resources.html, joined with the
				// platform's path separator.
				StudyPageSubPath = Combine("hclass", Model.ProgramId, Model.Id, $"{Model.Id}_resources.html");
				HasStudyPage = await FileHelper.Singleton.DeploymentFileExists(StudyPageSubPath);
			}
		}

		private Stream GetImageStream(string extension)
		{
			try
			{
				var relativePath = Combine("hclass", Model.ProgramId, "img", Model.Id + extension);
				// The code waits on the asynchronous open. Any exception, such as one for a
				// missing file, is caught below and returns null.
				return FileHelper.Singleton.GetDeploymentFileStream(relativePath).Result;
			}
			catch
			{
				return null;
			}
		}
	}
}
