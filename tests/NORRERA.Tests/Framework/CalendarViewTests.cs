/*
 * Tests the month and week calendar controls on the phone's UI loop, and provides OnPhone, which
 * the other test classes also call. OnPhone builds one phone on first use and keeps it in a static
 * field, and sets up Xamarin.Forms only once, so every later call reuses that state. Each test
 * takes the control's cells once, then taps or changes the date and reads those same cells again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garledor.UI.Controls;
using Xamarin.Forms;
using Xunit;

namespace NORRERA.Tests.Framework
{
    public class CalendarViewTests
    {
        static global::Phone phone;

        /// <summary>Runs the code on the phone's UI loop, with Xamarin.Forms set up as on the phone.</summary>
        internal static void OnPhone(Action action)
        {
            phone ??= new global::Phone(Path.Combine(Path.GetTempPath(), "norrera-tests", "calendar"), "es-ES");
            phone.Invoke(() =>
            {
                if (!Forms.IsInitialized)
                    Forms.Init(Garledor.Droid.GarledorActivity.AppContext = new Android.App.Activity(), null);
                action();
            });
        }

        /// <summary>
        /// Assumes the view is a Layout&lt;View&gt;; any other view makes the cast throw.
        /// </summary>
        static List<View> Children(View view) => ((Layout<View>)view).Children.ToList();

        static string DayOf(View cell) => Children(cell).OfType<Label>().First().Text;

        /// <summary>
        /// A cell whose first image has no file source gives an empty string, which the tests read
        /// as a day with no mark.
        /// </summary>
        static string MarkOf(View cell) => (Children(cell).OfType<Image>().First().Source as FileImageSource)?.File ?? "";

        [Fact]
        public void The_month_view_shows_its_days_and_appointments_moves_by_month_and_reports_a_tapped_day()
        {
            OnPhone(() =>
            {
                var appointment = new Appointment { AppointmentDate = new DateTime(2026, 12, 12, 9, 0, 0), Title = "Feria" };
                var calendar = new MonthCalendarView { Date = new DateTime(2026, 12, 10), Appointments = new List<Appointment> { appointment } };
                var rows = Children(calendar.Content);
                var buttons = Children(rows[0]).OfType<Button>().ToList();
                var cells = Children(rows[1]);
                // Starts as a non-null marker so that a later null proves the event was raised
                // with no selection.
                object selected = "none";
                calendar.SelectedDateChanged += (s, e) => selected = e.SelectedItem;

                // Six rows of seven days. December 2026 begins on a Tuesday and the grid opens on
                // Sunday 29 November, a disabled day of the previous month, so day 12 sits at
                // index 2 + 11 = 13.
                Assert.Equal(42, cells.Count);
                Assert.Equal("29", DayOf(cells[0]));
                Assert.False(cells[0].IsEnabled);
                Assert.Equal("12", DayOf(cells[13]));
                Assert.Equal("ic_persona_gris.png", MarkOf(cells[13]));
                Assert.Equal("", MarkOf(cells[12]));

                cells[13].GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(cells[13]);
                Assert.Equal(new[] { appointment }, (List<Appointment>)selected);
                Assert.Equal("ic_persona_blanca.png", MarkOf(cells[13]));

                buttons[1].SendClicked();
                Assert.Equal(1, calendar.Date.Month);
                Assert.Null(selected);
                // The cells were taken before the move, so these checks hold only because the
                // control rewrites the same cells. January 2027 begins on a Friday, which puts
                // Sunday 27 December at index 0 and the 1st at index 5.
                Assert.Equal("27", DayOf(cells[0]));
                Assert.Equal("01", DayOf(cells[5]));
                Assert.Equal("", MarkOf(cells[13]));

                buttons[0].SendClicked();
                buttons[0].SendClicked();
                Assert.Equal(11, calendar.Date.Month);
                // November 2026 begins on a Sunday, so its first day opens the grid.
                Assert.Equal("01", DayOf(cells[0]));
            });
        }

        [Fact]
        public void The_week_view_shows_its_days_and_appointments_moves_by_week_and_reports_a_tapped_appointment()
        {
            OnPhone(() =>
            {
                var appointment = new Appointment { AppointmentDate = new DateTime(2026, 12, 15, 10, 0, 0), Title = "Reunión" };
                var calendar = new WeeklyCalendarView { Date = new DateTime(2026, 12, 16) };
                calendar.Appointments = new List<Appointment> { appointment };
                var grids = Children(Children(calendar.Content)[0]);
                var header = Children(grids[0]);
                var days = Children(grids[1]);
                object selected = "none";
                calendar.SelectedDateChanged += (s, e) => selected = e.SelectedItem;

                // 16 December 2026 is a Wednesday, so the week runs from Sunday 13 to Saturday 19,
                // and the appointment on the 15th is the only child of the third day column.
                Assert.Equal(new[] { "13", "14", "15", "16", "17", "18", "19" }, header.Select(h => Children(h).OfType<Label>().First().Text));
                Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0 }, days.Select(d => Children(d).Count));

                var member = Children(days[2])[0];
                member.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(member);
                // Unlike the month view, tapping here reports the appointment itself rather than a
                // list.
                Assert.Same(appointment, selected);

                calendar.Date = calendar.Date.AddDays(7);
                Assert.Null(selected);
                Assert.Equal("20", Children(header[0]).OfType<Label>().First().Text);
                Assert.All(Children(grids[1]), d => Assert.Empty(Children(d)));

                calendar.Date = calendar.Date.AddDays(-7);
                Assert.Single(Children(Children(grids[1])[2]));
            });
        }
    }
}
