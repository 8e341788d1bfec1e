/*
 * Shows a month calendar of a student's events. It fetches the month's events from a REST service,
 * draws a grid of day boxes, and lists a tapped day's events below the grid. The page opens with a
 * loading view and loads the current month through GetData. It then builds the month header, the
 * grid and the detail list inside one scroll view. The chevrons move CurrentTime by one month,
 * fetch again, and swap in a new grid and an empty detail list, so the label, the grid and
 * eventsCalendar all follow CurrentTime. Without a connection, a retry view runs the whole setup
 * again.
 */
using System;

using Xamarin.Forms;
using System.Collections.Generic;
using NORRERA.App.Models;
using Garledor.UI.Controls;
using NORRERA.Config;
using NORRERA.App.Pages.Controls;
using System.Linq;
using System.Threading.Tasks;
using Garledor.UI.Pages;
using Garledor.Core.Services;
using NORRERA.App.Services;
using Plugin.Connectivity;
using NORRERA.App.Helpers;
using Newtonsoft.Json;

namespace NORRERA.App.Pages
{
    public class CalendarPage : BasePage
    {
        StackLayout MainLayout;
        Label MonthLabel;

        /// <summary>
        /// Any day in the month being shown. Both the header text and the grid come from its month
        /// and year.
        /// </summary>
        DateTime CurrentTime;

        Grid CalendarGrid;

        /// <summary>
        /// Background of the day box tapped last, kept so the next tap can turn it back to the
        /// primary color. After a month change it can still point to a box from the old grid.
        /// </summary>
        CustomBoxView reference;

        StackLayout DetailEventLayout;

        ScrollView scrollView;

        int index;

        /// <summary>
        /// Entries returned for the shown month. Each has a Date string and the Event list for that
        /// day.
        /// </summary>
        List<CalendarEventsModel> eventsCalendar;

        DateTime yearDate;

        /// <summary>
        /// The retry action runs this method again, so each call starts from a fresh list and
        /// today's month. When GetData finishes it sets Content to scrollView, which is still
        /// unassigned on the first call, so the built layout appears only when this method replaces
        /// Content at the end.
        /// </summary>
        protected override async void InitializePhoneUI()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                

            #region Loading

            Content = new LoadingContentView();

            #endregion

            eventsCalendar = new List<CalendarEventsModel>();
            CurrentTime = System.DateTime.Now;
            // The events must be loaded before MonthGrid runs, since the grid reads eventsCalendar
            // to mark days.
            await GetData(CurrentTime.Month, CurrentTime.Year);

            MainLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Spacing = 10,
                Padding = new Thickness(0, 0, 0, 10)
            };

             // Starts empty and fills when a day with events is tapped.
             DetailEventLayout = new StackLayout();

            MainLayout.Children.Add(MonthLayout());

             CalendarGrid = MonthGrid(CurrentTime);

            MainLayout.Children.Add(CalendarGrid);

            MainLayout.Children.Add(DetailEventLayout);

            scrollView = new ScrollView
            {
                Content = MainLayout
            };

