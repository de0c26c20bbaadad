/*
 * Base page that refreshes a ViewModel binding context each time the page appears and clears its
 * IsReady flag when it disappears; other binding contexts are left alone.
 */
using SolneDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
    public class ViewModelContentPage : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is ViewModel viewModel)
            {
                viewModel.Refresh();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is ViewModel viewModel)
            {
                viewModel.IsReady = false;
            }
        }
    }
}
