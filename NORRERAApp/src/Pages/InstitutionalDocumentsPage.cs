/*
 * Lists school documents page by page, filtered by document type. LoadListData fetches the types,
 * and SetUpPicker fills the top picker with an "all" entry followed by those types. A change of
 * selection clears the list and loads the first page through PopulateDataAsync. Further pages load
 * when the last shown item appears, with myOffset as the page being requested; loading stops once
 * it reaches one less than the Offset value the server reports. Tapping a document asks for
 * confirmation and then opens its link.
 */
using Garledor.Controls;
using Garledor.Core.Models;
using Garledor.Core.Services;
using Garledor.UI.Controls;
using Garledor.UI.HelpersApp;
using Garledor.UI.Pages;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NORRERA.App.Cells;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;
using Colors = Config.Styles.Colors;

namespace NORRERA.App.Pages
{
    public class InstitutionalDocumentsPage : ListPage<InstitutionalDocument>
    {
        private List<InstitutionalDocument> _institutionalDocuments;
        private Dictionary<string, object> documentType;
        /// <summary>
        /// The last selected picker index, which SetUpPicker restores when the types are loaded
        /// again.
        /// </summary>
        private int indexValue;
        private int Offset;
        /// <summary>
        /// The page number to request next. It is reset to 0 on every filter change and raised by
        /// one for each further page.
        /// </summary>
        private int myOffset = 0;

        public InstitutionalDocumentsPage()
        {
            documentType = new Dictionary<string, object>();
        }

        CustomPicker _filterPicker;
        StackLayout mainLayout;
        ActivityIndicator indicatorLoad;
        StackLayout LoadingLayout;

        protected override Type CellType
        {
            get { return typeof(InstitutionalDocumentViewCell); }
        }

        protected override bool IsListRefresh
        {
            get { return true; }
        }

        protected override Action<object, SelectedItemChangedEventArgs> ListItemTapped
        {
            get { return InstitutionalDocuments_Tapped; }
        }

        protected override SeparatorVisibility SeparatorVisibility
        {
            get { return SeparatorVisibility.None; }
        }

        /// <summary>
        /// A failure while offline or while fetching types shows a view whose retry runs this
        /// method again.
        /// </summary>
        protected override async Task LoadListData()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                Action<object> _reloadAction = async (obj) =>
                {
                    await LoadListData();
                };
                Content = new NoDataView(_reloadAction);
                return;
            }

            Content = new LoadingContentView();

            var response = await RestService<CentroService, Notification>.Instance.GetTypeDocuments();
            if (response?.Status == System.Net.HttpStatusCode.OK)
            {
                SetUpPicker(response.Model);
            }
            else
            {
                // The failure message is the server's "mensaje", or the generic error.
                Action<object> _reloadAction = async (obj) =>
                {
                    await LoadListData();
                };
                Content = new FailedDataView(response.ErrorMessage(), _reloadAction);
                return;
            }

