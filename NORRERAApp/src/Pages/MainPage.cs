/*
 * Builds the app's root master-detail page and, once the panel configuration arrives, fills its
 * detail area with the home page. The constructor sets the resource culture from the saved
 * language. Depending on connectivity, it then shows either a loading view with an online menu or
 * a no-data view with an offline menu. LoadPanels fetches the services for a representative and
 * student, sorts the enabled ones into two groups, derives four feature flags, records Android tab
 * names in AppConfig.TabIcons and replaces Detail with HomePage. A notification stored in the
 * static NotificationOpen and payload fields is opened only after the panels load, and
 * OpenNotification may itself switch account and reload the panels before navigating.
 */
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
    /// Master holds a MenuPage, which OpenNotification casts back to reach the account switch, and
    /// Detail is replaced wholesale whenever content changes.
    /// </summary>
    public class MainPage : MasterDetailPage
    {
        /// <summary>
        /// The last loaded notice/report and classroom service groups; the online constructor
        /// branch starts them empty and LoadPanels replaces them.
        /// </summary>
        public static List<Service> SCD;
        public static List<Service> STD;

        public static string id;
        public static string type;
        public static string idCuenta;

        /// <summary>
        /// When true, LoadPanels clears this flag and opens the stored payload once the home page
        /// is in place.
        /// </summary>
        public static bool NotificationOpen;
        public static Com.OneSignal.Abstractions.OSNotificationPayload OSNotificationOpenedResult;

        /// <summary>
        /// Becomes true only at the end of a successful LoadPanels.
        /// </summary>
        public static bool OnActive;
        public MainPage()
        {
            // Only "Spanish" and "English" change the culture; any other value leaves
            // AppResources.Culture as it was.
            if (Settings.Language == "Spanish")
                AppResources.Culture = new CultureInfo("es-US");

            if (Settings.Language == "English")
                AppResources.Culture = new CultureInfo("en-US");

            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "Back");

            // Connectivity is checked once, at construction; the bool given to MenuPage tells it
            // whether the device was online.
            if (CrossConnectivity.Current.IsConnected)
            {
                //create the menu page
                this.Master = new MenuPage(true);
                this.Detail = new NavigationPage(new ContentPage { Content = new LoadingContentView() })
                {
                    BarBackgroundColor = AppConfig.PrimaryColor,
                    BarTextColor = Color.White
                };
                // Reset only in the online branch; offline keeps whatever the static lists held
                // before.
                SCD = new List<Service>();
                STD = new List<Service>();
            }
            else
            {
                this.Master = new MenuPage(false);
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
            // Cleared first so the tab names reflect only this response; the Contains checks below
            // then just prevent duplicates within one load.
            AppConfig.TabIcons.Clear();
            List<Service> noticeAndReportsServices= new List<Service>();
            List<Service> classroomServices = new List<Service>();
            var response = await RestService<ConfService, Service>.Instance.PanelConfig(representantId, studentId);
            if (response != null && response.Status == System.Net.HttpStatusCode.OK)
            {
                foreach (Service service in response.Model)
                {
                    // An IdOption outside both sets, such as "agenda" or "mensajes", goes into
                    // neither list, and a service with Status false is dropped from both.
                    if (service.IdOption == "noticias" || service.IdOption == "informacion" || service.IdOption == "boletines" || service.IdOption == "calendario" || service.IdOption == "documentos")
                        if (service.Status)
                            noticeAndReportsServices.Add(service);

                    if (service.IdOption == "muro" || service.IdOption == "asistencia" || service.IdOption == "calificaciones" || service.IdOption == "seguimientos" || service.IdOption == "codigos")
                        if (service.Status)
                            classroomServices.Add(service);
                }

                bool ScheduleEnabled = false;
                bool SCDashboardEnabled = false;
                bool STDashboardEnabled = false;
                bool MsgEnabled = false;
                // Only an enabled "agenda" service turns the schedule on; a disabled one is
                // ignored.
                if (response.Model.Where(x => x.Status).Any(x => x.IdOption == "agenda"))
                {
                    if (Device.OS == TargetPlatform.Android)
                    {
                        // The tab names in TabIcons are only recorded on Android; other
                        // platforms get just the enabled flags.
                        if (!AppConfig.TabIcons.Contains("activity_schedule_tab"))
                            AppConfig.TabIcons.Add("activity_schedule_tab");
                    }

                    ScheduleEnabled = true;
                }

                // Both lists hold only enabled services, so this count equals the list size; for
                // example, enabled "noticias" and "calendario" give 2 and set SCDashboardEnabled.
                int enabledCount = 0;
                foreach (Service service in noticeAndReportsServices)
                {
                    if (service.Status == true)
                    {
                        enabledCount = enabledCount + 1;
                    }
                }

                if (enabledCount > 0)
                {
                    SCDashboardEnabled = true;

                    if (Device.OS == TargetPlatform.Android)
                    {
                        if (!AppConfig.TabIcons.Contains("school_dashboard_tab"))
                            AppConfig.TabIcons.Add("school_dashboard_tab");
                    }
                }

                // The counter is reused for the classroom group, so it must be reset here or the
                // first group's count would carry over.
                enabledCount = 0;
                foreach (Service service in classroomServices)
                {
                    if (service.Status == true)
                    {
                        enabledCount = enabledCount + 1;
                    }
                }

                if (enabledCount > 0)
                {
                    STDashboardEnabled = true;

                    if (Device.OS == TargetPlatform.Android)
                    {
                        if (!AppConfig.TabIcons.Contains("student_dashboard_tab"))
                            AppConfig.TabIcons.Add("student_dashboard_tab");
                    }
                }

                if (response.Model.Where(x => x.Status).Any(x => x.IdOption == "mensajes"))
                {
                    if (Device.OS == TargetPlatform.Android)
                    {
                        if (!AppConfig.TabIcons.Contains("messages_tab"))
                            AppConfig.TabIcons.Add("messages_tab");
                    }
                    MsgEnabled = true;
                }

                /////HOME PAGE
                STD = classroomServices;
                // The static copies are replaced before HomePage is built, so other pages read the
                // same groups that HomePage received.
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

            // Cleared before opening so that the LoadPanels call made by a type "5" notification
            // does not open the same payload again.
            if (NotificationOpen)
            {
                NotificationOpen = false;
                OpenNotification(OSNotificationOpenedResult);
            }

            OnActive = true;

            // Marks the app as awake after panels load, whether or not a notification was opened.
            NorreraApp.IsSleep = false;
        }

        /// <summary>
        /// Returns without navigating when ValidateNotificationData rejects the parsed data.
        /// </summary>
        public async Task OpenNotification(OSNotificationPayload payload)
        {
            var notificationSystem = new NotificationSystem(payload);

            PushNotification notificationData = notificationSystem.NotificationData;

            if (!notificationSystem.ValidateNotificationData(notificationData)) return;

            // Type "5" first switches the menu to the notification's account, then rebuilds the
            // panels using the ids now held in Settings.
            if (notificationData.Type == "5")
            {
                await ((MenuPage)this.Master).ChangeCurrentUserFromId(notificationData.IdCuenta);
                await LoadPanels(Settings.RepresentantID, Settings.StudentID);
            }

            // Pauses two seconds before the target page is built and opened.
            await Task.Delay(2000);
            // The page is chosen from the notification type together with its id, account id and
            // the payload title.
            Page page = notificationSystem.NavigationConstructor(notificationData.Type, notificationData.Id,
                notificationData.IdCuenta, payload.title);
            notificationSystem.OpenPage(this, page);
        }
    }
}
