/*
 * Runs a quest quiz on the user's current program. The question mix comes from the user's
 * religious degree, and the score starts at that level's base score. A stopwatch restarted for
 * each question drives a live question score: 60 for a correct answer plus a time bonus of up to
 * 40. When a question stops, the floored question score is added to the total if the answer was
 * correct.
 */
using SolneDex.Models;
using SolneDex.Models.Questions;
using SolneDex.Models.Users;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolneDex.ViewModels
{
    public class QuestQuizViewModel : QuizViewModel
    {
        private int score;
        private double questionScore;
        private PropertyChangedEventHandler questionScoreUpdater;

        public QuestQuizViewModel(QuestProgramViewModel quest)
        {
            QuestProgram = quest;
            Title = $"Quiz - {SessionViewModel.GlobalSession.User.CurrentProgram.Name}";
            BackgroundImageSource = SessionViewModel.GlobalSession.User.CurrentProgram.LargeImageSource;
        }

        #region Bound Properties

        public QuestProgramViewModel QuestProgram { get; }

        public StopwatchViewModel Stopwatch { get; } = new StopwatchViewModel();
        
        public int HighScore => QuestProgram.Religious.Score;

        public int Score {
            get => score;
            set {
                score = value;
                NotifyPropertyChanged(nameof(Score));
            }
        }

        public double QuestionScore {
            get => questionScore;
            set {
                questionScore = value;
                NotifyPropertyChanged(nameof(QuestionScore));
            }
        }
        #endregion

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            if (isInitializing) {
                Score = QuestProgram.Religious.GetBaseScore();
            }
        }

        protected override List<Question> GetQuestionModels()
        {
            // Randomly draws up to count questions at one level, from the program's active topics
            // with gcode 'ok'; fewer come back if fewer match.
            List<Question> getQuestions(int level, int count)
                => Database.QuestionsConnection.Query<Question>("SELECT * FROM questions WHERE program_id = ? AND level = ? AND topic_id IN (SELECT id FROM topics WHERE topics.program_id = questions.program_id AND status = 'active') AND gcode = 'ok' ORDER BY RANDOM() LIMIT ?", Program.Model.Id, level, count);

            List<Question> combineQuestionLists(List<Question>[] lists)
            {
                // Shuffles the joined lists by sorting on fresh Guids, so the levels are mixed.
                return lists.SelectMany(list => list).OrderBy(question => Guid.NewGuid()).ToList();
            }

            // Degrees 1 and 3 draw 12 questions from one level; the others draw 4 or 8 from each
            // of two levels, 12 in all. Degrees outside 1 to 5 throw.
            switch (QuestProgram.Religious.Degree) {
            case 1:
                return getQuestions(0, 12);
            case 2:
                return combineQuestionLists(new[] { getQuestions(0, 4), getQuestions(2, 8) });
            case 3:
                return getQuestions(1, 12);
            case 4:
                return combineQuestionLists(new[] { getQuestions(1, 4), getQuestions(2, 8) });
            case 5:
                return combineQuestionLists(new[] { getQuestions(2, 8), getQuestions(3, 4) });
            default:
                throw new Exception();
            }
        }

        protected override void OnQuestionStarted()
        {
            base.OnQuestionStarted();

            Stopwatch.Reset();
            Stopwatch.Start();

            // Recomputes the live question score on each stopwatch change. The previous question's
            // handler is removed first, so one handler runs per tick.
            Stopwatch.PropertyChanged -= questionScoreUpdater;
            questionScoreUpdater = (o, e) =>
            {
                // If IsAnswerCorrect is null, the == false test fails, so the time-based score is
                // shown.
                if (CurrentQuestion.IsAnswerCorrect == false) {
                    QuestionScore = 0;
                }
                else {
                    // The bonus is 43 minus elapsed seconds, clamped to 0..40. At 10 s it is 33,
                    // for 93 points; at 2 s it is capped at 40, for 100; at 50 s it is 0, for 60.
                    var bonus = Math.Max(0, Math.Min(40, 43 - Stopwatch.ElapsedTime.TotalSeconds));
                    QuestionScore = 60 + bonus;
                }
            };
            Stopwatch.PropertyChanged += questionScoreUpdater;
        }

        protected override void OnQuestionStopped()
        {
            base.OnQuestionStopped();

            Stopwatch.Stop();

            // Uses the QuestionScore from the last stopwatch change, floored, so 93.7 adds 93.
            if (CurrentQuestion.IsAnswerCorrect.Value) {
                Score += Convert.ToInt32(Math.Floor(QuestionScore));
            }
            else
                QuestionScore = 0;
        }

        #endregion
    }
}
