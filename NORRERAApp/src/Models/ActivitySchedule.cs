using System;
using Garledor.Core.Attributes;
using Garledor.Core.Models;
using Garledor.UI.Extensions;
using NORRERA.App.Models.Enums;
using Xamarin.Forms;

namespace NORRERA.App.Models
{
	/// <summary>
	/// Kind, Icon, KindTitle and KindColor are computed from IdKind on each read and never stored.
	/// Dates and times stay plain strings.
	/// </summary>
	public class ActivitySchedule : Model
	{
		int id;
		/// <summary>
		/// Obtiene o establece el Identificador único
		/// </summary>
		[CacheId]
		public int Id
		{
			get { return id; }
			set { SetField(ref id, value); }
		}

		/// <summary>
		/// Obtiene o establece el identificador del tipo de actividad
		/// </summary>
		public int IdKind { get; set; }

		/// <summary>
		/// Obtiene o establece el título de la actividad
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// Obtiene o establece la materia en la que se realiza la actividad
		/// </summary>
		public string Subject { get; set; }
		/// <summary>
		/// Obtiene o establece el nombre del maesto a cargo de la actividad
		/// </summary>
		public string Contact { get; set; }
		/// <summary>
		/// Obtiene o establece la fecha de inicio de la actividad
		/// </summary>
		public string StartDate { get; set; }
		/// <summary>
		/// Obtiene o establece la hora de inicio de la actividad
		/// </summary>
		public string StartTime { get; set; }
		/// <summary>
		/// Obtiene o establece la fecha de fin de la actividad
		/// </summary>
		public string EndDate { get; set; }
		/// <summary>
		/// Obtiene o establece la hora de fin de la actividad
		/// </summary>
		public string EndTime { get; set; }
		/// <summary>
		/// Obtiene o establece un resumen de la actividad
		/// </summary>
		public string Resume { get; set; }
		/// <summary>
		/// Obtiene o establece una descripción de la actividad
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// Obtiene el tipo de actividad
		/// </summary>
		public KindActivity Kind
		{
			get
			{
				// Enum.ToObject does not check membership, so an IdKind outside KindActivity gives
				// an unnamed value. The properties below turn that value into an empty string or
				// Color.Default.
				return (KindActivity)Enum.ToObject(typeof(KindActivity), IdKind);
			}
		}

		/// <summary>
		/// Gives the bundled image file for each kind. When adding a kind, keep this list in step
		/// with KindTitle and KindColor.
		/// </summary>
		public string Icon
		{
			get
			{
				if (Kind == KindActivity.Homework)
					return "ic_agenda_tareas.png";
				if (Kind == KindActivity.SchoolActivity)
					return "ic_agenda_actividadescent.png";
				if (Kind == KindActivity.PersonalEvent)
					return "ic_agenda_eventoesc.png";
				if (Kind == KindActivity.PersonalActivity)
					return "ic_agenda_actividadespers.png";
				if (Kind == KindActivity.CallSession)
                    return "ic_agenda_convocatoria.png";
				
				return string.Empty;
			}
		}

		/// <summary>
		/// Localized label for each kind. Unknown kinds give an empty string.
		/// </summary>
		public string KindTitle
		{
			get
			{
				if (Kind == KindActivity.Homework)
					return AppResources.EventHomework;
				if (Kind == KindActivity.SchoolActivity)
					return AppResources.EventEvent;
				if (Kind == KindActivity.PersonalEvent)
					return AppResources.SchoolEvent;
				if (Kind == KindActivity.PersonalActivity)
					return AppResources.PersonalEvent;
				if (Kind == KindActivity.CallSession)
					return AppResources.MeetingEvent;

				return string.Empty;
			}
		}
		/// <summary>
		/// Fixed color for each kind. Unknown kinds fall back to Color.Default.
		/// </summary>
		public Xamarin.Forms.Color KindColor
		{
			get
			{
				if (Kind == KindActivity.Homework)
					return Color.FromHex("#003385");
				if (Kind == KindActivity.SchoolActivity)
                    return Color.FromHex("#639A32");
				if (Kind == KindActivity.PersonalEvent)
					return Color.FromHex("#FE640A");
				if (Kind == KindActivity.PersonalActivity)
					return Color.FromHex("#C3C3C3");
				if (Kind == KindActivity.CallSession)
					return Color.FromHex("#A10B52");

				return Color.Default;
			}
		}
	}
}
