/*
 * Describes one agenda event read from JSON, with dates and times kept as raw strings. Kind turns
 * the numeric type id into a KindActivity. Icon, IconGreen, KindTitle and KindColor each switch on
 * Kind to pick an image file name, a label or a Xamarin.Forms color. For a kind outside the enum
 * they fall back to an empty string or Color.Default.
 */
using NORRERA.App.Models.Enums;
using Garledor.Core.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace NORRERA.App.Models
{
	public class Events : Model
    {
        [JsonProperty(PropertyName = "idevento")]
        public string Id { get; set; }

        /// <summary>
        /// Text form of the one-based type number that Kind parses. It must hold an integer for any
        /// of the kind-based getters to work.
        /// </summary>
        [JsonProperty(PropertyName = "idtipoevento")]
        public string IdEventType { get; set; }

        [JsonProperty(PropertyName = "titulo")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "materia")]
        public string Class { get; set; }

        [JsonProperty(PropertyName = "contacto")]
        public string Contact { get; set; }

        [JsonProperty(PropertyName = "fechainicio")]
        public string StartDate { get; set; }

        [JsonProperty(PropertyName = "horainicio")]
        public string StartTime { get; set; }

        [JsonProperty(PropertyName = "fechafin")]
        public string EndDate { get; set; }

        [JsonProperty(PropertyName = "horafin")]
        public string EndTime { get; set; }

        [JsonProperty(PropertyName = "resumen")]
        public string Summary { get; set; }

        [JsonProperty(PropertyName = "descripcion")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "adjunto")]
        public string Adjunto { get; set; }

        [JsonProperty(PropertyName = "vinculo")]
        public string Vinculo { get; set; }

        /// <summary>
        /// Computed on each read, with no caching: the id minus one becomes the enum value, so "1"
        /// gives Homework and "5" gives CallSession. Enum.ToObject does not check the range, so "7"
        /// yields the undefined value 6 and "0" yields -1, and the switches below send both to
        /// their defaults. A null id makes int.Parse throw ArgumentNullException, and non-numeric
        /// text throws FormatException. These exceptions surface from every getter that reads Kind.
        /// </summary>
        public KindActivity Kind
        {
            get
            {
                return (KindActivity)System.Enum.ToObject(typeof(KindActivity), (int.Parse(IdEventType) - 1));
            }
        }

        /// <summary>
        /// Maps each kind to its agenda image file name; an undefined kind gets an empty name.
        /// </summary>
        public string Icon
        {
            get
            {
                switch (Kind)
                {
                    case KindActivity.Homework:
                        return "ic_agenda_tareas.png";
                    case KindActivity.SchoolActivity:
                        return "ic_agenda_actividadescent.png";
                    case KindActivity.PersonalEvent:
                        return "ic_agenda_eventoesc.png";
                    case KindActivity.PersonalActivity:
                        return "ic_agenda_actividadespers.png";
                    case KindActivity.CallSession:
                        return "ic_agenda_convocatoria.png";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same mapping as Icon, but to the image variants whose file names end in _verde.
        /// </summary>
        public string IconGreen
        {
            get
            {
                switch (Kind)
                {
                    case KindActivity.Homework:
                        return "ic_agenda_tareas_verde.png";
                    case KindActivity.SchoolActivity:
                        return "ic_agenda_actividadescent_verde.png";
                    case KindActivity.PersonalEvent:
                        return "ic_agenda_eventoesc_verde.png";
                    case KindActivity.PersonalActivity:
                        return "ic_agenda_actividadespers_verde.png";
                    case KindActivity.CallSession:
                        return "ic_agenda_convocatoria_verde.png";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Label text comes from AppResources entries, looked up on each read.
        /// </summary>
        public string KindTitle
        {
            get
            {
                switch (Kind)
                {
                    case KindActivity.Homework:
                        return AppResources.EventHomework;
                    case KindActivity.SchoolActivity:
                        return AppResources.EventEvent;
                    case KindActivity.PersonalEvent:
                        return AppResources.SchoolEvent;
                    case KindActivity.PersonalActivity:
                        return AppResources.PersonalEvent;
                    case KindActivity.CallSession:
                        return AppResources.MeetingEvent;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Each kind gets a fixed hex color parsed by Color.FromHex on every read; Color.Default
        /// marks an undefined kind.
        /// </summary>
        public Color KindColor
        {
            get
            {
                switch (Kind)
                {
                    case KindActivity.Homework:
                        return Color.FromHex("#003385");
                    case KindActivity.SchoolActivity:
                        return Color.FromHex("#639A32");
                    case KindActivity.PersonalEvent:
                        return Color.FromHex("#FE640A");
                    case KindActivity.PersonalActivity:
                        return Color.FromHex("#C3C3C3");
                    case KindActivity.CallSession:
                        return Color.FromHex("#A10B52");
                    default:
                        return Color.Default;
                }
            }
        }
    }
}
