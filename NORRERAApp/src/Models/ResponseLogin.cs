/*
 * Login response whose string Result is filled from the JSON key "Token".
 */
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
    public class ResponseLogin : Response<string>
    {
        [JsonProperty(PropertyName = "Token")]
        public override string Result { get; set; }        
    }
}
