/*
 * Builds a fixed row for a message from the other party: a small gray avatar icon on the left and
 * a tinted bubble holding the message text above a smaller, lighter time line. Everything is set
 * up once in the constructor. The two labels bind to Content and Time on the cell's binding
 * context, so no override is needed to react when the context changes.
 */
using Garledor.UI.Controls;
using NORRERA.App.Models;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App.Cells
{
    public class BubbleSenderCell : ViewCell
    {
        public BubbleSenderCell()
        {

            #region MainLayout

            var mainLayout = new StackLayout()
            {
                Padding = new Thickness(10),
                Spacing = -1,
                Orientation = StackOrientation.Horizontal
            };

            #endregion

            #region AvatarLayout

            var avatarLayout = new StackLayout()
            {
                Padding =  new Thickness(0, 15, 0, 0),
                WidthRequest = 15,
                HorizontalOptions = LayoutOptions.Start
            };

            var avatarImage = new Xamarin.Forms.Image()
            {
                Source = "icon_bubble_gray.png",
                Aspect = Aspect.Fill,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 15,
                HeightRequest = 15,
            };

            avatarLayout.Children.Add(avatarImage);
            mainLayout.Children.Add(avatarLayout);

            #endregion

            #region MessageLayout

            // Same 60 percent rule as BubbleCell: a screen width of 400 yields a 240-wide bubble.
            var maxWidthBubble = AppConfig.ScreenWidth * 0.6f;
            var messageLayout = new CustomStackLayout()
            {
                BackgroundColor = Color.White.AddLuminosity(-0.05),
                WidthRequest = maxWidthBubble,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                CornerRadius = 5,
                Padding = new Thickness(10)
            };

            var message = new CustomLabel()
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Black.AddLuminosity(0.2),
            };

            message.SetBinding(Label.TextProperty, "Content");

            var time = new CustomLabel()
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.Black.AddLuminosity(0.4)
            };

            time.SetBinding(Label.TextProperty, "Time", stringFormat: "{0}");

            messageLayout.Children.Add(message);
            messageLayout.Children.Add(time);

            mainLayout.Children.Add(messageLayout);

            #endregion

            View = mainLayout;
        }
    }
}
