namespace Garledor.Core.Attributes
{
    /// <summary>
    /// Indicates that the class has the property (String) that holds the identifier and should be cached into our services
    /// </summary>
	[System.AttributeUsageAttribute(System.AttributeTargets.Class | System.AttributeTargets.Struct)]
    public class CacheableAttribute : System.Attribute
    {
        /// <summary>
        /// Marker for classes and structs; holds no state.
        /// </summary>
        public CacheableAttribute()
        {

        }    
    }
}
