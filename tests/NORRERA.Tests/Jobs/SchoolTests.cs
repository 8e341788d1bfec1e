/*
 * Walks the school and student dashboards, the news and newsletter lists, general information, the
 * school calendar and the document list of the signed-in app through AppSession. Each test signs
 * in, picks a tab, taps a tile and reads the returned screen text; element numbers come from N and
 * Numbers, or are written out where the list is known to be element 1. Lists load 5 rows at a
 * time, grow with more until the server has no more, and go back to the first page on refresh;
 * ServerDown checks what each page does when its requests fail.
 */
using System;
using System.Globalization;
using NORRERA.Tests.Phone;
using Xunit;

namespace NORRERA.Tests.Jobs
{
    /// <summary>Home page tabs and dashboards, news, general information, newsletters, calendar, documents.</summary>
    public class SchoolTests
    {
        /// <summary>
        /// The tile names are matched as the screen text shows them, with " / " in names like
        /// "Información / general".
        /// </summary>
        [Fact]
        public void The_dashboards_show_a_tile_for_each_service_on_and_reselecting_a_tab_returns_to_its_root()
        {
            using var app = new AppSession();
            app.SignIn();
            var screen = app.Do("tab 1");
            foreach (var tile in new[] { "Noticias", "Información / general", "Boletines", "Calendario / escolar", "Documentos / escolares" })
                Assert.Contains(tile, screen);
            screen = app.Do("tab 2");
            foreach (var tile in new[] { "Portal del alumno", "Asistencia", "Calificaciones", "Reuniones de / seguimiento", "Códigos de / conducta" })
                Assert.Contains(tile, screen);

            screen = app.Tap("Calificaciones");
            Assert.Contains("== Calificaciones", screen);
            screen = app.Do("tab 2");
            Assert.Contains("== Espacio del alumno", screen);
            // Tapping the selected tab again leaves Calificaciones for the dashboard root; the
            // asterisk marks the selected tab, as it marks the chosen entry in pickers.
            Assert.Contains("tabs: [0] drawable/activity_schedule_tab  [1] drawable/school_dashboard_tab  [2]* drawable/student_dashboard_tab", screen);
        }

        /// <summary>
        /// News pages go 5, 10, 12 and then stay at 12 once the server has no more.
        /// </summary>
        [Fact]
        public void News_are_paged_as_they_scroll_refreshed_by_a_pull_and_open_with_their_content()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 1");
            var screen = app.Tap("Noticias");
            Assert.Contains("row 0: (https://images.example/noticia1.png) | Inicio del año escolar | " + DateTime.Today.ToString("dd/MM/yyyy") + " | Resumen de la noticia: inicio del año escolar.", screen);
            Assert.Contains("list: 5 rows", screen);
            // Element 1 is the news list on this screen, so it is used without a lookup.
            Assert.Contains("list: 10 rows", app.Do("more 1"));
            Assert.Contains("list: 12 rows", app.Do("more 1"));
            Assert.Contains("list: 12 rows", app.Do("more 1"));
            Assert.Contains("list: 5 rows", app.Do("refresh 1"));
            // Row 2, the third news item, opens its HTML content in a web view.
            screen = app.Do("row 1 2");
            Assert.Contains("web: <html><body><h1>Campeonato deportivo</h1>", screen);
        }

