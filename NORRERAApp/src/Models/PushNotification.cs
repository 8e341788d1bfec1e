/*
 * Plain carrier of a notification's type, ids and title, with no JsonProperty mapping.
 */
namespace NORRERA.App.Models
{
	public class PushNotification
    {
        public string Type { get; set; }
        public string Id { get; set; }
        public string IdCuenta { get; set; }

        public string Title { get; set; }
    }
}
