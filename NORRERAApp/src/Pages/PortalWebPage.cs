/*
 * Loads a web portal inside the app: GetData asks the server for the wall address for the current
 * representative and student, and points a full-screen WebView at it. A 20-unit silver strip with
 * a loading label lies over the top of the WebView and is shown between each navigation starting
 * and finishing. If the request fails, an alert is shown and the page pops itself.
 */
using System;
using System.Threading.Tasks;
using Garledor.Core.Services;
using Garledor.UI.Pages;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;
using static Xamarin.Forms.Constraint;

namespace NORRERA.App.Pages {
    public class PortalWebPage : BasePage{
        WebView wallWeb;
        string URL;
        RelativeLayout mainLayout;
        StackLayout Charger;
        Label Loading;
        protected override string ScreenName => "T-Box Planet";
        public PortalWebPage () {
            // Not awaited, so the constructor returns while the request is in flight.
            GetData ().ConfigureAwait (false);

        }

        protected override void InitializePhoneUI()
        {  
            mainLayout = new RelativeLayout();
            wallWeb = new WebView ();
            Charger = new StackLayout{
                BackgroundColor = Color.Silver
            };
            Loading = new Label {
				Text = AppResources.Loading,
				TextColor = Color.White,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 20
			};
            // The WebView fills the parent; the strip, added after it, sits on top across the full
            // width at a fixed height of 20.
            mainLayout.Children.Add (wallWeb, Constant (0), Constant (0), RelativeToParent (p => p.Width), RelativeToParent (p => p.Height));
            mainLayout.Children.Add (Charger, Constant (0), Constant (0), RelativeToParent (p => p.Width), Constant (20));
            Charger.Children.Add (Loading);
            wallWeb.Navigating += webOnNavigating;
            wallWeb.Navigated += webOnEndNavigating;
        }

        protected override void InitializeTabletUI()
        {
            InitializePhoneUI();
        }
        public async Task GetData() {
			if (!CrossConnectivity.Current.IsConnected) {
				Action<object> tryAgainAction = async (obj) => await GetData();
				this.Content = new NoDataView (tryAgainAction);
				return;
			}
			this.Content = new LoadingContentView ();
            var response = await RestService<EspacioService, Attendance>.Instance.GetWall(Settings.RepresentantID, Settings.StudentID);

			if (response?.Status == System.Net.HttpStatusCode.OK) {
                // The address is read from the model under the key "url"; assigning it to Source
                // starts the first navigation, which shows the strip.
                URL = response.Model["url"];
                wallWeb.Source = URL;
            } else {
				// The server's "mensaje", or the generic error. After the alert the page pops
				// itself.
				await DisplayAlert (AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
				await Navigation.PopAsync();
			}
            this.Content = mainLayout;
        }
        private void webOnNavigating(object sender, WebNavigatingEventArgs e){
			// Raised for every navigation, including links followed inside the page, so the strip
			// reappears each time.
			Charger.IsVisible = true;
		}
		private void webOnEndNavigating(object sender, WebNavigatedEventArgs e){
			Charger.IsVisible = false;
		}

		protected override void OnDisappearing () {
			// Cancels outstanding EspacioService requests whenever the page leaves the screen.
			RestService<EspacioService, Attendance>.Factory.CancelRequests();
			base.OnDisappearing ();
		}
    }
}
