/*
 * Loads the news list by page index: LoadListData clears the list and fetches page myOffset, and
 * each time the last row appears the next page is fetched and appended. PopulateDataAsync detaches
 * the appearing handler while it runs, so rows it adds start no further fetch, and reattaches it
 * after. A pull goes the same way but restarts at page zero.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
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

namespace NORRERA.App.Pages
{
    /// <summary>
    /// The school's news, paged as the last row appears and refreshed by a pull, as NewsLetterPage
    /// pages the newsletters. A tap opens the news item.
    /// </summary>
    public class NotificationsPage : ListPage<Notification>
    {
        protected override string ScreenName => AppResources.News;

        /// <summary>
        /// myOffset is the zero-based page last requested; Offset the page count the server reported.
        /// </summary>
        int myOffset;
        int Offset;
        StackLayout mainLayout;
        ActivityIndicator indicatorLoad;

        protected override Type CellType => typeof(NotificationCell);

        protected override bool IsListRefresh => true;

        protected override SeparatorVisibility SeparatorVisibility => SeparatorVisibility.None;

        protected override Action<object, SelectedItemChangedEventArgs> ListItemTapped => ListView_ItemSelected;

        protected override void InitializeListPagePhoneUI()
        {
            mainLayout = new StackLayout { BackgroundColor = Color.White };
            indicatorLoad = new ActivityIndicator { Color = AppConfig.SecondaryColor, IsRunning = false, IsVisible = false };
            dataListView.HasUnevenRows = true;
            dataListView.ItemAppearing += DataListView_ItemAppearing;
            dataListView.Footer = indicatorLoad;
            mainLayout.Children.Add(dataListView);
        }

        protected override async Task LoadListData()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                Action<object> tryAgainAction = async (obj) => await LoadListData();
                Content = new NoDataView(tryAgainAction);
                return;
            }
            // The loading view covers the list until the first page is in.
            Content = new LoadingContentView();
            data.Clear();
            await PopulateDataAsync();
            Content = mainLayout;
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            var item = (Notification)e.SelectedItem;
            // Clearing the selection lets the same row be tapped again; it raises ItemSelected
            // once more with null, which the check above ignores.
            Navigation.PushAsync(new NotificationPage(item.Id, item.Title, item));
            ((ListView)sender).SelectedItem = null;
        }

        async void DataListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Stops once the last page is in: with Offset 3, pages 0, 1 and 2 load and then
            // myOffset is 2, equal to Offset - 1.
            if (data.Count == 0 || myOffset == Offset - 1)
                return;
            // Only the last row triggers a fetch; e.Item is an object, so this compares
            // references.
            if (e.Item == data[data.Count - 1])
            {
                myOffset++;
                indicatorLoad.IsVisible = indicatorLoad.IsRunning = true;
                await PopulateDataAsync();
                indicatorLoad.IsVisible = indicatorLoad.IsRunning = false;
            }
        }

        async Task PopulateDataAsync()
        {
            dataListView.ItemAppearing -= DataListView_ItemAppearing;
            // A pull restarts at page 0; LoadListData has already emptied data.
            if (dataListView.IsRefreshing)
                myOffset = 0;
            var response = await RestService<CentroService, Notification>.Instance.GetNews(Settings.StudentID, myOffset);

            if (response?.Status == HttpStatusCode.OK)
            {
                // The page count is taken from every successful reply, so it follows the server as
                // pages are added.
                Offset = response.Model.Offset;
                // A reply with no list adds nothing.
                foreach (Notification item in response.Model.CurrentList ?? new List<Notification>())
                    data.Add(item);
            }
            else if (!dataListView.IsRefreshing)
            {
                // A failed page is asked for again on the next scroll.
                if (myOffset > 0)
                    myOffset--;
                // A failed refresh shows no alert and keeps the page index.
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
            }
            dataListView.ItemAppearing += DataListView_ItemAppearing;
            // Cleared last, because IsRefreshing is read above to tell a pull from a scroll or
            // first load.
            dataListView.IsRefreshing = false;
        }
    }
}
