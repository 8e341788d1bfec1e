/*
 * Builds a list cell that shows the user's own message as a bubble pushed to the right. Its text
 * and time are bound from the BindingContext properties Content and Time. A horizontal row holds
 * the coloured bubble and, to its right, a small pointer image.
 */
using Garledor.UI.Controls;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App
{
    public class BubbleUserCell: ViewCell
    {
        public BubbleUserCell()
        {
            // Spacing of -1 makes the bubble and the pointer column overlap by one unit.
            var mainLayout = new StackLayout()
            {
                Padding = new Thickness(10),
                Spacing = -1,
                StyleId = "Cornered",
                Orientation = StackOrientation.Horizontal
            };

            // Reads the screen width set in NorreraApp's constructor, so a 360-wide screen gives a
            // 216-wide bubble.
            float maxWidthBubble = AppConfig.ScreenWidth * 0.6f;

            var bubbleLayout = new CustomStackLayout()
            {
                BackgroundColor = AppConfig.PrimaryColor,
                WidthRequest = maxWidthBubble,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(10)
            };

            var contentLabel = new CustomLabel()
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            contentLabel.SetBinding(Label.TextProperty, "Content");

            bubbleLayout.Children.Add(contentLabel);

            var timeLabel = new CustomLabel()
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.White
            };

            // The "{0}" format shows Time in its default string form.
            timeLabel.SetBinding(Label.TextProperty, "Time", stringFormat: "{0}");
            bubbleLayout.Children.Add(timeLabel);
            mainLayout.Children.Add(bubbleLayout);

            // Top padding of 15 moves the 15x15 pointer down from the top of the bubble row.
            var contentSign = new StackLayout()
            {
                Padding = new Thickness(0, 15, 0, 0),
                WidthRequest = 15,
                HorizontalOptions = LayoutOptions.End
            };

            var rightSign = new Image()
            {
                Source = "icon_bubble_blue.png",
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.Fill,
                WidthRequest = 15,
                HeightRequest = 15
            };

            contentSign.Children.Add(rightSign);
            mainLayout.Children.Add(contentSign);

            View = mainLayout;
        }

    }
}
