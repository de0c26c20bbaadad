/*
 * Runs a quiz as a modal page. On appearing, it refreshes the view model and starts a timer of
 * about 10 ms that updates the stopwatch until the page disappears. If the refresh throws, an
 * alert shows the message and the modal closes. QuizFinished swaps this modal for a results page
 * built on the same view model.
 */
using SolneDex.Models;
using SolneDex.ViewModels;
using System;
using System.Diagnostics;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestQuizPage : ContentPage
    {
        public QuestQuizPage(QuestQuizViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;
            BindingContext = ViewModel;

            ViewModel.QuizFinished += ViewModel_QuizFinished;
        }

        public QuestQuizViewModel ViewModel { get; private set; }

        private volatile bool hasAppeared;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                ViewModel.Refresh();

                hasAppeared = true;

                // The callback's return value keeps the timer running, so clearing hasAppeared in
                // OnDisappearing stops it at the next tick.
                Device.StartTimer(TimeSpan.FromSeconds(0.01), () =>
                {
                    ViewModel.Stopwatch.UpdateElapsedTime();

                    return hasAppeared;
                });
            }
            catch(Exception e)
            {
                await DisplayAlert("Failed to Generate Quiz", e.Message, "OK");
                await Navigation.PopModalAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            hasAppeared = false;
        }

        private async void QuitButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void ViewModel_QuizFinished(object sender, EventArgs e)
        {
            QuestQuizResultsPage resultsPage = new QuestQuizResultsPage(new QuestQuizResultsViewModel(ViewModel));

            // Pop the quiz without animation, then push the results onto the main page's
            // navigation so they replace the quiz rather than stack above it.
            await Navigation.PopModalAsync(false);
            await App.Current.MainPage.Navigation.PushModalAsync(resultsPage, false);
        }
    }
}
