/*
 * Shows the user accounts returned by the accounts service as a list of AdminCell rows, with a
 * toolbar button that opens AddAccPage. LoadListData checks connectivity, shows a loading view,
 * awaits GetData to fill ListUsers, copies those users into the page's data collection and then
 * puts mainLayout back as the content. GetData also checks a newly added account: when the static
 * AccountAdded flag is set and the last user returned has access state "2" or "3", it shows that
 * user's reason and asks the server to delete the account. mainLayout is built once in
 * InitializeListPagePhoneUI, and LoadListData swaps the content away from it and back.
 */
using System;
using System.Linq;
using Garledor.UI.Pages;
using Xamarin.Forms;
using System.Collections.Generic;
using NORRERA.App.Models;
using NORRERA.App.Cells;
using System.Threading.Tasks;
using NORRERA.App.Services;
using Garledor.Core.Services;
using Garledor.Core.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using NORRERA.Config;


namespace NORRERA.App.Pages
{
    public class AccAdminPage : ListPage<User>
    {

        /****
         * Singleton Design Pattern
         **/
        public static AccAdminPage Instance;
        public List<User> ListUsers = new List<User>();
        /// <summary>
        /// Static, so it keeps its value across page instances; GetData reads it and is the only
        /// code shown that clears it.
        /// </summary>
        public static bool AccountAdded = false;
        private StackLayout mainLayout;
        private ListView _listView;

        public AccAdminPage()
            : base()
        {
            Instance = this;
        }

        protected override Type CellType
        {
            get
            {
                return typeof(AdminCell);
            }
        }

        protected override bool IsListRefresh
        {
            get
            {
                return true;
            }
        }



        protected override Action<object, SelectedItemChangedEventArgs> ListItemTapped
        {

            get
            {
                return (s, e) =>
                {
                    OnItemTapped(s, e);
                };
            }
        }

        /// <summary>
        /// Clearing the selection removes the highlight and lets the same row be selected again
        /// later.
        /// </summary>
        private void OnItemTapped(Object s, SelectedItemChangedEventArgs e)
        {
            ListView itemView = (ListView)s;
            itemView.SelectedItem = null;
        }

        protected override string ScreenName
        {
            get
            {
                return AppResources.AdminAcc;
            }
        }

        protected override SeparatorVisibility SeparatorVisibility
        {
            get
            {
                return SeparatorVisibility.None;
            }
        }

        protected override async Task LoadListData()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The retry reruns this whole method, so the connectivity check is repeated before
                // any request is made.
                Action<Object> retryAction = async (r) => await LoadListData();
                this.Content = new NoDataView(retryAction);
                return;
            }
            this.Content = new LoadingContentView();
            // On a failed fetch ListUsers keeps its earlier contents, so the loop below adds the
            // previous users back.
            data.Clear();
            await GetData();
            foreach (var item in ListUsers)
            {
                data.Add(item);
            }
            this.Content = mainLayout;
        }

        public async Task GetData()
        {
            GenericResponse<List<User>> Users = await RestService<AccountsService, User>.Instance.GetUserInformation();
            if (Users != null && Users.Status == System.Net.HttpStatusCode.OK)
            {
                // The last item is read before ListUsers is replaced, and the check below only
                // ever looks at this last entry.
                User _lastItem = Users.Model.LastOrDefault();
                data.Clear();
                ListUsers = Users.Model;

                if (AccountAdded && _lastItem != null)
                {
                    if (_lastItem.Access.state == "2" || _lastItem.Access.state == "3")
                    {
                        await DisplayAlert(Config.AppConfig.ApplicationName, _lastItem.Access.reason, AppResources.OK);
                        var deleted = await RestService<AccountsService, User>.Instance.DeleteAcc(_lastItem.Id);
                        // This removes the last element, which is the same _lastItem checked
                        // above, once the server has deleted it. AccountAdded is cleared only then,
                        // so an accepted account, or one whose delete failed, leaves AccountAdded
                        // set and the check runs again on the next load.
                        if (deleted?.Status == System.Net.HttpStatusCode.OK)
                        {
                            ListUsers.RemoveAt(ListUsers.Count - 1);
                            AccountAdded = false;
                        }
                    }
                }
            }
            else
            {
                // This runs when Users is null too (the request failed); the generic error is then
                // shown, as it is for a body without the server's "mensaje".
                await DisplayAlert(Config.AppConfig.ApplicationName, Users.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
            }
            // Stops the pull-to-refresh indicator on both the success and the error path.
            dataListView.IsRefreshing = false;
        }
        /// <summary>
        /// A successful delete reloads the full list from the server rather than removing the row
        /// locally, so the rejected-account check in GetData runs again.
        /// </summary>
        public async Task DeleteAcc(User _user)
        {
            var delete = await RestService<AccountsService, User>.Instance.DeleteAcc(_user.Id);
            if (delete?.Status == System.Net.HttpStatusCode.OK)
            {
                await LoadListData();
            }
            else
            {
                await DisplayAlert(Config.AppConfig.ApplicationName, delete.ErrorMessage(), AppResources.Close);
            }
        }
        public async Task Reload()
        {
            await LoadListData();
        }

       
        protected override void OnDisappearing()
        {
            // Pending account requests are cancelled when the page leaves the screen.
            RestService<AccountsService, User>.Factory.CancelRequests();
            base.OnDisappearing();
        }

        protected override void InitializeListPagePhoneUI()
        {
            var addbutton = new ToolbarItem
            {
                Icon = "ic_add_white.png",
                Text = AppResources.AddAcc
            };

            addbutton.Clicked += (object sender, EventArgs e) => { 
                Navigation.PushAsync(new AddAccPage());
            };
            this.ToolbarItems.Add(addbutton);

            mainLayout = new StackLayout
            {
                BackgroundColor = Color.White
            };
            // Uneven rows let each AdminCell take the height of its own content.
            dataListView.HasUnevenRows = true;
            mainLayout.Children.Add(dataListView);
            // This layout is also what LoadListData restores after the loading or no-data views.
            this.Content = mainLayout;
        }



        protected override void InitializeListPageTabletUI()
        {
            this.InitializePhoneUI();
        }

    }
}
