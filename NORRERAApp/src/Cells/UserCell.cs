/*
 * Shows a student row as a ContentView rather than a list cell: a 40 by 40 picture beside the name
 * and grade, both in white. The name and grade are bound. The picture is both bound and then set
 * directly in OnBindingContextChanged, either from the student's Picture or from a white user
 * icon. FatherId, CellId, state and reason are plain auto-properties with no behavior in this
 * class.
 */
using Xamarin.Forms;
using NORRERA.App.Models;
using Garledor.UI.Controls;

namespace NORRERA.App.Cells
{
    public class UserCell : ContentView
    {
        private CustomImage imageSource;

        public string FatherId {
            get;
            set;
        }

        public string CellId
        {
            get;
            set;
        }

        public string state
        {
            get;
            set;
        }

        public string reason
        {
            get;
            set;
        }

        public UserCell()
        {
            // Until data arrives, the image shows the gray user icon, which is also its
            // placeholder.
            imageSource = new CustomImage
            {
                HeightRequest = 40,
                WidthRequest = 40,
                Source = "ic_usuario_gris.png",
                PlaceHolder = "ic_usuario_gris.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit
            };

            // The picture is first bound to SourceProfilePicture. When the context is a Student,
            // OnBindingContextChanged then assigns the source directly.
            imageSource.SetBinding(Image.SourceProperty, new Binding("SourceProfilePicture", BindingMode.TwoWay));

            var nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Xamarin.Forms.Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
            };

            nameLabel.SetBinding(Label.TextProperty, new Binding("Name", BindingMode.TwoWay));

            var gradeLabel = new Label
            {
                FontAttributes = FontAttributes.None,
                TextColor = Xamarin.Forms.Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
            };

            gradeLabel.SetBinding(Label.TextProperty, new Binding("Grade", BindingMode.TwoWay));

            // The labels are stacked with 1 unit of spacing. The grade sits in a horizontal stack
            // with 30 units of spacing, although that stack holds only the grade label.
            var labelsLayout = new StackLayout { 
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Children =
                {
                 nameLabel,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = 30,
                        Children =
                        {
                            gradeLabel
                        }
                    }
                },
            Spacing = 1
            }; 

            // The padding is 20 at the sides and 15 at the top and bottom, with 20 units between
            // the picture and the labels.
            Content = new StackLayout
            {
                Padding = new Thickness(20, 15),
                Spacing = 20,
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    imageSource, labelsLayout
                }
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null context or one that is not a Student returns early, leaving the image as it
            // was.
            var item = BindingContext as Student;

            if (item == null)
            {
                return;
            }
           
            // A non-null Picture is used and the method returns, so the fallback below is skipped.
            // A null Picture gets the white icon, not the gray one shown before any data.
            if (item.Picture != null)
            {
              imageSource.Source = item.Picture;
              return;
            }

            imageSource.Source = "ic_usuario_blanco.png";
      
        }

}
}
