/*
 * Page for adding another account with a username and password. InitializePhoneUI builds the form,
 * or a retry view when there is no connection. The button handler fetches the push user id and
 * sends the credentials through AccountsService. On success it pops back, then reloads the account
 * admin page and the menu. Tablets reuse the phone layout, and leaving the page asks the
 * AccountsService factory to cancel its requests.
 */
using System;
using Garledor.Core.Dependencies;
using Garledor.Core.Models;
using Garledor.Core.Services;
using Garledor.UI.Controls;
using Garledor.UI.Pages;
using Newtonsoft.Json;
using Plugin.Connectivity;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App.Pages
{
    public class AddAccPage : BasePage
    {
        /// <summary>
        /// These three fields are assigned only in InitializePhoneUI, which is also where the click
        /// handler is attached, so they exist before any click.
        /// </summary>
        CustomEntry _usernameEntry;
        CustomEntry _passwordEntry;
        Button _loginButton;

        public AddAccPage()
        {
        }

        protected override string ScreenName
        {
            get { return AppResources.AddAcc; }
        }

        /// <summary>
        /// When offline it only shows an alert. Otherwise the button is disabled while the request
        /// runs, so repeat taps can't start a second request.
        /// </summary>
        async void LoginButton_Clicked(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
            }
            else
            {
                _loginButton.IsEnabled = false;
                // The platform push service returns a dictionary; a missing "userID" key throws
                // KeyNotFoundException.
                string userID = (await DependencyService.Get<IPushNotification>(DependencyFetchTarget.GlobalInstance).GetUserId())["userID"];
                
                // The entry texts are sent as typed; no check for empty fields is made here.
                GenericResponse<LogModel> response = await RestService<AccountsService, User>.Instance.AddAcc(_usernameEntry.Text, _passwordEntry.Text, userID);
                // A null response counts as failure through the null-conditional check.
                if (response?.Status == System.Net.HttpStatusCode.OK)
                {
                    // AccountAdded is set before the pop; afterwards the admin list is reloaded
                    // and the menu layout rebuilt, in that order.
                    AccAdminPage.AccountAdded = true;
                    await Navigation.PopAsync();
                    await AccAdminPage.Instance.Reload();
                    await MenuPage.Instance.MenuLayout();
                }
                else
                {
                    // On failure the server's "mensaje", or the generic error, is shown to the user.
                    await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                }
                // Reached after both success and failure, so the button is usable again.
                _loginButton.IsEnabled = true;
            }
        }
        protected override void OnDisappearing()
        {
            // Runs on every departure, including the PopAsync after a successful add.
            RestService<AccountsService, User>.Factory.CancelRequests();
            base.OnDisappearing();
        }
        protected override void InitializePhoneUI()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // Retry rebuilds the whole UI, so connectivity is checked again; the argument is
                // ignored.
                void retryAction(object r) => InitializePhoneUI();

                Content = new NoDataView(retryAction);

            }
            else
            {
                this.BackgroundColor = Color.White;

                var mainLayout = new StackLayout()
                {
                    Padding = new Thickness(20)
                };

                var userEntryLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 2,
                    Padding = new Thickness(0, 5)
                };

                var userSignImage = new Image()
                {
                    Source = "ic_usuario_gris.png",
                    WidthRequest = 30, HeightRequest = 30,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };

                userEntryLayout.Children.Add(userSignImage);

                // Email keyboard for the username field.
                _usernameEntry = new CustomEntry
                {
                    TextColor = Color.Black,
                    Placeholder = AppResources.UserPlaceholder,
                    PlaceholderColor = AppConfig.PlaceholderColour,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Xamarin.Forms.Entry)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Keyboard = Keyboard.Email
                };
                userEntryLayout.Children.Add(_usernameEntry);

                // The 1-unit, half-opaque boxes under each row act as underlines in the
                // placeholder colour.
                var userBoxView = new BoxView()
                {
                    BackgroundColor = Color.FromHex(AppConfig.PlaceholderColour.ToHex()),
                    HeightRequest = 1,
                    Opacity = 0.5
                };

                var passwordBoxView = new BoxView()
                {
                    BackgroundColor = Color.FromHex(AppConfig.PlaceholderColour.ToHex()),
                    HeightRequest = 1,
                    Opacity = 0.5
                };

                var passwordEntryLayout = new StackLayout()
                {
                    Padding = new Thickness(0, 5),
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 2
                };

                var passwordSignImage = new Image()
                {
                    Source = "ic_contrasena_gris.png",
                    WidthRequest = 30, HeightRequest = 30,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };

                passwordEntryLayout.Children.Add(passwordSignImage);

                _passwordEntry = new CustomEntry
                {
                    TextColor = Color.Black,
                    Placeholder = AppResources.PasswordPlaceholder,
                    PlaceholderColor = AppConfig.PlaceholderColour,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Xamarin.Forms.Entry)),
                    IsPassword = true,
                    Keyboard = Keyboard.Default,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                passwordEntryLayout.Children.Add(_passwordEntry);


                // Each rebuild creates a new button, so the handler is attached once per button
                // and never twice to the same one.
                _loginButton = new Button()
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = AppConfig.SecondaryColor,
                    TextColor = Color.White,
                    Text = AppResources.Addbutton,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)),
                    BorderRadius = 5
                };
                _loginButton.Clicked += LoginButton_Clicked;


                mainLayout.Children.Add(userEntryLayout);
                mainLayout.Children.Add(userBoxView);

                mainLayout.Children.Add(passwordEntryLayout);
                mainLayout.Children.Add(passwordBoxView);

                mainLayout.Children.Add(_loginButton);

                // The ScrollView lets the form scroll when it is taller than the visible area.
                Content = new ScrollView
                {
                    Content = mainLayout
                };
            }
        }

        protected override void InitializeTabletUI()
        {
            // Tablets get the phone layout unchanged.
            InitializePhoneUI();
        }
    }

}
