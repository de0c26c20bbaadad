using SolneDex.Models.Questions;

namespace SolneDex.ViewModels
{
    public class BasicProgramViewModel : ViewModel
    {
        public BasicProgramViewModel(Program model)
        {
            Model = model;
        }

        public Program Model { get; }

        public string Name => Model.Name;
    }
}
