/*
 * Shows a quiz's results page and, when it appears, plays celebration animations chosen by the
 * view model's flags before revealing the message frame. A new religious result plays the
 * high-score animation and then the religious one. A new high score alone plays only the
 * high-score animation. Either case starts after a one-second pause. The Done button closes the
 * modal page through a debouncer.
 */
using FFImageLoading.Forms;
using SolneDex.ViewModels;
using ItemsControl;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestQuizResultsPage : ContentPage
    {
        private Debouncer debouncer = new Debouncer();

        public QuestQuizResultsPage(QuestQuizResultsViewModel viewModel)
        {
            InitializeComponent();

            this.ViewModel = viewModel;

            BindingContext = ViewModel;
        }

        public QuestQuizResultsViewModel ViewModel { get; }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Refresh runs before the flags are read, since both branches below depend on them.
            this.ViewModel.Refresh();

            if (this.ViewModel.IsNewReligious)
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                await AnimateHighScoreAsync();
                await AnimateReligiousAsync();
            }
            else if (this.ViewModel.IsNewHighScore)
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                await AnimateHighScoreAsync();
            }

            // The message frame scales and fades in over 250 ms only after any celebration has
            // finished.
            await Task.WhenAll(
                messageFrame.ScaleTo(1, 250),
                messageFrame.FadeTo(1, 250));
        }

        private async void DoneButton_Clicked(object sender, EventArgs e)
        {
            await debouncer.DoOnceAsync(async () =>
            {
                await Navigation.PopModalAsync();
            });
        }

        private async Task AnimateHighScoreAsync()
        {
            // The old and new values cross-fade over 2000 ms, the same length as the rays
            // animation, so all three end together.
            await Task.WhenAll(
                AnimateRaysImageAsync(highScoreRaysImage),
                oldHighScore.FadeTo(0, 2000),
                newHighScore.FadeTo(1, 2000));
        }

        private async Task AnimateReligiousAsync()
        {
            await Task.WhenAll(
                AnimateRaysImageAsync(religiousRaysImage),
                oldReligiousControl.FadeTo(0, 2000),
                newReligiousControl.FadeTo(1, 2000));
        }

        internal static async Task AnimateRaysImageAsync(CachedImage raysImage)
        {
            // The 2000 ms rotation to 45 degrees matches the two 1000 ms phases of the pulse run
            // in sequence.
            await Task.WhenAll(
                raysImage.RotateTo(45, 2000),
                AnimateRaysAsync());

            async Task AnimateRaysAsync()
            {
                await Task.WhenAll(
                    raysImage.ScaleTo(2, 1000, easing: Xamarin.Forms.Easing.CubicOut),
                    raysImage.FadeTo(0.5, 1000, easing: Xamarin.Forms.Easing.CubicOut));

                // The pulse first eases out to double size and half opacity, then eases in to zero
                // size and opacity, leaving the rays hidden.
                await Task.WhenAll(
                    raysImage.ScaleTo(0, 1000, easing: Xamarin.Forms.Easing.CubicIn),
                    raysImage.FadeTo(0, 1000, easing: Xamarin.Forms.Easing.CubicIn));
            }
        }
    }
}
