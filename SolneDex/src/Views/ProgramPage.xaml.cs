/*
 * Builds a view model, makes it the page's binding context, and sends each button click through
 * ViewModel.DoOnceAsync. Questions opens a modal quiz for the clicked topic, Study pushes a study
 * page for it, and Done pops this page off the navigation stack.
 */
using SolneDex.ViewModels;
using ItemsControl;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramPage : ViewModelContentPage
    {
        public ProgramPage()
        {
            // Set before InitializeComponent so the XAML bindings it creates resolve against this
            // view model.
            ViewModel = new ProgramViewModel();
            BindingContext = ViewModel;

            InitializeComponent();
        }

        public ProgramViewModel ViewModel { get; }

        private async void QuestionsButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                // The button's BindingContext must be a SelectableWrapper whose Data is a
                // TopicViewModel; otherwise a cast throws.
                var topic = (TopicViewModel)((SelectableWrapper)((Button)sender).BindingContext).Data;
                var viewModel = new ReviewQuizViewModel(topic);
                var page = new QuizPage(viewModel);
                await Navigation.PushModalAsync(page);
            });
        }

        private async void StudyButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                var topic = (TopicViewModel)((SelectableWrapper)((Button)sender).BindingContext).Data;
                await Navigation.PushAsync(new StudyPage(topic));
            });
        }

        private async void DoneButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () =>
            {
                await Navigation.PopAsync();
            });
        }
    }
}
