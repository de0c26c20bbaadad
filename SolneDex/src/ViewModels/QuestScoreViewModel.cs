/*
 * Wraps a quest score record so its high and last scores can be set and saved; both properties
 * write straight to the model, and Save persists it with InsertOrUpdate.
 */
using SolneDex.Models.Users;

namespace SolneDex.ViewModels
{
    public class QuestScoreViewModel : ViewModel
    {
        public QuestScoreViewModel(QuestScore model)
        {
            Model = model;
        }

        public QuestScore Model { get; }

        public int HighScore {
            get => Model.HighScore;
            set => Model.HighScore = value;
        }

        public int LastScore {
            get => Model.LastScore;
            set => Model.LastScore = value;
        }

        public void Save() => Model.InsertOrUpdate();
    }
}
