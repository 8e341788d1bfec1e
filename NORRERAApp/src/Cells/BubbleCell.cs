/*
 * Renders one chat message as a fixed-width bubble. The constructor builds the padded layout once.
 * Each time the cell's binding context changes, the label is refilled from the bound Message's
 * content and time.
 */
using Garledor.UI.Controls;
using System;
using NORRERA.App.Models;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App.Cells
{
    public class BubbleCell : ViewCell
    {

        StackLayout _bubbleLayout;
        Label _messageLabel;

        public BubbleCell()
        {
            // The bubble is 60 percent of the configured screen width, so a screen width of 360
            // gives a 216-wide bubble.
            var maxWidthBubble = AppConfig.ScreenWidth * 0.6f;

            var mainLayout = new StackLayout()
            {
                Padding = new Thickness(10, 5)
            };

            _bubbleLayout = new StackLayout()
            {
                WidthRequest = maxWidthBubble,
                Padding = new Thickness(10)
            };

            _messageLabel = new CustomLabel()
            {
                CornerRadius = 5
            };

            _bubbleLayout.Children.Add(_messageLabel);
            mainLayout.Children.Add(_bubbleLayout);

            View = mainLayout;
        }
        
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var message = BindingContext as Message;
            // Any other context returns early, so the label keeps whatever text it already had.
            if (message == null)
                return;

            // The two trailing line breaks leave a blank line between the message content and the
            // time below it.
            var content = new Span { Text = string.Format("{0}\n\n", message.Content) };
            var time = new Span { Text = string.Format("{0}", message.Time) };
            var formattedString = new FormattedString();
            formattedString.Spans.Add(content);
            formattedString.Spans.Add(time);

            _messageLabel.FormattedText = formattedString;
        }
    }
}