        [Fact]
        public void General_information_shows_the_schools_name_address_phones_and_mail()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 1");
            var screen = app.Tap("Información / general");
            foreach (var text in new[] { "Colegio San Martín", "Av. Los Álamos 123, Lima", "(01) 555-0101 / (01) 555-0102", "secretaria@colegio.example" })
                Assert.Contains(text, screen);
        }

        /// <summary>
        /// With the server down neither more nor opening a row works, and closing the alert leaves
        /// the first 5 rows; once back, pages go 5 then 8.
        /// </summary>
        [Fact]
        public void Newsletters_are_paged_refreshed_and_open_with_their_content()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 1");
            var screen = app.Tap("Boletines");
            Assert.Contains("row 0: (https://images.example/boletin1.png) | Boletín de marzo", screen);
            app.ServerDown = true;
            Assert.Contains(AppSession.Error, app.Do("more 1"));
            app.Do("answer Cerrar");
            screen = app.Do("row 1 0");
            Assert.Contains(AppSession.Error, screen);
            Assert.Contains("list: 5 rows", app.Do("answer Cerrar"));
            app.ServerDown = false;
            Assert.Contains("list: 8 rows", app.Do("more 1"));
            Assert.Contains("list: 5 rows", app.Do("refresh 1"));
            // Row 6 is on the second page, so that page is loaded after the refresh before the row
            // is opened.
            app.Do("more 1");
            screen = app.Do("row 1 6");
            Assert.Contains("== Boletín", screen);
            Assert.Contains("<h1>Boletín de septiembre</h1>", screen);
        }

        /// <summary>
        /// The calendar opens on the current month; the first two tap targets step a month back and
        /// forward, and each one after them is a day with events.
        /// </summary>
        [Fact]
        public void The_calendar_marks_the_days_with_events_moves_by_month_and_lists_a_tapped_days_events()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 1");
            var screen = app.Tap("Calendario / escolar");
            var culture = new CultureInfo("es-ES");
            var month = DateTime.Today;
            Assert.Contains(Month(month), screen);
            // Subtracting the two month arrows leaves 3 marked days this month.
            Assert.Equal(3, app.Numbers("[tap]").Count - 2);

            app.Do($"tap {app.Numbers("[tap]")[2]}");
            // The second marked day lists two events, one of them at 10:30.
            screen = app.Do($"tap {app.Numbers("[tap]")[3]}");
            Assert.Contains("Examen bimestral", screen);
            Assert.Contains("label: 10:30", screen);
            Assert.Contains("Reunión de padres", screen);

            screen = app.Do($"tap {app.Numbers("[tap]")[1]}");
            Assert.Contains(Month(month.AddMonths(1)), screen);
            // One month forward there are 2 marked days.
            Assert.Equal(2, app.Numbers("[tap]").Count - 2);
            screen = app.Do($"tap {app.Numbers("[tap]")[0]}");
            // Two steps back from next month land on the month before the current one: +1 - 1 - 1
            // = -1.
            screen = app.Do($"tap {app.Numbers("[tap]")[0]}");
            Assert.Contains(Month(month.AddMonths(-1)), screen);
        }

        /// <summary>
        /// Builds the month header as the calendar shows it: es-ES month names are lower case, so
        /// the first letter is raised, e.g. "label: Marzo 2026".
        /// </summary>
        static string Month(DateTime date)
        {
            var name = new CultureInfo("es-ES").DateTimeFormat.GetMonthName(date.Month);
            return $"label: {char.ToUpper(name[0])}{name.Substring(1)} {date.Year}";
        }

        [Fact]
        public void Documents_follow_the_type_filter_are_paged_and_open_their_address_after_asking()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 1");
            var screen = app.Tap("Documentos / escolares");
            Assert.Contains("picker: *Todos | Reglamentos | Normas | Circulares", screen);
            Assert.Contains("row 0:   Reglamentos   [#E53935] | Reglamento interno | Documento: reglamento interno.", screen);
            var list = app.N(" list: ");
            app.ServerDown = true;
            // With the server down the list stays at 5 rows, and the next more after the server is
            // back works with no answer given.
            Assert.Contains("list: 5 rows", app.Do($"more {list}"));
            app.ServerDown = false;
            Assert.Contains("list: 10 rows", app.Do($"more {list}"));
            Assert.Contains("list: 12 rows", app.Do($"more {list}"));

            screen = app.Do($"pick {app.N("picker:")} 2");
            // Picking Normas (entry 2) leaves 4 rows; the list keeps its element number after
            // filtering, so the stored number is reused below.
            Assert.Contains("list: 4 rows", screen);
            Assert.Contains("row 3:   Normas   [#1E88E5] | Normas de transporte", screen);
            screen = app.Do($"row {list} 3");
            Assert.Contains("¿Deseas abrir este documento?", screen);
            screen = app.Do("answer Aceptar");
            Assert.Contains("opened: https://files.example/documentos/doc12.pdf", screen);
        }
    }
}
