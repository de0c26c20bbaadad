/*
 * Turns a question model into display text and a shuffled list of answer choices, then records the
 * user's pick. A refresh gathers up to three false answers and adds the correct one. In "acat"
 * mode the false answers come from the answers table by category; in "custom" mode they come from
 * the question's own false-answer fields. SelectAnswer sets IsAnswerCorrect, which also updates
 * IsAnswered, and marks answers for display. One static Random is shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolneDex.Models.Questions;

namespace SolneDex.ViewModels
{
	public class QuestionViewModel : ViewModel
	{
		private string text;
		private List<AnswerViewModel> answers;
		private bool isAnswered;
		private bool? isAnswerCorrect;

		public QuestionViewModel(Question model)
		{
			Model = model;
		}

		public Question Model { get; private set; }

		public int Level => Model.Level;

		public string Text
		{
			get => text;
			set
			{
				text = value;
				NotifyPropertyChanged();
			}
		}

		public List<AnswerViewModel> Answers
		{
			get => answers;
			set
			{
				answers = value;
				NotifyPropertyChanged();
			}
		}

		public bool IsAnswered
		{
			get => isAnswered;
			set
			{
				isAnswered = value;
				NotifyPropertyChanged();
			}
		}

		public bool? IsAnswerCorrect
		{
			get => isAnswerCorrect;
			set
			{
				isAnswerCorrect = value;
				NotifyPropertyChanged();
				// Null means unanswered, so IsAnswered follows HasValue. Listeners see the
				// IsAnswerCorrect change before the IsAnswered change.
				IsAnswered = isAnswerCorrect.HasValue;
			}
		}

		protected override void OnRefreshing(bool isInitializing)
		{
			base.OnRefreshing(isInitializing);

			Text = Model.QuestionText;

			IEnumerable<string> falseAnswers;
			switch (Model.AnswerMode)
			{
				case "acat":
					falseAnswers = GetFalseAnswersForAcat();
					break;
				case "custom":
					falseAnswers = GetFalseAnswersForCustom();
					break;
				default:
					throw new Exception($"Unknown answer mode '{Model.AnswerMode}' for question '{Model.QuestionText}'");
			}

			var correctAnswer = new AnswerViewModel(Model.Answer, true, this);

			var allAnswers =
				from answerString in falseAnswers
				select new AnswerViewModel(answerString, false, this);

			// Random sort keys shuffle the choices, so the correct answer can land in any
			// position.
			Answers = allAnswers.Concat(new [] { correctAnswer}).OrderBy(answer => rand.Next()).ToList();
			// Both sources give at most three false answers, so a full set is four choices; fewer
			// means too few false answers were found.
			if (Answers.Count < 4)
			{
				throw new Exception($"Could not generate answers for question '{Model.QuestionText}'");
			}
		}

		private IEnumerable<string> GetFalseAnswersForAcat()
		{
			var answerModels = Database.QuestionsConnection.Query<Answer>(
				"SELECT * FROM answers WHERE acat = ? AND acatsub = ? AND answer != ? ORDER BY RANDOM() LIMIT 3",
				Model.AnswerCategory, Model.AnswerSubCategory, Model.Answer);

			// A shortfall is filled from other subcategories of the same category, asking only for
			// the missing number; for example, 1 found leads to LIMIT 2.
			if (answerModels.Count < 3)
			{
				answerModels.AddRange(Database.QuestionsConnection.Query<Answer>(
					"SELECT * FROM answers WHERE acat = ? AND acatsub != ? AND answer != ? ORDER BY RANDOM() LIMIT ?",
					Model.AnswerCategory, Model.AnswerSubCategory, Model.Answer, 3 - answerModels.Count));
			}

			return answerModels.Select(answerModel => answerModel.AnswerText);
		}

		private IEnumerable<string> GetFalseAnswersForCustom()
		{
			var answerModels =
				from answer in new[]
				{
					Model.FalseAnswer1,
					Model.FalseAnswer2,
					Model.FalseAnswer3,
					Model.FalseAnswer4,
					Model.FalseAnswer5,
					Model.FalseAnswer6
				}
				where !string.IsNullOrWhiteSpace(answer)
				orderby NextRandomSynchronized()
				select answer;

			// Blank fields are dropped, and the random ordering means three of up to six fields
			// are picked at random.
			return answerModels.Take(3);
		}

		private static int NextRandomSynchronized()
		{
			lock (rand)
			{
				return rand.Next();
			}
		}

		public void SelectAnswer(AnswerViewModel selectedAnswer)
		{
			// The first selection wins; later taps change nothing.
			if (IsAnswered)
			{
				// don't allow user to answer the question if they already have
				return;
			}

			IsAnswerCorrect = selectedAnswer.IsCorrect;
			if (!IsAnswerCorrect.Value)
			{
				// A wrong pick is flagged false and the correct answer is flagged true, so both
				// show. A right pick only gets the true flag.
				selectedAnswer.ShowAsCorrect = false;
			}

			foreach (AnswerViewModel answer in Answers)
			{
				if (answer.IsCorrect)
				{
					answer.ShowAsCorrect = true;
				}
			}
		}

		private static Random rand = new Random();
	}
}
