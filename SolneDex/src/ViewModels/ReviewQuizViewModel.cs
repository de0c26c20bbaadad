/*
 * Quiz for a single topic, titled and given a background image from that topic. It draws up to 12
 * random questions from the current program and topic whose level is at most the topic's level,
 * and it records each attempt on the topic's score set.
 */
namespace SolneDex.ViewModels
{
    using System.Collections.Generic;
    using SolneDex.Models.Questions;
    using Xamarin.Forms;

    public class ReviewQuizViewModel : QuizViewModel
    {
        public ReviewQuizViewModel(TopicViewModel topic)
        {
            this.Topic = topic;
            this.Title = "Quiz - " + this.Topic.Name;
            this.BackgroundImageSource = this.Topic.LargeImageSource;
        }

        public TopicViewModel Topic { get; private set; }

        protected override List<Question> GetQuestionModels()
        {
            return Database.QuestionsConnection.Query<Question>(
                    "SELECT * FROM questions WHERE program_id = ? AND topic_id = ? AND level <= ? ORDER BY RANDOM() LIMIT ?",
                    Program.Model.Id,
                    Topic.Model.Id,
                    Topic.Level,
                    12);
        }

        protected override void RecordAttempt()
        {
            this.Topic.ScoreSet.MakeAttempt();
        }
    }
}
