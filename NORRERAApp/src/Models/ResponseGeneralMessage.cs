/*
 * Response whose string Result is read from the JSON key "Mensaje".
 */
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	public class ResponseGeneralMessage : Response<string>
    {
        [JsonProperty(PropertyName = "Mensaje")]
        public override string Result { get; set; }        
    }
}
