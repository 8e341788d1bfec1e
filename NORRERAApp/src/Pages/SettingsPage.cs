/*
 * Builds a settings screen in code: a profile header, a push-notification switch, a language
 * toggle, logout, a terms link and the app version. The constructor builds the whole view tree
 * once into a local layout. The logout handler captures that layout so it can put it back after
 * showing a loading view. The notification switch and the language label are enabled only while
 * connected; this is set at build time and then updated by a handler that is subscribed only
 * between OnAppearing and OnDisappearing. A successful logout or language change replaces
 * Application.Current.MainPage instead of updating this page.
 */
using System;

namespace NORRERA.App.Pages
{
    using Garledor.Core.Dependencies;
    using Garledor.Core.Services;
    using Garledor.UI.Controls;
    using Models;
    using Plugin.Connectivity;
    using Services;
    using System.Globalization;
    using Xamarin.Forms;

    public class SettingsPage : ContentPage
    {
        #region View Elements

        CustomImage profilePhoto;
        /// <summary>
        /// Kept as a field, like the switch below, so the connectivity handler can enable or
        /// disable it after AddTable has built it.
        /// </summary>
        Label changeLanguageCell;
        Switch activenotificationsSwitch;

        #endregion View Elements

        bool wasChanged;

        /// <summary>
        /// Configure Page
        /// </summary>
        public SettingsPage()
        {
            Init();
            // AddTable ends by assigning Content, so the page is fully built when the constructor
            // returns.
            AddTable();
        }

        /// <summary>
        /// Follows the connectivity while the page is shown; OnDisappearing stops it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            //add connectivity change handler
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
        }

        /// <summary>
        /// Sets the initial configuration
        /// </summary>
        void Init()
        {
            BackgroundColor = Color.White;
            Title = AppResources.Settings;
        }

        /// <summary>
        /// Check that the connectivity changed
        /// </summary>
        private async void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            //si se pierde la conexion a internet, se muestra una alerta
            if (!e.IsConnected)
            {
                // Both branches set IsEnabled from e.IsConnected; only a lost connection also
                // shows an alert.
                activenotificationsSwitch.IsEnabled = e.IsConnected;
                changeLanguageCell.IsEnabled = e.IsConnected;
                await Application.Current.MainPage.DisplayAlert(Config.AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
            }
            else
            {
                activenotificationsSwitch.IsEnabled = e.IsConnected;
                changeLanguageCell.IsEnabled = e.IsConnected;
            }
        }

