/*
 * Deserialization target for list responses, mapping the JSON keys results and count.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garledor.Core.Models
{
    public class ParseResponse<T>
    {
        [Newtonsoft.Json.JsonProperty("results")]
        public T[] Results { get; set; }

        [Newtonsoft.Json.JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Returns a new list built from Results, or an empty list when Results is null, so callers
        /// never get null back.
        /// </summary>
        public List<T> GetResults()
        {
            if (Results != null)
                return Results.ToList();

            return new List<T>();
        }
    }
}
