/*
 * Shows a fixed no-internet message above a retry button. A click disables the button and checks
 * connectivity with the Connectivity plugin. When connected it runs the optional callback or, if
 * none was given, replaces the application's root with a new MainPage. When still offline it shows
 * an alert. The button is enabled again after either path.
 */
using System;
using Xamarin.Forms;
using NORRERA.Config;
using Plugin.Connectivity;
using NORRERA.App.Pages;

namespace NORRERA.App
{	
	public class NoDataView : ContentView
    {      
		/// <summary>
		/// Optional retry action. When it is null, a successful retry rebuilds MainPage.
		/// </summary>
		Action<object> _continueWith;
        public NoDataView (Action<object> continueWith = null)		
		{			
			_continueWith = continueWith;

			var layout = new StackLayout ();  
            // The label always shows the no-internet text, since this view takes no message
            // parameter.
            layout.Children.Add(new Label {
                Text = AppResources.NoInternet,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = AppConfig.AccentColor,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.EndAndExpand
            });            

            // Retry
            var retryButton = new Button {
                BackgroundColor = AppConfig.AccentColor,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text =  AppResources.TryRefresh,
                TextColor = Color.White
            };

            retryButton.Clicked += Button_Clicked;
            layout.Children.Add(retryButton);
            Content = layout;
        }

        /// <summary>
        /// Declared async void because it is an event handler. Disabling the sender blocks repeated
        /// taps while the alert is awaited.
        /// </summary>
        async void Button_Clicked(object sender, EventArgs e)
        {
            (sender as Button).IsEnabled = false;
            if (CrossConnectivity.Current.IsConnected)
            {
                if (_continueWith != null)
                {   
                    // The callback always receives null as its argument.
                    _continueWith.Invoke(null);
                }
                else
                {
                    // Setting MainPage replaces the root page, dropping the current navigation
                    // stack and this view.
                    Application.Current.MainPage = new MainPage();
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
            }
            (sender as Button).IsEnabled = true;
        }
    }
}