        /// <summary>
        /// Add table
        /// </summary>
        private void AddTable()
        {

            var mainLayout = new StackLayout()
            {
                Padding = 20
            };

            StackLayout userCell = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 20),
                Spacing = 20,
                Orientation = StackOrientation.Horizontal,
                Children = {
                    new RelativeLayout()
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        Children = {
                            {new CustomImage()
                                {
                                    WidthRequest=80, HeightRequest=80,
                                    Source=Helpers.Settings.ProfilePath,
                                    PlaceHolder="placeholder_profile.png",
                                    Aspect = Aspect.AspectFill,
                                    BorderColor = Color.White,
                                    BorderWidth = 3
                            },Constraint.Constant(0),Constraint.Constant(0),Constraint.Constant(80),Constraint.Constant(80)}

                        }
                    },
                    new Label{ Text = Helpers.Settings.Name, TextColor=Color.Black, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center, FontAttributes=FontAttributes.Bold}
                }
            };

            // This label is the logout row; it is placed inside changeLanguageLayout below, not
            // inside a createCell wrapper.
            var logoutCell = new Label() { Text = AppResources.Logout, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = Config.AppConfig.SecondaryColor, BackgroundColor = Color.White };

            //when click in logout
            var tapGesture = new TapGestureRecognizer();
            // Nothing changes on screen until connectivity is checked and the user confirms, so a
            // cancelled tap leaves the page as it is.
            tapGesture.Tapped += async (sender, e) =>
            {
                try
                {
                    //check if there is internet connection
                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Application.Current.MainPage.DisplayAlert(Config.AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
                        return;
                    }

                    //Show logout alert
                    if(await DisplayAlert(Config.AppConfig.ApplicationName, AppResources.AlertLogout, AppResources.Close, AppResources.Logout)){
						return;
					}

                    // The page is swapped for a loading view during the request; mainLayout is
                    // captured by this lambda so every failure path can restore it.
                    Content = new LoadingContentView();

					// The call is awaited before any local state changes, so a failed or refused
					// logout keeps the stored token and profile.
					var response = await RestService<AuthService, Models.ResponseLogin>.Instance.Logout(Helpers.Settings.Token);

					//if the service return success
					if (response.Model.ResponseType.ToUpper() == "S")
					{
						// A response type of "S", in any case, clears each stored session value,
						// the language included.
						Helpers.Settings.Token = string.Empty;
						Helpers.Settings.RepresentantID = string.Empty;
						Helpers.Settings.StudentID = string.Empty;
						Helpers.Settings.Name = string.Empty;
						Helpers.Settings.ProfilePath = string.Empty;
						Helpers.Settings.Language = string.Empty;

						// Push tags are removed before navigating away; if this throws, the catch
						// block restores the old layout even though the settings are already
						// cleared.
						await DependencyService.Get<IPushNotification>().DeleteAllTags();
						
						// Replacing the main page drops this page, so Content is not restored on
						// this path.
						Application.Current.MainPage = new LoginPage();
					}
					else
					{
						Content = mainLayout;
					}
                }
                catch (Exception ex)
                {
                    // The page comes back, as after a refused logout.
                    Content = mainLayout;
                    await DisplayAlert("NorreRa", AppResources.TryRefresh, AppResources.Accept);
                }
            };
            logoutCell.GestureRecognizers.Add(tapGesture);

			// The same recognizer is added to this padded container and to the label, so a tap
			// anywhere inside it starts logout.
			StackLayout changeLanguageLayout = new StackLayout ();
			changeLanguageLayout.Children.Add (logoutCell);
			changeLanguageLayout.Padding = new Thickness(10);
			changeLanguageLayout.GestureRecognizers.Add (tapGesture);

			// Only the exact value "Spanish" shows the Spanish prompt; any other value, including
			// an empty one, shows "Change to Spanish".
			changeLanguageCell = new Label() {
				Text = Helpers.Settings.Language == "Spanish" ? "Cambiar a Inglés" : "Change to Spanish" ,
				TextColor = Config.AppConfig.SecondaryColor,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.White
			};

			var changeLanguageTapGestureRecognizer = new TapGestureRecognizer ();
			changeLanguageTapGestureRecognizer.Tapped += ChangeLanguageCell_Clicked;

			changeLanguageCell.GestureRecognizers.Add (changeLanguageTapGestureRecognizer);

            var termCondition = new Label() { Text = AppResources.TermsConditions, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = Config.AppConfig.SecondaryColor, BackgroundColor = Color.White };

            StackLayout termConditionLayout = new StackLayout();
            termConditionLayout.Children.Add(termCondition);
            termConditionLayout.Padding = new Thickness(10);

            //when click in TC
            var termsTapGesture = new TapGestureRecognizer();
            termsTapGesture.Tapped += (sender, e) =>
            {
                // Opens the terms in the device browser; the settings page stays as it is.
                Device.OpenUri(new Uri("http://www.product-site.example/index/licencia.php"));
            };
            termCondition.GestureRecognizers.Add(termsTapGesture);

            //Version
            var versionCell = new Label() { Text = AppResources.Version + DependencyService.Get<IPlatform>().GetVersion(), TextColor = Color.Gray, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };

            var notifications = new Label() { Text = AppResources.ReceiveNotifications, TextColor = Color.Gray, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            // IsToggled is set from the stored setting before the Toggled handler is attached, so
            // building the page does not fire that handler.
            activenotificationsSwitch = new Switch { IsToggled = Helpers.Settings.EnablePush, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center };

            StackLayout notificationsConfig = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal, // Orientación horizontal se refiere a los hijos
                Children = { notifications, activenotificationsSwitch }
            };

            // The new value is applied on the device first, then stored, then sent to the server
            // using the stored value. Example: switching off calls EnableNotifications(false),
            // sets EnablePush to false and sends false.
            activenotificationsSwitch.Toggled += (sender, e) =>
            {
                DependencyService.Get<IPushNotification>().EnableNotifications(e.Value);
                Helpers.Settings.EnablePush = e.Value;
                RestService<ConfService, Service>.Instance.ActivatePushNotifications(Helpers.Settings.EnablePush);
            };

            // Se crean los separadores para el stack layout y los arreglos horizontales
            mainLayout.Children.Add(userCell);
            // Rows are separated by thin lines; the header comes first and the version row last,
            // each followed by a separator.
            mainLayout.Children.Add(CreateSeparator());
            mainLayout.Children.Add(createCell(notificationsConfig));
            mainLayout.Children.Add(CreateSeparator());
            mainLayout.Children.Add(createCell(changeLanguageCell));
            mainLayout.Children.Add(CreateSeparator());
            mainLayout.Children.Add(changeLanguageLayout);
            mainLayout.Children.Add(CreateSeparator());
            mainLayout.Children.Add(createCell(termCondition));
            mainLayout.Children.Add(CreateSeparator());
            mainLayout.Children.Add(createCell(versionCell));
            mainLayout.Children.Add(CreateSeparator());

            //verify internet connection
            if (!CrossConnectivity.Current.IsConnected)
            {
                // A constructor cannot await, so this alert is not awaited and the build carries
                // on at once.
                Application.Current.MainPage.DisplayAlert(Config.AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
            }

            // This initial state covers the time before OnAppearing subscribes to connectivity
            // changes.
            activenotificationsSwitch.IsEnabled = CrossConnectivity.Current.IsConnected;
            changeLanguageCell.IsEnabled = CrossConnectivity.Current.IsConnected;

            Content = mainLayout;
        }

        /// <summary>
        /// Creates the view for simulate of table cell on iOs
        /// </summary>
        /// <returns>The separator.</returns>
        BoxView CreateSeparator()
        {
            // A 1-unit gray line at 30% opacity between rows.
            return new BoxView { HeightRequest = 1, BackgroundColor = Color.Gray.MultiplyAlpha(.3) };
        }
        
        /// <summary>
        /// Creates the cell.
        /// </summary>
        /// <returns>The cell.</returns>
        /// <param name="view">View.</param>
        StackLayout createCell(View view)
        {
            var layout = new StackLayout();

            // Padding of 10 matches the hand-built logout and terms layouts, so all rows line up.
            layout.Padding = 10;
            layout.Children.Add(view);

            return layout;
        }


        /// <summary>
        /// The toggle is keyed on the exact value "English": any other value, including an empty
        /// one after logout, takes the else branch and switches to English. The server call, the
        /// stored language and the resource culture are updated in that order. Replacing the main
        /// page with a new MainPage rebuilds the pages, so their text is read again under the new
        /// culture. This page is not updated in place.
        /// </summary>
        async void ChangeLanguageCell_Clicked (object sender, EventArgs e)
		{
			//Verify if there is Internet connection
			if (!CrossConnectivity.Current.IsConnected) {
				await Application.Current.MainPage.DisplayAlert (Config.AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
				return;
			}

			//Inverse current language.
			if (Helpers.Settings.Language == "English") {
				RestService<ConfService, Service>.Instance.ChangeLanguage ("1");
				Helpers.Settings.Language = "Spanish";
				AppResources.Culture = new CultureInfo ("es-US");
			} else {
				RestService<ConfService, Service>.Instance.ChangeLanguage ("2");
				Helpers.Settings.Language = "English";
				AppResources.Culture = new CultureInfo ("en-US");
			}

			//Reload page
			Application.Current.MainPage = new MainPage ();
		}

        /// <summary>
        /// Do something when this page is closed
        /// </summary>
        protected override void OnDisappearing()
        {
            // Removing the handler here balances the subscription in OnAppearing. Without it, a
            // page that has been shown several times would get one extra subscription per
            // appearance. The page would also stay referenced and keep updating after it is gone.
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;

            base.OnDisappearing();
        }
    }
}
