using System;

namespace Garledor.Core.Attributes
{
    /// <summary>
    /// Indicates that the property (String) holds the identifier and should be used target the Id of the entity instead of property ID
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ModelIdAttribute : System.Attribute
    {
        /// <summary>
        /// Marker with no state; it cannot be repeated on the same member.
        /// </summary>
        public ModelIdAttribute()
        {

        }
    }
}
