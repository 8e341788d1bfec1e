/*
 * Covers starting and signing in: the login page and its language, a kept session across restarts,
 * the no-connection view, wrong passwords, the side menu of accounts and children, linked and
 * blocked accounts, and the settings page. AppSession starts the app as a new process over one
 * data folder, so a later Start shows what was kept from the earlier run. ServerDown and the
 * offline and online commands check the alerts shown when calls fail and the page each one leaves
 * behind.
 */
using System.Linq;
using NORRERA.Tests.Phone;
using Xunit;

namespace NORRERA.Tests.Jobs
{
    /// <summary>Start and session, login, side menu, linked accounts, blocked accounts, settings.</summary>
    public class SessionTests
    {
        /// <summary>
        /// After a login, a second Start skips the login page; a start while the server is down
        /// shows the error alert over the home page, which is back once the server is up and the
        /// alert is closed.
        /// </summary>
        [Fact]
        public void A_first_start_shows_the_login_page_then_the_home_page_and_a_restart_keeps_the_session()
        {
            using var app = new AppSession("es-ES");
            var screen = app.Start();
            Assert.Contains("entry \"Usuario\"", screen);
            Assert.Contains("button: Ingresar", screen);

            screen = app.Login("maria", "maria123");
            // The signed-in account shows four tabs, the first selected.
            Assert.Contains("tabs: [0]* drawable/activity_schedule_tab  [1] drawable/school_dashboard_tab  [2] drawable/student_dashboard_tab  [3] drawable/messages_tab", screen);
            screen = app.Do("menu");
            // The side menu lists the account holder and the two children.
            Assert.Contains("María López", screen);
            Assert.Contains("Pedro López", screen);
            Assert.Contains("Lucía López", screen);

            screen = app.Start();
            Assert.DoesNotContain("Ingresar", screen);
            Assert.Contains("tabs: [0]* drawable/activity_schedule_tab", screen);

            app.ServerDown = true;
            // This Start runs over the same data folder, so the session from the login above is
            // still there.
            Assert.Contains(AppSession.Error, app.Start());
            app.ServerDown = false;
            Assert.Contains("tabs: [0]* drawable/activity_schedule_tab", app.Do("answer Cerrar"));
        }

        /// <summary>
        /// Start with offline switches the phone off the network before booting, so the app opens
        /// on the no-connection view; the retry works only after online.
        /// </summary>
        [Fact]
        public void Offline_at_start_shows_the_no_data_view_whose_retry_works_once_online()
        {
            using var app = new AppSession();
            app.SignIn();
            var screen = app.Start(offline: true);
            Assert.Contains("No hay conexión a internet.", screen);
            app.Do("online");
            screen = app.Tap("Inténtalo de nuevo.");
            Assert.Contains("tabs: [0]* drawable/activity_schedule_tab", screen);
        }

        /// <summary>
        /// With an en-US phone the login page is in English; the language labels switch it both
        /// ways, and the English choice carries on to the attendance legend after login.
        /// </summary>
        [Fact]
        public void The_login_page_follows_the_phone_language_and_its_labels_switch_it()
        {
            using var app = new AppSession("en-US");
            var screen = app.Start();
            Assert.Contains("entry \"Username\"", screen);
            Assert.Contains("button: Log in", screen);

            screen = app.Tap("Español");
            Assert.Contains("entry \"Usuario\"", screen);
            screen = app.Tap("English");
            Assert.Contains("button: Log in", screen);

            app.Login("maria", "maria123");
            app.Do("tab 2");
            screen = app.Tap("Attendance");
            Assert.Contains("Unjustified abscense (#FE2121)", screen);
            Assert.Contains("Justified abscense (#FF9500)", screen);
        }

        /// <summary>
        /// Only Start is called, so the login page is shown; the server's message for a wrong
        /// password appears in the alert, and the button is enabled again after it is closed.
        /// </summary>
        [Fact]
        public void A_wrong_password_shows_the_servers_message_and_gives_the_button_back_and_offline_shows_the_alert()
        {
            using var app = new AppSession();
            app.Start();
            var screen = app.Login("maria", "wrong");
            Assert.Contains("alert: Services App | Usuario o contraseña incorrectos. | buttons: Cerrar", screen);
            screen = app.Do("answer Cerrar");
            Assert.Contains("button: Ingresar", screen);
            Assert.DoesNotContain("(disabled)", screen);

            app.Do("offline");
            screen = app.Tap("button: Ingresar");
            // Offline, the login button gives the no-connection alert instead of calling the
            // server.
            Assert.Contains("alert: Services App | No hay conexión a internet. | buttons: Cerrar", screen);
        }

        /// <summary>
        /// The push service's tags are read sorted by key; tapping the child Lucía López reloads
        /// the home page with three tabs, and the choice survives a restart.
        /// </summary>
        [Fact]
        public void The_side_menu_lists_each_account_with_its_children_and_a_tapped_child_reloads_the_home_page()
        {
            using var app = new AppSession();
            app.SignIn();
            Assert.Equal(new[] { "1", "Quinto", "Segundo" }, app.Push().tags);
            app.Do("menu");
            var screen = app.Tap("Lucía López");
            Assert.Contains("tabs: [0]* drawable/school_dashboard_tab  [1] drawable/student_dashboard_tab  [2] drawable/messages_tab", screen);
            Assert.Contains("Boletines", screen);
            // This child's school dashboard has Boletines but no Documentos tile.
            Assert.DoesNotContain("Documentos", screen);

            screen = app.Start();
            Assert.Contains("tabs: [0]* drawable/school_dashboard_tab", screen);
        }

