using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SolneDex.Models.Questions;
using SolneDex.Models.Users;
using SolneDex.ViewModels;
using Xunit;

namespace SolneDex.Tests
{
    /// <summary>The rules under the jobs: content upgrade, answers, the upload queue and the leaderboard calls.</summary>
    public class DataRuleTests
    {
        [Fact]
        public async Task PrepareKeepsAPreparedCopyAndRebuildsItWhenItsVersionIsLower()
        {
            using (new Phone())
            {
                var count = Database.QuestionsConnection.Table<Question>().Count();
                Database.QuestionsConnection.Execute("DELETE FROM questions WHERE id = 1");
                await Database.PrepareAsync();
                Assert.Equal(count - 1, Database.QuestionsConnection.Table<Question>().Count());
                Database.QuestionsConnection.Execute("UPDATE version SET database = 1");
                await Database.PrepareAsync();
                Assert.Equal(count, Database.QuestionsConnection.Table<Question>().Count());
                Assert.Equal(Database.CurrentDbVersion, Database.QuestionsConnection.Table<Models.Questions.Version>().Single().Database);
            }
        }

        [Fact]
        public void EveryQuestQuizAndReviewQuizOfTheContentHasTwelveQuestionsOfFourDistinctAnswers()
        {
            using (var phone = new Phone())
            {
                phone.AddUser("Ann");
                foreach (var program in SessionViewModel.GlobalSession.ProgramChoices)
                {
                    SessionViewModel.GlobalSession.User.SetCurrentProgram(program);
                    var quizzes = new[] { 0, 1000, 2000, 3000, 4000 }.Select(score => (QuizViewModel)new QuestQuizViewModel(new QuestProgramViewModel { Religious = new ReligiousViewModel(Sex.Male, score) }))
                        .Concat(program.Model.GetTopics().Where(topic => topic.GetIsActive()).Select(topic => { var viewModel = new TopicViewModel(topic); viewModel.Refresh(); return new ReviewQuizViewModel(viewModel); }));
                    foreach (var quiz in quizzes)
                    {
                        quiz.Refresh();
                        Assert.Equal(12, quiz.Questions.Count);
                        Assert.All(quiz.Questions, question => Assert.Equal(4, question.Answers.Select(answer => answer.Text).Distinct().Count()));
                    }
                }
            }
        }

        static QuestionViewModel Question(string where)
        {
            var question = new QuestionViewModel(Database.QuestionsConnection.Query<Question>("SELECT * FROM questions WHERE " + where).First());
            question.Refresh();
            return question;
        }

        [Fact]
        public void AnswersAreFourDistinctWithTheRightOneFromTheCategoryOrTheQuestionsOwn()
        {
            using (new Phone())
            {
                var acat = Question("ansmode = 'acat' AND acatsub = 'africa'");
                Assert.Equal(4, acat.Answers.Select(answer => answer.Text).Distinct().Count());
                var capitals = Database.QuestionsConnection.Query<Answer>("SELECT * FROM answers WHERE acat = 'capital'").Select(answer => answer.AnswerText);
                Assert.All(acat.Answers, answer => Assert.Contains(answer.Text, capitals));
                Assert.Equal(acat.Model.Answer, acat.Answers.Single(answer => answer.IsCorrect).Text);

                var custom = Question("ansmode = 'custom' AND a4 IS NULL");
                Assert.Equal(new[] { custom.Model.Answer, custom.Model.FalseAnswer1, custom.Model.FalseAnswer2, custom.Model.FalseAnswer3 }.OrderBy(text => text),
                    custom.Answers.Select(answer => answer.Text).OrderBy(text => text));
            }
        }

