/*
 * Maps one attendance record from Spanish-keyed JSON fields to schedule, subject and
 * attendance-type strings.
 */
using Newtonsoft.Json;
using Garledor.Core.Models;

namespace NORRERA.App.Models
{
	public class Attendance : Model
	{
		[JsonProperty("horario")]
		public string Schedule { get; set; }

		[JsonProperty("materia")]
		public string Subject { get; set; }

		[JsonProperty("tipoasistencia")]
		public string AttendanceType { get; set; }
	}
}
