/*
 * Class-level attribute that can be applied to one class several times, each holding an analytics
 * dimension and a string value in private fields; the parameterless constructor leaves both at
 * their defaults.
 */
using Garledor.Core.Dependencies.Analytics;
using System;

namespace Garledor.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AnalyticsAttribute : Attribute
    {
        AnalyticsParameters dimension;
        string value;

        public AnalyticsAttribute()
        {
        }

        public AnalyticsAttribute(AnalyticsParameters dimension, string value)
        {
            this.dimension = dimension;
            this.value = value;
        }

    }
}
