using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SolneDex.Models;
using SolneDex.ViewModels;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteUserPage : ViewModelContentPage
    {
        public DeleteUserViewModel ViewModel { get; private set; }

        public DeleteUserPage(DeleteUserViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reload the list each time the page shows, so it matches the stored profiles.
            ViewModel.Refresh();
        }

        async void DeleteUserButton_Clicked(object sender, System.EventArgs e)
        {
            // A non-blank QuestGuid means the profile is enrolled in the online leaderboard, so
            // deletion is refused and no confirmation is offered.
            if (!string.IsNullOrWhiteSpace(ViewModel.SelectedUser.QuestGuid))
            {
                await DisplayAlert("Unable to Delete User", "User " + ViewModel.SelectedUser.UserName +
                                                        " is enrolled in the online leaderboard. Widhdraw the user " +
                                                        "first before deleting.",
                                                        "OK");
            }
            else if (await DisplayAlert("Confirm Delete", "Are you sure you want to permanently delete "
                                                          + "user " + ViewModel.SelectedUser.UserName + "?",
                                              "Delete",
                                              "Cancel"))
            {
                // Read the name before deleting, since SelectedUser may no longer refer to this
                // user after DeleteSelectedUser.
                string userName = ViewModel.SelectedUser.UserName;
                ViewModel.DeleteSelectedUser();

                await DisplayAlert("Delete Success", "User " + userName + " was deleted.", "OK");   

                // With no profiles left there is nothing to pick, so the page closes itself.
                if (ViewModel.ExistingUsers.Count == 0)
                {
                    await ViewModel.DoOnceAsync(async () => await Navigation.PopAsync());
                }
            }
        }

        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () => await Navigation.PopAsync());
        }
    }
}
