/*
 * Maps an account from Spanish-keyed JSON with role, picture and access data; the nested derivadas
 * array deserializes into Student objects, each carrying its own fallback picture.
 */
using System.Collections.Generic;
using Garledor.Core.Attributes;
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
    public class User : Model
    {
		[JsonProperty("idcuenta"), CacheId]
		public string Id { get; set; }

		[JsonProperty("nombre")]
		public string Name { get; set; }

		[JsonProperty("correo")]
		public string Email { get; set; }

		[JsonProperty("clasificacion")]
		public string Role { get; set; }

		[JsonProperty("imagen")]
		public string ProfilePicture { get; set; }
		
		//Propiedades para Padre-Alumno
		[JsonProperty("idmacentros")]
		public string IdMaCentros { get; set; }

		/// <summary>
		/// Null when the JSON has no derivadas field.
		/// </summary>
		[JsonProperty("derivadas")]
		public List<Student> Children { get; set; }

		[JsonProperty("acceso")]
		public AccessModel Access { get; set; }

        /// <summary>
        /// Same rule as Student: ProfilePicture when non-empty, otherwise placeholder_profile.png.
        /// </summary>
        public string SourceProfilePicture
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ProfilePicture))
                    return this.ProfilePicture;
                return "placeholder_profile.png";
            }
        }
    }
}
