using Garledor.Core.Attributes;
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	/// <summary>
	/// News item, cached by idnoticia. DatePublished stays the server's string and is never parsed
	/// here, unlike Meeting.Date.
	/// </summary>
	public class Notification : Model
	{
        /// <summary>
        /// Obtiene o establece el identificador unico
        /// </summary>
		[JsonProperty("idnoticia"), CacheId]
	    public string Id { get; set; }
        
		/// <summary>
        /// Obtiene o establece la direccion de la imagen de la noticia
        /// </summary>
		[JsonProperty("imagen")]
		public string CoverUrl { get; set; }
        
		/// <summary>
        /// Obtiene o establece el titulo de la noticia
        /// </summary>
		[JsonProperty("titulo")]
		public string Title { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de la noticia
        /// </summary>
        [JsonProperty("fecha")]
        public string DatePublished { get; set; }

        /// <summary>
        /// Obtiene o establece la descripcion de la noticia
        /// </summary>
		[JsonProperty("resumen")]
		public string Detail { get; set; }
        
		/// <summary>
        /// Obtiene o establece el contenido de la noticia
        /// </summary>
		[JsonProperty("contenido")]
	    public string Body { get; set; }
	}
}
