/*
 * Binds user settings to the UI. The parameterless constructor uses the session user's settings,
 * or new UserSettings(null) when no session user is set. Save writes only when the settings carry
 * a non-blank user name.
 */
using SolneDex.Models.Users;

namespace SolneDex.ViewModels
{
	public class UserSettingsViewModel : ViewModel
	{
		public UserSettingsViewModel(UserSettings model)
		{
			Model = model;
		}

		public UserSettingsViewModel()
		{
			Model = SessionViewModel.GlobalSession.User?.Model.GetSettings()
			?? new UserSettings(null);
		}

		public UserSettings Model { get; private set; }

		public double Volume
		{
			get { return Model.Volume; }
			set
			{
				// An equal value skips all of this, so setting the same volume again neither saves
				// nor plays a sound.
				if (Model.Volume != value)
				{
					Model.Volume = value;
					NotifyPropertyChanged(nameof(Volume));
					Save();
					
					if (IsReady)
					{
						SessionViewModel.GlobalSession.SetVolume(Volume);
						SessionViewModel.GlobalSession.PlaySuccess();
					}
				}
			}
		}

		public void Save()
		{
			if (!string.IsNullOrWhiteSpace(Model.UserName))
			{
				Model.InsertOrUpdate();
			}
		}
	}
}
