/*
 * Summarises a finished quest quiz. It compares the score with the previous level's score to
 * decide between level up, new high score or neither, and picks the header, message and background
 * image to match. On the first refresh it saves the score pair for the user and program, and
 * queues progress only when the high score rose.
 */
using System;

namespace SolneDex.ViewModels
{
    public class QuestQuizResultsViewModel : ViewModel
    {
        public QuestQuizResultsViewModel(QuestQuizViewModel quiz)
        {
            Quiz = quiz;
            Score = Quiz.Score;
            OldReligious = quiz.QuestProgram.Religious;
            // The kept score never drops: an old score of 500 with a quiz score of 450 keeps 500,
            // so IsNewHighScore is false.
            NewReligious = new ReligiousViewModel(OldReligious.Sex, Math.Max(Score, OldReligious.Score));
            IsNewHighScore = NewReligious.Score > OldReligious.Score;
            IsNewReligious = NewReligious.Degree > OldReligious.Degree;

            BackgroundImagePath = "f_result_quest_";
            BackgroundImagePath += NewReligious.Sex == ViewModels.Sex.Male ? "m_" : "f_";
            // Level up takes precedence over a new high score when both hold.
            if (IsNewReligious) {
                MessageHeader = "Level Up";
                MessageBody = "Congratulations! You have reached the next level.";
                BackgroundImagePath += "a";
            }
            else if (IsNewHighScore) {
                MessageHeader = "New High Score";
                MessageBody = "You are getting closer to the next level.";
                BackgroundImagePath += "b";
            }
            else {
                MessageHeader = "Keep Trying";
                MessageBody = "No effort is ever wasted.";
                BackgroundImagePath += "c";
            }

            // A male level up yields "f_result_quest_m_a.jpg".
            BackgroundImagePath += ".jpg";
        }

        #region Bound Properties (all read-only)

        public QuestQuizViewModel Quiz { get; }
        public int Score { get; }
        public ReligiousViewModel OldReligious { get; }
        public ReligiousViewModel NewReligious { get; }
        public bool IsNewHighScore { get; }
        public bool IsNewReligious { get; }
        public string BackgroundImagePath { get; }
        public string MessageHeader { get; }
        public string MessageBody { get; }

        #endregion

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            // Only on the first refresh, so later refreshes do not save or queue again.
            if (isInitializing) {
                var score = new QuestScoreViewModel(SolneDex.Models.Users.QuestScore.GetFirstOrNew(SessionViewModel.GlobalSession.User.Model.UserName, Quiz.Program.Model.Id)) { HighScore = NewReligious.Score, LastScore = Score };
                score.Save();
                SessionViewModel.GlobalSession.User.Refresh();

                if (IsNewHighScore)
                    SessionViewModel.GlobalSession.User.EnqueueProgress();
            }
        }
        #endregion
    }
}