        [Fact]
        public void OnlyTheFirstSelectionCountsAndTheRightAnswerIsAlwaysShown()
        {
            using (new Phone())
            {
                var question = Question("ansmode = 'custom'");
                var wrong = question.Answers.First(answer => !answer.IsCorrect);
                wrong.SelectCommand.Execute(null);
                question.Answers.Single(answer => answer.IsCorrect).SelectCommand.Execute(null);
                Assert.Equal((false, true), (question.IsAnswerCorrect, question.IsAnswered));
                Assert.Equal(new bool?[] { false, true }, new[] { wrong.ShowAsCorrect, question.Answers.Single(answer => answer.IsCorrect).ShowAsCorrect });
                Assert.Equal(2, question.Answers.Count(answer => answer.ShowAsCorrect == null));
                Database.QuestionsConnection.Execute("UPDATE questions SET ansmode = 'other' WHERE id = ?", question.Model.Id);
                Assert.Throws<Exception>(() => Question("ansmode = 'other'"));
            }
        }

        [Fact]
        public async Task QueueUploadsInOrderReportsPendingOnFailureAndForgetsAGuidTheServerDoesNotKnow()
        {
            using (var phone = new Phone())
            {
                phone.AddUser("Ann");
                var user = SessionViewModel.GlobalSession.User;
                Phone.Post("{\"action\":\"request_name\",\"name\":\"Ann\",\"guid\":\"g-ann\"}");
                user.Model.QuestGuid = "g-ann";
                user.Save();
                Database.UsersConnection.Insert(new QuestScore { UserName = "Ann", ProgramId = "arithmetic", HighScore = 1234 });
                user.EnqueueProgress();
                user.EnqueueInfo();

                var port = Phone.LeaderboardPort;
                Phone.LeaderboardPort = 1;
                await QueueProcessor.Singleton.ProcessQueueAsync();
                Assert.Equal(("Pending", 2), (QueueProcessor.Singleton.StatusName, Database.UsersConnection.Table<QueueItem>().Count()));

                Phone.LeaderboardPort = port;
                await QueueProcessor.Singleton.ProcessQueueAsync();
                Assert.Equal(("Synced", 0), (QueueProcessor.Singleton.StatusName, Database.UsersConnection.Table<QueueItem>().Count()));
                Assert.Contains("\"score\":1234", Phone.Post("{\"action\":\"get_leaderboard\",\"program\":\"math\",\"rank_scheme\":\"quest\",\"filter\":null}"));

                Phone.Post("{\"action\":\"withdraw\",\"guid\":\"g-ann\"}");
                user.EnqueueInfo();
                await QueueProcessor.Singleton.ProcessQueueAsync();
                Assert.Null(Database.UsersConnection.Find<User>("Ann").QuestGuid);
                Assert.Empty(Database.UsersConnection.Table<QueueItem>().ToList());
            }
        }

        [Fact]
        public async Task LeaderboardServiceReadsEachAnswerAndFailsOnAnUnreachableServer()
        {
            using (new Phone())
            {
                Assert.Equal(LeaderboardService.RequestNameResults.Ok, await LeaderboardService.RequestName("Ann", "g-1"));
                Assert.Equal(LeaderboardService.RequestNameResults.Unavailable, await LeaderboardService.RequestName("ann", "g-2"));
                Assert.Equal(LeaderboardService.PostResults.NoSuchUser, await LeaderboardService.PostInfo("g-2", "F", "1", "2000", "A & B"));
                Assert.Equal(LeaderboardService.PostResults.Ok, await LeaderboardService.PostMedals("g-1", "math", 1500, 1, 2, 3, 4));
                var row = (await LeaderboardService.GetLeaderboard("math", true, null)).Single();
                Assert.Equal(("Ann", 1500, 1, 2, 3, 4), (row.Name, row.QuestScore, row.DiamondMedalCount, row.GoldMedalCount, row.SilverMedalCount, row.BronzeMedalCount));
                Assert.Empty(await LeaderboardService.GetLeaderboard("math", false, "Red"));
                Phone.LeaderboardPort = 1;
                await Assert.ThrowsAsync<HttpRequestException>(() => LeaderboardService.Withdraw("g-1"));
            }
        }
    }
}
