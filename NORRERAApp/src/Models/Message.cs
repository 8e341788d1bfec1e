/*
 * Maps one chat message from JSON: the Propio flag, time text and message content.
 */
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	public class Message
	{
		[JsonProperty("propio")]
		public bool Propio { get; set; }

		[JsonProperty("tiempo")]
		public string Time { get; set; }

		[JsonProperty("mensaje")]
		public string Content { get; set; }
	}
}
