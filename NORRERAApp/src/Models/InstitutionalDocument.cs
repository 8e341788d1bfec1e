using Garledor.Core.Attributes;
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
	/// <summary>
	/// Id is read from idtipodocumento, so it names the document type and is also the cache id.
	/// </summary>
	public class InstitutionalDocument : Model
	{
        /// <summary>
        /// Obtiene o establece el identificador unico
        /// </summary>
		[JsonProperty("idtipodocumento"), CacheId]
		public string Id { get; set; }

        /// <summary>
        /// Obtiene o establece el nombre del documento
        /// </summary>
		[JsonProperty("nombre")]
		public string Title { get; set; }

        /// <summary>
        /// The color arrives as text and is not parsed here.
        /// </summary>
        [JsonProperty("color")]
        public string ColorDocumentType { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de publicación
        /// </summary>
		[JsonProperty("fecha")]
		public string Date { get; set; }

        /// <summary>
        /// Obtiene o establece la descripcion
        /// </summary>
		[JsonProperty("resumen")]
		public string Detail { get; set; }
        
		/// <summary>
        /// Obtiene o establece la liga del documento
        /// </summary>
		[JsonProperty("enlace")]
		public string Link { get; set; }

		/// <summary>
		/// Maps type ids "1" to "5" to Spanish labels by exact string match. Any other value,
		/// including null, gives an empty string.
		/// </summary>
		public string DocumentType
		{
			get
			{
				if (this.Id == "1")
					return "Reglamentos";
				if (this.Id == "2")
					return "Normas";
				if (this.Id == "3")
					return "Circulares";
				if (this.Id == "4")
					return "Boletas";
				if (this.Id == "5")
					return "Otros";

				return string.Empty;
			}
		}

	}
}
