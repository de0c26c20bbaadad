using System.Collections.Generic;
using System.Linq;
using SolneDex.Models.Users;

namespace SolneDex.ViewModels
{
    public class DeleteUserViewModel : ViewModel
    {
        private List<User> existingUsers;
        private User selectedUser;

        #region Bound Properties

        public List<User> ExistingUsers {
            get => existingUsers;
            set {
                existingUsers = value;
                NotifyPropertyChanged(nameof(ExistingUsers));
            }
        }

        public User SelectedUser {
            get => selectedUser;
            set {
                selectedUser = value;
                NotifyPropertyChanged(nameof(SelectedUser));
            }
        }

        #endregion

        /// <summary>
        /// Removes the user's rows from every table keyed by the user name, then reloads the list.
        /// </summary>
        public void DeleteSelectedUser()
        {
            var userName = SelectedUser.UserName;
            Database.UsersConnection.Execute("DELETE FROM users WHERE username = ?", userName);
            Database.UsersConnection.Execute("DELETE FROM user_settings WHERE username = ?", userName);
            Database.UsersConnection.Execute("DELETE FROM score_sets WHERE username = ?", userName);
            Database.UsersConnection.Execute("DELETE FROM quest_scores WHERE username = ?", userName);
            Refresh();
        }

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            SelectedUser = null;
            ExistingUsers = Database.UsersConnection.Table<User>().OrderBy(user => user.UserName).ToList();
        }

        #endregion
    }
}
