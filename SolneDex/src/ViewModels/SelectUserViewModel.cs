/*
 * Lists stored users for a user-picker screen. Each refresh first clears the session's current
 * user, then reloads every user from the users database, sorted by user name.
 */
using System.Linq;
using Xamarin.Forms;

namespace SolneDex.ViewModels
{
	public class SelectUserViewModel : ViewModel
	{
		private System.Collections.Generic.List<SolneDex.Models.Users.User> existingUsers;

		public System.Collections.Generic.List<SolneDex.Models.Users.User> ExistingUsers
		{
			get { return existingUsers; }
			set
			{
				existingUsers = value;
				NotifyPropertyChanged(nameof(ExistingUsers));
				// This derives the empty-state flag from the new list. For example, an empty users
				// table gives false.
				AreAnyUsers = existingUsers.Count > 0;
			}
		}

		private bool areAnyUsers;

		public bool AreAnyUsers
		{
			get { return areAnyUsers; }
			set
			{
				areAnyUsers = value;
				NotifyPropertyChanged(nameof(AreAnyUsers));
			}
		}

		protected override void OnRefreshing(bool isInitializing)
		{
			base.OnRefreshing(isInitializing);

			// Force reset User
			SessionViewModel.GlobalSession.User = null;

			// This runs after the session user is cleared, so the list is rebuilt with no user
			// selected.
			RegenerateUsers();
		}

		private void RegenerateUsers()
		{
            ExistingUsers =
				Database.UsersConnection
                .Table<SolneDex.Models.Users.User>()
				.OrderBy(user => user.UserName)
                .ToList();
        }
	}
}
