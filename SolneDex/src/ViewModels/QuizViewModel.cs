/*
 * Runs a quiz as a sequence of question view models. On the initializing refresh, a subclass
 * supplies the question models, which are wrapped, refreshed and queued, and the first question is
 * shown. GoToNextQuestion moves on only after the current question is answered, and raises
 * QuizFinished once the queue is empty. Property changes on the current question trigger success
 * or failure sounds and OnQuestionStopped. Subclasses hook in through OnQuestionStarted,
 * OnQuestionStopped and RecordAttempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolneDex.Models.Questions;
using Xamarin.Forms;

namespace SolneDex.ViewModels
{
	public abstract class QuizViewModel : ViewModel
	{
		private Queue<QuestionViewModel> remainingQuestions;
		private bool hasAttemptBeenMade;
		private List<QuestionViewModel> questions;
		private QuestionViewModel currentQuestion;

		public QuizViewModel()
		{
			Program = SessionViewModel.GlobalSession.User.CurrentProgram;

			GetRightCommand = new Command(() => CheatCorrect());
			GetWrongCommand = new Command(() => CheatIncorrect());
			GoToNextQuestionCommand = new Command(() => GoToNextQuestion());
		}

		public string Title { get; protected set; }

		public ImageSource BackgroundImageSource { get; protected set; }
		public ProgramPreviewViewModel Program { get; private set; }

		/// <summary>
		/// Starts true so the first call can dequeue; after each dequeue it shows whether more
		/// questions remain.
		/// </summary>
		public bool IsThereAnotherQuestion { get; private set; } = true;
		public List<QuestionViewModel> Questions
		{
			get => questions;
			set
			{
				questions = value;
				NotifyPropertyChanged();
			}
		}

		public QuestionViewModel CurrentQuestion
		{
			get => currentQuestion;
			set
			{
				currentQuestion = value;
				NotifyPropertyChanged();
			}
		}

		public Command GetRightCommand { get; }
		public Command GetWrongCommand { get; }
		public Command GoToNextQuestionCommand { get; }

		protected override void OnRefreshing(bool isInitializing)
		{
			base.OnRefreshing(isInitializing);

			if (isInitializing)
			{
				List<Question> questionModels = GetQuestionModels();

				// At least 12 questions are required, and any extra ones are kept; the results
				// screen divides by 12.
				if (questionModels.Count < 12)
				{
					throw new Exception("Could not find 12 questions with the required levels.");
				}

				Questions =
				(
					from question in questionModels
					select new QuestionViewModel(question)
				).ToList();

				// The queue holds the same instances as Questions, so answers given during play
				// are visible in Questions afterwards.
				remainingQuestions = new Queue<QuestionViewModel>(Questions);
				foreach (QuestionViewModel question in Questions)
				{
					question.Refresh();
				}

				// CurrentQuestion is still null here, so the answered check passes and no attempt
				// is recorded yet.
				GoToNextQuestion();
			}
		}

		protected abstract List<Question> GetQuestionModels();

		public void GoToNextQuestion()
		{
			if (CurrentQuestion?.IsAnswered == false)
			{
				// don't allow user to use the next question button until they have answered the question
				return;
			}

			if (IsThereAnotherQuestion)
			{
				if (CurrentQuestion != null)
				{
					// The handler is detached before switching, so only the current question's
					// events reach it.
					CurrentQuestion.PropertyChanged -= CurrentQuestion_PropertyChanged;

					// RecordAttempt runs once per quiz, when the user leaves the first answered
					// question.
					if (!hasAttemptBeenMade)
					{
						RecordAttempt();
						hasAttemptBeenMade = true;
					}
				}

				CurrentQuestion = remainingQuestions.Dequeue();
				CurrentQuestion.PropertyChanged += CurrentQuestion_PropertyChanged;

				IsThereAnotherQuestion = remainingQuestions.Count > 0;

				OnQuestionStarted();
			}
			else
			{
				OnQuizFinished(EventArgs.Empty);
			}
		}

		public void CheatCorrect()
		{
			// Runs the answer's SelectCommand, the same path a tap takes. First throws if no
			// answer matches.
			CurrentQuestion.Answers.First(answer => answer.IsCorrect).SelectCommand.Execute(null);
		}

		public void CheatIncorrect()
		{
			CurrentQuestion.Answers.First(answer => !answer.IsCorrect).SelectCommand.Execute(null);
		}

		public event EventHandler QuizFinished;

		protected virtual void OnQuestionStarted() { }

		protected virtual void OnQuestionStopped() { }

		protected virtual void RecordAttempt() { }

		private void CurrentQuestion_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			void CurrentQuestion_IsAnsweredChanged()
			{
				OnQuestionStopped();
			}

			void CurrentQuestion_IsAnswerCorrectChanged()
			{
				// IsAnswerCorrect is raised before IsAnswered, so the sound plays before
				// OnQuestionStopped runs.
				if (CurrentQuestion.IsAnswerCorrect.Value)
				{
					SessionViewModel.GlobalSession.PlaySuccess();
				}
				else
				{
					SessionViewModel.GlobalSession.PlayFailure();
				}
			}

			switch (e.PropertyName)
			{
				case nameof(QuestionViewModel.IsAnswered):
					CurrentQuestion_IsAnsweredChanged();
					break;
				case nameof(QuestionViewModel.IsAnswerCorrect):
					CurrentQuestion_IsAnswerCorrectChanged();
					break;
			}
		}

		protected virtual void OnQuizFinished(EventArgs e)
		{
			QuizFinished?.Invoke(this, e);
		}
	}
}
