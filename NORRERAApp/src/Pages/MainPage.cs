using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Plugin.Connectivity;
using Garledor.Core.Services;
using NORRERA.Config;
using NORRERA.App.Models;
using NORRERA.App.Helpers;
using NORRERA.App.Services;
using Garledor.Core.Models;
using System.Globalization;
using Com.OneSignal.Abstractions;
using Com.OneSignal;

namespace NORRERA.App.Pages
{
    /// <summary>
    /// Main master-detail page: the menu is the master, and the detail area holds the loading,
    /// offline or home page.
    /// </summary>
    public class MainPage : MasterDetailPage
    {
        public static List<Service> SCD;
        public static List<Service> STD;

        public static string id;
        public static string type;
        public static string idCuenta;

        public static bool NotificationOpen;
        public static Com.OneSignal.Abstractions.OSNotificationPayload OSNotificationOpenedResult;

        public static bool OnActive;
        public MainPage()
        {
            // Any language setting other than these two values leaves the resource culture
            // unchanged.
            if (Settings.Language == "Spanish")
                AppResources.Culture = new CultureInfo("es-US");

            if (Settings.Language == "English")
                AppResources.Culture = new CultureInfo("en-US");

            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "Back");

            if (CrossConnectivity.Current.IsConnected)
            {
                //create the menu page
                this.Master = new MenuPage(true);
                // While connected, a loading view fills the detail area until LoadPanels replaces
                // it with the home page.
                this.Detail = new NavigationPage(new ContentPage { Content = new LoadingContentView() })
                {
                    BarBackgroundColor = AppConfig.PrimaryColor,
                    BarTextColor = Color.White
                };
                SCD = new List<Service>();
                STD = new List<Service>();
            }
            else
            {
                this.Master = new MenuPage(false);
                // When offline, the menu is built in offline mode and the detail shows the no-data
                // view; SCD and STD are left as they were.
                this.Detail = new NavigationPage(new ContentPage { Content = new NoDataView() { } })
                {
                    BarBackgroundColor = AppConfig.PrimaryColor,
                    BarTextColor = Color.White
                };
            }
        }
        void HandleNotificationOpened(Com.OneSignal.Abstractions.OSNotificationOpenedResult result)
        {
        }

