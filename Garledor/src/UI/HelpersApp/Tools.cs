/*
 * Static helpers that build small Xamarin.Forms view trees and fetch picture bytes. GroupLayout
 * and TapHandler decorate existing views. FabButton and CardButton build RelativeLayouts by
 * stacking a rounded CustomBoxView under images and text, and later children are drawn on top.
 * GetPictureBytes routes a chosen menu label to the platform service's pick-photo or take-photo
 * call. TruncateText shortens strings for display.
 */
using Garledor.Core.Dependencies;
using Garledor.UI.Controls;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Xamarin.Forms.Device;

namespace Garledor.UI.HelpersApp
{
    public static class Tools
    {
        /// <summary>
        /// Places the left image, the view and the right image in a horizontal row with spacing 10.
        /// The images passed in are changed in place (fit aspect, centred vertically), and either
        /// image may be null.
        /// </summary>
        public static StackLayout GroupLayout(View view, Image leftImage = null, Image rightImage = null)
        {
            StackLayout boxButton = new StackLayout() { Spacing = 10, Orientation = StackOrientation.Horizontal };

            if (leftImage != null)
            {
                leftImage.Aspect = Aspect.AspectFit;
                leftImage.VerticalOptions = LayoutOptions.Center;
                boxButton.Children.Add(leftImage);
            }

            boxButton.Children.Add(view);

            if (rightImage != null)
            {
                rightImage.Aspect = Aspect.AspectFit;
                rightImage.VerticalOptions = LayoutOptions.Center;
                boxButton.Children.Add(rightImage);
            }

            return boxButton;
        }

        /// <summary>
        /// Cuts text to the first characters and appends "...", so ("Hello world", 5) gives
        /// "Hello...", of length 8. A negative count, or text no longer than the count, returns
        /// text as it is. text must not be null, since its Length is read.
        /// </summary>
        public static string TruncateText(string text, int characters)
        {
            string truncatedText = string.Empty;
            if (characters >= 0 && text.Length > characters)
            {
                truncatedText = text.Substring(0, characters) + "...";
            }
            else
            {
                truncatedText = text;
            }
            return truncatedText;
        }

        /// <summary>
        /// Each call adds a new recognizer, so calling this twice on one view runs both handlers on
        /// a single tap.
        /// </summary>
        public static void TapHandler(this View view, EventHandler tapped)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Builds a round floating button. size sets the corner radius (integer size/2) and the
        /// icon side (size - 30), but not the layout's own dimensions. So the box is only a circle
        /// when the caller sizes the layout to size by size.
        /// </summary>
        public static RelativeLayout FabButton(Color backgroundColor,
                                               string imageFile,
                                               int size = 60,
                                               EventHandler fabTapGestureTapped = null)
        {
            var relativeLayout = new RelativeLayout();

            var box = new CustomBoxView()
            {
                BackgroundColor = backgroundColor,
                CornerRadius = (size / 2)
            };

            relativeLayout.Children.Add(box,
                                 Constraint.Constant(0),
                                 Constraint.Constant(0),
                                 Constraint.RelativeToView(relativeLayout, (p, v) => v.Width),
                                 Constraint.RelativeToView(relativeLayout, (p, v) => v.Height)
                                 );

            float imageSize = size - 30;

            var icon = new Image()
            {
                Source = imageFile
            };

            // Centres the fixed-size icon: with size 60 the icon is 30 wide and sits at Width/2 -
            // 15.
            relativeLayout.Children.Add(icon,
                                   Constraint.RelativeToView(relativeLayout, (p, v) => (v.Width / 2) - (imageSize / 2.0f)),
                                   Constraint.RelativeToView(relativeLayout, (p, v) => (v.Height / 2) - (imageSize / 2.0f)),
                                   Constraint.Constant(imageSize),
                                   Constraint.Constant(imageSize)
                                   );

            if (fabTapGestureTapped != null)
            {
                var fabTap = new TapGestureRecognizer();
                fabTap.Tapped += fabTapGestureTapped;

                relativeLayout.GestureRecognizers.Add(fabTap);
            }

            return relativeLayout;
        }

