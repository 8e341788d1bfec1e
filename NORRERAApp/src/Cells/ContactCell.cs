/*
 * Builds a 100-unit-high list row for a contact, with a picture area on the left and text on the
 * right. The picture area stacks the bound profile image on top of a fixed placeholder image, both
 * pinned to the same 50x50 box in a RelativeLayout. Where the bound image is empty or transparent,
 * the placeholder shows through. The right side holds the name and the message, both truncated at
 * the tail, above a silver divider. The BindingContext is expected to expose Image, Name and
 * Message.
 */
using NORRERA.App.Models;
using Xamarin.Forms;

namespace NORRERA.App.Cells
{
    public class ContactCell : ViewCell
    {
        Garledor.UI.Controls.CustomImage pictureProfileImage;
        Label nameLabel, detailLabel;

        public ContactCell()
        {
            StackLayout mainLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 100

            };

            // Added to the RelativeLayout first, so it sits beneath the bound picture, which is
            // added later and draws on top.
            Garledor.UI.Controls.CustomImage placeholderImage = new Garledor.UI.Controls.CustomImage
            {
                HeightRequest = 50,
                WidthRequest = 50,
                BorderColor = Color.White,
                BorderWidth = 1,
                Source = "placeholder_profile.png",
                Aspect = Aspect.AspectFill
            };

            // The 40x40 requests are overridden by the 50x50 constraints given when it is added to
            // pictureLayout, so it is laid out at the same size as the placeholder.
            pictureProfileImage = new Garledor.UI.Controls.CustomImage
            {
                HeightRequest = 40,
                WidthRequest = 40,
                BorderColor = Color.White,
                BorderWidth = 1,
                Aspect = Aspect.AspectFill
            };

            pictureProfileImage.SetBinding(Image.SourceProperty, "Image");

            // The 50 height matches the constraint size of both images, so the layout is no taller
            // than the pictures it holds.
            RelativeLayout pictureLayout = new RelativeLayout
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };

            pictureLayout.Children.Add(
                placeholderImage,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.Constant(50),
                Constraint.Constant(50)
            );

            // Same origin and size as the placeholder, so the bound picture exactly covers it.
            pictureLayout.Children.Add(
                pictureProfileImage,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.Constant(50),
                Constraint.Constant(50)
            );

            // Tail truncation keeps a long name on one line ending in an ellipsis instead of
            // wrapping and pushing the message down.
            nameLabel = new Label
            {
                TextColor = Color.Black.AddLuminosity(0.4),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            detailLabel = new Label
            {
                TextColor = Color.Black.AddLuminosity(0.5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
            };
            detailLabel.SetBinding(Label.TextProperty, "Message");

            StackLayout contentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(5, 0, 0, 0),
                Children =
                {
                    new StackLayout{
                        // The 69-unit text block plus the 1-unit divider gives 70 units, which
                        // fits inside the row's 100-unit height request.
                        Padding = new Thickness(0, 10.0, 0, 10.0),
                        HeightRequest=69,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = 
                        {
                            nameLabel,
                            detailLabel,
                        }
                    },
                    new BoxView {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Silver,
                        HeightRequest = 1
                    }
                }
            };

            // In the horizontal mainLayout, children are placed left to right in the order added,
            // so the picture comes before the text.
            mainLayout.Children.Add(pictureLayout);
            mainLayout.Children.Add(contentLayout);

            View = mainLayout;
        }
    }
}
