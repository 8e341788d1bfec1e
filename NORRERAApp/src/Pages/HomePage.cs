using System.Collections.Generic;
using Garledor.UI.Controls;
using NORRERA.App.Models;

namespace NORRERA.App.Pages
{
    /// <summary>
    /// The home tabs, each only when its service is switched on, in the order of the tab names that
    /// MainPage.LoadPanels puts in AppConfig.TabIcons.
    /// </summary>
    public class HomePage : CustomTabbedPage
    {
        public HomePage(bool scheduleEnabled, bool scDashboardEnabled, bool stDashboardEnabled, bool msgEnabled, List<Service> classroomServices, List<Service> noticeAndReportsServices)
        {
            if (scheduleEnabled)
                Children.Add(new ActivitysSchedulePage());
            if (scDashboardEnabled)
                Children.Add(new DashboardSchoolPage(noticeAndReportsServices));
            if (stDashboardEnabled)
                Children.Add(new DashboardStudentPage(classroomServices));
            if (msgEnabled)
                Children.Add(new MessagesPage());
        }
    }
}
