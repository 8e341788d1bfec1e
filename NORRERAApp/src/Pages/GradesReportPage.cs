/*
 * Shows a student's grades for a chosen school year, fetched from the school service. The
 * constructor calls GetData without awaiting it. GetData loads the school years into the top
 * picker behind a placeholder entry, then shows the layout built by InitializePhoneUI. Choosing
 * any entry after the placeholder runs LoadData, which rebuilds the list as the header followed by
 * one GradeRow per grade. The header and every row share a three-column grid, so the subject takes
 * two thirds of the width and the score one third. Leaving the page cancels the service's
 * outstanding requests.
 */
using Garledor.Controls;
using Garledor.Core.Models;
using Garledor.Core.Services;
using Garledor.UI.Controls;
using Garledor.UI.HelpersApp;
using Garledor.UI.Pages;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;
using Styles = Config.Styles;
using Colors = Config.Styles.Colors;

namespace NORRERA.App.Pages
{
    public class GradesReportPage : BasePage
    {
        private Student _student;
        private List<Grade> _grades;
        /// <summary>
        /// Maps each picker label to its value: the placeholder maps to -1 and each school year
        /// name maps to its IdSchoolYear. GetData adds to it and never clears it.
        /// </summary>
        public Dictionary<string, object> YearDictionary = new Dictionary<string, object>();

        /// <summary>
        /// Holds the header and the grade rows. It stays hidden until LoadData runs for the first
        /// time.
        /// </summary>
        private StackLayout _gradesLayout;
        private CustomPicker _filterPicker;

        /// <summary>
        /// Built once and re-added at the top of _gradesLayout after each clear.
        /// </summary>
        private Grid headerLayout;

        private Label courseLabel;
        private Label gradeLabel;
        private StackLayout mainLayout;
        private ScrollView scrollLayout;

        public GradesReportPage(Student student)
        {
            if (student == null)
                student = new Student();
            else
                _student = student;
            // GetData is not awaited, so the constructor returns while the years are still
            // loading; GetData shows its own loading view meanwhile.
            GetData();
        }

        /// <summary>
        /// async void, so callers cannot wait for it; the picker handler starts it and returns at
        /// once.
        /// </summary>
        async void LoadData()
        {
            // A temporary loading view, 300 high and as wide as the parent, replaces the scroll
            // content while the request runs.
            var relativeLayout = new RelativeLayout();
            relativeLayout.Children.Add(
                new LoadingContentView(),
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.Constant(300));

            scrollLayout.Content = relativeLayout;

            // Clearing drops the previous year's rows along with the header, so the header is
            // added back first to stay on top.
            _gradesLayout.Children.Clear();
            _gradesLayout.Children.Add(headerLayout);
            _gradesLayout.IsVisible = true;

            // The picker's Value is the selected entry's dictionary value, here an IdSchoolYear,
            // passed as a string.
            var response = await RestService<EspacioService, Attendance>.Instance.GetGrades(Settings.StudentID, _filterPicker.Value.ToString());
            if (response?.Status == System.Net.HttpStatusCode.OK)
            {
                _grades = response.Model;
                foreach (var grade in _grades)
                {
                    StackLayout _row = GradeRow(grade);
                    _gradesLayout.Children.Add(_row);
                }
            }
            else
            {
                // On failure the server's message, or the generic error, is shown to the user
                // before the page is popped.
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
            }
            // Reached on both branches, so the loading view is always swapped back for the list.
            scrollLayout.Content = _gradesLayout;
        }

        /// <summary>
        /// Focusing the picker opens its selector; the whole picker strip is wired to this through
        /// TopPicker and TapHandler.
        /// </summary>
        private void FilterLayoutTapped(object sender, EventArgs e)
        {
            _filterPicker.Focus();
        }

        protected override string ScreenName
        {
            get { return AppResources.Grades; }
        }

