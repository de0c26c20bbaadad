using SolneDex.ViewModels;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolneDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StudyPage : ContentPage
    {
        /// <summary>
        /// One debouncer guards back and forward, whether from the buttons or the hardware key, so
        /// only one navigation starts until Navigated resets it.
        /// </summary>
        Debouncer debouncer = new Debouncer();
        public StudyPage(TopicViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            webView.Navigating += WebView_Navigating;
            webView.Navigated += WebView_Navigated;
        }
        public TopicViewModel ViewModel { get; private set; }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The source is set on every appearance, so returning to the page reloads the start
            // page and drops the navigation history.
            webView.Source = Path.Combine(FileHelper.Singleton.DeploymentDirectory, ViewModel.StudyPageSubPath);
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back key; false, including when the debouncer skips the
            // call and yields null, lets the page close.
            return debouncer.DoOnce<bool>(() =>
            {
                if (webView.CanGoBack) { 
                    webView.GoBack();
                    return true;
                }
                return false;
            }) ?? false;
        }
        private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            var url = e.Url;
            // If an HTTP or HTTPS request, launch the default browser instead of following the hyperlink
            if (url.StartsWith("http"))
            {
                Device.OpenUri(new Uri(url));
                e.Cancel = true;
                return;
            }
            // If PDF or EPUB, launch the appropriate reader app for the resource. If no app supports the resource, display the failure.
            switch (Path.GetExtension(url).ToLower())
            {
                case ".pdf":
                    await DisplayResource(e, "application/pdf");
                    break;
                case ".epub":
                    await DisplayResource(e, "application/epub+zip");
                    break;
            }
        }

        private async Task DisplayResource(WebNavigatingEventArgs e, string mimeType)
        {
            // Calculate the resource path, copy the resource out and try to display it in an external application.
            // The web view reads Cancel when the handler returns at the first await, so it is set
            // now; the web view never loads the resource itself.
            e.Cancel = true;
            var resource = e.Url;
            // Keeps the path from "hclass" onward as the deployment-relative path; if the URL
            // lacks "hclass", IndexOf returns -1 and Substring throws outside the try block.
            var resourcePath = resource.Substring(resource.IndexOf("hclass"));
            try
            {
                var fileHelper = DependencyService.Get<IFileHelper>();
                var copyPath = Path.Combine(Android.App.Application.Context.ExternalCacheDir.AbsolutePath, Path.GetFileName(resourcePath));
                await fileHelper.CopyDeploymentFile(resourcePath, copyPath);
                // The copy sits in external cache under its bare file name, so two resources with
                // the same name overwrite each other.
                var resourceUri = Android.Net.Uri.FromFile(new Java.IO.File(copyPath));
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                intent.SetDataAndType(resourceUri, mimeType);
                // Started from the application context, not an activity, so it needs a new task.
                intent.AddFlags(Android.Content.ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Can't open resource.", ex.Message, "OK");
            }
        }
        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Each completed navigation re-arms the debouncer for the next back or forward action.
            debouncer.Reset();
        }

        private void BackButton_Clicked(object sender, EventArgs eventArgs)
        {
            debouncer.DoOnce(() => { if (webView.CanGoBack) webView.GoBack(); else debouncer.Reset(); });
        }
        private void ForwardButton_Clicked(object sender, EventArgs eventArgs)
        {
            debouncer.DoOnce(() => { if (webView.CanGoForward) webView.GoForward(); else debouncer.Reset(); });
        }
    }
}
