/*
 * Page bound to a progress view model whose share button emails a generated progress report
 * through the platform email sender, showing an alert if either step fails.
 */
using System;
using SolneDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ShareProgressPage : ViewModelContentPage
	{
		public ShareProgressViewModel ViewModel { get; private set; }

		/// <summary>
		/// The view model is stored and set as the binding context after the XAML loads.
		/// </summary>
		public ShareProgressPage (ShareProgressViewModel viewModel)
		{
			InitializeComponent ();

			//set data view
			ViewModel = viewModel;

			//bind data to page view
			BindingContext = ViewModel;
		}

        async void ShareButton_Clicked(object sender, EventArgs e)
        {
            // Built outside both try blocks, so exceptions here reach neither alert.
            string progressSubject = SessionViewModel.GlobalSession.User.Name + " SolneDex Progress";
            try
            {
                string progressBody = MachineProgressReportGenerator.GenerateReport();

                try
                {
                    await DependencyService.Get<IEmailSender>().SendEmail(progressSubject, progressBody);
                }
                catch(Exception ex)
                {
                    // The inner catch gives send failures their own alert title, apart from report
                    // generation failures.
                    await DisplayAlert("Failed to Send Email", ex.Message, "OK");
                }
            }
            catch(Exception ex)
            {
                await DisplayAlert("Failed to generate progress", ex.Message, "OK");
            }
            
        }
	}
}