        public async Task LoadPanels(string representantId, string studentId)
        {
            // The tab list is rebuilt from scratch on every load, so tabs for modules disabled
            // since the last load disappear.
            AppConfig.listString.Clear();
            List<Service> noticeAndReportsServices= new List<Service>();
            List<Service> classroomServices = new List<Service>();
            var g = await RestService<ConfService, Service>.Instance.PanelConfig(representantId, studentId);
            if (g != null && g.Status == System.Net.HttpStatusCode.OK)
            {
                foreach (Service seconfit in g.Model)
                {
                    // Only enabled notice and report modules count toward the school dashboard;
                    // disabled entries are dropped here.
                    if (seconfit.IdOption == "noticias" || seconfit.IdOption == "informacion" || seconfit.IdOption == "boletines" || seconfit.IdOption == "calendario" || seconfit.IdOption == "documentos")
                        if (seconfit.Status)
                            noticeAndReportsServices.Add(seconfit);

                    // Only enabled classroom modules count toward the student dashboard.
                    if (seconfit.IdOption == "muro" || seconfit.IdOption == "asistencia" || seconfit.IdOption == "calificaciones" || seconfit.IdOption == "seguimientos" || seconfit.IdOption == "codigos")
                        if (seconfit.Status)
                            classroomServices.Add(seconfit);
                }

                bool ScheduleEnabled = false;
                bool SCDashboardEnabled = false;
                bool STDashboardEnabled = false;
                bool MsgEnabled = false;
                if (g.Model.Where(x => x.Status).Any(x => x.IdOption == "agenda"))
                {
                    if (Device.OS == TargetPlatform.Android)
                    {
                        // The tab names in listString are only recorded on Android; other
                        // platforms get just the enabled flags.
                        if (!AppConfig.listString.Contains("activity_schedule_tab"))
                            AppConfig.listString.Add("activity_schedule_tab");
                    }

                    ScheduleEnabled = true;
                }

                int numBuleti = 0;
                foreach (Service scd in noticeAndReportsServices)
                {
                    if (scd.Status == true)
                    {
                        numBuleti = numBuleti + 1;
                    }
                }

                // The school dashboard is enabled only when at least one of its modules is
                // enabled; with none, it stays off and gets no tab.
                if (numBuleti > 0)
                {
                    SCDashboardEnabled = true;

                    if (Device.OS == TargetPlatform.Android)
                    {
                        if (!AppConfig.listString.Contains("school_dashboard_tab"))
                            AppConfig.listString.Add("school_dashboard_tab");
                    }
                }

                numBuleti = 0;
                foreach (Service scd in classroomServices)
                {
                    if (scd.Status == true)
                    {
                        numBuleti = numBuleti + 1;
                    }
                }

                // The student dashboard follows the same rule, needing at least one enabled
                // classroom module.
                if (numBuleti > 0)
                {
                    STDashboardEnabled = true;

                    if (Device.OS == TargetPlatform.Android)
                    {
                        if (!AppConfig.listString.Contains("student_dashboard_tab"))
                            AppConfig.listString.Add("student_dashboard_tab");
                    }
                }

                if (g.Model.Where(x => x.Status).Any(x => x.IdOption == "mensajes"))
                {
                    if (Device.OS == TargetPlatform.Android)
                    {
                        if (!AppConfig.listString.Contains("messages_tab"))
                            AppConfig.listString.Add("messages_tab");
                    }
                    MsgEnabled = true;
                }

                /////HOME PAGE
                STD = classroomServices;
                SCD = noticeAndReportsServices;
                Detail = new NavigationPage(new HomePage(ScheduleEnabled, SCDashboardEnabled, STDashboardEnabled, MsgEnabled, classroomServices, noticeAndReportsServices))
                {
                    BarBackgroundColor = AppConfig.PrimaryColor,
                    BarTextColor = Color.White
                };
            }
            else
            {
                // On a failed or non-200 response the user is alerted and the whole main page is
                // recreated, which repeats the connectivity check; a pending notification waits
                // for its panels.
                await Application.Current.MainPage.DisplayAlert(AppConfig.ApplicationName, AppResources.ErrorOcurred, AppResources.Close);
                Application.Current.MainPage = new MainPage();
                return;
            }

            // A notification opened before the panels were ready is replayed here, once, after the
            // detail page exists; the flag is cleared first so it cannot fire twice.
            if (NotificationOpen)
            {
                NotificationOpen = false;
                OpenNotification(OSNotificationOpenedResult);
            }

            OnActive = true;

            NorreraApp.IsSleep = false;
        }

        public async Task OpenNotification(OSNotificationPayload payload)
        {
            var notificationSystem = new NotificationSystem(payload);

            PushNotification notificationData = notificationSystem.NotificationData;

            // Returns without navigating when the payload fails validation, so a malformed
            // notification leaves the current page in place.
            if (!notificationSystem.ValidateNotificationData(notificationData)) return;

            if (notificationData.Type == "5")
            {
                // Switches to the account named in the notification and rebuilds the panels for it
                // before navigating, so the target page opens under the right account.
                await ((MenuPage)this.Master).ChangeCurrentUserFromId(notificationData.IdCuenta);
                await LoadPanels(Settings.RepresentantID, Settings.StudentID);
            }

            // Waits two seconds before building the target page, giving the rebuilt detail page
            // time to be shown before it is pushed onto.
            await Task.Delay(2000);
            Page page = notificationSystem.NavigationConstructor(notificationData.Type, notificationData.Id,
                notificationData.IdCuenta, payload.title);
            notificationSystem.OpenPage(this, page);
        }
    }
}
