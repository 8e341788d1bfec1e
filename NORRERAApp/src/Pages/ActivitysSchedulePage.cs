/*
 * Shows a paged, filterable list of events for the student in Settings.StudentID. LoadListData
 * checks connectivity, fetches the event types and fills the picker through SetUpPicker. It
 * fetches no events itself, so the list fills only once FilterPicker_SelectedIndexChanged runs,
 * which clears the rows, resets the page counter and loads the first page.
 * DataListView_ItemAppearing then asks for the next page whenever the last row scrolls into view.
 * Both paths go through PopulateDataAsync, which shares the data collection, the myOffset page
 * counter and the server's Offset limit with them, and detaches the scroll handler while a request
 * is in flight.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garledor.Controls;
using Garledor.Core.Dependencies;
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
using Garledor.UI.Controls;
using Garledor.UI.HelpersApp;

namespace NORRERA.App.Pages
{
    public class ActivitysSchedulePage : ListPage<Events>
    {
        CustomPicker filterPicker;
        StackLayout mainLayout;
        ActivityIndicator indicatorLoad;
        StackLayout LoadingLayout;

        /// <summary>
        /// Picker entries, mapping a name to an event type id; the first entry is the "all" item
        /// with value -1, so picker index 0 means no filter.
        /// </summary>
        public Dictionary<string, object> TypeEvents;
        /// <summary>
        /// Items of the most recent page only; the whole list lives in data.
        /// </summary>
        public List<Events> listActivity;

        /// <summary>
        /// Picker index last chosen; SetUpPicker restores it when the types are reloaded, and 0
        /// stands for the unfiltered list.
        /// </summary>
        int indexValue;

        /// <summary>
        /// Offset value from the last event response, used as a page count: no further page is
        /// requested once myOffset reaches Offset - 1.
        /// </summary>
        int Offset;
        /// <summary>
        /// Zero-based index of the last page requested; reset to 0 on a filter change and stepped
        /// back when a page fails.
        /// </summary>
        int myOffset;

        public ActivitysSchedulePage()
        {
            this.TypeEvents = new Dictionary<string, object>();
        }

        protected override void InitializeListPagePhoneUI()
        {
            // Shown in place of the list while a filter change loads its first page.
            LoadingLayout = new StackLayout();
            LoadingLayout.Children.Add(new LoadingContentView { VerticalOptions = LayoutOptions.Center, HeightRequest = 350 });
            LoadingLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            Icon = "ic_agenda_gris.png";

            ToolbarItems.Add(new ToolbarItem(AppResources.Settings, "ic_configuracion.png", () =>
            {
                Navigation.PushAsync(new SettingsPage());
            }, ToolbarItemOrder.Default, 0));

            // Footer spinner, visible only while a further page loads on scroll.
            indicatorLoad = new ActivityIndicator
            {
                Color = AppConfig.SecondaryColor,
                IsRunning = false,
                IsVisible = false
            };

            mainLayout = new StackLayout()
            {
                Padding = new Thickness(0, 0, 0, 10),
                Spacing = 0
            };

            StackLayout topLayout = NORRERA.Config.Helpers.TopPicker(ref filterPicker, global::Config.Styles.Colors.DarkColor, Color.White, FilterLayoutTapped);
            filterPicker.SelectedIndexChanged += FilterPicker_SelectedIndexChanged;

            Tools.TapHandler(topLayout, FilterLayoutTapped);

            dataListView.HasUnevenRows = true;
            // Scroll paging hook; PopulateDataAsync detaches and reattaches it around each
            // request.
            dataListView.ItemAppearing += this.DataListView_ItemAppearing;
            dataListView.Footer = indicatorLoad;

            mainLayout.Children.Add(topLayout);
            mainLayout.Children.Add(dataListView);
        }

        protected override void InitializeListPageTabletUI()
        {
            InitializeListPagePhoneUI();
        }

        protected override string ScreenName
        {
            get { return "Agenda"; }
        }

        void EnableIndicator(bool status)
        {
            indicatorLoad.IsVisible = status;
            indicatorLoad.IsRunning = status;
        }

        protected override Type CellType
        {
            get { return typeof(ActivityScheduleCell); }
        }

        protected override bool IsListRefresh
        {
            get { return true; }
        }

        protected override Action<Object, SelectedItemChangedEventArgs> ListItemTapped
        {
            get { return this.ActivityListView_ItemSelected; }
        }

        protected override SeparatorVisibility SeparatorVisibility
        {
            get { return SeparatorVisibility.None; }
        }

        protected override async Task LoadListData()
        {
            // Offline, a retry view replaces the page and reruns this method when tapped.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Action<object> retryAction = (async (object obj) =>
                {
                    await LoadListData();
                });

                Content = new NoDataView(retryAction);
                return;
            }

            Content = new LoadingContentView();
            // Only the event types are fetched here; events arrive through the picker's change
            // handler.
            GenericResponse<List<EventType>> response = await RestService<FeedService, Events>.Instance.GetEventTypes();

            if (response?.Status == System.Net.HttpStatusCode.OK)
            {
                SetUpPicker(response.Model);
            }
            else
            {
                // The server's "mensaje", or the generic error, is shown.
                Action<object> retryAction = (async (object obj) =>
                {
                    await LoadListData();
                    this.dataListView.EndRefresh();
                });

                // Busy and refresh state are reset before the failure view so the pull spinner
                // stops.
                IsBusy = false;
                dataListView.IsRefreshing = false;

                Content = new FailedDataView(response.ErrorMessage(), retryAction);
                return;
            }

            IsBusy = false;
            dataListView.IsRefreshing = false;
            Content = mainLayout;
        }

        private async void DataListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // With no rows yet there is nothing to page from.
            if (data.Count == 0)
                return;

            // Example: with Offset 3 the pages are 0, 1 and 2, so once myOffset is 2 no further
            // request is made.
            if (myOffset == Offset - 1)
                return;

            // Only the last row's appearance triggers paging; myOffset is advanced before the call
            // so the request asks for the new page.
            if (data != null && e.Item == data[data.Count - 1])
            {
                myOffset++;
                this.EnableIndicator(true);
                // Like the filter handler, the "all" entry asks for later pages without a filter.
                await this.PopulateDataAsync(indexValue == 0 ? null : (filterPicker.Value).ToString());
                this.EnableIndicator(false);
            }
        }

        private void ActivityListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var activity = e.SelectedItem as Events;

            // Clearing the selection below raises this handler again with a null item, which stops
            // here.
            if (activity == null)
                return;

            ((ListView)sender).SelectedItem = null;
            Navigation.PushAsync(new ActivitySchedulePage(activity));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // On Android the tab icons are set again each time the page appears.
            if (Device.OS == TargetPlatform.Android)
                DependencyService.Get<ICustomizerTab>().SetCustomTabs(AppConfig.TabIcons);
        }

        void FilterLayoutTapped(object sender, EventArgs e)
        {
            this.filterPicker.Focus();
        }

        async void FilterPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.indexValue = filterPicker.SelectedIndex;
            // A new filter starts again from the first page.
            this.myOffset = 0;

            // The list is swapped for the loading view until the first page arrives, then put
            // back.
            this.mainLayout.Children.Remove(this.dataListView);
            this.mainLayout.Children.Add(this.LoadingLayout);

            if (this.data != null && this.data.Count > 0)
            {
                this.data.Clear();
            }

            if (this.indexValue == 0)
            {
                await this.PopulateDataAsync();
            }
            else
            {
                await this.PopulateDataAsync((this.filterPicker.Value).ToString());
            }

            this.mainLayout.Children.Remove(this.LoadingLayout);
            this.mainLayout.Children.Add(this.dataListView);
        }

        private async Task PopulateDataAsync(string filterValue = null)
        {
            try
            {
                IsBusy = true;
                // Detached while waiting so rows that appear during the request cannot start a
                // second request for the same page.
                dataListView.ItemAppearing -= DataListView_ItemAppearing;

                var response = await RestService<FeedService, Events>.Instance.GetEvents(Settings.StudentID, filterValue, this.myOffset);
                // A response without a model keeps the previous Offset.
                this.Offset = response?.Model?.Offset ?? this.Offset;
                this.listActivity = response?.Model?.CurrentList;

                if (this.listActivity != null && this.listActivity.Count > 0 && response.Status == System.Net.HttpStatusCode.OK)
                {
                    foreach (var item in this.listActivity)
                    {
                        if (!string.IsNullOrEmpty(item.StartDate))
                        {
                            // Dates are rewritten in place as day/month/year text;
                            // Convert.ToDateTime parses with the current culture, and a string it
                            // cannot parse throws into the catch below.
                            item.StartDate = System.Convert.ToDateTime(item.StartDate).ToString("dd/MM/yyyy");
                        }
                        if (!string.IsNullOrEmpty(item.EndDate))
                        {
                            item.EndDate = System.Convert.ToDateTime(item.EndDate).ToString("dd/MM/yyyy");
                        }

                        // Rows are appended, so each later page extends the list.
                        this.data.Add(item);
                    }
                }
                else if (!this.dataListView.IsRefreshing)
                {
                    // An empty page ends the paging. A failed one shows the server's message, or
                    // the generic error, and is asked for again on the next scroll.
                    if (response?.Status != System.Net.HttpStatusCode.OK)
                    {
                        // Example: a failed request for page 2 leaves myOffset at 1, so the next
                        // last-row appearance raises it to 2 again.
                        if (myOffset > 0)
                            myOffset--;
                        dataListView.ItemAppearing += DataListView_ItemAppearing;
                        await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                    }
                    IsBusy = false;
                    return;
                }

                // Reattached only after a page with rows, or after an empty or failed result while
                // the list is refreshing.
                dataListView.ItemAppearing += DataListView_ItemAppearing;
            }
            catch (Exception)
            {
            }

            IsBusy = false;
            dataListView.IsRefreshing = false;
        }

        void SetUpPicker(List<EventType> listType)
        {
            try
            {
                // The dictionary and the picker source are emptied first so a reload does not add
                // entries twice.
                TypeEvents.Clear();
                filterPicker.Source.Clear();
                // Added first so that it takes index 0.
                TypeEvents.Add(AppResources.AllPicker, -1);

                foreach (var type in listType)
                {
                    // Type names are keys, so two types with the same name throw, and the catch
                    // then skips the source assignment and index restore below.
                    TypeEvents.Add(type.Name, type.Id);
                }

                filterPicker.Source = TypeEvents;
                // Restores the previous filter after a reload; the list is only loaded from the
                // picker's change handler.
                this.filterPicker.SelectedIndex = this.indexValue;
            }
            catch (Exception)
            {
            }
        }
    }
}
