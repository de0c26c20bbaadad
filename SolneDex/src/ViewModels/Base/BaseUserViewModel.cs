using SolneDex.Models.Users;

namespace SolneDex.ViewModels.Base
{
    public class BaseUserViewModel : ViewModel
    {
        public BaseUserViewModel(User model)
        {
            Model = model;
        }

        public User Model { get; }

        public virtual void Save()
        {
            Model.InsertOrUpdate();
        }
    }
}