        /// <summary>
        /// A wrong password for the added account shows the server's message, and a right one adds
        /// a second row and its child to the menu; the close icons refuse to remove the account in
        /// use and ask before removing the other.
        /// </summary>
        [Fact]
        public void Linked_accounts_are_added_with_their_password_and_removed_after_asking_but_not_the_one_in_use()
        {
            using var app = new AppSession();
            app.SignIn();
            app.Do("menu");
            app.Tap("Administrar cuentas");
            app.Tap("toolbar: Agregar cuenta");
            var screen = app.AddAccount("carlos", "mal");
            Assert.Contains("Usuario o contraseña incorrectos.", screen);
            app.Do("answer Cerrar");
            screen = app.AddAccount("carlos", "carlos123");
            Assert.Contains("row 1: (https://images.example/carlos.png) | Carlos Pérez", screen);
            Assert.Contains("Ana Pérez", app.Do("menu"));
            // The second menu command closes the menu opened by the first.
            app.Do("menu");

            // Close icon 0 belongs to the account in use, icon 1 to the added account.
            screen = app.Do($"tap {app.Numbers("[tap] (ic_close_gray.png)")[0]}");
            Assert.Contains("No puedes eliminar la cuenta que estás usando.", screen);
            app.Do("answer Aceptar");
            screen = app.Do($"tap {app.Numbers("[tap] (ic_close_gray.png)")[1]}");
            Assert.Contains("¿Deseas eliminar esta cuenta?", screen);
            screen = app.Do("answer Aceptar");
            // After removal one account row remains and its child is gone from the menu.
            Assert.Contains("list: 1 rows", screen);
            Assert.DoesNotContain("Ana Pérez", app.Do("menu"));

            app.Do("menu");
            app.ServerDown = true;
            Assert.Contains(AppSession.Error, app.Do($"refresh {app.N(" list: ")}"));
            // A failed refresh of the accounts list shows the error alert, and closing it leaves
            // the Administrar cuentas page.
            Assert.DoesNotContain("== Administrar cuentas", app.Do("answer Cerrar"));
        }

        /// <summary>
        /// A blocked account signed in alone shows its reason and returns to the login page; a
        /// blocked child under a linked account shows the same reason and is dropped from the menu
        /// while the others stay.
        /// </summary>
        [Fact]
        public void A_blocked_account_shows_its_reason_then_logs_out_alone_or_is_unlinked_beside_others()
        {
            const string reason = "El acceso de esta cuenta está suspendido.";
            using var alone = new AppSession();
            // Jorge's account is the blocked one.
            var screen = alone.SignIn("jorge", "jorge123");
            Assert.Contains(reason, screen);
            screen = alone.Do("answer Aceptar");
            Assert.Contains("button: Ingresar", screen);

            using var linked = new AppSession();
            linked.SignIn("lucas", "lucas123");
            linked.Do("menu");
            // Tapping Sofía Ruiz in the menu gives the blocked reason.
            screen = linked.Tap("Sofía Ruiz");
            Assert.Contains(reason, screen);
            linked.Do("answer Aceptar");
            screen = linked.Do("menu");
            Assert.Contains("Mateo Ruiz", screen);
            Assert.DoesNotContain("Jorge Ruiz", screen);
        }

        /// <summary>
        /// Settings show the user's photo, name and version; the notification switch turns the push
        /// subscription off; the language entry switches the app to English and keeps the switch
        /// off; logging out fails with the server down and works once it is back.
        /// </summary>
        [Fact]
        public void Settings_show_the_account_switch_notifications_and_language_open_the_terms_and_log_out()
        {
            using var app = new AppSession();
            app.SignIn();
            var screen = app.Tap("toolbar: Configuración");
            Assert.Contains("image: https://images.example/maria.png", screen);
            Assert.Contains("label: María López", screen);
            Assert.Contains("label: Versión 1.0.0", screen);

            screen = app.Do($"toggle {app.N("switch:")}");
            Assert.Contains("switch: off", screen);
            // The switch reaches the push service: its Subscribed flag is now false.
            Assert.False(app.Push().subscribed);
            screen = app.Tap("Términos y condiciones");
            Assert.Contains("opened: http://www.product-site.example/index/licencia.php", screen);

            screen = app.Tap("Cambiar a Inglés");
            Assert.Contains("toolbar: Settings", screen);
            screen = app.Tap("toolbar: Settings");
            Assert.Contains("switch: off", screen);

            app.ServerDown = true;
            app.Tap("[tap] Log out");
            // With the server down the confirmed logout shows a retry alert, and accepting it
            // stays on settings.
            Assert.Contains("alert: NorreRa | Please try again.", app.Do("answer Log out"));
            Assert.Contains("label: Version 1.0.0", app.Do("answer Accept"));
            app.ServerDown = false;
            app.Tap("[tap] Log out");
            screen = app.Do("answer Log out");
            Assert.Contains("button: Ingresar", screen);
            // After a logout a fresh Start shows the login page, so the session was cleared.
            Assert.Contains("button: Ingresar", app.Start());
        }
    }
}
