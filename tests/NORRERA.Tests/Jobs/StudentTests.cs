/*
 * Exercises the student side of the signed-in app through AppSession: the agenda on the first tab
 * with its kind filter and activity pages, and the student dashboard's portal, attendance, grades,
 * follow-up meetings and behaviour codes. Each test signs in, opens a tile or list row and checks
 * the screen text, with pickers chosen by entry number and dates typed as yyyy-MM-dd. ServerDown
 * is set around single steps to check the error alert and which page the app stays on after
 * Cerrar.
 */
using System;
using NORRERA.Tests.Phone;
using Xunit;

namespace NORRERA.Tests.Jobs
{
    /// <summary>Agenda and one activity, student portal, attendance, grades, follow-up meetings, behaviour codes.</summary>
    public class StudentTests
    {
        /// <summary>
        /// The agenda is the page shown right after sign-in; each row shows its colour, icon, kind,
        /// date and title, and the filter narrows the list to one kind.
        /// </summary>
        [Fact]
        public void The_agenda_follows_its_filter_pages_and_opens_each_activity_with_its_kind()
        {
            using var app = new AppSession();
            var screen = app.SignIn();
            Assert.Contains("picker: *Todos | Tareas | Actividades escolares | Eventos personales | Actividades personales | Reuniones", screen);
            Assert.Contains("row 0: [#003385] | (ic_agenda_tareas.png) | Tarea | " + DateTime.Today.ToString("dd/MM/yyyy") + " | Tarea de matemáticas", screen);
            Assert.Contains("row 4: [#A10B52] | (ic_agenda_convocatoria.png) | Reunión", screen);
            var list = app.N(" list: ");
            app.ServerDown = true;
            Assert.Contains(AppSession.Error, app.Do($"more {list}"));
            app.Do("answer Cerrar");
            // With the server down, opening a row also fails, and closing the alert stays on the
            // agenda.
            Assert.Contains(AppSession.Error, app.Do($"row {list} 0"));
            Assert.Contains("== Agenda", app.Do("answer Cerrar"));
            app.ServerDown = false;
            Assert.Contains("list: 10 rows", app.Do($"more {list}"));

            // Entry 5 of the picker is Reuniones, which leaves 2 rows; the list keeps its element
            // number, so the stored number still works.
            screen = app.Do($"pick {app.N("picker:")} 5");
            Assert.Contains("list: 2 rows", screen);
            Assert.Contains("Entrevista con la psicóloga", screen);

            screen = app.Do($"row {list} 0");
            Assert.Contains("== Reunión", screen);
            Assert.Contains("label: Contacto", screen);
            Assert.Contains("Descripción completa: reunión de padres.", screen);
            app.Do("back");
            // Entry 1 is Tareas; a task's page has a delivery date, and both its link and its file
            // ask before opening.
            app.Do($"pick {app.N("picker:")} 1");
            screen = app.Do($"row {list} 0");
            Assert.Contains("== Tarea", screen);
            Assert.Contains("label: Fecha de entrega", screen);
            app.Tap("[tap] Enlace");
            screen = app.Do("answer Abrir");
            Assert.Contains("opened: https://enlaces.example/E1", screen);
            app.Tap("[tap] Archivo");
            screen = app.Do("answer Descargar");
            Assert.Contains("opened: https://files.example/adjuntos/E1.pdf", screen);
        }

        /// <summary>
        /// The portal's web view loads the wall page from the test server's own address, and the
        /// loading text is gone once it has loaded.
        /// </summary>
        [Fact]
        public void The_student_portal_shows_the_wall_address_once_loaded()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 2");
            var screen = app.Tap("Portal del alumno");
            Assert.Contains($"web: {app.Url}/app/muro/S1", screen);
            Assert.DoesNotContain("Cargando...", screen);
        }

