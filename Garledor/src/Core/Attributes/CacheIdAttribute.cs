using System;

namespace Garledor.Core.Attributes
{
    /// <summary>
    /// Indicates that the property (String) holds the identifier and should be used as the Cache key
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class CacheIdAttribute : System.Attribute
    {
        /// <summary>
        /// Marker with no state; per the summary, the marked member should be a string.
        /// </summary>
        public CacheIdAttribute()
        {

        }
    }
}
