/*
 * Groups the events of one date: Date carries the CacheId attribute, and Event is filled from the
 * "eventos" array.
 */
using Garledor.Core.Attributes;
using Garledor.Core.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NORRERA.App.Models
{

    public class CalendarEventsModel : Model
    {
        [JsonProperty(PropertyName = "fecha")]
        [CacheId]
        public string Date { get; set; }

        /// <summary>
        /// Left null when the JSON has no "eventos" key.
        /// </summary>
        [JsonProperty(PropertyName = "eventos")]
        public List<Events> Event { get; set; }
    }
}
