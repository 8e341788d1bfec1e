/*
 * Shows a caller-supplied failure message above a retry button. A click disables the button and
 * checks connectivity through the Connectivity plugin. When online it runs the optional callback,
 * or, with no callback, replaces the application's main page with a new MainPage. When offline it
 * shows an alert instead. The button is re-enabled after either path.
 */
using System;
using Xamarin.Forms;
using NORRERA.Config;
using Plugin.Connectivity;
using NORRERA.App.Pages;

namespace NORRERA.App
{
	public class  FailedDataView : ContentView
    {
        	/// <summary>
        	/// Optional retry action, kept from the constructor. When it is null, retrying rebuilds
        	/// the whole MainPage instead.
        	/// </summary>
        	Action<object> _continueWith;
		public FailedDataView (string Message,  Action<object> continueWith = null)		
		{			
			_continueWith = continueWith;

			var layout = new StackLayout ();  
            layout.Children.Add(new Label {
                Text = Message,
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
                Text = AppResources.TryRefresh,
                TextColor = Color.White
            };

            // The handler is attached once per view instance, so each tap runs exactly one retry
            // attempt.
            retryButton.Clicked += Button_Clicked;
            layout.Children.Add(retryButton);
            Content = layout;
        }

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
                    // Assigning a new root page discards the current navigation stack along with
                    // this view.
                    Application.Current.MainPage = new MainPage();
                }
            }
            else
            {
                // Awaiting the alert keeps the button disabled until the user dismisses it.
                await Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
            }
            (sender as Button).IsEnabled = true;
        }
    }
}
