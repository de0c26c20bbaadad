/*
 * Shows a quiz modally, bound to a review quiz view model that it refreshes on each appearance,
 * showing an alert and closing if that throws. When the view model raises QuizFinished, the quiz
 * is replaced by a results page built from the same view model.
 */
using SolneDex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuizPage : ContentPage
	{
        public QuizPage (ReviewQuizViewModel viewModel)
		{
			InitializeComponent ();

            ViewModel = viewModel;
            BindingContext = ViewModel;
            ViewModel.QuizFinished += ViewModel_QuizFinished;
        }

        public ReviewQuizViewModel ViewModel { get; private set; }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Runs on every appearance, so returning to this page regenerates the quiz.
                ViewModel.Refresh();
            }
            catch (Exception e)
            {
                await DisplayAlert("Failed to Generate Quiz", e.Message, "OK");
                await Navigation.PopModalAsync();
            }
        }

        private async void QuitButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void ViewModel_QuizFinished(object sender, EventArgs e)
        {
            var resultsPage = new QuizResultsPage(new QuizResultsViewModel(ViewModel));

            // Pop this modal before pushing results through the main page, so the results replace
            // the quiz rather than stacking above it.
            await Navigation.PopModalAsync(animated: false);
            await Application.Current.MainPage.Navigation.PushModalAsync(resultsPage, animated: false);
        }
    }
}
