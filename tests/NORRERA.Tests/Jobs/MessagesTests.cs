/*
 * Drives the signed-in app's messages tab through AppSession: conversation and contact lists that
 * page and refresh, a conversation's bubbles and replies, a search that starts a new conversation,
 * and push notifications opened in the foreground, in the background and at a cold start. Each
 * test signs in as the default user, reads the screen text each command returns, and finds element
 * numbers with N or Numbers, which read only the last screen shown. While ServerDown is set every
 * request fails, so the tests check the error alert and what the screen keeps once it is closed
 * with Cerrar.
 */
using System;
using NORRERA.Tests.Phone;
using Xunit;

namespace NORRERA.Tests.Jobs
{
    /// <summary>Conversations, one conversation and its replies, a new message to a contact, push notifications.</summary>
    public class MessagesTests
    {
        /// <summary>
        /// Pages grow from 5 rows to 8 with one more, a refresh goes back to 5, and the contacts
        /// list reaches 10 rows after one more.
        /// </summary>
        [Fact]
        public void Conversations_are_paged_refreshed_and_the_new_message_button_opens_the_contacts()
        {
            using var app = new AppSession();
            app.SignIn();
            var screen = app.Do("tab 3");
            Assert.Contains("row 0: (placeholder_profile.png) | (https://images.example/contacto2.png) | Juan Torres | Gracias, ahí estaré.", screen);
            // The list's number is read once, while the conversations screen is the last one, and
            // reused for later commands on that same screen.
            var list = app.N(" list: ");
            app.ServerDown = true;
            // A failed page load shows the generic error alert, which has to be answered before
            // the list can be used again.
            Assert.Contains(AppSession.Error, app.Do($"more {list}"));
            app.Do("answer Cerrar");
            app.ServerDown = false;
            Assert.Contains("list: 8 rows", app.Do($"more {list}"));
            Assert.Contains("list: 5 rows", app.Do($"refresh {list}"));
            screen = app.Tap("button: Nuevo mensaje");
            Assert.Contains("== Contactos", screen);
            Assert.Contains("row 0: (https://images.example/contacto1.png) | Rosa Díaz", screen);
            // The contacts screen numbers its elements afresh, so its list is looked up on that
            // screen instead of reusing the conversations list number.
            Assert.Contains("list: 10 rows", app.Do($"more {app.N(" list: ")}"));

            app.Do("back");
            app.ServerDown = true;
            // With the server down the contacts page still opens, but empty and with its
            // no-contacts label.
            screen = app.Tap("button: Nuevo mensaje");
            Assert.Contains("label: No hay contactos", screen);
            Assert.Contains("list: 0 rows", screen);
        }

        /// <summary>
        /// A conversation opens on its latest 10 bubbles, gray for the other side and blue with a
        /// time for the user's own replies; Cargar datos adds the 2 older ones.
        /// </summary>
        [Fact]
        public void A_conversation_shows_its_bubbles_loads_older_ones_and_keeps_a_reply()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 3");
            // Row 1 of the conversations list is the conversation with Rosa Díaz.
            var screen = app.Do($"row {app.N(" list: ")} 1");
            Assert.Contains("== Rosa Díaz", screen);
            Assert.Contains("list: 10 rows", screen);
            Assert.Contains("row 0: (icon_bubble_gray.png) | Mensaje 3 de la profesora Rosa.", screen);
            Assert.Contains("row 9: Respuesta 12 de María. | 2026-11-12 10:12 | (icon_bubble_blue.png)", screen);
            screen = app.Tap("button: Cargar datos");
            Assert.Contains("list: 12 rows", screen);
            Assert.Contains("row 0: (icon_bubble_gray.png) | Mensaje 1 de la profesora Rosa.", screen);

            app.ServerDown = true;
            app.Do($"type {app.N("editor")} No llegará");
            Assert.Contains(AppSession.Error, app.Tap("ic_enviar_verde.png"));
            // A reply that failed to send is not left on the screen once the alert is closed.
            Assert.DoesNotContain("No llegará", app.Do("answer Cerrar"));
            app.ServerDown = false;
            app.Do($"type {app.N("editor")} Gracias por avisar");
            screen = app.Tap("ic_enviar_verde.png");
            // The sent reply takes row 12, after the 12 rows already loaded.
            Assert.Contains("row 12: Gracias por avisar", screen);
            app.Do("back");
            screen = app.Do($"row {app.N(" list: ")} 0");
            // Reopened from row 0, the conversation now ends with the reply, dated today, as its
            // tenth row.
            Assert.Contains("row 9: Gracias por avisar | " + DateTime.Now.ToString("yyyy-MM-dd"), screen);
        }

