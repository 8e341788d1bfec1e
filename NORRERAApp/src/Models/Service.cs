/*
 * Holds an option id and a boolean Status from JSON alongside NumericId, Name and Icon.
 */
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	public class Service : Model
    {
        [JsonProperty(PropertyName = "idopcion")]
        public string IdOption { get; set; }

        [JsonProperty(PropertyName = "estado")]
        public bool Status { get; set; }

        /// <summary>
        /// These three have no JsonProperty, so Newtonsoft binds them, if at all, by their own
        /// names.
        /// </summary>
        public int NumericId { get; set; }
        public string Name { get; set; }
        public string Icon { get; set; }
    }
}
