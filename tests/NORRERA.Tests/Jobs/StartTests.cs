using NORRERA.Tests.Phone;
using Xunit;

namespace NORRERA.Tests.Jobs
{
    public class StartTests
    {
        [Fact]
        public void A_first_start_shows_the_login_page_then_the_home_page_and_a_restart_keeps_the_session()
        {
            using var app = new AppSession("es-ES");
            var screen = app.Start();
            Assert.Contains("entry \"Usuario\"", screen);
            Assert.Contains("button: Ingresar", screen);

            screen = app.Login("maria", "maria123");
            Assert.Contains("tabs: [0]* drawable/activity_schedule_tab  [1] drawable/school_dashboard_tab  [2] drawable/student_dashboard_tab  [3] drawable/messages_tab", screen);
            screen = app.Do("menu");
            Assert.Contains("María López", screen);
            Assert.Contains("Pedro López", screen);
            Assert.Contains("Lucía López", screen);

            screen = app.Start();
            Assert.DoesNotContain("Ingresar", screen);
            Assert.Contains("tabs: [0]* drawable/activity_schedule_tab", screen);
        }

        [Fact]
        public void The_login_page_follows_the_phone_language()
        {
            using var app = new AppSession("en-US");
            var screen = app.Start();
            Assert.Contains("entry \"Username\"", screen);
            Assert.Contains("button: Log in", screen);
        }
    }
}
