/*
 * Builds the ListView in either the phone or the tablet setup, bound to data, so subclasses fill
 * the list by adding to that collection. CreateListView reads the abstract cell type, refresh
 * switch and separator style once, at build time.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garledor.UI.Pages
{
    /// <summary>
    /// Page over a ListView of data, whose rows are cells of CellType. The list is loaded through
    /// LoadListData when the page first appears, and again on a pull when IsListRefresh.
    /// </summary>
    public abstract class ListPage<T> : BasePage
    {
        protected ObservableCollection<T> data = new ObservableCollection<T>();
        protected ListView dataListView;
        /// <summary>
        /// Keeps OnAppearing from reloading when the page shows again, such as after a pushed page
        /// is popped.
        /// </summary>
        bool dataLoaded;

        protected abstract Type CellType { get; }

        protected abstract bool IsListRefresh { get; }

        protected abstract Action<object, SelectedItemChangedEventArgs> ListItemTapped { get; }

        protected abstract SeparatorVisibility SeparatorVisibility { get; }

        protected abstract Task LoadListData();

        protected abstract void InitializeListPagePhoneUI();

        protected virtual void InitializeListPageTabletUI()
        {
            InitializeListPagePhoneUI();
        }

        protected override void InitializePhoneUI()
        {
            CreateListView();
            InitializeListPagePhoneUI();
        }

        protected override void InitializeTabletUI()
        {
            CreateListView();
            InitializeListPageTabletUI();
        }

        void CreateListView()
        {
            // Keeps a second setup call from building another list and hooking its handlers twice.
            if (dataListView != null)
                return;
            dataListView = new ListView
            {
                ItemsSource = data,
                ItemTemplate = new DataTemplate(CellType),
                IsPullToRefreshEnabled = IsListRefresh,
                SeparatorVisibility = SeparatorVisibility
            };
            dataListView.ItemSelected += (sender, e) => ListItemTapped(sender, e);
            // The ListView stays in its refreshing state until it is set false, so LoadListData
            // has to end the pull itself.
            dataListView.Refreshing += async (sender, e) => await LoadListData();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (dataLoaded)
                return;
            // Set before the await, so an appearance while the load is still running starts no
            // second load.
            dataLoaded = true;
            await LoadListData();
        }
    }
}
