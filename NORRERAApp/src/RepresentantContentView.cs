/*
 * Header view that shows a representative's round-bordered profile picture beside their bold name.
 * Both are bound from the BindingContext properties SourceProfilePicture and Name.
 */
using NORRERA.Config;
using Xamarin.Forms;
using Garledor.UI.Controls;

namespace NORRERA.App
{
    public class RepresentantContentView : ContentView
    {
        public RepresentantContentView()
        {
            // The placeholder image is both the starting Source and the PlaceHolder, so something
            // shows before or without a bound picture.
            var profilePicture = new CustomImage()
            {
                BorderColor = Color.White,
                Aspect = Aspect.AspectFit,
                BorderWidth = 3,
                Source = "placeholder_profile.png",
                PlaceHolder = "placeholder_profile.png"
            };

            // When the BindingContext supplies SourceProfilePicture, this binding replaces the
            // starting Source.
            profilePicture.SetBinding(Image.SourceProperty, "SourceProfilePicture");

            // A fixed 60x60 RelativeLayout, with the picture constrained at the origin to fill it,
            // keeps the picture size independent of the image's own dimensions.
            var pictureLayout = new RelativeLayout()
            {
                WidthRequest = 60,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            pictureLayout.Children.Add(profilePicture,
                                       Constraint.Constant(0), Constraint.Constant(0),
                                       Constraint.Constant(60), Constraint.Constant(60));

            var nameLabel = new Label()
            {
                FontAttributes = FontAttributes.Bold,
                TextColor =  Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");

            // Thickness(20,10) gives 20 units of horizontal and 10 units of vertical padding;
            // Spacing of 20 separates the picture from the name.
            var mainLayout = new StackLayout()
            {
                Padding = new Thickness(20,10),
                Orientation = StackOrientation.Horizontal,
                Spacing = 20
            };

            mainLayout.Children.Add(pictureLayout);
            mainLayout.Children.Add(nameLabel);
            Content = mainLayout;
        }
    }
}