        /// <summary>
        /// When offline, only an alert is shown and the current list stays as it is.
        /// </summary>
        private async void _filterPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.NoInternet, AppResources.Close);
                return;
            }

            // Index 0 is the placeholder, so selecting it loads nothing.
            if (_filterPicker.SelectedIndex > 0)
            {
                LoadData();
            }
        }

        public async Task GetData()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The offline view gets a retry that runs GetData again from the start.
                Action<object> _reloadAction = async (obj) =>
                {
                    await GetData();
                };
                Content = new NoDataView(_reloadAction);
                return;
            }

            Content = new LoadingContentView();
            // The placeholder goes in first so that it sits at index 0 in the picker.
            YearDictionary.Add(AppResources.SelectSemester, -1);
            var response = await RestService<EspacioService, Attendance>.Instance.GetSchoolYear(Settings.StudentID);
            if (response?.Status == System.Net.HttpStatusCode.OK)
            {
                foreach (var res in response.Model)
                {
                    YearDictionary.Add(res.Name, res.IdSchoolYear);
                }
            }
            else
            {
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
            }
            _filterPicker.Source = YearDictionary;
            // Selecting index 0 shows the placeholder; the change handler ignores that index, so
            // no grades load until a year is picked.
            _filterPicker.SelectedIndex = 0;
            Content = mainLayout;
        }

        protected override void OnDisappearing()
        {
            // Stops any grade or year request still running once the page is left.
            RestService<EspacioService, Attendance>.Factory.CancelRequests();
            base.OnDisappearing();
        }

        #region Layout Code

        protected override void InitializePhoneUI()
        {
            BackgroundColor = Color.White;
            mainLayout = new StackLayout
            {
                Spacing = 0
            };

            // TopPicker assigns _filterPicker through ref, so it must run before the event
            // subscription below.
            var _pickerLayout = NORRERA.Config.Helpers.TopPicker(ref _filterPicker, Colors.DarkColor, Color.White, FilterLayoutTapped);

            _filterPicker.SelectedIndexChanged += _filterPicker_SelectedIndexChanged;

            mainLayout.Children.Add(_pickerLayout);

            Tools.TapHandler(_pickerLayout, FilterLayoutTapped);

            var _contentLayout = new StackLayout
            {
                Padding = new Thickness(20)
            };

            // Starts hidden; LoadData makes it visible once the first year is chosen.
            _gradesLayout = new StackLayout
            {
                Padding = new Thickness(20, 10),
                BackgroundColor = Color.FromHex("#F5F5F5"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                IsVisible = false
            };

            courseLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Margin = new Thickness(5, 0, 0, 0),
                Text = AppResources.Subject1,
                Style = Styles.TitleStyle,
                HeightRequest = 40,
                VerticalTextAlignment = TextAlignment.Center
            };

            gradeLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = AppResources.Average,
                Style = Styles.TitleStyle,
                HeightRequest = 40,
                VerticalTextAlignment = TextAlignment.Center
            };

            // Three equal star columns, so each column gets a third of the width.
            headerLayout = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = GridLength.Auto}
                }
            };

            // Add(view, left, right, top, bottom) with left 0 and right 2 spans columns 0 and 1;
            // the average label sits alone in column 2, row 0.
            headerLayout.Children.Add(courseLabel, 0, 2, 0, 1);
            headerLayout.Children.Add(gradeLabel, 2, 0);

            scrollLayout = new ScrollView()
            {
                Content = _gradesLayout
            };

            _contentLayout.Children.Add(scrollLayout);

            mainLayout.Children.Add(_contentLayout);

            Content = mainLayout;
        }


        /// <summary>
        /// Tablets use the same layout as phones.
        /// </summary>
        protected override void InitializeTabletUI()
        {
            InitializePhoneUI();
        }

        /// <summary>
        /// Builds one list entry: a thin separator above a grid that uses the header's column
        /// split.
        /// </summary>
        private StackLayout GradeRow(Grade grade)
        {
            var subjectLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = grade.Subject,
                HeightRequest = 40,
                VerticalTextAlignment = TextAlignment.Center
            };

            var scoreLabel = new Label
            {
                Text = grade.Score,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HeightRequest = 40,
                VerticalTextAlignment = TextAlignment.Center
            };

            // An empty or null color falls back to gray; any other value is read as a hex color
            // string.
            if (String.IsNullOrEmpty(grade.Color))
                scoreLabel.TextColor = Color.Gray;
            else
                scoreLabel.TextColor = Color.FromHex(grade.Color);
            var rowLayout = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = GridLength.Auto}
                }
            };

            rowLayout.Children.Add(subjectLabel, 0, 2, 0, 1);
            rowLayout.Children.Add(scoreLabel, 2, 0);

            var mainRowLayout = new StackLayout();
            // A one-unit-high separator line, drawn with the separator color darkened by 0.2
            // luminosity.
            mainRowLayout.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor =
                Colors.SeparatorColor.AddLuminosity(-0.2)
            });
            mainRowLayout.Children.Add(rowLayout);

            return mainRowLayout;
        }

        #endregion
    }
}
