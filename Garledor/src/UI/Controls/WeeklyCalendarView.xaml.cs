using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Garledor.UI.Controls
{
    public partial class WeeklyCalendarView : ContentView
    {
        #region Constructor
        // Weekly calendar View
        public WeeklyCalendarView()
        {
            //Base view load
            InitializeComponent();
            //Render days title header
            GenerateTopGrid();
            // Render days member grids for weekly calendar view
            GenerateBodyGrid();
        }
        #endregion

        #region Events
        //Selected date event to obtain selected member in the calendar grid
        public event EventHandler<SelectedItemChangedEventArgs> SelectedDateChanged;

        /// <summary>
        /// Fires when selected a date on calendar.
        /// </summary>
        /// <returns>The selected date.</returns>
        /// <param name="sender">Sender objecto.</param>
        /// <param name="e">Argument event occurred.</param>
        protected virtual void OnSelectedDate(object sender, SelectedItemChangedEventArgs e)
        {
            // There may be no subscribers, so the handler is only invoked when set.
            if (SelectedDateChanged != null)
                SelectedDateChanged(sender, e);
        }
        #endregion

        #region Bindable Properties

        /// <summary>
        /// The Appointments bindable property.
        /// </summary>
        public static BindableProperty AppointmentsProperty = BindableProperty.Create("Appointments", typeof(List<Appointment>), typeof(WeeklyCalendarView), new List<Appointment>(),
            BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the Appointments.
        /// </summary>
        /// <value>The Appointments.</value>
        public List<Appointment> Appointments
        {
            get { return (List<Appointment>)GetValue(AppointmentsProperty); }
            set { SetValue(AppointmentsProperty, value); }
        }

        /// <summary>
        /// The Date bindable property.
        /// </summary>
        public static BindableProperty DateProperty = BindableProperty.Create("Date", typeof(DateTime), typeof(WeeklyCalendarView), DateTime.Now,
            BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the Date.
        /// </summary>
        /// <value>The Date.</value>
        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        /// <summary>
        /// The date text color bindable property.
        /// </summary>
        public static BindableProperty DateTextColorProperty = BindableProperty.Create("DateTextColor", typeof(Color), typeof(WeeklyCalendarView), Color.FromHex("#9EA0A3"),
            BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the date color of the text.
        /// </summary>
        /// <value>The color of the date text.</value>
        public Color DateTextColor
        {
            get { return (Color)GetValue(DateTextColorProperty); }
            set { SetValue(DateTextColorProperty, value); }
        }

        /// <summary>
        /// The appointment color bindable property.
        /// </summary>
        public static BindableProperty AppointmentColorProperty = BindableProperty.Create("AppointmentColor", typeof(Color), typeof(WeeklyCalendarView), Color.FromHex("#F4F4F4"),
            BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the color of the appointment.
        /// </summary>
        /// <value>The color of the appointment.</value>
        public Color AppointmentColor
        {
            get { return (Color)GetValue(AppointmentColorProperty); }
            set { SetValue(AppointmentColorProperty, value); }
        }

        /// <summary>
        /// The selected appointment color bindable property.
        /// </summary>
        public static BindableProperty SelectedAppointmentColorProperty = BindableProperty.Create("SelectedAppointmentColor", typeof(Color), typeof(WeeklyCalendarView), Color.FromHex("#FD9827"),
            BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the color of the selected appointment.
        /// </summary>
        /// <value>The color of the selected appointment.</value>
        public Color SelectedAppointmentColor
        {
            get { return (Color)GetValue(SelectedAppointmentColorProperty); }
            set { SetValue(SelectedAppointmentColorProperty, value); }
        }
		#endregion

		/// <summary>
		/// Generates the top grid.
		/// </summary>
		private void GenerateTopGrid()
		{
			int offset = 0;
			// The week always starts on Sunday, so the offset is minus the number of days since
			// Sunday. A Thursday gives -4, and column 0 shows that Thursday minus 4 days.
			switch (Date.DayOfWeek)
            {
                case DayOfWeek.Monday: offset = -1; break;
                case DayOfWeek.Tuesday: offset = -2; break;
                case DayOfWeek.Wednesday: offset = -3; break;
                case DayOfWeek.Thursday: offset = -4; break;
                case DayOfWeek.Friday: offset = -5; break;
                case DayOfWeek.Saturday: offset = -6; break;
                default:
                case DayOfWeek.Sunday: offset = 0; break;
            }

            // Seven columns match the seven ColumnDefinitions of topGrid. Offset moves forward one
            // day per column.
            for (int i = 0; i < 7; i++)
            {
                var stackMemberContainer = GenerateGridTitleMember();
                // Each header column binds to its own anonymous object. Only the "dd" and "ddd"
                // formats read it, so the time part of Date has no visible effect.
                stackMemberContainer.BindingContext = new { DateDisplayed = (Date.AddDays(offset)) };
                offset++;
                topGrid.Children.Add(stackMemberContainer, i, 0);
            }
        }


		/// <summary>
		/// Creates one container for each day.
		/// </summary>
		private void GenerateBodyGrid()
		{
			// Clearing first keeps the grid at exactly seven containers when the body is rebuilt
			// after a date change.
			calendarGrid.Children.Clear();

			// One empty container per weekday column. GenerateMembersBinding fills them later.
			for (int i = 0; i < 7; i++)
			{
				var dateMembersContainer = GenerateDateMembersContainer();
				calendarGrid.Children.Add(dateMembersContainer, i, 0);
			}
		}

		/// <summary>
		/// Generates the members binding.
		/// </summary>
		private void GenerateMembersBinding()
        {
            int offset = 0;
            switch (Date.DayOfWeek)
            {
                case DayOfWeek.Monday: offset = -1; break;
                case DayOfWeek.Tuesday: offset = -2; break;
                case DayOfWeek.Wednesday: offset = -3; break;
                case DayOfWeek.Thursday: offset = -4; break;
                case DayOfWeek.Friday: offset = -5; break;
                case DayOfWeek.Saturday: offset = -6; break;
                default:
                case DayOfWeek.Sunday: offset = 0; break;
            }

            for (int i = 0; i < 7; i++)
            {
                // The time is dropped so that currentDay is midnight. Each column then covers the
                // half-open range from currentDay up to the next midnight. For a Wednesday 10:30,
                // column 0 covers Sunday 00:00 up to Monday 00:00.
                DateTime today = new DateTime(Date.Year,Date.Month,Date.Day);
                DateTime currentDay = today.AddDays(offset);
                //Sorted appointments by day (Date and Time)
                var todayAppointments = Appointments.Where(x => x.AppointmentDate >= currentDay &&
                                                               x.AppointmentDate < currentDay.AddDays(1)).OrderBy(x => x.AppointmentDate);
                // This assumes GenerateBodyGrid has already added seven CustomStackLayout
                // containers in column order. If that hasn't happened, the index or the cast
                // fails.
                var stackMemberContainer = calendarGrid.Children[i] as CustomStackLayout;
                // Old appointment elements are removed so that repeated calls don't stack
                // duplicates in a day.
                stackMemberContainer.Children.Clear();

                // The query is evaluated again here and in the loop. An empty day keeps only its
                // empty container.
                if (todayAppointments.Count() > 0)
                {
                    foreach (var appointment in todayAppointments)
                    {
                        var membersElement = GenerateMemberElement();
                        // The tap handler reads this BindingContext when tapped, so it must be set
                        // for every element that is added.
                        membersElement.BindingContext = appointment;
                        stackMemberContainer.Children.Add(membersElement);
                    }
                }
                offset++;
            }
        }

        /// <summary>
        /// Refreshs only number and day name of each day
        /// </summary>
		private void RefreshTopGridMembers()
        {
            int offset = 0;
            switch (Date.DayOfWeek)
            {
                case DayOfWeek.Monday: offset = -1; break;
                case DayOfWeek.Tuesday: offset = -2; break;
                case DayOfWeek.Wednesday: offset = -3; break;
                case DayOfWeek.Thursday: offset = -4; break;
                case DayOfWeek.Friday: offset = -5; break;
                case DayOfWeek.Saturday: offset = -6; break;
                default:
                case DayOfWeek.Sunday: offset = 0; break;
            }

            for (int i = 0; i < 7; i++)
            {

                // This relies on GenerateTopGrid having added exactly seven StackLayouts, in
                // column order, each with labels tagged "numberLabel" and "dayLabel".
                var stackMemberContainer = topGrid.Children[i] as StackLayout;
                var numberLabel = stackMemberContainer.Children.FirstOrDefault(x => x.ClassId == "numberLabel") as Label;
                var nameLabel = stackMemberContainer.Children.FirstOrDefault(x => x.ClassId == "dayLabel") as Label;
                DateTime today = new DateTime(Date.Year,Date.Month,Date.Day);
                DateTime currentDay = today.AddDays(offset);
                // The labels are set directly here instead of being rebound. Two-digit day number,
                // abbreviated day name.
                numberLabel.Text = currentDay.ToString("dd");
                nameLabel.Text = currentDay.ToString("ddd");
                offset++;
            }
        }

        /// <summary>
        /// Generates the grid title member.
        /// </summary>
        /// <returns>The stacklayout of each top grid</returns>
        private StackLayout GenerateGridTitleMember()
        {
            
            var stackMemberContainer = new StackLayout
            {
                Spacing = 0
            };

            var numberLabel = new CustomLabel
            {
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontName = "ProximaNova-Bold",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                ClassId = "numberLabel"
            };
            // "dd" always gives two digits, so the 5th shows as "05".
            numberLabel.SetBinding(Label.TextProperty, "DateDisplayed", stringFormat: "{0:dd}");

            var nameLabel = new CustomLabel
            {
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(Device.Idiom == TargetIdiom.Phone ? NamedSize.Small : NamedSize.Medium, typeof(Label)),
                FontName = "ProximaNova-Regular",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ClassId = "dayLabel"
            };
            nameLabel.SetBinding(Label.TextProperty, "DateDisplayed", stringFormat: "{0:ddd}");

            stackMemberContainer.Children.Add(numberLabel);
            stackMemberContainer.Children.Add(nameLabel);

            return stackMemberContainer;
        }

		/// <summary>
		/// Generates the date members container for the main calendar body.
		/// </summary>
		/// <returns>The date members container.</returns>
		private StackLayout GenerateDateMembersContainer()
		{
			// The background takes AppointmentColor as it is at creation. Changing the property
			// later only shows on containers built afterwards.
			var stackMemberContainer = new CustomStackLayout
			{
				Spacing = 0,
				Padding = 2,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = AppointmentColor
			};

			return stackMemberContainer;
		}

		/// <summary>
		/// Generates the member element.
		/// </summary>
		/// <returns>The member element.</returns>
		private Layout GenerateMemberElement()
		{
			var mainLayout = new CustomStackLayout
			{
				Spacing = 0,
				Padding = 2,
				HeightRequest = Device.Idiom == TargetIdiom.Phone ? 40 : 80,
				BackgroundColor = AppointmentColor,
			};

			// ClassId is the key ClearSelected uses to find this image again. Keep it in sync.
			var imageAppointment = new Image { ClassId = "appointmentImage", Aspect = Aspect.AspectFit, WidthRequest = 15, HeightRequest = 15, Source = "ic_persona_gris.png", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.EndAndExpand };

			var mainTapGestureRecognizer = new TapGestureRecognizer();
			mainTapGestureRecognizer.Tapped += (sender, e) =>
			{
				// Every element is reset before this one is highlighted, so at most one
				// appointment appears selected.
				ClearSelected();
				mainLayout.BackgroundColor = SelectedAppointmentColor;
				// This is null if the BindingContext is not an Appointment. The event is raised
				// with that value anyway.
				Appointment appointment = mainLayout.BindingContext as Appointment;

                imageAppointment.Source = "ic_persona_blanca.png";
				OnSelectedDate(mainLayout, new SelectedItemChangedEventArgs(appointment));
			};

			mainLayout.GestureRecognizers.Add(mainTapGestureRecognizer);

            mainLayout.Children.Add(imageAppointment);

            return mainLayout;
		}

        /// <summary>
        /// When a date is selected, the rest of days are unselected.
        /// </summary>
		private void ClearSelected()
        {
            for (int i = 0; i < 7; i++)
            {
                var stackBodyContainer = calendarGrid.Children[i] as CustomStackLayout;
                // Every child of a day container is expected to come from GenerateMemberElement,
                // meaning a CustomStackLayout holding an "appointmentImage" image. Any other child
                // type breaks the cast.
                foreach (CustomStackLayout stackMemberContainer in stackBodyContainer.Children)
                {
                    var imageAppointment = stackMemberContainer.Children.FirstOrDefault(x => x.ClassId == "appointmentImage") as Image;
                    imageAppointment.Source = "ic_persona_gris.png";
                    // This uses the current AppointmentColor, so deselecting applies a changed
                    // color even to elements built earlier.
                    stackMemberContainer.BackgroundColor = AppointmentColor;
                }
            }
        }

        /// <summary>
        /// Call the actions that need to be performed when selected the calendar date
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The order matters. The header is relabelled in place, the body is rebuilt (which
            // drops any highlighted element), and then it is refilled from Appointments for the new
            // week.
            if (propertyName == DateProperty.PropertyName)
            {
                // This needs the header built in the constructor, because it only updates the
                // existing labels.
                RefreshTopGridMembers();
                GenerateBodyGrid();
                GenerateMembersBinding();
                //After change date, raises a selection with no appointment
                OnSelectedDate(this, new SelectedItemChangedEventArgs(null));
            }

            // A new list only refills the existing day containers. Any highlight is lost and no
            // selection event is raised.
            if (propertyName == AppointmentsProperty.PropertyName)
            {
                GenerateMembersBinding();
            }

        }
    }
}
