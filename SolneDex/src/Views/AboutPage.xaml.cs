/*
 * Code-behind for an About page: it loads compiled XAML, then binds the page to a new
 * AboutViewModel.
 */
using FFImageLoading.Forms;
using SolneDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
	[XamlCompilation ( XamlCompilationOptions.Compile )]
	public partial class AboutPage : ViewModelContentPage
	{
		public AboutPage ()
		{
			InitializeComponent ();

			ViewModel = new AboutViewModel ();
			// The page's XAML bindings resolve against this view model.
			BindingContext = ViewModel;
		}

		public AboutViewModel ViewModel { get; private set; }
	}
}
