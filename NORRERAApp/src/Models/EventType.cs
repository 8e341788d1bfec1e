/*
 * Pairs an event type id, the same "idtipoevento" key Events uses, with its display name.
 */
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	public class EventType : Model
    {
        [JsonProperty(PropertyName = "idtipoevento")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "nombre")]
        public string Name { get; set; }
    }
}
