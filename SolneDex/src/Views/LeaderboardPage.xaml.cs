/*
 * Code-behind for a leaderboard page that binds to a LeaderboardViewModel, scrolls the list to
 * whichever item the view model selects, and turns button and tap events into navigation. The page
 * listens to view model property changes only between appearing and disappearing, and all three
 * navigation handlers pass their work through the view model's DoOnceAsync.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SolneDex.ViewModels;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaderboardPage : ViewModelContentPage
	{
        public LeaderboardPage(LeaderboardViewModel viewModel)
		{
			InitializeComponent();

            ViewModel = viewModel;
            BindingContext = ViewModel;
		}

        /// <summary>
        /// Builds a fresh view model when none is supplied.
        /// </summary>
        public LeaderboardPage() : this(new LeaderboardViewModel()) { }

        public LeaderboardViewModel ViewModel { get; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and removing the handler in OnDisappearing keeps a hidden page from
            // reacting to selection changes.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.SelectedLeaderboardItem):
                    // A cleared selection leaves the scroll position unchanged.
                    if (ViewModel.SelectedLeaderboardItem != null)
                    {
                        leaderboard.ScrollTo(ViewModel.SelectedLeaderboardItem, ScrollToPosition.MakeVisible, true);
                    }
                    break;
            }
        }

        private async void EnrollmentButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                await Navigation.PushAsync(new EnrollmentPage());
            });
        }

        private async void DoneButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                await Navigation.PopAsync();
            });
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                await Navigation.PushAsync(new IdentityPage());
            });
        }
    }
}
