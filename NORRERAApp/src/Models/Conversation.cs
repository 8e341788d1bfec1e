/*
 * Holds one conversation entry read from JSON: its id, pending flag, image, name, time, message
 * and account id. Every field is a string except the bool Pending.
 */
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	public class Conversation : Model
    {
        [JsonProperty(PropertyName = "idconversacion")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "pendiente")]
        public bool Pending { get; set; }

        [JsonProperty(PropertyName = "imagen")]
        public string Image { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Name { get; set; }

        /// <summary>
        /// Kept as the raw JSON text and never parsed into a time value.
        /// </summary>
        [JsonProperty(PropertyName = "tiempo")]
        public string Time { get; set; }

        [JsonProperty(PropertyName = "mensaje")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "idcuenta")]
        public string IdContact { get; set; }
    }
}
