/*
 * Maps one student account from Spanish-keyed JSON, with Id marked CacheId, and exposes a picture
 * source that is never empty.
 */
using Garledor.Core.Attributes;
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
    public class Student : Model
    {
        [JsonProperty("idcuenta"), CacheId]
        public string Id { get; set; }
        
		[JsonProperty("nombre")]
		public string Name { get; set; }
        
		[JsonProperty("correo")]
		public string Email { get; set; }
        
		[JsonProperty("clasificacion")]
		public string Grade { get; set; }
       
		[JsonProperty("imagen")]
		public string Picture { get; set; }
		
		[JsonProperty("idmacentros")]
		public string IdMaCentros { get; set; }

		/// <summary>
		/// Returns Picture when it has text; a null or empty Picture falls back to the bundled
		/// placeholder_profile.png image.
		/// </summary>
		public string SourceProfilePicture
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Picture))
                    return this.Picture;
                
				return "placeholder_profile.png";
            }
        }
    }
}
