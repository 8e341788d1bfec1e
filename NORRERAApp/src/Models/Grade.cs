/*
 * Holds one subject's result for display. Score stays the raw "promedio" string, Approved is a
 * JSON boolean, and Color is an unparsed string.
 */
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
    public class Grade : Model
    {
        [JsonProperty(PropertyName = "materia")]
        public string Subject { get; set; }

        [JsonProperty(PropertyName = "promedio")]
        public string Score { get; set; }

        [JsonProperty(PropertyName = "aprobada")]
        public bool Approved { get; set; }

        [JsonProperty(PropertyName = "color")]
        public string Color { get; set; }
    }
}
