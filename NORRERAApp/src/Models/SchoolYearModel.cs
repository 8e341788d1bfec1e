/*
 * Maps a school period's JSON id and name, with the id marked as the cache key.
 */
using Garledor.Core.Models;
using Garledor.Core.Attributes;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
    public class SchoolYearModel: Model
    {
        [CacheId]
        [JsonProperty("idperiodo")]
        public string IdSchoolYear { get; set; }

        [JsonProperty("nombre")]
        public string Name { get; set; }

    }
}
