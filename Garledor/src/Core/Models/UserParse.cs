/*
 * User model mapped to JSON keys in lower camel case, with ObjectId marked through ModelId as the
 * entity's identifier.
 */
using System;
using Garledor.Core.Attributes;
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace Garledor.Core.Models
{
    public class UserParse : Model
    {
        #region Properties

        /// <summary>
        /// ModelId marks this property as the entity's id; JsonProperty maps it to the objectId
        /// key.
        /// </summary>
        [ModelId, JsonProperty("objectId")]
        public string ObjectId { get; set; }

        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// Serialized under the exact key __type, leading double underscore included, next to
        /// className.
        /// </summary>
        [JsonProperty("__type")]
        public string __type { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }
        #endregion
    }
}
