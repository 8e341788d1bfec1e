/*
 * Shows the student's newsletters in an endlessly scrolling list and opens a NewLetterPage for the
 * one tapped. LoadListData clears the list and loads the first page. PopulateDataAsync fetches the
 * page at myOffset and appends it, and DataListView_ItemAppearing requests the next page when the
 * last row appears, until myOffset reaches Offset - 1 as reported by the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using Garledor.Core.Models;
using Garledor.Core.Services;
using Garledor.UI.Pages;
using Newtonsoft.Json;
using Plugin.Connectivity;
using NORRERA.App.Cells;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App.Pages {
    public class NewsLetterPage : ListPage<NewsLetters> {

        protected override string ScreenName {
			get { return AppResources.Newsletters; }
		}

        /// <summary>
        /// Zero-based page index sent to the server; Offset holds the bound the last successful
        /// response reported.
        /// </summary>
        int myOffset;
        int Offset;
        ObservableCollection<NewsLetters> _collection;
        StackLayout mainLayout;
        ActivityIndicator indicatorLoadVideos;
        protected override Type CellType {
			get { return typeof (NewsletterCell);}
		}
		protected override bool IsListRefresh {
			get {
				return true;
			}
		}

        protected override void InitializeListPagePhoneUI () {
            mainLayout = new StackLayout ();
            mainLayout.BackgroundColor = Color.White;
            indicatorLoadVideos = new ActivityIndicator{
                Color = AppConfig.SecondaryColor,
                IsRunning = false,
                IsVisible = false

            };
            dataListView.HasUnevenRows = true;
            // Subscribed here, then detached and reattached by each PopulateDataAsync call.
            dataListView.ItemAppearing += DataListView_ItemAppearing;
            dataListView.Footer = indicatorLoadVideos;
            
            mainLayout.Children.Add (dataListView);
            
        }

        private void EnableIndicator (bool status) {
			indicatorLoadVideos.IsVisible = status;
			indicatorLoadVideos.IsRunning = status;
		}
        protected override void InitializeListPageTabletUI () {
            this.InitializePhoneUI();
        }

        protected override async Task LoadListData () {
			if (!CrossConnectivity.Current.IsConnected) {
				Action<object> tryAgainAction = async (obj) => await LoadListData();
				this.Content = new NoDataView (tryAgainAction);
				return;
			}
            this.Content = new LoadingContentView ();
			if (data != null && data.Count > 0) {
				data.Clear ();
			}
			await PopulateDataAsync ();
			// Set after the fetch whatever its outcome, so a failed first load ends on an empty
			// list once the alert is closed.
			this.Content = mainLayout;
		}
         void ListView_ItemSelected (object sender, SelectedItemChangedEventArgs e) {
			if (e.SelectedItem == null) {
				return;
			}
			// The selection is cleared after pushing so the same newsletter can be opened again;
			// the null selection this causes is ignored above.
			Navigation.PushAsync (new NewLetterPage (e.SelectedItem as NewsLetters));
			((ListView)sender).SelectedItem = null;

		}
        private async void DataListView_ItemAppearing (object sender, ItemVisibilityEventArgs e) {
			if (data.Count == 0) {
				return;
			}
			// For Offset 4, pages 0 to 3 load and scrolling past page 3 requests nothing more.
			if (myOffset == Offset - 1) {
				return;
			}
			if (data != null && e.Item == data [data.Count - 1]) {
				myOffset++;
				EnableIndicator (true);
				await PopulateDataAsync ();
				EnableIndicator (false);
			}

        }
        private async Task PopulateDataAsync () {
			IsBusy = true;
			// Detached while loading so rows appearing as items are appended cannot start an
			// overlapping request.
			dataListView.ItemAppearing -= DataListView_ItemAppearing;
			if (dataListView.IsRefreshing) {
				myOffset = 0;
			}
            var response = await RestService<CentroService, Notification>.Instance.GetNewsletters(Settings.StudentID, myOffset);

			if (response?.Status == HttpStatusCode.OK) {
                // Each OK response updates the bound checked in DataListView_ItemAppearing.
                Offset= response.Model.Offset;
                List<NewsLetters> TemList = response.Model.CurrentList;
				// An empty or missing list adds nothing and is not treated as an error.
				if (TemList != null && TemList.Count > 0) {
					foreach (NewsLetters item in TemList) {
						this.data.Add (item);
					}
				}
			} else {
				// During a pull-to-refresh, errors are not shown as alerts; a refresh is on page 0.
				// Otherwise the failed page is asked for again on the next scroll.
				if (!dataListView.IsRefreshing) {
					if (myOffset > 0)
						myOffset--;
					await DisplayAlert (AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
				}
			}
            dataListView.ItemAppearing += DataListView_ItemAppearing;

            IsBusy = false;
            // Clearing IsRefreshing here ends the pull-to-refresh spinner after either outcome.
            dataListView.IsRefreshing = false;
		}
        protected override System.Action<object,SelectedItemChangedEventArgs> ListItemTapped {
            get{
				return ListView_ItemSelected;
            }
        }
        protected override SeparatorVisibility SeparatorVisibility {
			get {
				return SeparatorVisibility.None;
			}
		}
    }

}
