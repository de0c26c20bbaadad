/*
 * Shows programs for the user to pick by tapping, passes each pick to the view model, and closes
 * the page when Done is pressed. Both constructors set up the XAML first, then bind it to the view
 * model.
 */
using System;
using SolneDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectProgramPage : ViewModelContentPage
    {
        public SelectProgramPage() : this(new SelectProgramViewModel())
        {
        }

        public SelectProgramPage(SelectProgramViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;
            BindingContext = ViewModel;
        }

        public SelectProgramViewModel ViewModel { get; }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tapped view's binding context must be a SelectableWrapper whose Data is a
            // ProgramPreviewViewModel, otherwise these casts throw.
            var program = (ProgramPreviewViewModel) ((ItemsControl.SelectableWrapper) ((View) sender).BindingContext).Data;
            ViewModel.SelectProgram(program);
        }

        async void DoneButton_Clicked(object sender, EventArgs e)
        {
            await ViewModel.DoOnceAsync(async () => { await Navigation.PopAsync(); });
        }
    }
}
