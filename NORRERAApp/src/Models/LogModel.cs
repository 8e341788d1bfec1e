/*
 * Carries a token, a response type and a message from the JSON keys "token", "tipo" and "mensaje";
 * all three stay plain strings.
 */
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
    public class LogModel : Model
    {
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "tipo")]
        public string ResponseType { get; set; }

        [JsonProperty(PropertyName = "mensaje")]
        public string Message { get; set; }
    }
}
