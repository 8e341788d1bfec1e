/*
 * Holds one behavior code entry, with its stored date text reformatted to day/month/year on every
 * read.
 */
using Garledor.Core.Models;
using Newtonsoft.Json;
using System;

namespace NORRERA.App.Models
{
    public class BehaviorCodeSubject : Model
    {
        string date;

        [JsonProperty(PropertyName = "fecha")]
        public string Date
        {
            get
            {
                // Parses with the current culture. An unparseable string throws FormatException
                // here, and a null one gives DateTime.MinValue. The "/" in the format becomes the
                // culture's date separator.
                return Convert.ToDateTime(date).ToString("dd/MM/yyyy");
            }
            set
            {
                date = value;
            }
        }

        [JsonProperty(PropertyName = "codigo")]
        public string Code { get; set; }
        [JsonProperty(PropertyName = "tipocodigo")]
        public string TypeCode { get; set; }
    }
}