            Content = mainLayout;
        }

        private async void InstitutionalDocuments_Tapped(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            ListView _list = (ListView)sender;

            InstitutionalDocument _Institutional = _list.SelectedItem as InstitutionalDocument;
            // Clearing the selection removes the row highlight and lets the same document be
            // tapped again.
            _list.SelectedItem = null;

            // Only the OK button confirms; Close leaves the link unopened.
            if (await DisplayAlert(AppConfig.ApplicationName, AppResources.ConfirmationDownload, AppResources.OK, AppResources.Close))
            {
                Device.OpenUri(new Uri(_Institutional.Link));
            }
        }

        protected override string ScreenName
        {
            get { return AppResources.Schooldocuments; }
        }

        #region Layout Code

        private void FilterLayoutTapped(object sender, EventArgs e)
        {
            _filterPicker.Focus();
        }

        private async void _filterPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            indexValue = _filterPicker.SelectedIndex;
            myOffset = 0;

            // The list is swapped for the loading layout while the first page of the new filter
            // loads.
            mainLayout.Children.Remove(dataListView);
            mainLayout.Children.Add(LoadingLayout);
            if ((data != null) && (data.Count > 0))
                data.Clear();
            // Index 0 is the "all" entry, so the request is sent without a filter value.
            if (indexValue == 0)
            {
                await PopulateDataAsync();
            }
            else
            {
                await PopulateDataAsync(_filterPicker.Value.ToString());
            }
            mainLayout.Children.Remove(LoadingLayout);
            mainLayout.Children.Add(dataListView);
        }

        async Task PopulateDataAsync(string filterValue = null)
        {
            IsBusy = true;
            // Detached during the fetch so that adding items cannot start another page load; it is
            // attached again below.
            dataListView.ItemAppearing -= DataListView_ItemAppearing;

            var response1 = await RestService<CentroService, Notification>.Instance.GetDocuments(Settings.StudentID, filterValue, myOffset);

            // When the response or its model is null, the previous Offset is kept.
            Offset = response1?.Model?.Offset ?? Offset;
            _institutionalDocuments = response1?.Model?.CurrentList;
            // Items are added only for an OK response with a non-empty list; an empty page adds
            // nothing and leaves myOffset unchanged.
            if ((_institutionalDocuments != null) && (_institutionalDocuments.Count > 0) && (response1.Status == System.Net.HttpStatusCode.OK))
            {
                foreach (var document in _institutionalDocuments)
                {
                    data.Add(document);
                }
            }
            // A failed page is asked for again on the next scroll.
            else if (response1?.Status != System.Net.HttpStatusCode.OK && myOffset > 0)
                myOffset--;

            dataListView.ItemAppearing += DataListView_ItemAppearing;
            IsBusy = false;
            dataListView.IsRefreshing = false;
        }

        private void SetUpPicker(Dictionary<string, string> listType)
        {
            documentType.Clear();
            _filterPicker.Source.Clear();
            // The "all" entry is added first so that it sits at index 0, which the handlers treat
            // as no filter.
            documentType.Add(AppResources.AllPicker, -1);
            foreach (var item in listType)
            {
                documentType.Add(item.Key, item.Value);
            }

            _filterPicker.Source = documentType;
            // Restores the earlier selection. On the first load indexValue is 0, the "all" entry.
            _filterPicker.SelectedIndex = indexValue;
        }

        async void DataListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (data.Count == 0)
                return;

            // For example, with Offset 3 the pages 0, 1 and 2 are fetched; once myOffset is 2, no
            // further page is requested.
            if (myOffset == Offset - 1)
                return;

            // Only the last item appearing triggers the next page.
            if (data != null && e.Item == data[data.Count - 1])
            {
                myOffset++;
                EnableIndicator(true);
                // Like the filter handler, the "all" entry asks for later pages without a filter.
                await PopulateDataAsync(indexValue == 0 ? null : _filterPicker.Value.ToString());
                EnableIndicator(false);
            }
        }

        protected override void OnDisappearing()
        {
            RestService<CentroService, Notification>.Factory.CancelRequests();
            base.OnDisappearing();
        }

        protected override void InitializeListPagePhoneUI()
        {
            #region LoadingLayout
            // Swapped in for the list while the first page of a filter loads.
            LoadingLayout = new StackLayout();
            LoadingLayout.Children.Add(new LoadingContentView() { VerticalOptions = LayoutOptions.Center, HeightRequest = 350 });
            LoadingLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            #endregion

            BackgroundColor = Color.White;
            mainLayout = new StackLayout
            {
                Spacing = 0
            };

            var _pickerLayout = NORRERA.Config.Helpers.TopPicker(ref _filterPicker, Colors.DarkColor, Color.White, FilterLayoutTapped);
            mainLayout.Children.Add(_pickerLayout);

            indicatorLoad = new ActivityIndicator
            {
                Color = AppConfig.SecondaryColor,
                IsRunning = false,
                IsVisible = false
            };

            Tools.TapHandler(_pickerLayout, FilterLayoutTapped);

            _filterPicker.SelectedIndexChanged += _filterPicker_SelectedIndexChanged;

            dataListView.HasUnevenRows = true;
            // The footer indicator shows while later pages load at the end of the list.
            dataListView.Footer = indicatorLoad;

            mainLayout.Children.Add(dataListView);
        }

        protected override void InitializeListPageTabletUI()
        {
            InitializeListPagePhoneUI();
        }

        void _filterPicker_Unfocused(object sender, FocusEventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Visibility and animation are switched together so the footer takes no space when idle.
        /// </summary>
        void EnableIndicator(bool status)
        {
            indicatorLoad.IsVisible = status;
            indicatorLoad.IsRunning = status;
        }
    }
}
