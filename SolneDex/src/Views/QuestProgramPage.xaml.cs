/*
 * Shows a quest's menu page, titled from the global session's quest name and bound to a fresh
 * QuestProgramViewModel. Each of three button handlers wraps its navigation in the view model's
 * DoOnceAsync: the quiz opens modally, while study and leaderboard pages are pushed onto the
 * navigation stack.
 */
using System;

using SolneDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QuestProgramPage : ViewModelContentPage
    {
        public QuestProgramPage()
        {
            ViewModel = new QuestProgramViewModel();
            // Set before InitializeComponent so XAML bindings resolve against this view model when
            // loaded.
            BindingContext = ViewModel;
            // Read once at construction; later session changes do not retitle the page.
            Title = SessionViewModel.GlobalSession.QuestName;
            InitializeComponent();
        }

        public QuestProgramViewModel ViewModel { get; }

        async void PlayQuestButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                // The quiz view model is built from this page's view model.
                var questQuizPage = new QuestQuizPage(new QuestQuizViewModel(ViewModel));
                // Modal, unlike the stacked pushes below, so no back navigation to this page.
                await Navigation.PushModalAsync(questQuizPage);
            });
        }

        async void StudyAndReviewButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                var programPage = new ProgramPage();
                await Navigation.PushAsync(programPage);
            });
        }

        async void LeaderboardButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                var leaderboardPage = new LeaderboardPage();
                await Navigation.PushAsync(leaderboardPage);
            });
        }
    }
}
