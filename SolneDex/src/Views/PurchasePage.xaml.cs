/*
 * Xamarin.Forms page that forwards its purchase button clicks to its own PurchaseViewModel,
 * created along with the page.
 */
using System;
using SolneDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchasePage : ContentPage
	{
		public PurchasePage()
		{
			InitializeComponent();
		}

		public PurchaseViewModel ViewModel { get; } = new PurchaseViewModel();

		void PurchaseButton_Clicked(object sender, EventArgs e)
		{
			// The original sender and event args pass through unchanged.
			ViewModel.GetPurchasesButton_Clicked(sender, e);
		}
	}
}
