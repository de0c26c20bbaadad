using System.Linq;
using SolneDex.Models.Questions;

namespace SolneDex.ViewModels
{
    public class BasicTopicViewModel : ViewModel
    {
        public BasicTopicViewModel(Topic model)
        {
            Model = model;
            var userName = SessionViewModel.GlobalSession.User.Model.UserName;
            // Kept for the life of the view model, so a quiz that adds a score updates the medals
            // already bound to it.
            var scoreSet = Models.Users.ScoreSet.GetAll(userName, model.ProgramId).FirstOrDefault(set => set.TopicId == model.Id)
                ?? new Models.Users.ScoreSet { UserName = userName, ProgramId = model.ProgramId, TopicId = model.Id };
            ScoreSet = new ScoreSetViewModel(scoreSet);
        }

        public Topic Model { get; }

        public ScoreSetViewModel ScoreSet { get; }
    }
}
