/*
 * Shows a paged list of conversations that loads more as the user scrolls, with a button to write
 * a new message and a toolbar link to settings. LoadListData shows a loading view, clears the list
 * and fetches page 0, or shows a retry view when offline. PopulateDataAsync asks the messaging
 * service for the page at myOffset and adds the results to data. Reaching the last row asks for
 * the next page. Pull-to-refresh and OnAppearing go back to page 0.
 */
using Garledor.UI.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using NORRERA.App.Models;
using NORRERA.Config;
using Garledor.Core.Services;
using NORRERA.App.Services;
using Garledor.Core.Dependencies;
using Plugin.Connectivity;
using Garledor.Core.Models;
using Newtonsoft.Json;
using NORRERA.App.Cells;
using NORRERA.App.Helpers;


namespace NORRERA.App.Pages
{
	public class MessagesPage : ListPage<Conversation>
	{
		/// <summary>
		/// myOffset is the page index sent to the service; Offset is the value the service last
		/// returned and caps scrolling once myOffset equals Offset - 1.
		/// </summary>
		int myOffset=0;
		int Offset = 0;

		protected override Type CellType
		{
			get { return typeof(ContactCell); }
		}

		protected override SeparatorVisibility SeparatorVisibility
		{
			get { return SeparatorVisibility.None; }
		}

		protected override Action<object, SelectedItemChangedEventArgs> ListItemTapped 
			=> new Action<object, SelectedItemChangedEventArgs>(ListView_ItemSelected);

		protected override bool IsListRefresh => true;

		protected override string ScreenName => AppResources.Messages;
		StackLayout mainLayout;
		StackLayout _bottomLayout;



        protected override async Task LoadListData()
		{
			if (!CrossConnectivity.Current.IsConnected)
            {
                // The offline view's retry callback re-enters this method, so connectivity is
                // checked again on every retry.
                Action<object> reload = async (obj) =>
                {
                    await LoadListData();
                };
                Content = new NoDataView(reload);
                return;
            }

            Content = new LoadingContentView();

			// The list is emptied first so a reload never appends page 0 after rows that are
			// already shown.
			if (data != null && data.Count > 0)

			{
				data.Clear();
			}

			await PopulateDataAsync();

            Content = mainLayout;

        }

		#region Events
		private async void DataListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			if (data.Count == 0)
			{
				return;
			}
			// With Offset 3, pages 0, 1 and 2 load, and once myOffset reaches 2 no further request
			// is made.
			if (myOffset==Offset-1)
			{
				return;
			}

			// Only the last row appearing triggers a fetch, so each scroll to the bottom asks for
			// at most one more page.
			if (data != null && e.Item == data[data.Count - 1])
			{
				myOffset++;
				EnableIndicator(true);
				await PopulateDataAsync();
				EnableIndicator(false);
			}
		}
		#endregion

		protected async override void OnAppearing()
		{
			if (Device.OS == TargetPlatform.Android)
			{
				DependencyService.Get<ICustomizerTab>().SetCustomTabs(AppConfig.TabIcons);
			}

			// Returning to the page restarts paging, because LoadListData clears data before
			// fetching.
			myOffset = 0;
			await LoadListData();

		}
		

		void ListView_ItemSelected(Object sender, SelectedItemChangedEventArgs e)
		{
			
				if (e.SelectedItem == null)
					return;

				Conversation item = e.SelectedItem as Conversation;


            // The selection is cleared after navigating so the same conversation can be tapped
            // again.
            Navigation.PushAsync(new MessagePage(item));

			(sender as ListView).SelectedItem = null;
		}

		async Task PopulateDataAsync()
		{


			IsBusy = true;
			// The scroll handler is detached while rows are added, so rows appearing mid-fetch
			// cannot start overlapping requests; it is reattached at the end.
			dataListView.ItemAppearing -= DataListView_ItemAppearing;

			// A pull-to-refresh always fetches from page 0 regardless of how far the user had
			// scrolled.
			if (dataListView.IsRefreshing)
			{
				myOffset = 0;
			}

			GenericResponse<ModelOffset<Conversation>> response = await RestService<MessagingService, Conversation>.Instance.GetConversations(Settings.RepresentantID, myOffset);

				if (response?.Status == System.Net.HttpStatusCode.OK)
				{

					Offset = response.Model.Offset;
				    var currentList = response.Model.CurrentList;
					if (currentList != null && currentList.Count > 0)
					{
							
						if (response.Status == System.Net.HttpStatusCode.OK)

						{
							


						foreach (Conversation item in currentList)
							data.Add(item);
						}
					}
				}
				else
				{
				// During a refresh (on page 0) no alert is shown; the spinner is still cleared below.
				// Otherwise the failed page is asked for again on the next scroll.
				if(!dataListView.IsRefreshing){
				if (myOffset > 0)
					myOffset--;
				await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);}
					}

			dataListView.ItemAppearing += DataListView_ItemAppearing;
			IsBusy = false;
			// Clears the pull-to-refresh spinner on both the success and the failure path.
			dataListView.IsRefreshing = false;
		}

		protected override void InitializeListPagePhoneUI()
		{
			Icon = "ic_mensajes_gris.png";
            ToolbarItems.Add(new ToolbarItem(AppResources.Settings, "ic_configuracion.png", () =>
            {
                this.Navigation.PushAsync(new SettingsPage());
            }, ToolbarItemOrder.Default));

			BackgroundColor = Color.White;

			mainLayout = new StackLayout()
            {
                Spacing = 10,
				Padding=new Thickness(20)
            };
			 
			
			Button authButton = new Button
			{
				BorderRadius=5,
				BackgroundColor=AppConfig.SecondaryColor,
				TextColor=Color.White,
				Text=AppResources.NewMessage
			};

			authButton.Clicked += (sender, e) =>
            {
                Navigation.PushAsync(new NewMessagePage());
            };



			// The footer spinner shows only while a further page loads, through EnableIndicator.
			indicatorLoadVideos = new ActivityIndicator()
			{
				Color = AppConfig.SecondaryColor,
				IsRunning = false,
				IsVisible = false

			};
			dataListView.RowHeight=60;

			dataListView.HasUnevenRows=false;
			// The handler attached here is the one PopulateDataAsync detaches and reattaches
			// around each fetch.
			dataListView.ItemAppearing += DataListView_ItemAppearing;
			
			dataListView.Footer = indicatorLoadVideos;
			
			mainLayout.Children.Add(authButton);
			mainLayout.Children.Add(dataListView);
		}
		protected override void InitializeListPageTabletUI()
		{
			base.InitializeListPageTabletUI();
		}

		ActivityIndicator indicatorLoadVideos;


		void EnableIndicator(bool status)
		{
			indicatorLoadVideos.IsVisible = status;
			indicatorLoadVideos.IsRunning = status;
		}
	}
}
