/*
 * Lays out a contact row with a bordered 40x40 profile picture on the left and a bold name on the
 * right, underlined by a thin silver rule. The picture and the name are bound in the constructor
 * to the binding context's SourceProfilePicture and Name properties. The cell therefore holds no
 * code that reacts to context changes.
 */
using Garledor.UI.Controls;
using NORRERA.App.Models;
using Xamarin.Forms;

namespace NORRERA.App.Cells
{
    public class ContactMessageCell : ViewCell
    {
        private readonly CustomImage pictureProfileImage;
        private readonly Label nameLabel;

        public ContactMessageCell()
        {
            var mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20, 4, 20, 4),
                Spacing = 15
            };
            pictureProfileImage = new CustomImage()
            {
                BorderColor = Color.White,
                HeightRequest = 40,
                WidthRequest = 40,
                BorderWidth = 1,
                Source = "placeholder_profile.png",
                Aspect = Aspect.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // The placeholder is set first, and this binding replaces the Source with
            // SourceProfilePicture once a context is attached.
            pictureProfileImage.SetBinding(CustomImage.SourceProperty, "SourceProfilePicture");

            // The 50-high wrapper leaves 10 units of slack around the 40-high image, which
            // CenterAndExpand uses to center it vertically.
            var pictureLayout = new StackLayout()
            {
                HeightRequest = 50
            };

            pictureLayout.Children.Add(pictureProfileImage);

            var nameLayout = new StackLayout()
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            nameLabel = new Label
            {
                TextColor = Color.Black.AddLuminosity(0.4),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            nameLabel.SetBinding(Label.TextProperty, "Name");

            // The rule sits inside the name column, so it spans only the width beside the picture,
            // not the full row.
            var lineView = new BoxView() {
                BackgroundColor = Color.Silver,
                HeightRequest = 1
            };

            nameLayout.Children.Add(nameLabel);
            nameLayout.Children.Add(lineView);

            mainLayout.Children.Add(pictureLayout);
            mainLayout.Children.Add(nameLayout);

            View = mainLayout;
        }
    }
}
