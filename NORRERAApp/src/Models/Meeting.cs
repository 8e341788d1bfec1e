/*
 * Maps a meeting record from Spanish-keyed JSON into strings; Date keeps the raw value as set and
 * hands it back reformatted as day/month/year, so serializing writes the formatted form.
 */
using System;
using Newtonsoft.Json;
using Garledor.Core.Models;

namespace NORRERA.App.Models
{
	public class Meeting : Model
	{
		string date;

		[JsonProperty("fecha")]
		public string Date
		{
			get
			{
				// Parses with the current culture on every read, so an unrecognizable value throws
				// here rather than when set; a null stored value yields DateTime.MinValue.
				return Convert.ToDateTime(this.date).ToString("dd/MM/yyyy");
				
			}
			set
			{
				this.date = value;
			}
		}

		[JsonProperty("horario")]
		public string Time { get; set; }

		[JsonProperty("tipo")]
		public string Type { get; set; }

		[JsonProperty("estado")]
		public string State { get; set; }

		[JsonProperty("coordina")]
		public string Responsible { get; set; }

		[JsonProperty("asistente")]
		public string Attendant { get; set; }

		[JsonProperty("motivo")]
		public string Reason { get; set; }

		[JsonProperty("cdocente")]
		public string TeacherComment { get; set; }

		[JsonProperty("calumno")]
		public string StudentComment { get; set; }

		[JsonProperty("cpadre")]
		public string ParentComment { get; set; }

		[JsonProperty("acuerdos")]
		public string Agreement { get; set; }
	}
}
