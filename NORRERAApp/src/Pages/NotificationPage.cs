/*
 * Fetches one news item by id as soon as the page is built and shows its body in a WebView. During
 * the fetch a loading view fills the page; without a connection a retry view does, and its retry
 * runs the whole fetch again. A failed response shows an alert and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Connectivity;
using Garledor.UI.Pages;
using Garledor.Core.Services;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Newtonsoft.Json;

namespace NORRERA.App.Pages
{
    /// <summary>
    /// Shows one news item as HTML in a full-page WebView, as NewLetterPage shows a newsletter.
    /// </summary>
    public class NotificationPage : DetailPage<Notification>
    {
        WebView wallWeb;
        StackLayout mainLayout;
        string _Id;

        protected override void InitializePhoneUI()
        {
            wallWeb = new WebView { VerticalOptions = LayoutOptions.FillAndExpand };
            mainLayout = new StackLayout();
            mainLayout.Children.Add(wallWeb);
        }

        protected override void InitializeTabletUI()
        {
            InitializePhoneUI();
        }

        protected override string ScreenName
        {
            get { return Title; }
        }

        public NotificationPage(string id, string title, Notification model) : base(model)
        {
            _Id = id;
            Title = AppResources.News;
            // Not awaited: the constructor returns at once and the content arrives later.
            GetData().ConfigureAwait(false);
        }

        async Task GetData()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                Action<object> retry = async (e) => await GetData();
                Content = new NoDataView(retry);
                return;
            }

            Content = new LoadingContentView();
            var response = await RestService<CentroService, Notification>.Instance.GetSingleNews(_Id);

            if (response?.Status == System.Net.HttpStatusCode.OK)
            {
                // Wraps the body, an HTML fragment, in a minimal document.
                wallWeb.Source = new HtmlWebViewSource { Html = "<html><body>" + response.Model.Body + "</body></html>" };
            }
            else
            {
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
            }
            Content = mainLayout;
        }

        protected override void OnDisappearing()
        {
            // Factory is static per RestService<CentroService, Notification>, so this also cancels
            // any news list request in flight through the same pair.
            RestService<CentroService, Notification>.Factory.CancelRequests();
            base.OnDisappearing();
        }
    }
}
