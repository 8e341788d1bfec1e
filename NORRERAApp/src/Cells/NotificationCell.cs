/*
 * Builds a cell for a notification: a cover image, a title with the publish date on its right, a
 * truncated detail line and a separator. The image, title and detail are bound to CoverUrl, Title
 * and Detail. OnBindingContextChanged adds what the bindings cannot do: it supplies a local
 * fallback image and reformats the date string.
 */
using System;
using Garledor.UI.Controls;
using NORRERA.App.Models;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App.Cells
{
    public class NotificationCell : ViewCell
    {
        CustomImage _pictureImage;
        Label _dateLabel;
        Label _titleLabel;
        CustomLabel _descriptionLabel;

        string _date;

        public NotificationCell()
        {
            _pictureImage = new CustomImage
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 150,
                BorderRadius = 0.04
            };

            _pictureImage.SetBinding(Image.SourceProperty, new Binding("CoverUrl"));

            _dateLabel = new Label
            {
                TextColor = Color.Gray,
                FontSize = AppConfig.ScreenWidth > 400 ? Device.GetNamedSize(NamedSize.Micro, typeof(Label)) : Device.OnPlatform<int>(10, 8, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Text = "...",
                WidthRequest = 150
            };

            _titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = "...",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Gray
            };

            _titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));

            var headLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    _titleLabel,
                    _dateLabel
                }
            };

            // TailTruncation ends the detail with an ellipsis when it does not fit, rather than
            // wrapping it onto more lines.
            _descriptionLabel = new CustomLabel
            {
                Text = "...",
                TextColor = Color.Gray,
                LineBreakMode = LineBreakMode.TailTruncation,
                LineSpacing = 1.3f,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            };

            _descriptionLabel.SetBinding(CustomLabel.TextProperty, new Binding("Detail"));

            BoxView boxView = new BoxView
            {
                BackgroundColor = Color.Gray.AddLuminosity(0.3),
                HeightRequest = 1,
                VerticalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand,
            };

            View = new StackLayout
            {
                Children =
                {
                    _pictureImage,
                    headLayout,
                    _descriptionLabel,
                    new StackLayout
                    {
                        HeightRequest = 10,
                        Children = {boxView}
                    }
                },
                Padding = new Thickness(20, 10, 20, 10)
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var item = BindingContext as Notification;

            if (item == null)
            {
                return;
            }
           
            // A null CoverUrl leaves the bound image empty, so a bundled asset is shown in its
            // place.
            if (item.CoverUrl == null)
            {
                _pictureImage.Source = "marco_noticias_verde.png";
            }

            if (item.DatePublished != null)
            {
                // DateTime.Parse reads the string using the current culture and throws on text it
                // cannot parse. The result is shown as two-digit day, two-digit month and
                // four-digit year, separated by slashes. When DatePublished is null, the label
                // keeps whatever text it already had.
                _dateLabel.Text = DateTime.Parse(item.DatePublished).ToString("dd/MM/yyyy");
            }
        }
    }
}
