/*
 * Turns a OneSignal notification payload into a PushNotification and builds the page that
 * notification should open. The constructor reads id, idCuenta, type and title from the payload's
 * additional data, using empty strings for missing keys and stripping curly braces.
 * ValidateNotificationData requires id, account id and type. NavigationConstructor maps the type
 * code to a page, and OpenPage pushes it onto a MainPage's detail navigation stack.
 * NavigationConstructor reads NotificationData.Title for messages, so the constructor must have
 * filled it first.
 */
using Com.OneSignal.Abstractions;
using NORRERA.App.Pages;
using NORRERA.App.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NORRERA.App.Helpers
{	
	public class NotificationSystem
	{
		public PushNotification NotificationData { get; set; }

		public NotificationSystem(OSNotificationPayload payload)
		{
			var additionalData = payload.additionalData;			
			// Verify keys
			var Id = additionalData.ContainsKey("id") ? additionalData["id"] : string.Empty;
			// Each key is looked up separately, so one missing key does not stop the others from
			// being read.
			var IdCuenta = additionalData.ContainsKey("idCuenta") ? additionalData["idCuenta"] : string.Empty;
			var type = additionalData.ContainsKey("type") ? additionalData["type"] : string.Empty;
			var Title = additionalData.ContainsKey("title") ? additionalData["title"] : string.Empty;
			
			// Store notification data
			NotificationData = new PushNotification
			{
				Id = Id.ToString().Replace("{", "").Replace("}", ""),
				IdCuenta = IdCuenta.ToString().Replace("{", "").Replace("}", ""),
				Type = type.ToString().Replace("{", "").Replace("}", ""),
				Title = Title.ToString().Replace("{", "").Replace("}", "")
			};
		}

		public bool ValidateNotificationData(PushNotification notification){
            // Title is not checked, so a notification with an empty title still passes.
            return !string.IsNullOrEmpty(notification.Id) && !string.IsNullOrEmpty(notification.IdCuenta) && !string.IsNullOrEmpty(notification.Type);
		}

		public void OpenPage(MainPage mainPage, Page page)
        {
			// The returned task is not awaited, so OpenPage returns before the push completes.
			Open(mainPage,page).ConfigureAwait(false);
		}

        private async Task Open(MainPage mainPage, Page page)
        {
            await mainPage.Detail.Navigation.PushAsync(page);
        }

		public Page NavigationConstructor(string type, string id, string idCuenta, string title)
        {
            var page = new Page();          
            // An unknown or empty type matches no case and returns the blank Page created above,
            // never null.
            switch (type)
            {
				//EVENTO
				case "1":
					page = new ActivitySchedulePage(id, "4", new Models.Events());
                    break;                
                // PROSPECTUOS
                case "2":					
					page = new NewLetterPage(id, title ,new Models.NewsLetters());
                    break;
                // COMUNICADOS
				case "3":
					page = new ActivitySchedulePage(id, "2", new Models.Events());
                    break;
                // CIRCULARES
				case "4":
					page = new ActivitySchedulePage(id, "3", new Models.Events());
                    break;
                // MENSAJE
				case "5":
					// The conversation name comes from NotificationData.Title, not from the title
					// argument.
					page = new MessagePage(id, idCuenta, new Models.Conversation
					{
						Name = NotificationData.Title
					});
					break;
                // BACKUP EMERGENCIA
				case "6":
					page = new NotificationPage(id, title, new Models.Notification());					
                    break;
                // FELICITACIONES
				case "7":
					page = new ActivitySchedulePage(id, "5", new Models.Events());
                    break;
                // AGENDA
				case "8":
					page = new ActivitySchedulePage(id, "1", new Models.Events());
					break;
			}

			return page;
        }
    }
}
