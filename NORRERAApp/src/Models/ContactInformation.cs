using Garledor.Core.Attributes;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	/// <summary>
	/// Does not derive from Model. The department name is marked as the cache id, and Phone holds
	/// every number in one string.
	/// </summary>
	public class ContactInformation
	{
        /// <summary>
        /// Obtiene o establece el nombre del departamento
        /// </summary>
		[JsonProperty("nombre"), CacheId]
		public string Name { get; set; }

		/// <summary>
		/// Obtiene o establece la dirección del departamento
		/// </summary>
		[JsonProperty("direccion")]
		public string Address { get; set; }

		/// <summary>
		/// Obtiene o establece los teléfonos del departamento
		/// </summary>
		[JsonProperty("telefonos")]
		public string Phone { get; set; }

		/// <summary>
		/// Obtiene o establece el correo del departamento
		/// </summary>
		[JsonProperty("correo")]
		public string Mail { get; set; }
	}
}
