/*
 * Builds the side menu listing each guardian account with its children, and keeps the current
 * guardian and student in Settings. MenuLayout fetches the accounts, caches them, fills defaults
 * for an empty selection, rebuilds the list, replaces the push-notification tags and checks the
 * current guardian's access state through CheckAcc. LoadData runs MenuLayout and then loads the
 * detail panels of the parent MainPage for the selected pair, so the page must be hosted by a
 * MainPage. A tapped child row, or ChangeCurrentUserFromId, looks the guardian up in the cache
 * that MenuLayout filled, updates Settings and reloads the panels.
 */
using Xamarin.Forms;
using NORRERA.Config;
using Garledor.UI.Pages;
using System.Collections.Generic;
using System.Linq;
using NORRERA.App.Models;
using NORRERA.App.Cells;
using Garledor.Core.Dependencies;
using Garledor.Core.Services;
using NORRERA.App.Services;
using NORRERA.App.Helpers;
using System.Threading.Tasks;
using System;
using Plugin.Connectivity;
namespace NORRERA.App.Pages
{
    public class MenuPage : BasePage
    {
        StackLayout userListLayout;
        /// <summary>
        /// Set to the most recently constructed menu.
        /// </summary>
        public static MenuPage Instance;
        /// <summary>
        /// Accounts from the last successful fetch; each guardian holds its children.
        /// </summary>
        List<User> response;
        /// <summary>
        /// False when the page was built without loading; the settings bar then shows a
        /// connectivity message instead of opening account administration.
        /// </summary>
        bool IsReady;

        protected override string ScreenName
        {
            get { return "Menu"; }
        }

        protected override void InitializePhoneUI()
        {
            var rootLayout = new RelativeLayout()
            {
                BackgroundColor = AppConfig.PrimaryColor,
            };

            Icon = "ic_menulateral.png";
            userListLayout = new StackLayout { Spacing = 0 };
            var image = new Image()
            {
                Source = "menulateral_logo.png",
                HeightRequest = 50,
                WidthRequest = 50
            };

            // The list starts 40 units from the top and ends 70 units above the bottom, where the
            // logo drawn at Height - 70 with height 50 begins.
            rootLayout.Children.Add(
                new ScrollView()
                {
                    Content = userListLayout
                },
                Constraint.Constant(0),
                Constraint.Constant(40),
                Constraint.RelativeToParent((parent) => { return parent.Width; }),
                Constraint.RelativeToParent((parent) => { return parent.Height - 110; }));

            // Logo in the right half of the menu; a 300-wide menu, for example, places it at x =
            // 150 with width 151.
            rootLayout.Children.Add(
                view: image,
                xConstraint: Constraint.RelativeToParent((parent) =>
                {
                    return (parent.Width / 2);
                }),
                yConstraint: Constraint.RelativeToParent((parent) =>
                {
                    return (parent.Height - 70);
                }),
                widthConstraint: Constraint.RelativeToParent((parent) =>
                {
                    return (parent.Width / 2) + 1;
                }),
                heightConstraint: Constraint.Constant(50)
            );

            Content = rootLayout;
        }

        protected override void InitializeTabletUI()
        {
            InitializePhoneUI();
        }

        public MenuPage(bool isready = true)
        {
            Instance = this;
            response = new List<User>();
            IsReady = isready;

            if (IsReady)
            {
                // Started without waiting, so the constructor returns before the menu is filled.
                LoadData().ConfigureAwait(false);
            }
        }

        public async Task LoadData()
        {
            await MenuLayout();

            // Panels load only when the first account has a child; otherwise the detail stays as
            // it is.
            if (response.Count > 0 && response[0].Children.Count > 0)
            {
                // The panels are loaded on the parent, which must be a MainPage.
                var parent = this.Parent as MainPage;

                // The saved selection wins; the first account and its first child are the
                // fallback.
                if (Settings.RepresentantID != null && Settings.StudentID != null)
                {
                    parent.LoadPanels(Settings.RepresentantID, Settings.StudentID);
                }
                else
                {
                    parent.LoadPanels(response[0].Id, response[0].Children[0].Id);
                }

                parent.IsPresented = false;
            }
        }