            Content = scrollView;

            }
            else
            {
                // The retry handler calls this method again, which rechecks the connection and
                // then either loads the calendar or shows this view once more.
                Action<object> TryAgainAction = async r =>
                {
                    InitializePhoneUI();
                };

                Content = new NoDataView(TryAgainAction);
            }

        }

        protected override void InitializeTabletUI()
        {
             // Tablets use the same layout as phones.
             InitializePhoneUI();
        }

        protected override string ScreenName
        {
            get { return AppResources.SchoolCalendar;  }
        }

        StackLayout MonthLayout()
        {
            StackLayout MonthLayout = new StackLayout
            {
                Padding = new Thickness(0, 10),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Black,
            };

            // The same chevron image serves both arrows; turning it 180 degrees makes it point
            // left.
            Image LeftIcon = new Image
            {
                Source = "ic_chevron_blanco.png", 
                Aspect = Aspect.AspectFit,
                Rotation = 180,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Image RightIcon = new Image
            {
                Source = "ic_chevron_blanco.png", 
                Aspect = Aspect.AspectFit,
                WidthRequest = 50, 
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Kept as a field so the tap handlers can rewrite its text after a month change.
            MonthLabel = new Label
            {
                TextColor = Color.White, 
                FontAttributes = FontAttributes.Bold, 
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), 
                Text = GetMonthStirng(CurrentTime.Month), 
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            MonthLayout.Children.Add(LeftIcon);
            MonthLayout.Children.Add(MonthLabel);
            MonthLayout.Children.Add(RightIcon);

            // Left goes back one month and right goes forward one.
            TapGestureRecognizer LeftTap = new TapGestureRecognizer();
            LeftTap.Tapped += TapLeftIcon_Tapped;
            LeftIcon.GestureRecognizers.Add(LeftTap);

            TapGestureRecognizer RightTap = new TapGestureRecognizer();
            RightTap.Tapped += TapRightIcon_Tapped;
            RightIcon.GestureRecognizers.Add(RightTap);

            return MonthLayout;
        }

        Label headerGridLabel(string day)
        {
            return new Label
            {
                TextColor = AppConfig.PrimaryColor,
                Text = day,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
        }

        Grid MonthGrid(DateTime date)
        {
            // Device.OnPlatform picks its first value on iOS, so only there is the screen width
            // divided by the retina scale; other platforms use 1.
            float Scale = Device.OnPlatform(AppConfig.scaleRetina, 1f, 1f);
            // Each day cell is square. The width is the screen width in layout units, less 80 for
            // the grid's side padding of 25 and 25 and the six column gaps of 5, split across
            // seven columns. For example, a width of 750 at scale 2 gives 375, then 295, then 42
            // after integer division.
            int ContainerWidth = (Convert.ToInt32(AppConfig.ScreenWidth / Scale) - 80) / 7; 


             // Row 0 holds the weekday names. Rows 1 to 6 give 42 day cells, which is enough for
             // any month however its first day falls.
             Grid CalendarGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(25, 10, 25, 10),
                RowSpacing = 5,
                ColumnSpacing = 5,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(ContainerWidth, GridUnitType.Absolute)}
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new RowDefinition { Height = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new RowDefinition { Height = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new RowDefinition { Height =  new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new RowDefinition { Height = new GridLength(ContainerWidth, GridUnitType.Absolute)},
                    new RowDefinition { Height = new GridLength(ContainerWidth, GridUnitType.Absolute)}
                }
            };

            // Columns run from Sunday to Saturday, the same order as DayOfWeek.
            CalendarGrid.Children.Add(headerGridLabel(AppResources.Sunday), 0, 0);
            CalendarGrid.Children.Add(headerGridLabel(AppResources.Monday), 1, 0);
            CalendarGrid.Children.Add(headerGridLabel(AppResources.Tuesday), 2, 0);
            CalendarGrid.Children.Add(headerGridLabel(AppResources.Wednesday), 3, 0);
            CalendarGrid.Children.Add(headerGridLabel(AppResources.Thursday), 4, 0);
            CalendarGrid.Children.Add(headerGridLabel(AppResources.Friday), 5, 0);
            CalendarGrid.Children.Add(headerGridLabel(AppResources.Saturday), 6, 0);

            int StartFromDay = 0;

            DateTime firstDayofMonth = new DateTime(date.Year, date.Month, 1);

            // startDay is the column of the first of the month, with Sunday as 0. It is also the
            // number of cells from the previous month that come before day 1.
            int startDay = 0;
            switch (firstDayofMonth.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    startDay = 1;
                    break;
                case DayOfWeek.Tuesday:
                    startDay = 2;
                    break;
                case DayOfWeek.Wednesday:
                    startDay = 3;
                    break;
                case DayOfWeek.Thursday:
                    startDay = 4;
                    break;
                case DayOfWeek.Friday:
                    startDay = 5;
                    break;
                case DayOfWeek.Saturday:
                    startDay = 6;
                    break;
                default:
                    startDay = 0;
                    break;
            }


            // Only the day numbers are kept here; the month of each entry is not checked.
            List<int> EventsDayList = new List<int>();
            foreach (var item in eventsCalendar)
            {
                DateTime EventDate = Convert.ToDateTime(item.Date);
                EventsDayList.Add(EventDate.Day);
            }

            // StartFromDay is each cell's offset from the first of the month. If the first is a
            // Wednesday, startDay is 3, so the first cell shows the date three days earlier (a
            // Sunday) and the cell in column 3 gets offset 0, which is day 1.
            StartFromDay = StartFromDay - startDay;

            // i runs over rows 1 to 6 and k over the columns, so cells fill left to right, one row
            // at a time.
            for (int i = 1; i < 7; i++)
            {
                for (int k = 0; k < 7; k++)
                {
                    // StartFromDay + 1 equals the day of the month only for cells inside the
                    // month. Leading cells give 0 or less and never match. FirstOrDefault returns
                    // 0 when no event day matches, and real days run from 1 to 31, so 0 means "no
                    // events". Trailing cells in the next month can match a day number from this
                    // month's list.
                    int currentDay = EventsDayList.FirstOrDefault(s => s == StartFromDay + 1);

                    if(currentDay != 0)
                    {
                        List<Events> eventsDay = new List<Events>();

                        int CountDay = 0;
                        string events = "";

                        // EventDate ends the loop holding the date of the last entry in
                        // eventsCalendar, so the month test below checks that entry.
                        DateTime EventDate = CurrentTime;

                        foreach (var a in eventsCalendar)
                        {
                             EventDate = Convert.ToDateTime(a.Date);

                            // eventsDay takes the Event list of the entry whose day matches. A
                            // later entry with the same day would replace it.
                            if (Convert.ToDateTime(a.Date).Day == currentDay)
                            {
                                eventsDay = a.Event;
                            };

                            // events ends as the Icon of the last event in the matched list, and
                            // that is the icon the box shows.
                            foreach (var b in eventsDay)
                            {
                                events = b.Icon;
                            }
                        }

                        // CountDay is the number of events for the day, and it is passed on to the
                        // box.
                        CountDay = eventsDay.Count;

                        if (EventDate.Month == firstDayofMonth.Month && EventDate.Year == firstDayofMonth.Year)
                        {
                            // Only boxes built in this branch get a tap handler, so empty days and
                            // days outside the month do nothing when tapped.
                            ContainerBoxView ContainerBox = new ContainerBoxView(firstDayofMonth.AddDays(StartFromDay), firstDayofMonth, true, events, CountDay);

                            addGestureTap(ContainerBox, eventsDay);

                         CalendarGrid.Children.Add(ContainerBox, k, i);
                        }
                        else
                        {
                            // The box is shown with no icon and a count of 0.
                            ContainerBoxView ContainerBox = new ContainerBoxView(firstDayofMonth.AddDays(StartFromDay), firstDayofMonth, false, "", 0);

                            CalendarGrid.Children.Add(ContainerBox, k, i);
                        }

                    }
                    else
                    {
                        ContainerBoxView ContainerBox = new ContainerBoxView(firstDayofMonth.AddDays(StartFromDay), firstDayofMonth, false, "", 0);

                        CalendarGrid.Children.Add(ContainerBox, k, i); 
                    }

                    // Advances for every cell, inside the month or not, so AddDays keeps pace with
                    // the cell's place in the grid.
                    StartFromDay++;
                }

            }
            return CalendarGrid;
        }


        /// <summary>
        /// Wires a tap on the box's front view to select that day. The previous selection goes back
        /// to the primary color, this box turns to the secondary color, and the detail list is
        /// rebuilt from the day's events.
        /// </summary>
        void addGestureTap(ContainerBoxView boxView, List<Events> events)
        {
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (object sender, EventArgs e) =>
            {
                if (reference != null)
                {
                    reference.BackgroundColor = AppConfig.PrimaryColor;
                }

                reference = boxView.BoxViewBackground;

                boxView.BoxViewBackground.BackgroundColor = AppConfig.SecondaryColor;

                ClearAndUpdateEventLayout(events);
            };

            boxView.boxFront.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Empties the detail area, then adds one row per event in the list's order. An empty list
        /// leaves the area blank.
        /// </summary>
        void ClearAndUpdateEventLayout(List<Events> detail)
        {
            if(DetailEventLayout.Children.Count > 0)
            {
                DetailEventLayout.Children.Clear();
            }

            foreach (var item in detail)
            {
                DetailEventLayout.Children.Add(DetailLayout(item));
            }
        }

        /// <summary>
        /// Builds one event row: the green icon on the left, and a column with the title, followed
        /// by the start time and the summary when they are not empty.
        /// </summary>
        StackLayout DetailLayout(Events detail)
        {
            StackLayout ContainerLayout = new StackLayout
            {
                Padding = new Thickness(25, 0),
                Spacing = 25,
                Orientation = StackOrientation.Horizontal,
            };

            Image InfoIcon = new Image
            {
                Aspect = Aspect.AspectFit,
                Source = detail.IconGreen,                                                             
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };

            StackLayout DetailLayout = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand };

            Label TitleLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = AppConfig.SecondaryColor,
                Text = detail.Title
            };

            Label HourLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.Black.AddLuminosity(0.3),
                Text = detail.StartTime
            };

            CustomLabel DescriptionLabel = new CustomLabel
            {
                LineSpacing = 1.5f,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.Gray.AddLuminosity(0.1),
                Text = detail.Summary
            };

             DetailLayout.Children.Add(TitleLabel);

                if(!string.IsNullOrEmpty(detail.StartTime))
                {
                    DetailLayout.Children.Add(HourLabel);
                }


            if (!string.IsNullOrEmpty(detail.Summary))
            {
                DetailLayout.Children.Add(DescriptionLabel);
            }

            ContainerLayout.Children.Add(InfoIcon);
            ContainerLayout.Children.Add(DetailLayout);

            return ContainerLayout;
        }

        /// <summary>
        /// Month names follow Settings.Language: Spanish when it equals "Spanish", English
        /// otherwise. The year comes from CurrentTime, not from the argument, so callers change
        /// CurrentTime first. A number outside 1 to 12 leaves month null, which concatenation
        /// treats as empty, so the result is a space followed by the year.
        /// </summary>
        string GetMonthStirng(int monthIndex)
        {
            string month = null;

            switch (monthIndex) 
            {
                case 1: month = Settings.Language == "Spanish" ? "Enero" : "January";
                    break;
                case 2: month = Settings.Language == "Spanish" ? "Febrero" : "February";
                    break;
                case 3: month = Settings.Language == "Spanish" ? "Marzo" : "March";
                    break;
                case 4: month = Settings.Language == "Spanish" ? "Abril" : "April";
                    break;
                case 5: month = Settings.Language == "Spanish" ? "Mayo" : "May";
                    break;
                case 6: month = Settings.Language == "Spanish" ? "Junio" : "June";
                    break;
                case 7: month = Settings.Language == "Spanish" ? "Julio" : "July";
                    break;
                case 8: month = Settings.Language == "Spanish" ? "Agosto" : "August";
                    break;
                case 9: month = Settings.Language == "Spanish" ? "Septiembre" : "September";
                    break;
                case 10: month = Settings.Language == "Spanish" ? "Octubre" : "October";
                    break;
                case 11: month = Settings.Language == "Spanish" ? "Noviembre" : "November";
                    break;
                case 12: month = Settings.Language == "Spanish" ? "Diciembre" : "December";
                    break;
            }
            return month + " " + CurrentTime.Year;
        }

        public CalendarPage()
        {
           
        }

        /// <summary>
        /// Fetches the events for the given month and year for the student in Settings, showing a
        /// loading view during the call.
        /// </summary>
        async Task GetData(int _month, int _year)
        {
            Content = new LoadingContentView();

            var response = await RestService<CentroService, Notification>.Instance.GetCalendarEvents(Helpers.Settings.StudentID, _month, _year);

            // Only a non-null response with status 200 replaces eventsCalendar; otherwise the
            // previous list is kept.
            if (response != null && (int)response.Status == 200) 
            {
                eventsCalendar = response.Model;
            }
            else
            { 
                // On an error, the alert shows the server's "mensaje", or the generic error, and
                // then the page is popped.
                await DisplayAlert(AppConfig.ApplicationName, response.ErrorMessage(), AppResources.Close);
                await Navigation.PopAsync();
            }

            // Puts the calendar back in place of the loading view.
            Content = scrollView;
        }

        /// <summary>
        /// Steps back one month. CurrentTime changes first, so the label text, the fetch and the
        /// new grid all use the new month.
        /// </summary>
        async void TapLeftIcon_Tapped(Object sender, System.EventArgs e)
        {
            CurrentTime = CurrentTime.AddMonths(-1);
            var date = GetMonthStirng(CurrentTime.Month);

            await GetData(CurrentTime.Month, CurrentTime.Year);

            MonthLabel.Text = date;

            // The grid and the detail list are removed and then added back in the same order,
            // which keeps the month header first. The detail list is a new empty layout, so the
            // previous day's events disappear.
            MainLayout.Children.Remove(CalendarGrid);
            MainLayout.Children.Remove(DetailEventLayout);

            CalendarGrid = MonthGrid(CurrentTime);

            MainLayout.Children.Add(CalendarGrid);
            MainLayout.Children.Add(DetailEventLayout = new StackLayout());
        }

        /// <summary>
        /// Same steps as the left tap, but one month forward.
        /// </summary>
        async void TapRightIcon_Tapped(Object sender, System.EventArgs e)
        {
            CurrentTime = CurrentTime.AddMonths(1);
            var date = GetMonthStirng(CurrentTime.Month);

            await GetData(CurrentTime.Month, CurrentTime.Year);

            MonthLabel.Text = date;

            MainLayout.Children.Remove(CalendarGrid);
            MainLayout.Children.Remove(DetailEventLayout);

            CalendarGrid = MonthGrid(CurrentTime);

            MainLayout.Children.Add(CalendarGrid);
            MainLayout.Children.Add(DetailEventLayout = new StackLayout());
        }

        protected override void OnDisappearing()
        {
            // Codigo para cancelar los request luego de cerrar la página
            var service = RestService<CentroService, Notification>.Factory;
            // Asks the shared service factory to cancel its pending requests when the page leaves
            // the screen.
            service.CancelRequests();
            base.OnDisappearing();
            
        }
    }
}
