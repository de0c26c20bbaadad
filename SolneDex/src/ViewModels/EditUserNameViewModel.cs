/*
 * Lets a user's name be edited: OnRefreshing copies the stored name into EditableName, and Save
 * runs Validate to check the edited name and write it onto Model. If the name changed, Save then
 * moves every row keyed by the old name to the new one before the base save runs. Validate is
 * virtual, and IdentityViewModel extends it by calling it first, so its own checks run only after
 * the name has passed.
 */
using SolneDex.Models.Users;
using SolneDex.ViewModels.Base;
using System;

namespace SolneDex.ViewModels
{
    public class EditUserNameViewModel : BaseUserViewModel
    {
        private string editableName;
        /// <summary>
        /// True when the model has a non-blank QuestGuid; it is set only from Model, in
        /// OnRefreshing.
        /// </summary>
        bool isEnrolled;

        public EditUserNameViewModel(User model) : base(model)
        { }
        
        #region Bound Properties

        public string EditableName {
            get => editableName;
            set {
                editableName = value;
                NotifyPropertyChanged(nameof(EditableName));
            }
        }
        public bool IsEnrolled {
            get => isEnrolled;
            set {
                isEnrolled = value;
                NotifyPropertyChanged(nameof(IsEnrolled));
            }
        }

        #endregion

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing) {
            base.OnRefreshing(isInitializing);

            EditableName = Model.UserName;
            IsEnrolled = !string.IsNullOrWhiteSpace(Model.QuestGuid);
        }

        public override void Save()
        {
            // Captured before Validate, which may overwrite Model.UserName with the trimmed new
            // name; the rename below compares against this value.
            var oldUserName = Model.UserName;
            try {
                Validate();
            }
            catch {
                // A failed check must not leave the new name on Model, or the next save would
                // see no rename and the rows under the old name would be left behind.
                Model.UserName = oldUserName;
                throw;
            }
            // Renames only when Validate changed the name. Each table is matched on the old name
            // exactly, so with old "Ann" and new "ann" every row stored under "Ann" moves to
            // "ann".
            if (oldUserName != Model.UserName) {
                Database.UsersConnection.Execute("UPDATE users SET username = ? WHERE username = ?", Model.UserName, oldUserName);
                Database.UsersConnection.Execute("UPDATE user_settings SET username = ? WHERE username = ?", Model.UserName, oldUserName);
                Database.UsersConnection.Execute("UPDATE score_sets SET username = ? WHERE username = ?", Model.UserName, oldUserName);
                Database.UsersConnection.Execute("UPDATE quest_scores SET username = ? WHERE username = ?", Model.UserName, oldUserName);
            }

            base.Save();
            // Reloads EditableName and IsEnrolled from the saved Model, so the field shows the
            // trimmed name.
            Refresh();
        }

        protected virtual void Validate()
        {
            if (string.IsNullOrWhiteSpace(EditableName))
                throw new Exception("User Name cannot be empty.");

            var trimmedUserName = EditableName.Trim();

            // The match ignores case, so "ann" and "Ann" count as the same name. The user's own row
            // is left out, so a change of case alone is allowed.
            bool doesUserNameExist()
            {
                var lowercaseUserName = trimmedUserName.ToLowerInvariant();
                var ownUserName = Model.UserName;
                return Database.UsersConnection.Table<User>().Where(user => user.UserName.ToLower() == lowercaseUserName && user.UserName != ownUserName).FirstOrDefault() != null;
            }

            // Length is counted after trimming, so 22 characters with one space at each end pass
            // as 20.
            if (trimmedUserName.Length > 20)
                throw new Exception("User Name must not be longer than 20 characters.");

            // When the trimmed text equals the current name, no lookup runs and Model is left as
            // it is.
            if (trimmedUserName != Model.UserName) {
                if (doesUserNameExist())
                    throw new Exception("User Name \"" + trimmedUserName + "\" is already taken on this device. Please choose a different name.");
                Model.UserName = trimmedUserName;
            }
        }

        #endregion
    }
}
