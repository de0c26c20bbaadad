/*
 * Code-behind for a user-selection page: tapping a user makes it the global session's user and
 * shows the quest program page, while two other buttons push pages for adding or deleting a user.
 * Each handler runs its work through the view model's DoOnce or DoOnceAsync.
 */
using System;
using System.Linq;
using SolneDex.Models.Questions;
using SolneDex.Models.Users;
using SolneDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectUserPage : ViewModelContentPage
    {
        public SelectUserViewModel ViewModel { get; }

        public SelectUserPage(SelectUserViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;
            this.BindingContext = ViewModel;
        }

        private void UserButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.DoOnce(() =>
            {
                // The tapped control's BindingContext is taken to be its User item; the cast
                // throws if it is anything else.
                var user = (User)((BindableObject)sender).BindingContext;
                // A user without an active program gets the first stored program and is saved;
                // First throws when no programs exist.
                if (user.GetActiveProgram() == null)
                {
                    user.ActiveProgram = Program.GetAll().First().Id;
                    user.InsertOrUpdate();
                }
                SessionViewModel.GlobalSession.User = new UserViewModel(user);
                SessionViewModel.GlobalSession.User.Refresh();
                // The session's volume comes from this user's own settings.
                SessionViewModel.GlobalSession.SetVolume(user.GetSettings().Volume);
                App.SetNavigationDetail(new QuestProgramPage());
            });
        }

        private async void AddUserButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                await Navigation.PushAsync(new IdentityPage());
            });
        }

        private async void DeleteUserButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                await Navigation.PushAsync(new DeleteUserPage(new DeleteUserViewModel()));
            });
        }
    }
}
