/*
 * Runs the app's side menu: each button hides the menu and changes what the detail pane shows,
 * while the page binds to the shared global session. Most handlers pop the detail stack to its
 * root, then push one page, so that stack holds at most the root plus the chosen page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SolneDex.ViewModels;

namespace SolneDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : ContentPage
	{
		public MenuPage()
		{
			InitializeComponent();
			// Log-out changes this same shared session object.
			BindingContext = SessionViewModel.GlobalSession;
		}

		async void IdentityButton_Clicked(object sender, EventArgs e)
		{
			await App.MasterDetailPage.Detail.Navigation.PopToRootAsync();
			App.MasterDetailPage.IsPresented = false;
			await App.MasterDetailPage.Detail.Navigation.PushAsync(new IdentityPage());
		}

		void LogOutButton_Clicked(object sender, EventArgs e)
		{
			// Clearing the user comes before the detail pane is replaced with the user picker.
			SessionViewModel.GlobalSession.User = null;
			App.MasterDetailPage.IsPresented = false;
			App.SetNavigationDetail(new SelectUserPage(new SelectUserViewModel()));
		}

		async void SelectProgramButton_Clicked(object sender, EventArgs e)
		{
			App.MasterDetailPage.IsPresented = false;
			// There is no pop first, so this page stacks on top of whatever page is current.
			await App.MasterDetailPage.Detail.Navigation.PushAsync(new SelectProgramPage());
		}

		async void QuestProgramButton_Clicked(object sender, EventArgs e)
		{
			App.MasterDetailPage.IsPresented = false;
			// Only pops; the destination is whatever page is the detail stack's root.
			await App.MasterDetailPage.Detail.Navigation.PopToRootAsync();
		}

		async void KnowledgeMedalsButton_Clicked(object sender, EventArgs e)
		{
			await App.MasterDetailPage.Detail.Navigation.PopToRootAsync();
			App.MasterDetailPage.IsPresented = false;
			await App.MasterDetailPage.Detail.Navigation.PushAsync(new ProgramPage());
		}

		async void ShareProgressButton_Clicked(object sender, EventArgs e)
		{
			await App.MasterDetailPage.Detail.Navigation.PopToRootAsync();
			App.MasterDetailPage.IsPresented = false;
			await App.MasterDetailPage.Detail.Navigation.PushAsync(new ShareProgressPage(new ShareProgressViewModel()));
		}

		async void LeaderboardButton_Clicked(object sender, EventArgs e)
		{
			await App.MasterDetailPage.Detail.Navigation.PopToRootAsync();
			App.MasterDetailPage.IsPresented = false;
			await App.MasterDetailPage.Detail.Navigation.PushAsync(new LeaderboardPage());
		}

		async void AboutButton_Clicked(object sender, EventArgs e)
		{
			await App.MasterDetailPage.Detail.Navigation.PopToRootAsync();
			App.MasterDetailPage.IsPresented = false;
			await App.MasterDetailPage.Detail.Navigation.PushAsync(new AboutPage());
		}

		async void PurchaseButton_Clicked(object sender, EventArgs e)
		{
			App.MasterDetailPage.IsPresented = false;
			// A modal sits above the detail stack, so the current page underneath is kept.
			await App.MasterDetailPage.Detail.Navigation.PushModalAsync(new PurchasePage());
		}
	}
}
