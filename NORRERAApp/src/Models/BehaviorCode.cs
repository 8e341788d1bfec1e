/*
 * Groups behavior entries under one course and color: deserialization fills Course, Color and a
 * Codes list of BehaviorCodeSubject items.
 */
using Garledor.Core.Models;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NORRERA.App.Models
{
    public class BehaviorCode : Model
    {
        [JsonProperty(PropertyName = "materia")]
        public string Course { get; set; }

        [JsonProperty(PropertyName = "color")]
        public string Color { get; set; }

        /// <summary>
        /// Left null when the JSON has no "codigos" array.
        /// </summary>
        [JsonProperty(PropertyName = "codigos")]
        public List<BehaviorCodeSubject> Codes { get; set; }
    }
}
