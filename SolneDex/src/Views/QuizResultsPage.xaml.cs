/*
 * Shows quiz results on a modal page. The view model is bound, and the page is titled with the
 * quiz topic name. Each time the page appears, it refreshes the view model and picks one reveal: a
 * medal animation when MedalPath is set, otherwise a waving flag if ShowFlag is true, otherwise
 * only the message. Every path ends by scaling in messageFrame.
 */
using FFImageLoading.Forms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuizResultsPage : ContentPage
    {
        public QuizResultsPage(ViewModels.QuizResultsViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            BindingContext = ViewModel;

            Title = $"Results - {ViewModel.Quiz.Topic.Name}";
        }

        public ViewModels.QuizResultsViewModel ViewModel { get; private set; }

        Debouncer debouncer = new Debouncer();

        async void OkButton_Clicked(object sender, EventArgs e)
        {
            await debouncer.DoOnceAsync(async () => await Navigation.PopModalAsync());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Refresh runs before MedalPath and ShowFlag are read, so the branch below uses the
            // values it leaves.
            ViewModel.Refresh();

            if (ViewModel.MedalPath is null)
            {
                if (ViewModel.ShowFlag)
                {
                    await FlagAnimation();
                }
                else
                {
                    await ShowMessage();
                }
            }
            else
            {
                await MedalAnimation();
            }
        }

        async Task MedalAnimation()
        {
            // The 250 ms spin and fade end early, so the 1000 ms bounce scale sets how long this
            // step takes.
            await Task.WhenAll(
                medalImage.RotateTo(360, 250),
                medalImage.FadeTo(1, 250),
                medalImage.ScaleTo(1, 1000, Easing.BounceOut)
                );

            await ShowMessage();

            await Task.Delay(TimeSpan.FromSeconds(2));

            // This turn is not awaited, so its 2000 ms span runs alongside the rays' 1000 ms grow
            // and 1000 ms shrink.
            raysImage.RotateTo(45, 2000);

            await Task.WhenAll(
                raysImage.ScaleTo(1, 1000, Easing.CubicOut),
                raysImage.FadeTo(0.5, 1000, Easing.CubicOut)
                );

            await Task.WhenAll(
                raysImage.ScaleTo(0, 1000, Easing.CubicIn),
                raysImage.FadeTo(0, 1000, Easing.CubicOut)
                );
        }

        async Task FlagAnimation()
        {
            // The fade is not awaited, so it overlaps the first swing.
            flagImage.FadeTo(1, 250);

            // Two passes make four 1000 ms swings, and a fifth swing returns to 0, so the message
            // scales in after about 5 seconds.
            for (var i = 0; i < 2; i++)
            {
                await flagImage.RotateTo(-45, 1000, Easing.SinInOut);
                await flagImage.RotateTo(45, 1000, Easing.SinInOut);
            }

            await flagImage.RotateTo(0, 1000, Easing.SinInOut);

            await ShowMessage();
        }

        async Task ShowMessage()
        {
            await messageFrame.ScaleTo(1, 250);
        }
    }
}
