/*
 * Shows one bulletin as HTML inside a WebView. Each constructor stores the bulletin id and starts
 * GetData, which fetches the bulletin for the current representative. On success, GetData wraps
 * the body in an html and body element and hands it to the WebView. On failure, it shows the error
 * and pops the page. A 20-unit silver strip with a loading label lies over the top of the WebView
 * while data loads or pages navigate.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Connectivity;
using Garledor.UI.Pages;
using Garledor.Core.Services;
using Garledor.Core.Models;
using NORRERA.App.Models;
using NORRERA.App.Helpers;
using NORRERA.App.Services;
using NORRERA.Config;
using Newtonsoft.Json;

namespace NORRERA.App.Pages
{
    public class NewLetterPage : DetailPage<NewsLetters>
    {
        WebView wallWeb;
        string URL;
        RelativeLayout mainLayout;
        StackLayout Charger;
        Label Loading;
        string _Id;
        NewsLetters singleBulletin;
        HtmlWebViewSource htmlSource;
        WebView browser;
        private string v1;
        private string v2;

        protected override void InitializePhoneUI()
        {
            mainLayout = new RelativeLayout();
            wallWeb = new WebView();
            Charger = new StackLayout()
            {
                BackgroundColor = Color.Silver
            };
            Loading = new Label()
            {
                Text = AppResources.Loading,
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20
            };

            mainLayout.Children.Add(wallWeb,
                                       Constraint.Constant(0),
                                       Constraint.Constant(0),
                                       Constraint.RelativeToParent((p) => p.Width),
                                       Constraint.RelativeToParent((p) => p.Height));

            // The strip is added after the WebView at the same origin, so it is drawn over the
            // WebView's top 20 units.
            mainLayout.Children.Add(Charger,
                                       Constraint.Constant(0),
                                       Constraint.Constant(0),
                                       Constraint.RelativeToParent((p) => p.Width),
                                       Constraint.Constant(20));
            Charger.Children.Add(Loading);
        }

        protected override void InitializeTabletUI()
        {
            InitializePhoneUI();
        }

        protected override string ScreenName
        {
            get { return Title; }
        }

        public NewLetterPage(NewsLetters modelNew) : base(modelNew)
        {
            singleBulletin = new NewsLetters();
            _Id = modelNew.Id;
            Title = AppResources.Newsletter;
            htmlSource = new HtmlWebViewSource();
            GetData().ConfigureAwait(false);
        }

        /// <summary>
        /// This form takes the id separately, so it need not equal modelNew.Id, and the given model
        /// is kept as the bulletin.
        /// </summary>
        public NewLetterPage(string id, string title, NewsLetters modelNew) : base(modelNew)
        {
            singleBulletin = modelNew;
            _Id = id;
            Title = AppResources.Newsletter;
            htmlSource = new HtmlWebViewSource();
            GetData().ConfigureAwait(false);
        }

        void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            Charger.IsVisible = true;
            // A link whose URL ends in "#" opens a fixed document outside the app.
            if (e.Url.EndsWith("#", StringComparison.Ordinal))
            {
                Charger.IsVisible = false;
                Device.OpenUri(new Uri("http://files.example/edufiles/1/1/1/2010-06-09_08_05_58.pdf"));
            }
            Charger.IsVisible = true;
        }

        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            // The strip is hidden once a page has finished loading.
            Charger.IsVisible = false;
        }

        async Task GetData()
        {
            // When offline, a retry view reruns this whole load from its action.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Action<object> retry = async (e) =>
                {
                    await GetData();
                };

                Content = new NoDataView(retry);
                return;
            }

            Content = new LoadingContentView();

            Charger.IsVisible = true;
            var response = await RestService<CentroService, Notification>.Instance.GetSingleBulletin(Settings.RepresentantID, _Id);

            if (response?.Status == System.Net.HttpStatusCode.OK)
            {
                // The body is wrapped in a minimal document and loaded as HTML from an
                // HtmlWebViewSource, not from a URL.
                htmlSource.Html = "<html><body>" + response.Model.Body + "</body></html>";
                wallWeb.Source = htmlSource;
            }
            else
            {
                // A failed call shows the server's "mensaje", or the generic error.
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
            }

            // This line is reached after the error path too, once the pop has been awaited.
            Content = mainLayout;
            Charger.IsVisible = false;
        }


        protected override void OnDisappearing()
        {
            // Requests still pending on the bulletin service are cancelled when the page leaves
            // view.
            RestService<CentroService, Notification>.Factory.CancelRequests();

            base.OnDisappearing();
        }
    }
}
