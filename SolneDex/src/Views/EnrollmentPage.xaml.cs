/*
 * Binds the page to the current session's user view model, runs enroll or withdraw through
 * DoOnceAsync, reports success or the exception message in an alert, and leaves the page on Done.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SolneDex.ViewModels;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnrollmentPage : ViewModelContentPage
    {
		public EnrollmentPage()
		{
			InitializeComponent();

			ViewModel = SessionViewModel.GlobalSession.User;
			// XAML bindings resolve against the same object the click handlers call.
			BindingContext = ViewModel;
		}

		public UserViewModel ViewModel { get; }

        async void EnrollButton_Clicked(object sender, EventArgs e)
        {
			await ViewModel.DoOnceAsync(async () =>
			{
				try
				{
					await ViewModel.Enroll();
					await DisplayAlert("Success", "You are now enrolled in the leaderboard.", "OK");
				}
				catch (Exception ex)
				{
					await DisplayAlert("Unable to Enroll", ex.Message, "OK");
				}
				finally
				{
					// Runs after success or failure, so IsReady is set even when Enroll throws.
					ViewModel.IsReady = true;
				}
			});
		}

        async void WithdrawButton_Clicked(object sender, EventArgs e)
        {
			await ViewModel.DoOnceAsync(async () =>
			{
				try
				{
					await ViewModel.Withdraw();
					await DisplayAlert("Success", "You have withdrawn from the leaderboard.", "OK");
				}
				catch (Exception ex)
				{
					await DisplayAlert("Unable to Withdraw", ex.Message, "OK");
				}
				finally
				{
					// Set whether Withdraw succeeds or throws.
					ViewModel.IsReady = true;
				}
			});
		}

        async void DoneButton_Clicked(object sender, EventArgs e)
        {
			await ViewModel.DoOnceAsync(async () =>
			{
                // Removes this page from the navigation stack.
                await Navigation.PopAsync();
			});
		}
    }
}
