/*
 * Builds a meeting list row: a four-column grid shows the bound Detail text, a stacked MeetingDate
 * and Schedule pair, and a chevron, with a full-width gray rule beneath. All three labels bind in
 * the constructor, so the cell simply follows whatever object is set as its binding context. The
 * date and schedule text size depends on the configured screen width.
 */
using Xamarin.Forms;
using Garledor.UI.Controls;
using NORRERA.Config;

namespace NORRERA.App.Cells
{
    public class MeetingCell : ViewCell
    {
        public MeetingCell()
        {
            #region MainLayout
            var mainLayout = new StackLayout()
            {
                BackgroundColor = Color.FromHex("#F5F5F5"),
                Padding = new Thickness(0, 5, 0, 0)
            };
            #endregion

            #region NameMentorLayout
            var mentorName =  new Label() {
                TextColor = Color.Gray,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            mentorName.SetBinding(Label.TextProperty, "Detail");
            #endregion

            #region DateMeetingLayout
            // Screens wider than 400 use the Small named size. Otherwise OnPlatform picks 12 on
            // iOS, 10 on Android and 12 on Windows Phone. A 360-wide Android screen therefore gets
            // 10, and a width of exactly 400 still takes the platform values because the test is
            // strict.
            var dateLabel = new Label()
            {
                TextColor = Color.Gray,
				FontSize = AppConfig.ScreenWidth > 400 ? Device.GetNamedSize(NamedSize.Small, typeof(Label)) : Device.OnPlatform(12, 10, 12)
            };

            dateLabel.SetBinding(Label.TextProperty, "MeetingDate");

            var scheduleLabel = new Label()
            {
                TextColor = Color.Gray,
                FontSize = AppConfig.ScreenWidth > 400 ? Device.GetNamedSize(NamedSize.Small, typeof(Label)) : Device.OnPlatform(12, 10, 12)
            };

            scheduleLabel.SetBinding(Label.TextProperty, "Schedule");

            var dateMeetingLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            dateMeetingLayout.Children.Add(dateLabel);
            dateMeetingLayout.Children.Add(scheduleLabel);
            #endregion

            #region ChevronGris
            var chevronImage = new Xamarin.Forms.Image()
            {
                Source = "ic_chevron_gris.png",
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            #endregion

            #region GridDetails
            var grid = new Xamarin.Forms.Grid()
            {
                Padding = new Thickness(10, 0),
            };

            // Three equal star columns share the width left over after the Auto chevron column is
            // measured.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // Auto sizes this last column to the chevron image.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            #endregion

            // The column arguments are left and right, with right exclusive. The Detail label
            // spans columns 0 and 1, taking two of the three star shares, while the date stack
            // gets the third.
            grid.Children.Add(mentorName, 0, 2, 0, 1);
            grid.Children.Add(dateMeetingLayout,2,3,0,1);
            grid.Children.Add(chevronImage,3,4,0,1);

            #region LineView
            // Added to the main layout after the grid, this rule runs under the whole row,
            // including the chevron column.
            var lineView = new BoxView() {
                BackgroundColor = Color.Gray.AddLuminosity(0.3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1
            };
            #endregion

            mainLayout.Children.Add(grid);
            mainLayout.Children.Add(lineView);

           View = mainLayout;
        }
    }
}
