/*
 * Maps a meeting record from JSON keys with Spanish names to English properties, all held as
 * strings, with MeetingId marked as the cache identity.
 */
using Garledor.Core.Models;
using Newtonsoft.Json;
using Garledor.Core.Attributes;

namespace NORRERA.App.Models
{
    public class ListMeetingModel : Model
    {
        [CacheId]
        [JsonProperty("idseguimiento")]
        public string MeetingId { get; set; }

        [JsonProperty("fecha")]
        public string MeetingDate { get; set; } 

        [JsonProperty("horario")]
        public string Schedule { get; set; }       

        [JsonProperty("detalle")]
        public string Detail { get; set; }

        [JsonProperty("idestadoseguimiento")]
        public string IdDetailMeeting { get; set; }
    }
}
