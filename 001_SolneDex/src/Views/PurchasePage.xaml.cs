#pragma warning disable 1591

namespace SolneDex.Views
{
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class PurchasePage : global::Xamarin.Forms.ContentPage
	{
		public PurchasePage()
		{
			// Builds the XAML layout; child views exist only after this call.
			InitializeComponent();
		}

		public global::SolneDex.ViewModels.PurchaseViewModel ViewModel { get; } = new global::SolneDex.ViewModels.PurchaseViewModel();

		void PurchaseButton_Clicked(object sender, global::System.EventArgs e)
		{
			ViewModel.GetPurchasesButton_Clicked(sender, e);
		}
	}
}
