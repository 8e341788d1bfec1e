/*
 * Shows a student's attendance for one chosen day as a three-column table of schedule, subject and
 * status. Phone and tablet share one layout: a date-picker bar on top, a fixed header table, and a
 * scroll view whose rows LoadData fills. The constructor starts LoadPage, which uses mainLayout
 * and _filterPicker, so those fields must already exist when it runs. LoadPage shows a retry view
 * when offline and otherwise loads the picker's current date. Each later date selection reloads
 * after a connectivity check. The request sends the student id from stored settings, and pending
 * requests are cancelled when the page disappears.
 */
using System;
using System.Collections.Generic;
using Garledor.UI.Controls;
using Garledor.UI.Pages;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;
using Config;
using Garledor.Core.Models;
using Garledor.Core.Services;
using System.Threading.Tasks;
using Garledor.UI.HelpersApp;
using Plugin.Connectivity;


namespace NORRERA.App.Pages
{
    public class AttendancePage : BasePage
    {
        /// <summary>
        /// _attendanceLayout holds the data rows inside the scroll view, while _attendanceLayout2
        /// holds only the header, so the headings stay fixed while the rows scroll.
        /// </summary>
        StackLayout _attendanceLayout,_attendanceLayout2;
        CustomDatePicker _filterPicker;
        ScrollView LayoutList;

        Label timeRangeLabel, courseLabel, attendanceLabel;
        Grid headerLayout;

        StackLayout mainLayout;

        Student _student;
        /// <summary>
        /// Replaced on each successful response, and the rows are rebuilt from it.
        /// </summary>
        List<Attendance> _attendances;

