/*
 * Scores a finished quiz once, on the initializing refresh, and chooses a background, message and
 * optional medal from the number of correct answers. Eight or more correct earns a medal, whose
 * type comes from ScoreSetViewModel.ScoreToMedalType. Only in that case is the score added to the
 * topic's score set, saved, and progress queued for the user. Five to seven correct shows an
 * encouragement screen, and fewer shows a flag.
 */
using System;
using System.Linq;
using SolneDex.Views.Converters;
using Xamarin.Forms;

namespace SolneDex.ViewModels
{
	public class QuizResultsViewModel : ViewModel
	{
		private ImageSource backgroundImage;
		private string medalPath;
		private bool showFlag;
		private string message;

		public QuizResultsViewModel(ReviewQuizViewModel quiz)
		{
			Quiz = quiz;
		}

		public ReviewQuizViewModel Quiz { get; private set; }
		public ImageSource BackgroundImage
		{
			get => backgroundImage;
			set
			{
				backgroundImage = value;
				NotifyPropertyChanged();
			}
		}

		public string MedalPath
		{
			get => medalPath;
			set
			{
				medalPath = value;
				NotifyPropertyChanged();
			}
		}
		public bool ShowFlag
		{
			get => showFlag;
			set
			{
				showFlag = value;
				NotifyPropertyChanged();
			}
		}

		public string Message
		{
			get => message;
			set
			{
				message = value;
				NotifyPropertyChanged();
			}
		}

		protected override void OnRefreshing(bool isInitializing)
		{
			base.OnRefreshing(isInitializing);

			// Later refreshes return early, so the score is never stored twice.
			if (!isInitializing)
			{
				return;
			}

			int questionCount = Quiz.Questions.Count;
			// Value requires every question to be answered; a question still null throws
			// InvalidOperationException.
			int totalCorrect = Quiz.Questions.Count(question => question.IsAnswerCorrect.Value);
			// The percentage divides by a fixed 12 rather than questionCount, using integer
			// division; for example, 9 correct gives 900 / 12 = 75.
			int percentage = totalCorrect * 100 / 12;

			string getMedalMessage(string medalName)
			{
				return $"Congratulations! Your score of {percentage}% earned a {medalName} medal!";
			}

			if (totalCorrect >= 8)
			{
				MedalType medalType = ScoreSetViewModel.ScoreToMedalType(totalCorrect);

				string getMessage()
				{
					switch (medalType)
					{
						case MedalType.Diamond: return getMedalMessage("diamond");
						case MedalType.Gold: return getMedalMessage("gold");
						case MedalType.Silver: return getMedalMessage("silver");
						case MedalType.Bronze: return getMedalMessage("bronze");
						// A medal type outside the four listed ones fails instead of producing a
						// message.
						default: throw new InvalidOperationException();
					}
				}

				BackgroundImage = ImageSource.FromFile("f_result_medals_a.jpg");
				MedalPath = MedalTypeToImageSourceConverter.Convert(medalType, Quiz.Program.Model.ShortId);
				Message = getMessage();

				UpdateDatabase(totalCorrect);
			}
			else if (totalCorrect >= 5)
			{
				BackgroundImage = ImageSource.FromFile("f_result_medals_b.jpg");
				Message = "No medal yet but getting close, keep trying";
			}
			else
			{
				BackgroundImage = ImageSource.FromFile("f_result_medals_c.jpg");
				ShowFlag = true;
				Message = "Don't give up. You can do better!!!";
			}
		}

		private void UpdateDatabase(int totalCorrect)
		{
			Quiz.Topic.ScoreSet.AddScore(totalCorrect);
			Quiz.Topic.ScoreSet.Save();
			SessionViewModel.GlobalSession.User.EnqueueProgress();
		}
	}
}
