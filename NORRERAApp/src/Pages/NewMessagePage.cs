/*
 * Lists the contacts the current representative can message, loaded page by page as the user
 * scrolls, with a search bar that restarts the listing from the first page for the typed text.
 * LoadListData does the first load and chooses between the list and the no-contacts label.
 * PopulateDataAsync fetches the page at myOffset and appends it to data, and
 * DataListView_ItemAppearing asks for the next page when the last row comes into view. Tapping a
 * contact opens a MessagePage for a conversation with that person.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garledor.Core.Models;
using Garledor.Core.Services;
using Garledor.UI.Pages;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using NORRERA.App.Cells;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App.Pages {
    public class NewMessagePage : ListPage<User>{

        /// <summary>
        /// Zero-based index of the page requested next or last; reset to 0 by a search or a
        /// pull-to-refresh.
        /// </summary>
        int myOffset;
        /// <summary>
        /// Bound reported by the server with each page; paging stops once myOffset reaches Offset -
        /// 1, so for Offset 3 pages 0, 1 and 2 are fetched.
        /// </summary>
        int Offset;
        /// <summary>
        /// Text of the last non-empty search; it is sent with every later page and refresh, since
        /// nothing here resets it.
        /// </summary>
        string searchPath;
        /// <summary>
        /// One Conversation object, reused for every contact tapped on this page.
        /// </summary>
        Conversation newConversation;

        List<User> ContactList;

        StackLayout mainLayout;
        ActivityIndicator indicatorLoadVideos;
        protected override string ScreenName => AppResources.Contacts;

        SearchBar messageSearchBar;
		Label nodataLabel;

        protected override Type CellType {
			get { return typeof (ContactMessageCell);}
		}
		protected override SeparatorVisibility SeparatorVisibility {
			get {
				return SeparatorVisibility.None;
			}
		}
		protected override System.Action<object,SelectedItemChangedEventArgs> ListItemTapped {
			get {
				return ContactListView_ItemSelected;
			}
		}
		protected override bool IsListRefresh {
			get {
				return true;
			}
		}

		public NewMessagePage () {
			newConversation = new Conversation ();
			ContactList = new List<User> ();
		}

		private async void DataListView_ItemAppearing (object sender, ItemVisibilityEventArgs e) {
			if (data.Count == 0) {
				return;
			}
			if (myOffset == Offset - 1) {
				return;
			}
			// Compares by reference with the last item in data, so only the bottom row triggers a
			// load.
			if (data != null && e.Item == data [data.Count - 1]) {
				myOffset++;
				EnableIndicator (true);
				await PopulateDataAsync ();
				EnableIndicator (false);
			}

		}

		void ContactListView_ItemSelected (object sender, SelectedItemChangedEventArgs e) {
			if (e.SelectedItem == null) {
				return;
			}
			User receptor = (e.SelectedItem as User);
			newConversation.Name = receptor.Name;
			newConversation.IdContact = receptor.Id;
			Navigation.PushAsync (new MessagePage (newConversation));
            (sender as ListView).SelectedItem = null;

		}

		private async void MessageSearchBar_SearchButtonPressed (object sender, System.EventArgs e) {
			var searchText = messageSearchBar.Text;
			// An empty search does nothing, leaving the current list and searchPath as they are.
			if (!string.IsNullOrEmpty (searchText)) {
				if (data != null && data.Count > 0) {
					data.Clear ();
				}
				searchPath = searchText;
				myOffset = 0;
				await PopulateDataAsync ();

			}
		}

		protected override async Task LoadListData () {
			if (!CrossConnectivity.Current.IsConnected) {
				Action<object> tryAgainAction = async (obj) => await LoadListData ();
				this.Content = new NoDataView (tryAgainAction);
				return;
			}

			this.Content = new LoadingContentView ();
			// Pages are appended to data, so old rows are cleared before the first page is fetched
			// again.
			if (data != null && data.Count > 0) {
				data.Clear ();
			}
			await PopulateDataAsync ();
			if (data != null && data.Count > 0) {
				this.Content = mainLayout;
			} else {
				SetNoContentUI ();
			}
		}

		private async Task PopulateDataAsync () {
			nodataLabel.IsVisible = false;
			IsBusy = true;
			// Unhooked while a page loads, so rows appearing as items are appended cannot start a
			// second, overlapping load; it is hooked again before returning.
			dataListView.ItemAppearing -= DataListView_ItemAppearing;
			if (dataListView.IsRefreshing) {
				myOffset = 0;
			}

			// The search text is trimmed before sending; while no search has been made, null is
			// passed.
			var response = await RestService<MessagingService, Conversation>.Instance.GetContacts (Settings.RepresentantID, myOffset, searchPath?.Trim ());

			if (response != null && response.Model != null && response.Model.CurrentList != null) {
				Offset = response.Model.Offset;
				ContactList = response.Model.CurrentList;
			}

			if (ContactList != null && response?.Status == System.Net.HttpStatusCode.OK) {
				foreach (User item in ContactList) {
					this.data.Add (item);
				}
			} else {
				if (!dataListView.IsRefreshing) {
					// The failed page is asked for again on the next scroll (a refresh is on page 0).
					if (myOffset > 0)
						myOffset--;
					// Here Message is shown as plain text rather than parsed as JSON. An empty
					// message, or none when the request failed, produces no alert, and errors during
					// a pull-to-refresh are not shown either.
					if (!string.IsNullOrEmpty (response?.Message)) {
						await DisplayAlert (AppConfig.ApplicationName, response.Message, AppResources.Close);
					}
				}
			}

			if (ContactList != null && ContactList.Count == 0) {
				SetNoContentUI ();
			}
			dataListView.ItemAppearing += DataListView_ItemAppearing;
			IsBusy = false;
			// Ends the pull-to-refresh spinner whether or not the fetch succeeded.
			dataListView.IsRefreshing = false;
		}

        protected override void OnDisappearing () {
			// Only once the contacts have been left: the conversation they open has already started its request.
			if (!System.Linq.Enumerable.Contains (Navigation.NavigationStack, this))
				RestService<MessagingService, Conversation>.Factory.CancelRequests ();
			base.OnDisappearing ();
		}

        protected override void InitializeListPagePhoneUI () {
			BackgroundColor = Color.White;
			mainLayout = new StackLayout ();

			messageSearchBar = new SearchBar {
				BackgroundColor = Color.Gray.MultiplyAlpha (0.3)
			};

			var searchBackGround = new StackLayout {
				BackgroundColor = Color.Gray.AddLuminosity (0.45)
			};

			// Only Android gets an explicit search bar height of 50.
			if (Device.OS == TargetPlatform.Android) {
				messageSearchBar.HeightRequest = 50;
			}

			searchBackGround.Children.Add (messageSearchBar);

            indicatorLoadVideos = new ActivityIndicator{
                Color = AppConfig.SecondaryColor,
                IsRunning = false,
                IsVisible = false

            };

			nodataLabel = new Label {
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = Device.GetNamedSize (NamedSize.Small, typeof (Label)),
				TextColor = Color.Gray,
				Text = AppResources.NoContacts
			};
			nodataLabel.IsVisible = false;

            dataListView.HasUnevenRows = true;
            dataListView.ItemAppearing += DataListView_ItemAppearing;
            // The footer spinner is what EnableIndicator shows while a further page loads.
            dataListView.Footer = indicatorLoadVideos;
			mainLayout.Children.Add (searchBackGround);
			mainLayout.Children.Add (nodataLabel);
            mainLayout.Children.Add (dataListView);
			messageSearchBar.SearchButtonPressed += MessageSearchBar_SearchButtonPressed;

			Content = mainLayout;
		}

        protected override void InitializeListPageTabletUI () {
			InitializeListPagePhoneUI ();
		}


        private void EnableIndicator (bool status) {
			indicatorLoadVideos.IsVisible = status;
			indicatorLoadVideos.IsRunning = status;
		}

        private void SetNoContentUI () {
			nodataLabel.IsVisible = true;
			// The label is inside the list layout, which an empty first load must show too.
			Content = mainLayout;
		}
        }
}
