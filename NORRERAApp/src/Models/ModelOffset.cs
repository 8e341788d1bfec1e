/*
 * Wraps one page of a paged JSON result: a page count plus that page's items of type T.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NORRERA.App.Models
{
	public class ModelOffset<T>
    {
        /// <summary>
        /// Filled from the "TotalPaginas" key, not from any position field.
        /// </summary>
        [JsonProperty(PropertyName = "TotalPaginas")]
        public int Offset { get; set; }

        [JsonProperty(PropertyName = "Lista")]
        public List<T> CurrentList { get; set; }
    }
}
