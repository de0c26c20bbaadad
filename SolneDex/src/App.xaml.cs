/*
 * Shows a loading screen while the app starts, then prepares the database and refreshes the global
 * session. Once both succeed, it replaces the main page with a master-detail shell: a menu, plus a
 * navigation stack that opens on user selection. SetNavigationDetail later swaps the shell's
 * detail page.
 */
using System;
using SolneDex.ViewModels;
using SolneDex.Views;
using Xamarin.Forms;

namespace SolneDex
{
    public partial class App : Application
    {
        public static MasterDetailPage MasterDetailPage { get; private set; }

        /// <summary>
        /// Only usable after OnStart has assigned MasterDetailPage; before that the property is
        /// null.
        /// </summary>
        public static void SetNavigationDetail(Page page)
        {
            // Each call starts a fresh navigation stack rather than pushing onto the current one.
            MasterDetailPage.Detail = new NavigationPage(page);
            // Hides the menu so the new detail page is visible.
            MasterDetailPage.IsPresented = false;
        }

        public App()
        {
            InitializeComponent();

            var loadingLabel = new Label
            {
                Text = "Loading",
                HorizontalOptions = LayoutOptions.Center
            };

            var indicator = new ActivityIndicator
            {
                IsRunning = true,
                VerticalOptions = LayoutOptions.Center
            };

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            layout.Children.Add(loadingLabel);
            layout.Children.Add(indicator);

            // Placeholder shown until OnStart replaces MainPage.
            MainPage = new ContentPage { Content = layout };
        }

        protected override async void OnStart()
        {
            try
            {
                await Database.PrepareAsync();
                SessionViewModel.GlobalSession.Refresh();

                MasterDetailPage = new MasterDetailPage
                {
                    Master = new MenuPage(),
                    Detail = new NavigationPage(new SelectUserPage(new SelectUserViewModel()))
                };
                MainPage = MasterDetailPage;
            }
            catch (Exception ex)
            {
                // If startup fails, the full exception text is shown in red instead of the shell.
                MainPage = new ContentPage
                {
                    Title = "Exception during App.OnStart",
                    Content = new Label
                    {
                        Text = ex.ToString(),
                        TextColor = Color.Red
                    }
                };
            }
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
