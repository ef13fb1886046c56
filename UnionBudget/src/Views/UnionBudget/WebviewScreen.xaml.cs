/*
 * Shows a PDF from the app's base URL in a web view, with a title, a heading and a share action.
 * The constructor builds the full URL, opens a loader popup and picks the web view source by
 * platform: iOS loads the PDF directly, while Android loads it through an online viewer. Once the
 * web view finishes a navigation, open popups are dismissed, which removes the loader.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace UnionBudget.Views.UnionBudget
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebviewScreen : ContentPage
    {
        string heading;
        string pdfUrl;
        string ptitle;
        Views.PopupView.LoaderViewScreen loaderViewScreen;
        /// <summary>
        /// The prefix ends with "url=", so the escaped PDF address becomes the last query value.
        /// </summary>
        string googleUrl = "http://drive.google.com/viewerng/viewer?embedded=true&url=";

        public WebviewScreen(string heading,string url, string ptitle)
        {
            InitializeComponent();

            this.heading = heading;
            // No separator is added, so the relative url must fit how the base URL ends.
            pdfUrl = Global.ConstantClass.baseUrl+ url;
            this.ptitle = ptitle;
            loaderViewScreen = new Views.PopupView.LoaderViewScreen();
            // The loader is not awaited here; it stays up until webView_Navigated pops it.
            PopupNavigation.Instance.PushAsync(loaderViewScreen, true);

            if(Device.RuntimePlatform == Device.iOS)
            {
                stckTitle.Margin = new Thickness(0, 0, 0, 0);
                webView.Source = pdfUrl;
            }
            if(Device.RuntimePlatform == Device.Android)
            {
                stckTitle.Margin = new Thickness(-65, 0, 0, 0);
                // Pinch zoom is enabled while the on-screen zoom buttons stay hidden.
                webView.On<Android>().EnableZoomControls(true);
                webView.On<Android>().DisplayZoomControls(false);
                // Android's WebView cannot render a PDF itself, so the document URL is encoded and
                // appended to the online viewer's query string.
                webView.Source = new UrlWebViewSource
                {
                    Url =googleUrl + Uri.EscapeDataString(pdfUrl)
                };
            }
           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The labels are filled from the values the constructor stored, and they are refreshed
            // each time the page appears.
            lblTitle.Text = ptitle;
            lblHeading.Text = heading;
        }

        private void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }

        private async void webView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // The check skips popping when nothing is open, for example on a later navigation
            // after the loader is gone; PopAllAsync also removes any other open popups.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
            }
        }

        private async void share_Clicked(object sender, EventArgs e)
        {
            // The direct PDF URL is shared, not the viewer address, so recipients get the same
            // link on both platforms.
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = pdfUrl,
                Title = heading

            });
        }
    }
}
