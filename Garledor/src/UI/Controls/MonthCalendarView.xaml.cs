/*
 * Shows one month as a 6×7 grid of tappable day cells and reports which day the user picks. The
 * constructor adds all 42 cells first, and only then binds each cell to a DateMember for its day,
 * because binding reads the cells by child index. The grid is rebuilt whenever Date or
 * Appointments is reassigned. Each cell's BindingContextChanged handler styles the cell. Tapping a
 * cell resets every cell's styling, highlights the tapped one and raises SelectedDateChanged with
 * that day's appointments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Garledor.UI.Controls
{

    public partial class MonthCalendarView : ContentView
    {
        #region Events

        /// <summary>
        /// Raised on a tap with the cell layout as sender and the day's appointment list, which may
        /// be empty, as SelectedItem. After a month change it is raised with this view as sender
        /// and a null item.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> SelectedDateChanged;
        #endregion

        #region .ctor
        public MonthCalendarView()
        {
            InitializeComponent();
            // calendarGrid must already hold its 42 children before DataBindingGenerator indexes
            // them, so this order matters.
            GridGenerator();
            DataBindingGenerator();
        }
        #endregion

        #region Bindable Properties


        /// <summary>
        /// The default list is created once here, so every view without its own list shares that
        /// instance. Adding items to the list does not rebuild the grid; only assigning a new list
        /// does.
        /// </summary>
        public static readonly BindableProperty AppointmentsProperty =
         BindableProperty.Create("Appointments", typeof(List<Appointment>), typeof(MonthCalendarView), new List<Appointment>(), BindingMode.TwoWay);

        public List<Appointment> Appointments
        {
            get { return (List<Appointment>)GetValue(AppointmentsProperty); }
            set { SetValue(AppointmentsProperty, value); }
        }

        /// <summary>
        /// This default is read once, when the static field initializes. The grid uses only its
        /// year and month.
        /// </summary>
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create("Date", typeof(DateTime), typeof(MonthCalendarView), DateTime.Now, BindingMode.TwoWay);

        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }



        /// <summary>
        /// Changing this or the other colors triggers nothing. The new value applies at the next
        /// rebind, tap or ClearSelected pass.
        /// </summary>
        public static readonly BindableProperty DateTextColorProperty =
            BindableProperty.Create("DateTextColor", typeof(Color), typeof(MonthCalendarView), Color.FromHex("#9EA0A3"), BindingMode.TwoWay);

        public Color DateTextColor
        {
            get => (Color)GetValue(DateTextColorProperty);
            set => SetValue(DateTextColorProperty, value);
        }



        /// <summary>
        /// Background of an unselected cell, reapplied on every rebind and every ClearSelected.
        /// </summary>
        public static readonly BindableProperty AppointmentColorProperty =
            BindableProperty.Create("AppointmentColor", typeof(Color), typeof(MonthCalendarView), Color.FromHex("#F4F4F4"), BindingMode.TwoWay);

        public Color AppointmentColor
        {
            get => (Color)GetValue(AppointmentColorProperty);
            set => SetValue(AppointmentColorProperty, value);
        }
        public static readonly BindableProperty SelectedAppointmentColorProperty =
            BindableProperty.Create("SelectedAppointmentColor", typeof(Color), typeof(MonthCalendarView), Color.FromHex("#FD9827"), BindingMode.TwoWay);

        public Color SelectedAppointmentColor
        {
            get => (Color)GetValue(SelectedAppointmentColorProperty);
            set => SetValue(SelectedAppointmentColorProperty, value);
        }

        /// <summary>
        /// Label color for leading and trailing days that belong to the neighbouring months.
        /// </summary>
        public static readonly BindableProperty OutOfMonthColorProperty =
           BindableProperty.Create("OutOfMonthColor", typeof(Color), typeof(MonthCalendarView), Color.FromHex("#D8D9DA"), BindingMode.TwoWay);

        public Color OutOfMonthColor
        {
            get => (Color)GetValue(OutOfMonthColorProperty);
            set => SetValue(OutOfMonthColorProperty, value);
        }
        #endregion
        protected virtual void OnSelectedDate(object sender, SelectedItemChangedEventArgs e)
        {
            SelectedDateChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// 42 cells always cover a month: a 31-day month starting on Saturday needs 6 + 31 = 37.
        /// Cells are added row by row, so child index = row × 7 + column, which the other loops
        /// rely on.
        /// </summary>
        private void GridGenerator()
        {
            var rowNumber = 6;
            var columnNumber = 7;

            for (int row = 0; row < rowNumber; row++)
            {
                for (int column = 0; column < columnNumber; column++)
                {
                    var customLayout = GenerateMemberElement();
                    calendarGrid.Children.Add(customLayout, column, row);
                }
            }
        }

        /// <summary>
        /// The offset moves the start back to the Sunday on or before the 1st. For example, if the
        /// 1st is a Wednesday, the offset is −3, cell 0 shows the Sunday before it, and cell 3
        /// shows the 1st.
        /// </summary>
        private void DataBindingGenerator()
        {
            var initialDate = Date;
            var firstDateMonth = new DateTime(initialDate.Year, initialDate.Month, 1);

            var initialOffset = 0;
            switch (firstDateMonth.DayOfWeek)
            {
                case DayOfWeek.Monday: initialOffset = -1; break;
                case DayOfWeek.Tuesday: initialOffset = -2; break;
                case DayOfWeek.Wednesday: initialOffset = -3; break;
                case DayOfWeek.Thursday: initialOffset = -4; break;
                case DayOfWeek.Friday: initialOffset = -5; break;
                case DayOfWeek.Saturday: initialOffset = -6; break;
                default: initialOffset = 0; break;
            }


            var childrenIndex = 0;
            var rowNumber = 6;
            var columnNumber = 7;
            for (int row = 0; row < rowNumber; row++)
            {
                for (int column = 0; column < columnNumber; column++, childrenIndex++)
                {
                    var item = calendarGrid.Children[childrenIndex];

                    // firstDateMonth is at midnight, so each cell covers the whole day from
                    // [00:00, next 00:00). An appointment at 23:59 still belongs to that day.
                    var currentDateValue = firstDateMonth.AddDays(initialOffset);
                    var currentData = new DateMember
                    {
                        DateDisplayed = firstDateMonth.AddDays(initialOffset),
                        Appointments = Appointments.Where(x => x.AppointmentDate >= currentDateValue && x.AppointmentDate < currentDateValue.AddDays(1)).ToList(),
                    };


                    // Relies on each cell being a StackLayout that holds the element tagged in
                    // GenerateMemberElement. Setting the gray icon here also replaces the white
                    // icon left on a previously tapped cell.
                    var image = (item as StackLayout).Children.FirstOrDefault(x => x.ClassId == "appointmentImage") as Image;
                    if (currentData.Appointments.Count > 0)
                        image.Source = "ic_persona_gris.png";
                    else
                        image.Source = "";

                    // A fresh DateMember is assigned every time, so the cell's
                    // BindingContextChanged handler always runs. That resets the background, the
                    // today border and the label color, and rebinds the day text.
                    item.BindingContext = currentData;

                    // Days outside [1st of month, 1st of next month) are disabled; they still show
                    // their number.
                    if (currentDateValue < firstDateMonth || currentDateValue >= firstDateMonth.AddMonths(1))
                        item.IsEnabled = false;
                    else
                        item.IsEnabled = true;

                    // Advances one day per cell, so the 42 cells show consecutive days.
                    initialOffset++;
                }
            }
        }

        /// <summary>
        /// Returns every cell to its unselected look so that only the cell tapped next appears
        /// highlighted. Comparing only the month number is enough, because a 42-day span never
        /// holds two different months with the same number. Every cell is assumed to have a
        /// DateMember context, which the constructor's binding pass guarantees.
        /// </summary>
        private void ClearSelected()
        {
            var rowNumber = 6;
            var columnNumber = 7;
            var index = 0;
            for (int row = 0; row < rowNumber; row++)
            {
                for (int column = 0; column < columnNumber; column++)
                {
                    var prevLayout = (calendarGrid.Children[index] as StackLayout);
                    var prevChildLabel = (prevLayout.Children.FirstOrDefault(x => x.ClassId == "dateLabel") as CustomLabel);
                    var prevChildImage = (prevLayout.Children.FirstOrDefault(x => x.ClassId == "appointmentImage") as Image);
                    var prevBindingContext = (prevLayout.BindingContext as DateMember);
                    if (prevBindingContext.Appointments.Count > 0)
                        prevChildImage.Source = "ic_persona_gris.png";
                    else
                        prevChildImage.Source = "";

                    if (prevBindingContext.DateDisplayed.Month == Date.Month)
                        prevChildLabel.TextColor = DateTextColor;
                    else
                        prevChildLabel.TextColor = OutOfMonthColor;

                    prevLayout.BackgroundColor = AppointmentColor;

                    index++;
                }
            }
        }

        /// <summary>
        /// Builds one cell: a stack holding a day label and a 15×15 icon. The ClassId values set
        /// here are the keys that DataBindingGenerator and ClearSelected use to find these children
        /// again.
        /// </summary>
        private Layout GenerateMemberElement()
        {
            #region Layout y dateLabel
            var mainLayout = new CustomStackLayout();
            mainLayout.Spacing = 0;
            mainLayout.Padding = 2;
            mainLayout.BackgroundColor = AppointmentColor;

            var dateLabel = new CustomLabel()
            {
                FontName = "ProximaNova-Bold",
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Start,
                TextColor = DateTextColor
            };
            dateLabel.ClassId = "dateLabel";
            // "{0:dd}" pads the day to two digits, so the 5th shows as "05".
            dateLabel.SetBinding(Label.TextProperty, "DateDisplayed", stringFormat: "{0:dd}");

            #endregion

            #region Imagen de Conciertos

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                WidthRequest = 15,
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
            };
            image.ClassId = "appointmentImage";

            #endregion

            #region Gesture
            var gesture = new TapGestureRecognizer();
            // ClearSelected must run first; in the reverse order it would wipe out this cell's
            // highlight.
            gesture.Tapped += (sender, e) =>
            {
                ClearSelected();
                dateLabel.TextColor = Color.White;
                mainLayout.BackgroundColor = SelectedAppointmentColor;

                var bindingContext = mainLayout.BindingContext as DateMember;
                if (bindingContext.Appointments.Count > 0)
                    image.Source = "ic_persona_blanca.png";
                else
                    image.Source = "";

                OnSelectedDate(mainLayout, new SelectedItemChangedEventArgs(bindingContext.Appointments));
            };
            mainLayout.GestureRecognizers.Add(gesture);
            #endregion

            mainLayout.Children.Add(dateLabel);
            mainLayout.Children.Add(image);

            // The today border uses the same hex as the default selection color. DateTime.Now.Date
            // is compared without the time, so exactly one visible cell at most gets the border.
            // The background reset drops any selection highlight when the grid is rebound.
            mainLayout.BindingContextChanged += (sender, e) =>
            {
                mainLayout.BackgroundColor = AppointmentColor;

                dynamic bindingValue = mainLayout.BindingContext;
                var dateValue = bindingValue.DateDisplayed as DateTime?;
                if (dateValue.Value.Date == DateTime.Now.Date)
                {
                    mainLayout.BorderColor = Color.FromHex("#FD9827");
                    mainLayout.BorderWidth = 2;
                }
                else
                {
                    mainLayout.BorderWidth = 0;
                }

                if (dateValue.Value.Month == Date.Month)
                    dateLabel.TextColor = DateTextColor;
                else
                    dateLabel.TextColor = OutOfMonthColor;
            };

            return mainLayout;
        }

        /// <summary>
        /// Any new Date or Appointments value rebuilds every cell, which also clears the visible
        /// selection.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == DateProperty.PropertyName)
                DataBindingGenerator();

            if (propertyName == AppointmentsProperty.PropertyName)
                DataBindingGenerator();
        }

        /// <summary>
        /// AddMonths clamps the day to the month's length, so March 31 goes to the last day of
        /// February. Only the month and year matter here. The null item reports that no day is
        /// selected after the grid moves.
        /// </summary>
        private void PreviousMonthHandler(object sender, EventArgs e)
        {
            Date = Date.AddMonths(-1);
            OnSelectedDate(this, new SelectedItemChangedEventArgs(null));
        }

        private void NextMonthHandler(object sender, EventArgs e)
        {
            Date = Date.AddMonths(1);
            OnSelectedDate(this, new SelectedItemChangedEventArgs(null));
        }
    }

    /// <summary>
    /// Matched to a grid day when AppointmentDate falls between that day's midnight and the next
    /// midnight.
    /// </summary>
    public class Appointment
    {
        public DateTime AppointmentDate { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