        /// <summary>
        /// Attendance opens on today with each status in its colour; picking yesterday shows that
        /// day's subjects, and a failed date change closes back to the student dashboard.
        /// </summary>
        [Fact]
        public void Attendance_shows_today_then_a_picked_day_each_status_in_its_colour()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 2");
            var screen = app.Tap("Asistencia");
            Assert.Contains($"date: {DateTime.Today:yyyy-MM-dd}", screen);
            Assert.Contains("Presente (#B2D16E)", screen);
            Assert.Contains("Llegada tarde (#00C2EF)", screen);
            Assert.Contains("Ausencia injustificada (#FE2121)", screen);
            Assert.Contains("Ausencia justificada (#FF9500)", screen);

            screen = app.Do($"date {app.N("date:")} {DateTime.Today.AddDays(-1):yyyy-MM-dd}");
            Assert.Contains("label: Historia", screen);
            Assert.DoesNotContain("Matemáticas", screen);

            app.ServerDown = true;
            Assert.Contains(AppSession.Error, app.Do($"date {app.N("date:")} {DateTime.Today:yyyy-MM-dd}"));
            Assert.Contains("Portal del alumno", app.Do("answer Cerrar"));
        }

        /// <summary>
        /// Entry 0 of the period picker is a prompt, so entry 1 is the 2025 year and entry 2 the
        /// 2026 year; each subject's average is shown in a colour.
        /// </summary>
        [Fact]
        public void Grades_list_each_subject_of_the_chosen_year_with_its_average_in_its_colour()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 2");
            var screen = app.Tap("Calificaciones");
            Assert.Contains("picker: *Selecciona un periodo | Año escolar 2025 | Año escolar 2026", screen);
            screen = app.Do($"pick {app.N("picker:")} 1");
            Assert.Contains("label: 15.5 (#43A047)", screen);
            Assert.Contains("label: 9.0 (#E53935)", screen);
            screen = app.Do($"pick {app.N("picker:")} 2");
            Assert.Contains("label: Historia", screen);
            Assert.DoesNotContain("Comunicación", screen);
        }

        /// <summary>
        /// A meeting row shows its title, a date ten days ago and its time range; the opened
        /// meeting shows each of its fields.
        /// </summary>
        [Fact]
        public void Follow_up_meetings_list_and_open_with_all_their_fields()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 2");
            var screen = app.Tap("Reuniones de / seguimiento");
            Assert.Contains("row 0: Rendimiento en matemáticas | " + DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd") + " | 15:00 - 15:30", screen);
            screen = app.Do($"row {app.N(" list: ")} 0");
            foreach (var text in new[] { "Prof. Rosa Díaz", "Bajas notas en matemáticas", "Debe practicar más en casa.", "Lo apoyaremos con las tareas.", "Me esforzaré más.", "Clases de refuerzo los martes." })
                Assert.Contains(text, screen);

            app.Do("back");
            app.ServerDown = true;
            Assert.Contains(AppSession.Error, app.Do($"row {app.N(" list: ")} 0"));
            // A meeting that fails to open leaves the list in place once the alert is closed.
            Assert.Contains("row 0: Rendimiento en matemáticas", app.Do("answer Cerrar"));
        }

        /// <summary>
        /// With the server down the page does not open; once back, entry 1 and entry 2 of the year
        /// picker each show their own subjects, and each code is shown in its colour.
        /// </summary>
        [Fact]
        public void Behaviour_codes_list_each_subject_of_the_chosen_year_with_its_codes_in_their_colour()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 2");
            app.ServerDown = true;
            Assert.Contains(AppSession.Error, app.Tap("Códigos de / conducta"));
            app.Do("answer Cerrar");
            app.ServerDown = false;
            app.Tap("Códigos de / conducta");
            var screen = app.Do($"pick {app.N("picker:")} 1");
            Assert.Contains("label: Matemáticas", screen);
            Assert.Contains("label: 12/05/2025", screen);
            Assert.Contains("label: Positivo (#1E88E5)", screen);
            Assert.Contains("label: No trajo la tarea (#FB8C00)", screen);
            screen = app.Do($"pick {app.N("picker:")} 2");
            Assert.Contains("label: Ciencias", screen);
            Assert.DoesNotContain("Matemáticas", screen);
        }
    }
}