        /// <summary>
        /// choice is compared with the two label strings, so a caller that shows other labels has
        /// to pass those same strings here. Any other choice returns null without calling the
        /// camera.
        /// </summary>
        public static async Task<byte[]> GetPictureBytes(string choice, string pickAPicture = "Pick a picture", string takeAPicture = "Take a picture")
        {
            byte[] pictureBytes = null;
            IPlatform camera = DependencyService.Get<IPlatform>();

            if (choice == pickAPicture)
            {
                // The callback stores the bytes. The method returns whatever has been stored when
                // the awaited call finishes, or null if the callback got a null result.
                await camera.PickPhoto((p) =>
                {
                    if (p != null)
                    {
                        pictureBytes = camera.ReadBytes(p);
                    }
                });
            }
            else if (choice == takeAPicture)
            {
                await camera.TakePhoto((p) =>
                {
                    if (p != null)
                    {
                        pictureBytes = camera.ReadBytes(p);
                    }
                });
            }

            return pictureBytes;
        }

        /// <summary>
        /// Builds a card: a rounded box filling the layout, an optional background image sized to
        /// the box, and on top a full-size stack holding an optional icon and an optional label.
        /// Null or empty strings skip the background image or the icon, and a null or empty text
        /// skips the label.
        /// </summary>
        public static RelativeLayout CardButton(string backgroundImageFile, Color backgroundColor, string imageFile, int imageWidth, int imageHeight, int cornerRadius, string text)
        {
            RelativeLayout container = new RelativeLayout();

            CustomBoxView box = new CustomBoxView()
            {
                BackgroundColor = backgroundColor,
                CornerRadius = cornerRadius
            };

            container.Children.Add(box,
                                 Constraint.Constant(0),
                                 Constraint.Constant(0),
                                 Constraint.RelativeToView(container, (p, v) => v.Width),
                                 Constraint.RelativeToView(container, (p, v) => v.Height)
                                 );

            if ((backgroundImageFile != null) && (backgroundImageFile != ""))
            {
                Image background = new Image()
                {
                    Source = backgroundImageFile,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Aspect = Aspect.Fill
                };

                container.Children.Add(background,
                                     Constraint.Constant(0),
                                     Constraint.Constant(0),
                                     Constraint.RelativeToView(box, (p, v) => v.Width),
                                     Constraint.RelativeToView(box, (p, v) => v.Height)
                                     );
            }

            StackLayout imageContainer = new StackLayout();

            if ((imageFile != null) && (imageFile != ""))
            {
                Image icon = new Image()
                {
                    Source = imageFile,
                    WidthRequest = imageWidth,
                    HeightRequest = imageHeight,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                imageContainer.Children.Add(icon);

                // With both an icon and a label, the icon sits at the end of its expanded space
                // and the label at the start of its own, so the pair meets near the centre. A
                // label alone is centred instead.
                if (!string.IsNullOrEmpty(text))
                {
                    icon.VerticalOptions = LayoutOptions.EndAndExpand;
                }
            }

            if (!string.IsNullOrEmpty(text))
            {
                if ((imageFile != null) && (imageFile != ""))
                {
                    imageContainer.Children.Add(new Xamarin.Forms.Label
                    {
                        Text = text,
                        VerticalTextAlignment = TextAlignment.Start,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.White,
                        FontSize = GetNamedSize(NamedSize.Medium, typeof(Xamarin.Forms.Label))
                    });
                }
                else
                {
                    imageContainer.Children.Add(new Xamarin.Forms.Label
                    {
                        Text = text,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.White,
                        FontSize = GetNamedSize(NamedSize.Medium, typeof(Xamarin.Forms.Label))
                    });
                }
            }

            // Added last so it draws above the box and the background image.
            container.Children.Add(imageContainer,
                                 Constraint.Constant(0),
                                 Constraint.Constant(0),
                                 Constraint.RelativeToParent(p => p.Width),
                                 Constraint.RelativeToParent(p => p.Height)
                                 );

            return container;
        }

    }
}