        async void StudentCellTapped(object sender, EventArgs e)
        {
            try
            {
                var account = sender as UserCell;

                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
                    return;
                }

                // Tapping the row that is already selected does nothing.
                if (account.CellId == Settings.StudentID && account.FatherId == Settings.RepresentantID)
                    return;

                // Every child of the list, guardian headers and the settings bar included, is
                // reset to the primary color before the tapped row is darkened.
                foreach (var view in userListLayout.Children)
                {
                    view.BackgroundColor = AppConfig.PrimaryColor;
                }

                // Darkened by 0.2 luminosity, the same shade MenuLayout gives the saved selection.
                account.BackgroundColor = AppConfig.PrimaryColor.AddLuminosity(-0.2);
                var student = account.BindingContext as Student;
                // Reads the accounts cached by the last MenuLayout rather than the field; this
                // local hides the field of the same name.
                var response = await Xamarin.Forms.DependencyService.Get<Garledor.Core.Dependencies.ICache>().GetObjects<User>();
                // Both the child id and the row's guardian id must match, so the row's own
                // guardian is chosen even when the same child id is listed under another one.
                var representant = response.FirstOrDefault(p => p.Children.Any(s => s.Id == student.Id) && p.Id == account.FatherId);
                var parent = this.Parent as MainPage;
                // With no match, representant is null and this line throws into the empty catch
                // before any setting changes.
                Settings.RepresentantID = representant.Id;
                Settings.StudentID = student.Id;
                Settings.Name = representant.Name;
                Settings.ProfilePath = representant.SourceProfilePicture;

                // UI changes run on the main thread: a loading placeholder replaces the detail,
                // the menu closes and the panels load for the new pair.
                Device.BeginInvokeOnMainThread(delegate
                {
                    parent.Detail = new ContentPage() { Content = new LoadingContentView() };
                    parent.IsPresented = false;
                    parent.LoadPanels(representant.Id, student.Id);
                });

                // The number of accounts lets CheckAcc log out when the blocked guardian is the
                // only account, and delete it otherwise.
                this.CheckAcc(account.state, account.reason, response.Count);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the bar that opens account administration; MenuLayout adds it last in the list
        /// and attaches its tap.
        /// </summary>
        private StackLayout _Settings()
        {
            var settingsIcon = new Image()
            {
                Aspect = Aspect.AspectFit,
                Source = "ic_configuracion.png"
            };

            var iconLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            iconLayout.Children.Add(settingsIcon);
            var titleLabel = new Label()
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Text = AppResources.AdminAcc
            };

            var settingsBar = new StackLayout()
            {
                Padding = new Thickness(20, 10),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
                Children =
                {
                    iconLayout,
                    titleLabel
                }
            };

            return settingsBar;
        }

        async void SettingsTap_Tapped(object sender, EventArgs e)
        {
            if (IsReady)
            {
                // Closes the menu and pushes the administration page on the detail's navigation
                // stack.
                var masterDetailPage = this.Parent as MasterDetailPage;
                masterDetailPage.IsPresented = false;
                await masterDetailPage.Detail.Navigation.PushAsync(new AccAdminPage());
            }
            else
            {
                await this.DisplayAlert(AppConfig.ApplicationName, AppResources.NoInternet + " " + AppResources.TryRefresh, AppResources.Close);
            }
        }

        public async Task MenuLayout()
        {
            var _response = await RestService<AccountsService, User>.Instance.GetUserInformation();

            if (_response?.Status == System.Net.HttpStatusCode.OK)
            {
                this.response = _response.Model;
                // The cached accounts are what StudentCellTapped and ChangeCurrentUserFromId look
                // up.
                await Xamarin.Forms.DependencyService.Get<Garledor.Core.Dependencies.ICache>().InsertObjects(this.response);

                // If any of the four settings is empty, all four are reset to the first account
                // and its first child, when it has one (as LoadData requires for the panels).
                if ((
                    string.IsNullOrEmpty(Settings.RepresentantID) ||
                    string.IsNullOrEmpty(Settings.StudentID) ||
                    string.IsNullOrEmpty(Settings.Name) ||
                    string.IsNullOrEmpty(Settings.ProfilePath)
                    ) && this.response[0].Children.Count > 0)
                {
                    Settings.RepresentantID = this.response[0].Id;
                    Settings.StudentID = this.response[0].Children[0].Id;
                    Settings.Name = this.response[0].Name;
                    Settings.ProfilePath = this.response[0].SourceProfilePicture;
                }

                // The list is rebuilt from scratch on each call, so repeated calls do not stack
                // rows.
                userListLayout.Children.Clear();
                var tags = new Dictionary<string, string>();

                foreach (var item in this.response)
                {
                    // Each guardian header is followed by one tappable row per child.
                    var representantView = new RepresentantContentView
                    {
                        BindingContext = item
                    };

                    userListLayout.Children.Add(representantView);

                    for (int i = 0; i < item.Children.Count; i++)
                    {
                        var userCell = new UserCell()
                        {
                            BindingContext = item.Children[i]
                        };

                        userListLayout.Children.Add(userCell);

                        var tapped = new TapGestureRecognizer();
                        tapped.Tapped += StudentCellTapped;
                        userCell.GestureRecognizers.Add(tapped);
                        userCell.CellId = item.Children[i].Id;
                        userCell.FatherId = item.Id;
                        // Rows carry their guardian's access state and reason, which a tap passes
                        // to CheckAcc.
                        userCell.reason = item.Access.reason;
                        userCell.state = item.Access.state;

                        // The row of the saved guardian and student pair starts highlighted.
                        if (Settings.StudentID == item.Children[i].Id && Settings.RepresentantID == item.Id)
                        {
                            userCell.BackgroundColor = AppConfig.PrimaryColor.AddLuminosity(-0.2);
                        }

                        // Tags collect each distinct non-empty center id and each distinct grade,
                        // all with the value "true"; for example, two children in the same grade
                        // and center give two tags.
                        if (!string.IsNullOrEmpty(item.Children[i].IdMaCentros) && !tags.ContainsKey(item.Children[i].IdMaCentros))
                        {
                            tags.Add(item.Children[i].IdMaCentros, "true");
                        }

                        if (!tags.ContainsKey(item.Children[i].Grade))
                        {
                            tags.Add(item.Children[i].Grade, "true");
                        }
                    }
                }

                // Old tags are removed before the new set is registered, so tags of accounts no
                // longer listed are dropped.
                await DependencyService.Get<IPushNotification>().DeleteAllTags();
                await DependencyService.Get<IPushNotification>().SetUpTags(tags);

                var settingsStack = new StackLayout();
                settingsStack = _Settings();
                userListLayout.Children.Add(settingsStack);
                var tap = new TapGestureRecognizer();
                tap.Tapped += SettingsTap_Tapped;
                settingsStack.GestureRecognizers.Add(tap);

                // Only the selected guardian's access is checked, together with the total account
                // count; CheckAcc is not awaited.
                foreach (var item in _response.Model)
                {
                    if (item.Id == Settings.RepresentantID)
                    {
                        CheckAcc(item.Access.state, item.Access.reason, _response.Model.Count);
                    }
                }

            }
            else
            {
                // After the alert the app root is replaced with a new MainPage.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.ErrorOcurred, AppResources.Close);
                Xamarin.Forms.Application.Current.MainPage = new MainPage();
            }
        }

