/*
 * Code-behind for a user identity page: the page binds to an IdentityViewModel, while its settings
 * frame binds to a separate UserSettingsViewModel that is refreshed on appearing and set not ready
 * on disappearing. Done saves the identity; a new user also gets settings saved under the same
 * name before the detail switches to QuestProgramPage, otherwise the page pops.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolneDex.ViewModels;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IdentityPage : ViewModelContentPage
    {
        public IdentityViewModel ViewModel { get; }
		public UserSettingsViewModel UserSettingsViewModel { get; }

		public IdentityPage ()
		{
			ViewModel = new IdentityViewModel();
            // Set before InitializeComponent, so the XAML's bindings see the identity view model
            // from the start.
            BindingContext = ViewModel;

            InitializeComponent ();

			UserSettingsViewModel = new UserSettingsViewModel();
			// settingsFrame exists only after InitializeComponent; this overrides the page's
			// context for that frame.
			settingsFrame.BindingContext = UserSettingsViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

			UserSettingsViewModel.Refresh();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			UserSettingsViewModel.IsReady = false;
		}

        async void DoneButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                try
                {
                    ViewModel.Save();

					if (ViewModel.IsNewUser)
					{
						// If the user is new, its defaults need to be recorded now so it can become the new user without
						// re-entering their name.
						UserSettingsViewModel.Model.UserName = ViewModel.Model.UserName;
						UserSettingsViewModel.Save();
						App.SetNavigationDetail(new QuestProgramPage());
					}
					else
					{
						await Navigation.PopAsync();
					}
				}
                catch (Exception ex)
                {
                    await DisplayAlert("Unable to Save User", ex.Message, "OK");
                    // Restored after the alert so the failed save leaves the view model ready
                    // again.
                    ViewModel.IsReady = true;
                }
            });
        }
    }
}
