/*
 * Maps a JSON object's "estado" and "motivo" keys onto the state and reason strings.
 */
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
    public class AccessModel
    {
        [JsonProperty(PropertyName = "estado")]
        public string state { get; set; }

        [JsonProperty(PropertyName = "motivo")]
        public string reason { get; set; }
    }
}