        protected override void InitializePhoneUI()
        {
            BackgroundColor = Color.White;

            mainLayout = new StackLayout { Spacing = 0 };

            // The helper assigns _filterPicker through the ref parameter and returns the bar
            // containing it. The tap handler on that bar then focuses the picker to open it.
            var topFilters = NORRERA.Config.Helpers.TopDatePicker(ref _filterPicker, Styles.Colors.DarkColor, Color.White, null);

            mainLayout.Children.Add(topFilters);
            Tools.TapHandler(topFilters, FilterLayoutTapped);
            _filterPicker.DateSelected += _filterPicker_DateSelected;


            var mainList = new StackLayout();
            mainList.Padding = new Thickness(20);
            mainList.Spacing = 0;

            _attendanceLayout = new StackLayout
            {
                Padding = new Thickness(20, 10),
                BackgroundColor = Color.FromHex("#F5F5F5"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };

            _attendanceLayout2 = new StackLayout
            {
                Padding = new Thickness(20, 10),
                BackgroundColor = Color.FromHex("#F5F5F5"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };

            timeRangeLabel = HeaderLabel(AppResources.Schedule);
            courseLabel = HeaderLabel(AppResources.Subject1);
            attendanceLabel = HeaderLabel(AppResources.Attendance);
            
             headerLayout = CreateGrid(3);
            headerLayout.Children.Add(timeRangeLabel, 0, 0);
            headerLayout.Children.Add(courseLabel, 1, 0);
            headerLayout.Children.Add(attendanceLabel, 2, 0);

            // Wrapping the header in Cell gives it the same 10-unit padding as each data row, so
            // the headings line up over the row columns.
            _attendanceLayout2.Children.Add(Cell(headerLayout));
            mainList.Children.Add(_attendanceLayout2);


            // LoadData swaps this Content between a loading view and _attendanceLayout.
            LayoutList = new ScrollView
            {
                Content = _attendanceLayout
            };

            mainList.Children.Add(LayoutList);
              
         
            mainLayout.Children.Add(mainList);



            Content = mainLayout;
        }

        protected override void InitializeTabletUI() { InitializePhoneUI(); }

        /// <summary>
        /// Builds one table row, with a separator drawn above the cells. For example, status
        /// "Present" is colored ApprovedColor, and any status text not listed below keeps the
        /// label's default color.
        /// </summary>
        StackLayout AttendanceRow(Attendance attendance, bool isFirst)
        {
            Label timeRange = CellLabel(attendance.Schedule);
            Label course = CellLabel(attendance.Subject);
            Label assisted = CellLabel(attendance.AttendanceType);

            // Each status has two accepted spellings, and both map to the same color.
            switch (attendance.AttendanceType)
            {
                case "Presente":case "Present":
                    assisted.TextColor = Styles.Colors.ApprovedColor;
                    break;

                case "Llegada tarde":case "Tardy attendance":
                    assisted.TextColor = Styles.Colors.PrimaryColor;
                    break;

                case "Ausencia injustificada":case "Unjustified abscense":
                    assisted.TextColor = Styles.Colors.FailedColor;
                    break;

                case "Ausencia justificada":case "Justified abscense":
                    assisted.TextColor = Styles.Colors.ThirdColor;
                    break;

                default:
                    break;
            }

            // Uses the same three equal star columns as the header, so each value sits under its
            // heading.
            var	grid = CreateGrid(3);
            grid.Children.Add(timeRange, 0, 0);
            grid.Children.Add(course, 1, 0);
            grid.Children.Add(assisted, 2, 0);

            return new StackLayout
            {
                Children =
                {
                    Separator(isFirst),
                    Cell(grid)
                }
            };
        }

        Label CellLabel(string text, Color? color = null)
        {
            Label label = new Label()
            {
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = text
            };

            if (color.HasValue)
                label.TextColor = Styles.Colors.FailedColor;

            return label;
        }

        StackLayout Cell(View view)
        {
            var stack = new StackLayout
            {
                Padding = new Thickness(10),
            };

            stack.Children.Add(view);

            return stack;
        }

        Label HeaderLabel(string text)
        {
            return new Label()
            {
                Style = Styles.TitleStyle,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.CharacterWrap,
                Text = text
            };
        }

        /// <summary>
        /// The first row gets a 2-unit separator and later rows 1 unit. Both are darkened by 0.2
        /// luminosity from the separator color.
        /// </summary>
        BoxView Separator(bool isFirstChildren)
        {
            return new BoxView
            {
                HeightRequest = isFirstChildren ? 2 : 1,
                BackgroundColor = Styles.Colors.SeparatorColor.AddLuminosity(-0.2)
            };
        }

        /// <summary>
        /// Each column is 1*, so the width is split equally; with 3 columns, each gets a third. The
        /// single Auto row takes the height of its tallest cell.
        /// </summary>
        Grid CreateGrid(int cols)
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grid.RowDefinitions.Add(
                new RowDefinition { Height = GridLength.Auto }
            );

            for (int x = 0; x < cols; x++)
            {
                grid.ColumnDefinitions.Add(
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                );
            }

            return grid;
        }

        public AttendancePage(Student student)
        {
            if (student == null)
            {
                student = new Student();
            }
            else {
                _student = student;

            }

            // The load is started without being awaited, so the constructor returns before any
            // data arrives.
            LoadPage().ConfigureAwait(false);
        }

        async Task LoadData(string _date)
        {
         
            // A full-width, 300-unit-high loading view fills the scroll area while the request
            // runs.
            var LoadingView = new Xamarin.Forms.RelativeLayout();
            LoadingView.Children.Add(
                new LoadingContentView(),
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.Constant(300)
            );

                LayoutList.Content = LoadingView;
            


            // The id sent is Settings.StudentID; the constructor's student argument is not used
            // here.
            var response = await RestService<EspacioService, Attendance>.Instance.GetAttendance(Helpers.Settings.StudentID, _date);

            // The null-conditional check means only a non-null response with status OK replaces
            // _attendances.
            if (response?.Status == System.Net.HttpStatusCode.OK)
            {
                _attendances = response.Model;
            }
            else {
                 // A failed call shows the server's message, or the generic error, before leaving
                 // the page.
                await DisplayAlert(Config.AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
            }
       
           

            if (_attendances != null)
            {
                // Clearing first stops repeated loads from appending rows after earlier ones.
                _attendanceLayout.Children.Clear();

                foreach (var att in _attendances)
                {
                    // IndexOf is 0 for the first entry, so that row gets the thicker separator.
                    var view = AttendanceRow(att, _attendances.IndexOf(att) == 0);

                    _attendanceLayout.Children.Add(view);
                }     
            }
        // Runs after either branch, so the loading view is always replaced by the row list.
        LayoutList.Content = _attendanceLayout;
         }

        void FilterLayoutTapped(object sender, EventArgs e)
        {
            _filterPicker.Focus();
        }

        async void _filterPicker_DateSelected(object sender, DateChangedEventArgs e) 
        {
            if (!CrossConnectivity.Current.IsConnected) 
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Config.AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
                return;
            }

            // The date is formatted as a four-digit year, then two-digit month and two-digit day,
            // joined by dashes (capital MM is month; lowercase mm would be minutes).
            string fecha = _filterPicker.Date.ToString("yyyy-MM-dd");
            await LoadData(fecha);
        }
        
        async Task LoadPage()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The retry view calls LoadPage again, which re-checks connectivity and either
                // shows this view once more or proceeds to load.
                Action<object> retryAction = async (obj) =>
                {
                    await LoadPage();
                };
                Content = new NoDataView(retryAction);
                return;
            }
          
            Content = new LoadingContentView();
            Content = mainLayout;
            await LoadData(_filterPicker.Date.ToString("yyyy-MM-dd")).ConfigureAwait(false);
        }

        protected override string ScreenName { get { return AppResources.Attendance; } }

        protected override void OnDisappearing()
        {
            // Cancels outstanding attendance requests for this service so that no late response
            // updates a page that is no longer shown.
            RestService<EspacioService, Attendance>.Factory.CancelRequests();
            base.OnDisappearing();
        }
    }

}