        /// <summary>
        /// Searching the contacts for "elena" leaves one row; opening it gives an empty
        /// conversation whose first two messages then show up in the conversations list.
        /// </summary>
        [Fact]
        public void A_contact_found_by_search_gets_a_new_conversation_with_the_first_message()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("tab 3");
            app.Tap("button: Nuevo mensaje");
            var screen = app.Do($"search {app.N("search")} elena");
            Assert.Contains("list: 1 rows", screen);
            screen = app.Do($"row {app.N(" list: ")} 0");
            Assert.Contains("== Elena Vargas", screen);
            Assert.Contains("list: 0 rows", screen);
            app.Do($"type {app.N("editor")} Buenos días");
            app.Tap("ic_enviar_verde.png");
            app.Do($"type {app.N("editor")} Una consulta");
            // The second message lands at row 1, after the first one at row 0.
            Assert.Contains("row 1: Una consulta", app.Tap("ic_enviar_verde.png"));

            app.Do("back");
            app.Do("back");
            screen = app.Do($"refresh {app.N(" list: ")}");
            // After a refresh the new conversation is first, showing its latest message.
            Assert.Contains("row 0: (placeholder_profile.png) | (https://images.example/contacto3.png) | Elena Vargas | Una consulta", screen);
            screen = app.Do($"row {app.N(" list: ")} 0");
            Assert.Contains("list: 2 rows", screen);
        }

        /// <summary>
        /// A push received while the app is open stays on the current page unless it arrives with
        /// accept-button; the leading number picks the page and the next token the item, as the
        /// table pairs them.
        /// </summary>
        [Fact]
        public void Push_notifications_open_their_page_in_the_foreground_only_by_their_button()
        {
            using var app = new AppSession();
            app.SignIn();
            var screen = app.Do("push 1 E1 R1 \"Tarea nueva\"");
            // Without accept-button the app stays on the agenda.
            Assert.Contains("== Agenda", screen);

            screen = app.Do("push 1 E1 R1 \"Tarea nueva\" accept-button");
            Assert.Contains("== Evento personal", screen);
            Assert.Contains("Tarea de matemáticas", screen);
            foreach (var (push, page, text) in new[]
            {
                ("3 E3 R1 \"Comunicado\"", "== Evento", "Cita con el tutor"),
                ("4 E4 R1 \"Circular\"", "== Evento escolar", "Práctica de fútbol"),
                ("7 E5 R1 \"Felicitaciones\"", "== Reunión", "Descripción completa: reunión de padres."),
                ("8 E2 R1 \"Agenda\"", "== Tarea", "Paseo al zoológico"),
                ("8 E25 R1 \"Lectura\"", "== Tarea", "[tap] Enlace"),
                ("2 B2 R1 \"Boletín\"", "== Boletín", "<h1>Boletín de abril</h1>"),
                ("6 N3 R1 \"Noticia\"", "== Noticias", "<h1>Campeonato deportivo</h1>"),
            })
            {
                // Leaves the page the previous push opened, so each push arrives from the same
                // place.
                app.Do("back");
                screen = app.Do($"push {push} accept-button");
                Assert.Contains(page, screen);
                Assert.Contains(text, screen);
            }
        }

        /// <summary>
        /// A message push opens the conversation in the added account, and the student dashboard
        /// afterwards has no Asistencia tile, so the app stays on that account.
        /// </summary>
        [Fact]
        public void A_message_notification_switches_to_its_account_and_opens_the_conversation()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("menu");
            app.Tap("Administrar cuentas");
            app.Tap("toolbar: Agregar cuenta");
            // Carlos's account is added beside the signed-in one before the push arrives.
            app.AddAccount("carlos", "carlos123");
            app.Do("back");

            var screen = app.Do("push 5 CV3 R2 \"Elena Vargas\" accept-button");
            Assert.Contains("== Elena Vargas", screen);
            Assert.Contains("Ana participó muy bien hoy.", screen);
            app.Do("back");
            screen = app.Do("tab 2");
            Assert.Contains("Portal del alumno", screen);
            Assert.DoesNotContain("Asistencia", screen);
        }

        /// <summary>
        /// A plain push opens its page when the app is in the background, and a push passed to
        /// Start opens its page at a cold start.
        /// </summary>
        [Fact]
        public void In_the_background_a_plain_tap_opens_the_page_and_at_a_cold_start_it_opens_once_the_home_page_is_ready()
        {
            using var app = new AppSession();
            app.SignIn();
            Assert.Contains("(home screen)", app.Do("home"));
            var screen = app.Do("push 2 B3 R1 \"Boletín\"");
            Assert.Contains("<h1>Boletín de mayo</h1>", screen);

            app.Do("quit");
            // Start hands the push to the phone before booting the app, as when the app is opened
            // from a notification.
            screen = app.Start(push: "6 N2 R1 \"Feria\"");
            Assert.Contains("== Noticias", screen);
            Assert.Contains("<h1>Feria de ciencias</h1>", screen);
            // The news content is shown in a web view.
            Assert.Contains("web:", screen);
        }
    }
}
