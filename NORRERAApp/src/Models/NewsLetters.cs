using Garledor.Core.Attributes;
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	/// <summary>
	/// Same property names as Notification, but the cache key comes from idboletin. Date and body
	/// stay raw strings.
	/// </summary>
	public class NewsLetters : Model
	{
        /// <summary>
        /// Obtiene o establece el identificador unico
        /// </summary>
		[JsonProperty("idboletin"), CacheId]
		public string Id { get; set; }
        
		/// <summary>
        /// Obtiene o establece la direccion de la imagen del boletin
        /// </summary>
		[JsonProperty("imagen")]
		public string CoverUrl { get; set; }
        
		/// <summary>
        /// Obtiene o establece el titulo del boletin
        /// </summary>
		[JsonProperty("titulo")]
		public string Title { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha del boletin
        /// </summary>
        [JsonProperty("fecha")]
        public string DatePublished { get; set; }

        /// <summary>
        /// Obtiene o establece la descripcion del boletin
        /// </summary>
		[JsonProperty("resumen")]
		public string Detail { get; set; }
        
		/// <summary>
        /// Obtiene o establece el contenido del boletin
        /// </summary>
		[JsonProperty("contenido")]
	    public string Body { get; set; }
	}
}
