/*
 * Reusable loading placeholder: a running activity indicator above a bold localized loading label,
 * both in the accent colour.
 */
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App
{
    public class LoadingContentView : ContentView
    {
        public LoadingContentView()
        {
            var mainLayout = new StackLayout();

            // EndAndExpand on the indicator and StartAndExpand on the label split the free space,
            // so the pair sits together in the vertical middle.
            var loadActivity = new ActivityIndicator()
            {
                IsRunning = true,
                Color = AppConfig.AccentColor,
                VerticalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Center
            };

            var loadLabel = new Label()
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Text = AppResources.Loading,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = AppConfig.AccentColor,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
                
            };

            mainLayout.Children.Add(loadActivity);
            mainLayout.Children.Add(loadLabel);
            Content = mainLayout;
        }
    }
}
