/*
 * Sets up push notifications and screen metrics at startup, chooses the first page from the stored
 * session, and routes notifications the user opens. The constructor registers
 * HandleNotificationOpened and HandleIdsAvailableCallback with OneSignal. It copies the platform's
 * screen measures into AppConfig. It then shows MainPage when a token is stored and no forced
 * login is pending, and LoginPage otherwise. Two flags decide what happens to a tapped
 * notification: IsSleep, which OnSleep sets, and MainPage.OnActive. The notification is either
 * opened at once through OpenNotification or left on MainPage's static fields.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Garledor.Core.Dependencies;
using Garledor.Core.Models;
using Newtonsoft.Json;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.App.Pages;
using NORRERA.App.Services;
using NORRERA.Config;
using Xamarin.Forms;

namespace NORRERA.App
{
    public class NorreraApp: Application
    {
        /// <summary>
        /// Set in OnSleep and cleared only when a notification is opened while MainPage is active;
        /// OnResume does not reset it.
        /// </summary>
        public static bool IsSleep = false;
        /// <summary>
        /// OneSignal player id, empty until the IdsAvailable callback has run.
        /// </summary>
        public static string UserID = string.Empty;
        public static int TypeOpenNotification;

        public NorreraApp()
        {
            OneSignal.Current.StartInit("YOUR-ONESIGNAL-APP-ID")
                        .HandleNotificationOpened(HandleNotificationOpened)
                        .EndInit();
            OneSignal.Current.IdsAvailable(HandleIdsAvailableCallback);

            IPlatform platform = DependencyService.Get<IPlatform>();
            // The returned dictionary must hold "width" and "height", and also "retinascale" on
            // iOS, or the lookups below throw KeyNotFoundException.
            var dicDimension = platform.ScreenMeasures();

            AppConfig.ScreenWidth = dicDimension["width"];
            AppConfig.ScreenHeight = dicDimension["height"];

            if (Device.OS == TargetPlatform.iOS)
            {
                AppConfig.scaleRetina = dicDimension["retinascale"];
            }
            else
            {
                AppConfig.scaleRetina = 1.0f;
            }

            // Skipping the login screen needs a non-empty stored token and ForceLogin set to
            // false.
            if (Helpers.Settings.Token != null && !string.IsNullOrEmpty(Helpers.Settings.Token) && !Helpers.Settings.ForceLogin)
            {
                this.MainPage = new MainPage();
            }
            else
            {
                this.MainPage = new LoginPage();
            }
        }

        private void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            result.notification.displayType = OSNotification.DisplayType.Notification;
            // Three cases. If MainPage is active and the app has not slept, the payload opens only
            // when the "accept-button" action was tapped. If MainPage is active after a sleep, it
            // opens whatever the action and IsSleep is cleared. If MainPage is not active, the
            // payload is stored on MainPage with NotificationOpen set.
            if (Pages.MainPage.OnActive && !IsSleep)
            {
                if (result.action.actionID == "accept-button")
                    OpenNotification(result.notification.payload);
            }
            else
            {
                if (Pages.MainPage.OnActive && IsSleep)
                {
                    IsSleep = false;
                    OpenNotification(result.notification.payload);
                }
                else
                {
                    Pages.MainPage.OSNotificationOpenedResult = result.notification.payload;
                    Pages.MainPage.NotificationOpen = true;
                }
            }
        }
        private void HandleIdsAvailableCallback(string playerID, string pushToken)
        {
            // Only the player id is kept; the push token is ignored.
            UserID = playerID;
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        protected override void OnSleep()
        {
            base.OnSleep();
            // Marks the app as slept so the next opened notification is handled on the resume
            // path.
            IsSleep = true;
        }
        protected override void OnStart()
        {
            base.OnStart();
        }
        /// <summary>
        /// Builds a NotificationSystem from the payload, does nothing if validation fails, and
        /// otherwise opens the page for the notification's type on MainPage. For type "5" it first
        /// switches to the account in IdCuenta and reloads the panels for the stored representative
        /// and student. The casts require MainPage to be the current main page with a MenuPage as
        /// Master.
        /// </summary>
        async void OpenNotification(OSNotificationPayload payload)
        {
            NotificationSystem notificationSystem = new NotificationSystem(payload);
            PushNotification notificationData = notificationSystem.NotificationData;
            if (notificationSystem.ValidateNotificationData(notificationData))
            {
                if (notificationData.Type == "5")
                {
                    await ((MenuPage)((MainPage)Current.MainPage).Master).ChangeCurrentUserFromId(notificationData.IdCuenta);
                    await ((MainPage)Current.MainPage).LoadPanels(Helpers.Settings.RepresentantID, Helpers.Settings.StudentID);
                    await Task.Delay(1000);
                }
                Page currentPage = notificationSystem.NavigationConstructor(notificationData.Type, notificationData.Id, notificationData.IdCuenta, payload.title);
                notificationSystem.OpenPage((MainPage)Current.MainPage,currentPage);
            }
        }
    }
}
