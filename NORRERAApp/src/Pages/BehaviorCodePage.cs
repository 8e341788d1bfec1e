/*
 * Shows a student's behavior codes grouped by course, filtered by a school-year picker. The
 * constructor starts GetData, which checks connectivity, loads the school years into
 * YearDictionary behind a placeholder entry and hands them to the picker that InitializePhoneUI
 * builds. Picking any entry after the placeholder runs LoadData, which fetches that year's codes
 * and rebuilds the cards through the card, row, cell and grid helpers. Leaving the page cancels
 * pending requests on the same service.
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

namespace NORRERA.App.Pages
{
    public class BehaviorCodePage : BasePage
    {
        private Student _student;
        /// <summary>
        /// The behavior codes.
        /// </summary>
        private List<BehaviorCode> _behaviorCodes;
        /// <summary>
        /// The dictionary year.
        /// </summary>
        public Dictionary<string, object> YearDictionary;
        /// <summary>
        /// The main layout.
        /// </summary>
        private StackLayout _mainLayout;
        /// <summary>
        /// The cards layout.
        /// </summary>
        private StackLayout _cardsLayout;
        /// <summary>
        /// The filter picker.
        /// </summary>
        private CustomPicker _filterPicker;
        /// <summary>
        /// The scroll layout.
        /// </summary>
        private ScrollView _scrollLayout;

        /// <summary>
        /// Initializes a new instance of the <see cref="BehaviorCodePage"/> class.
        /// </summary>
        /// <param name="student">Student.</param>
        public BehaviorCodePage(Student student)
        {
            // Created before GetData starts, because GetData adds entries to it.
            YearDictionary = new Dictionary<string, object>();
             
            // A missing student is replaced by an empty Student, so _student is never null after
            // construction.
            if (student==null)
            {
                _student = new Student();
            }
            else
            {
                _student = student;   
            }

            // GetData is started but not awaited, so the constructor returns at its first await
            // while the loading view is showing.
            GetData().ConfigureAwait(false);
        }

        /// <summary>
        /// Rebuilds the cards for the selected year. The loading view replaces only the scroll
        /// area, so the picker stays visible and usable. Exceptions are caught and the method stops
        /// without restoring the scroll content.
        /// </summary>
        private async Task LoadData()
        {
            try
            {
                // The loading view spans the parent's full width and is a fixed 300 units tall.
                _scrollLayout.Content = new RelativeLayout()
                {
                    Children = { { new LoadingContentView(), Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((p) => p.Width), Constraint.Constant(300) } }
                };
                
                // Index 0 is the placeholder, so only a real year sends a request. The selection
                // handler already checks this before it calls LoadData.
                if (_filterPicker.SelectedIndex > 0)
                {
                    // The year sent is the picker's current Value as a string, taken from
                    // YearDictionary. The student id comes from Settings, not from _student.
                    var behaviorCodes = await RestService<EspacioService, Attendance>.Instance.GetBehaviorCodes(Settings.StudentID, _filterPicker.Value.ToString());
                    if (behaviorCodes?.Status == System.Net.HttpStatusCode.OK)
                    {
                        this._behaviorCodes = behaviorCodes.Model;
                    }
                    else
                    {
                        // Same error as in GetData. After the alert the page is popped, and no
                        // cards are drawn.
                        await DisplayAlert(AppConfig.ApplicationName, behaviorCodes.ErrorMessage(), AppResources.Close);
                        await Navigation.PopAsync();
                        return;
                    }
                }
                // Cards from the previous selection are removed once this one's reply is in, so
                // switching years never mixes results.
                _cardsLayout.Children.Clear();
                // There is one card per course with codes, with one row added per code.
                foreach (var code in _behaviorCodes)
                {
                    // The card is built before the code count is checked, so a course with no
                    // codes produces a card that is discarded.
                    var conductCard = BehaviorCodeCard(code.Course);

                    // For example, a course with three codes gets one card: its header block, then
                    // three rows that each have a separator and a grid. A course with zero codes
                    // gets nothing.
                    if (code.Codes.Count() > 0)
                    {
                        _cardsLayout.Children.Add(conductCard);
                        
                        foreach (BehaviorCodeSubject behaviorCode in code.Codes)
                        {
                            var courseRow = BehaviorCodeRow(behaviorCode, code.Color);
                            
                            conductCard.Children.Add(courseRow);
                        }
                    }
                }

                // Putting _cardsLayout back replaces the loading view with the rebuilt cards.
                _scrollLayout.Content = _cardsLayout;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Filter layout tapped.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void FilterLayoutTapped(object sender, EventArgs e)
        {
            // Focusing the picker opens its selection list. Both the picker strip's callback and
            // its tap handler use this method.
            _filterPicker.Focus();
        }

        /// <summary>
        /// Screen Name
        /// </summary>
        /// <value>The screen.</value>
        protected override string ScreenName
        {
            get{
                return AppResources.CodesOfConduct;
            }
        }
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>The data.</returns>
        public async Task GetData()
        {
            //Validates connection to internet
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The retry runs the whole GetData again, including its connectivity check.
                Action<object> refresh = async (obj) =>
                {
                    await GetData();
                };
                Content = new NoDataView(refresh);
             
                return;
            }
            // GetData uses _filterPicker and _mainLayout, which InitializePhoneUI creates, so that
            // method must have run before this point.
            Content = new LoadingContentView();
            // The placeholder takes index 0 with the value -1. With two school years returned, the
            // picker has three entries, and only indexes 1 and 2 load codes.
            YearDictionary.Add(AppResources.SelectSemester, -1);

            var entries = await RestService<EspacioService, Attendance>.Instance.GetSchoolYear(Settings.StudentID);
            if (entries?.Status == System.Net.HttpStatusCode.OK)
            {
                foreach (var model in entries.Model)
                {
                    // Entries are keyed by year name in the server's order. Dictionary.Add throws
                    // on a repeated key, so two years with the same Name would end this method
                    // here.
                    YearDictionary.Add(model.Name, model.IdSchoolYear);
                }
            }
            else
            {
                // The server's "mensaje", or the generic error, is shown before leaving the page.
                await DisplayAlert(AppConfig.ApplicationName, entries.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
                return;
            }
   
            _filterPicker.Source = this.YearDictionary;
            // Selecting index 0 shows the placeholder. The change handler ignores index 0, so no
            // codes load until the user picks a year.
            _filterPicker.SelectedIndex = 0;

            Content = _mainLayout;
        }
        /// <summary>
        /// Filter_s the picker_ selected index changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        async private void _filterPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Connectivity is checked again on every change. The alert goes through the
            // application's main page, and the current cards stay as they are.
            if (!CrossConnectivity.Current.IsConnected)
            {

                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                    AppConfig.ApplicationName,
                    AppResources.NoInternet,
                    AppResources.Close);
                 
                return;
            }
            if (_filterPicker.SelectedIndex > 0)
            {
                await LoadData();
            }
        }
        /// <summary>
        /// Raises the disappearing event.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Pending requests on this service are cancelled before the base handling runs, so
            // replies that arrive after the page has left are not processed.
            RestService<EspacioService, Attendance>.Factory.CancelRequests();
            base.OnDisappearing();
        }
        /// <summary>
        /// This method will be called to initialize the UI in case of a phone..
        /// </summary>
        protected override void InitializePhoneUI()
        {
            BackgroundColor = Color.White;
            _mainLayout = new StackLayout()
            {
                Spacing = 0,
            };

            // TopPicker assigns _filterPicker through the ref argument. The next line needs that
            // field to be set before it can attach the handler.
            var filterLayout = NORRERA.Config.Helpers.TopPicker(ref _filterPicker, global::Config.Styles.Colors.DarkColor, Color.White, FilterLayoutTapped);

            _filterPicker.SelectedIndexChanged += _filterPicker_SelectedIndexChanged;

            _mainLayout.Children.Add(filterLayout);

            // Tapping anywhere on the filter strip also opens the picker.
            Tools.TapHandler(filterLayout, FilterLayoutTapped);

            // This one layout is reused for every selection. LoadData clears its children before
            // it adds new cards.
            _cardsLayout = new StackLayout
            {
                Padding = new Thickness(20),
                Spacing = 20,
            };

            _scrollLayout = new ScrollView()
            {
                Content = _cardsLayout,
            };

            _mainLayout.Children.Add(_scrollLayout);

            Content = _mainLayout;
        }

        /// <summary>
        /// This method will be called to initialize the UI in case of a tablet..
        /// </summary>
        protected override void InitializeTabletUI()
        {
            // Tablets get the same layout as phones.
            InitializePhoneUI();
        }

        /// <summary>
        /// Behaviors the code card.
        /// </summary>
        /// <returns>The code card.</returns>
        /// <param name="class">Class.</param>
        private StackLayout BehaviorCodeCard(string @class)
        {
            

            // The course name is the card title. The Date and Code labels head the two columns
            // that every row below them follows.
            var classLabel = HeaderLabel(@class);
            var dateLabel = HeaderLabel(AppResources.Date);
            var codeLabel = HeaderLabel(AppResources.Code);

            var grid = this.CreateGrid(2);

            grid.Children.Add(dateLabel, 0, 0);
            grid.Children.Add(codeLabel, 1, 0);

            // LoadData adds rows to this outer layout's Children, so they stack below the inner
            // header block.
            var conductCard = new StackLayout
            {
                Padding = new Thickness(20, 10),
                BackgroundColor = Color.FromHex("#F5F5F5"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    new StackLayout
                    {
                        Children =
                        {
                            Cell(classLabel),
                            Separator(),
                            Cell(grid),
                        },
                    },
                },
            };

            return conductCard;
        }
        /// <summary>
        /// Behaviors the code row.
        /// </summary>
        /// <returns>The code row.</returns>
        /// <param name="behaviorCodes">Behavior codes.</param>
        /// <param name="color">Color.</param>
        private StackLayout BehaviorCodeRow(BehaviorCodeSubject behaviorCodes, string color)
        {
            // The course color must be a hex string that Color.FromHex accepts. Both the type
            // label and the code label take this color.
            Color colorCode = Color.FromHex(color);
            var dateLabel = CellLabel(behaviorCodes.Date, Color.Gray);
            // The date is top-aligned so it lines up with the type label, which sits above the
            // code label in column 1.
            dateLabel.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            var typeLabel = CellLabel(behaviorCodes.TypeCode, colorCode);
            var codeLabel = CellLabel(behaviorCodes.Code, colorCode);

            var grid = this.CreateGrid(2);

            grid.RowSpacing = 50;

            grid.Children.Add(dateLabel, 0, 0);
            grid.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { typeLabel, codeLabel }
            }, 1, 0);

            var courseStatus = new StackLayout
            {
                Children =
                {
                    Separator(),
                    Cell(grid),
                }
            };

            return courseStatus;
        }

        /// <summary>
        /// The color parameter must not be null, because reading color.Value on a null Nullable
        /// throws InvalidOperationException.
        /// </summary>
        private Label CellLabel(string text, Color? color)
        {
            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = text,
                TextColor = color.Value
            };

            return label;
        }

        /// <summary>
        /// Cell the specified view.
        /// </summary>
        /// <returns>The cell.</returns>
        /// <param name="view">View.</param>
        private StackLayout Cell(View view)
        {
            // Wraps a view with 10 units of horizontal padding and 5 units of vertical padding, so
            // headers and rows line up inside the card.
            return new StackLayout
            {
                Padding = new Thickness(10, 5),
                Children =
                {
                    view,
                },
            };
        }

        /// <summary>
        /// Headers the label.
        /// </summary>
        /// <returns>The label.</returns>
        /// <param name="text">Text.</param>
        private Label HeaderLabel(string text)
        {
            return new Label
            {
                Style = global::Config.Styles.TitleStyle,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                VerticalTextAlignment = TextAlignment.Center,
                Text = text,
            };
        }

        /// <summary>
        /// Separator this instance.
        /// </summary>
        /// <returns>The separator.</returns>
        private BoxView Separator()
        {
            // A one-unit-high rule in the style's separator color, darkened by 0.2 luminosity.
            return new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = global::Config.Styles.Colors.SeparatorColor.AddLuminosity(-0.2),
            };
        }

        /// <summary>
        /// Creates the grid.
        /// </summary>
        /// <returns>The grid.</returns>
        /// <param name="cols">Cols.</param>
        private Grid CreateGrid(int cols)
        {
            // Creates one Auto-height row and cols equal star-sized columns with 20 units of
            // spacing. For example, cols 2 at a width of 300 gives two columns of (300 - 20) / 2 =
            // 140 each.
            var grid = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 20,
                RowSpacing = 20
            };

            var header = new RowDefinition() { Height = GridLength.Auto };
            grid.RowDefinitions.Add(header);

            for (int i = 0; i < cols; i++)
            {
                var column = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
                grid.ColumnDefinitions.Add(column);
            }

            return grid;
        }
    }
}