        /// <summary>
        /// Acts only for states "2" and "3": the reason is shown, then the session is logged out
        /// when counting is 1, and the guardian in Settings.RepresentantID is deleted otherwise;
        /// the default counting of 0 takes the delete path.
        /// </summary>
        public async void CheckAcc(string state, string reason = null, int counting = 0)
        {
            if (state == "2" || state == "3")
            {
                await this.DisplayAlert(AppConfig.ApplicationName, reason, AppResources.OK);

                if (counting == 1)
                {
                    // Logout uses the saved token.
                    var logout = await RestService<AuthService, ResponseLogin>.Instance.Logout(Settings.Token);

                    // Only a response type of "S", in any letter case, clears the session; any
                    // other result leaves the user in place.
                    if (logout?.Model?.ResponseType.ToUpper() == "S")
                    {
                        // Every saved session value, token and language included, is emptied
                        // before the login page becomes the root.
                        Settings.Token = string.Empty;
                        Settings.RepresentantID = string.Empty;
                        Settings.StudentID = string.Empty;
                        Settings.Name = string.Empty;
                        Settings.ProfilePath = string.Empty;
                        Settings.Language = string.Empty;
                        await DependencyService.Get<IPushNotification>().DeleteAllTags();
                        Xamarin.Forms.Application.Current.MainPage = new LoginPage();
                    }
                }
                else
                {
                    // Removes the selected guardian, then clears the selection so MenuLayout falls
                    // back to the first remaining account. If the delete fails, the user stays on
                    // the current page, as with a failed logout.
                    var deleted = await RestService<AccountsService, User>.Instance.DeleteAcc(Settings.RepresentantID);
                    if (deleted?.Status == System.Net.HttpStatusCode.OK)
                    {
                        Settings.RepresentantID = "";
                        Settings.StudentID = "";
                        Settings.Name = "";
                        Settings.ProfilePath = "";
                        await MenuLayout();
                    }
                }
            }
        }

        public async Task ChangeCurrentUserFromId(string id)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
                    return;
                }

                // The fetch refreshes the cache that the lookup reads, so an account linked since
                // the menu was built is found too.
                var fetched = await RestService<AccountsService, User>.Instance.GetUserInformation();
                if (fetched?.Status == System.Net.HttpStatusCode.OK)
                    await Xamarin.Forms.DependencyService.Get<Garledor.Core.Dependencies.ICache>().InsertObjects(fetched.Model);
                var response = await Xamarin.Forms.DependencyService.Get<Garledor.Core.Dependencies.ICache>().GetObjects<User>();
                // The id may belong to a child or a guardian; the first cached guardian matching
                // either way is chosen.
                var representant = response.FirstOrDefault(p => p.Children.Any(s => s.Id == id) || p.Id == id);
                // With no match, representant is null and this line throws into the empty catch
                // with Settings unchanged.
                Settings.RepresentantID = representant.Id;
                // The current student becomes the guardian's first child, whichever of its
                // children matched.
                Settings.StudentID = representant.Children.First().Id;
                Settings.Name = representant.Name;
                Settings.ProfilePath = representant.SourceProfilePicture;
                // Rebuilds the menu and reloads the panels for the new selection.
                await LoadData();
            }
            catch (Exception)
            {
            }
        }
    }
}
